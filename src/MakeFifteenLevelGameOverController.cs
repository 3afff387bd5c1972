/*
 * Drives the make-fifteen game-over popup. Retry and next level pass through to
 * MakeFifteenLevelManager, the popup's back action also retries, and stars are coloured by count.
 * The rewarded-video answers hide the ad panel, and a displayed reward grants 15 gold.
 */
using UnityEngine;
using UnityEngine.UI;

public class MakeFifteenLevelGameOverController : MonoBehaviour
{
    private static OnBackButton backButtonCallback;
    
    public void Awake()
    {
        // The rewarded next-level button is always hidden, and the background height is set to
        // 725.
        transform.Find("nextLevelWithRewardedButton").gameObject.SetActive(false);
        transform.Find("Background/White").GetComponent<RectTransform>().sizeDelta = new Vector2(transform.Find("Background/White").GetComponent<RectTransform>().sizeDelta.x,725);
    }

    public void Start()
    {
        Popup popup = GetComponent<Popup>();
        
        popup.onBackButtonCallback += () =>
        {
            MakeFifteenLevelManager.instance.retryLevelClicked();
        };
    }

    public void nextLevelClicked()
    {
        MakeFifteenLevelManager.instance.nextLevelClicked();
    }

    public void nextLevelWithRewardedClicked()
    {
        Settings.instance.sendAnalyticsEvent("MakeFifteenLevel", "RewardedNextLevel", "clicked");
    }

    public void retryClicked()
    {
        MakeFifteenLevelManager.instance.retryLevelClicked();

        Settings.instance.sendAnalyticsEvent("Levels", "MakeFifteenLevel_" + MakeFifteenLevelsManager.activeLevel.level.ToString(), "Restart");
    }

    public void SetStar(int star)
    {
        // All three stars are reset to C5 first, then the first star of them turn C6; for example,
        // 2 colours star1 and star2.
        transform.Find("Stars/star1").GetComponent<Image>().color = ThemeManager.theme.C5;
        transform.Find("Stars/star2").GetComponent<Image>().color = ThemeManager.theme.C5;
        transform.Find("Stars/star3").GetComponent<Image>().color = ThemeManager.theme.C5;
        
        for (int i = 1; i <= star; ++i)
        {
            transform.Find("Stars/star" + i.ToString()).gameObject.GetComponent<Image>().color = ThemeManager.theme.C6;
        }
    }

    public void videoYesClicked()
    {
        GameObject go = GameObject.Find("Canvas/MakeFifteenLevelGameOverPrefab(Clone)").gameObject;

        if (go != null)
        {
            go.transform.Find("videoAds").gameObject.SetActive(false);
        }

        Settings.instance.sendAnalyticsEvent("MakeFifteenLevel", "Rewarded", "clicked");
    }

    public void rewardedDisplayed()
    {
        MakeFifteenLevelManager.instance.videoAdClicked = true;
        // Records that a video ad was used and adds 15 gold.
        GoldManager.increment(15);
    }
    public void rewardedClosed()
    {
    }
    public void videoNoClicked()
    {
        GameObject go = GameObject.Find("Canvas/MakeFifteenLevelGameOverPrefab(Clone)").gameObject;

        if (go != null)
        {
            go.transform.Find("videoAds").gameObject.SetActive(false);
        }
    }
}

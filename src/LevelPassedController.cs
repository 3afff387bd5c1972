/*
 * Drives the level-passed popup. Awake hides the rewarded next-level button and sets the height of
 * the white background. LevelManager sets the star display through SetStar. Next, retry and back
 * presses go to LevelManager.instance, where back restarts the level like retry, but only retry
 * sends the restart analytics event.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LevelPassedController : MonoBehaviour {
    
	public void Awake() {
        gameObject.transform.Find("nextLevelWithRewardedButton").gameObject.SetActive(false);
        // Only the height changes to 725. The width keeps whatever the prefab has.
        gameObject.transform.Find("Background/White").GetComponent<RectTransform>().sizeDelta = new Vector2(gameObject.transform.Find("Background/White").GetComponent<RectTransform>().sizeDelta.x,725f);
    }
    
    public void Start()
    {
        Popup popup = GetComponent<Popup>();
        popup.onBackButtonCallback +=  delegate() {
            LevelManager.instance.retryLevelClicked();
		};
    }
    public void nextLevelClicked()
    {
        LevelManager.instance.nextLevelClicked();
    }
    public void nextLevelWithRewardedClicked() {
        Settings.instance.sendAnalyticsEvent ("Level", "RewardedNextLevel", "clicked");
    }

    public void retryClicked() {
        LevelManager.instance.retryLevelClicked();
        Settings.instance.sendAnalyticsEvent("Mod"+LevelsManager.activeLevel.mod.ToString(), "Level"+ LevelsManager.activeLevel.level.ToString(), "Restart");
    }
    
    /// <summary>
    /// Resets all three stars to theme colour C5, then colours stars 1 to star with C6. star is
    /// expected to be 0 to 3, and calculateLevelStar gives 1 to 3.
    /// </summary>
    public void SetStar(int star)
    {
        gameObject.transform.Find("Stars/star1").GetComponent<Image>().color = ThemeManager.theme.C5;
        gameObject.transform.Find("Stars/star2").GetComponent<Image>().color = ThemeManager.theme.C5;
        gameObject.transform.Find("Stars/star3").GetComponent<Image>().color = ThemeManager.theme.C5;
        for (int i = 1; i <= star; i++)
        {
            gameObject.transform.Find("Stars/star"+i).gameObject.GetComponent<Image>().color = ThemeManager.theme.C6;
        }
    }
}

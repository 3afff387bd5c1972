/*
 * Drives the popup shown after a bonus fifteen level is passed. It hides the rewarded next-level
 * button and sets the white background's height. It colours stars from the earned count and routes
 * next, retry and back actions to the level manager's static instance.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BonusFifteenLevelPassedController : MonoBehaviour
{

	private static OnBackButton backButtonCallback;

	public void Awake()
	{
		gameObject.transform.Find("nextLevelWithRewardedButton").gameObject.SetActive(false);
		gameObject.transform.Find("Background/White").GetComponent<RectTransform>().sizeDelta = new Vector2(gameObject.transform.Find("Background/White").GetComponent<RectTransform>().sizeDelta.x, 725);
	}

	public void Start()
	{
		Popup popup = GetComponent<Popup>();
		// Going back from this popup retries the level.
		popup.onBackButtonCallback += () => {
			BonusFifteenLevelManager.instance.retryLevelClicked();
        };
    }

    public void nextLevelClicked()
    {
        BonusFifteenLevelManager.instance.nextLevelClicked();
    }

	public void nextLevelWithRewardedClicked()
	{
		Settings.instance.sendAnalyticsEvent("BonusFifteenLevel", "RewardedNextLevel", "clicked");
	}

	public void retryClicked()
    {
        BonusFifteenLevelManager.instance.retryLevelClicked();
		// This runs after InitGame, which has already set activeLevel to a fresh copy of the same
		// level, so the event carries the retried level's number.
		Settings.instance.sendAnalyticsEvent("Levels", "BonusFifteenLevel_" + BonusFifteenLevelsManager.activeLevel.level, "Restart");
	}

	public void SetStar(int star)
    {
		gameObject.transform.Find("Stars/star1").GetComponent<Image>().color = ThemeManager.theme.C5;
		gameObject.transform.Find("Stars/star2").GetComponent<Image>().color = ThemeManager.theme.C5;
		gameObject.transform.Find("Stars/star3").GetComponent<Image>().color = ThemeManager.theme.C5;
		// All three stars are first reset to C5, then the first star-count of them turn C6. A
		// count above 3 looks up a star that Find cannot return and throws.
		for (int i = 1; i <= star; i++)
        {
			gameObject.transform.Find("Stars/star" + i).gameObject.GetComponent<Image>().color = ThemeManager.theme.C6;
		}
	}
}

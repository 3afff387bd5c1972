/*
 * Drives the level-passed popup. Awake hides the rewarded next-level button and sets the white
 * background to 725 high, and SetStar colours the earned stars. Button handlers forward to
 * MakeFifteenLevelManager.instance to load the next level or replay the current one.
 */
using UnityEngine;
using UnityEngine.UI;

public class MakeFifteenLevelPassedController : MonoBehaviour {

    private static OnBackButton backButtonCallback;

    public void Awake (){
		gameObject.transform.Find("nextLevelWithRewardedButton").gameObject.SetActive(false);
		gameObject.transform.Find("Background/White").GetComponent<RectTransform>().sizeDelta = new Vector2(gameObject.transform.Find("Background/White").GetComponent<RectTransform>().sizeDelta.x,725);
	}

	public void Start(){
		Popup popup = GetComponent<Popup>();
		// The back button replays the current level.
		popup.onBackButtonCallback += delegate {
			MakeFifteenLevelManager.instance.retryLevelClicked();
		};
	}

	public void nextLevelClicked(){
		MakeFifteenLevelManager.instance.nextLevelClicked();
	}

	public void nextLevelWithRewardedClicked(){
		Settings.instance.sendAnalyticsEvent("MakeFifteenLevel","RewardedNextLevel","clicked",0);
	}

	public void retryClicked(){
		MakeFifteenLevelManager.instance.retryLevelClicked();
		Settings.instance.sendAnalyticsEvent("Levels","MakeFifteenLevel_" + MakeFifteenLevelsManager.activeLevel.level.ToString(),"Restart",0);
	}

	public void SetStar(int star){

		
		gameObject.transform.Find("Stars/star1").GetComponent<Image>().color = ThemeManager.theme.C5;
		gameObject.transform.Find("Stars/star2").GetComponent<Image>().color = ThemeManager.theme.C5;
		gameObject.transform.Find("Stars/star3").GetComponent<Image>().color = ThemeManager.theme.C5;

		// Stars 1 through star get C6 and the rest stay C5, so star must be 0 to 3, because there
		// is no star4 object.
		for(var x=1;x<=star;x++){
			gameObject.transform.Find("Stars/star" + x.ToString()).gameObject.GetComponent<Image>().color = ThemeManager.theme.C6;
		}
	}


}

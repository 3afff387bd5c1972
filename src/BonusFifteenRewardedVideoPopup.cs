/*
 * Game-over offer to double the earned gold by watching a rewarded video. It shows the gold from
 * calculateGold. When the reward is displayed, the shown number is doubled and rewardedWatched is
 * set, which ShowGameOverPopup reads to double the real payout. Each way out closes this popup and
 * opens the game-over popup.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BonusFifteenRewardedVideoPopup : MonoBehaviour {
public Image filledImage;
	public Text infoText;
	public GameObject buttonsYesNo;
	public GameObject buttonsOkey;

	public Text goldText;

	void Start () {
		// Cleared at start, so a video watched in an earlier game cannot double this payout.
		BonusFifteenManager.rewardedWatched = false;
		StartCoroutine (startAnimation ());
		infoText.text = string.Format (Lang.instance.getKey ("gameover_endless_rewarded_star_text"), BonusFifteenManager.instance.calculateGold ());
		this.buttonsYesNo.SetActive (true);
		this.buttonsOkey.SetActive (false);

		Popup popup = this.GetComponent<Popup> ();

		// The back button acts as "No".
		popup.onBackButtonCallback += delegate {
			clickedNo();
		};
	}

	public IEnumerator startAnimation () {
		yield return new WaitForSeconds (0.5f);
		filledImage.DOFillAmount (0.5f, 1);
		StartCoroutine (Settings.instance.incrementText (this.goldText, 0, BonusFifteenManager.instance.calculateGold (), 1));
	}

	public void rewardedDisplayed () {
		BonusFifteenManager.rewardedWatched = true;
		completeFilledImage ();
		infoText.text = Lang.instance.getKey ("thank_you");
		this.buttonsYesNo.SetActive (false);
		this.buttonsOkey.SetActive (true);
		// Reads the figure currently shown in goldText and counts it up to twice that value.
		StartCoroutine (Settings.instance.incrementText (this.goldText, int.Parse (goldText.text), int.Parse (goldText.text) * 2, 1));
	}

	public void rewardedClosed () {
		this.GetComponent < Popup> ().Close ();
		BonusFifteenManager.rewardedWatched = false;
		BonusFifteenManager.instance.ShowGameOverPopup ();
	}

	public void completeFilledImage () {
		filledImage.DOFillAmount (1, 1);
	}

	public void clickedYes () {
		// Calls a method by that name on the current Android activity through Unity's Java bridge.
		AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject> ("currentActivity");
		currentActivity.Call ("gameOverfreestar");
	}

	public void clickedNo () {
		this.GetComponent < Popup> ().Close ();
		BonusFifteenManager.rewardedWatched = false;
		BonusFifteenManager.instance.ShowGameOverPopup ();
	}

	public void clickedOkey () {
		this.GetComponent < Popup> ().Close ();
		BonusFifteenManager.rewardedWatched = true;
		BonusFifteenManager.instance.ShowGameOverPopup ();
	}
}

/*
 * Drives the endless-mode game-over popup that offers doubled gold for a rewarded video. Start
 * shows the yes/no buttons and animates the bar and gold count. clickedYes asks the Android
 * activity to play the video, and the result comes back through rewardedDisplayed or
 * rewardedClosed. Every closing path sets EndlessManager.rewardedWatched and then opens the
 * game-over popup.
 */
using System.Collections;
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class rewardedVideoPopup : MonoBehaviour
{
	public Image filledImage;
	public Text infoText;

	public GameObject buttonsYesNo;
	public GameObject buttonsOkey;

	public Text goldText;

	// Use this for initialization
	void Start()
	{
		// Reset here so a value left by an earlier popup does not carry over.
		EndlessManager.rewardedWatched = false;
		StartCoroutine(startAnimation());

		infoText.text = string.Format(Lang.instance.getKey("gameover_endless_rewarded_star_text"), EndlessManager.instance.calculateGold());

		buttonsYesNo.SetActive(true);
		buttonsOkey.SetActive(false);

		var popup = GetComponent<Popup>();
		// The back button acts like No: it closes the popup and records no reward.
		popup.onBackButtonCallback += () => {
			clickedNo();
		};
	}


	public IEnumerator startAnimation()
	{
		// After half a second, the bar fills to half over one second while the gold counts up from
		// 0.
		yield return new WaitForSeconds(.5f);
		filledImage.DOFillAmount(.5f, 1f);
		StartCoroutine(Settings.instance.incrementText(goldText, 0, EndlessManager.instance.calculateGold(), 1)); 
	}

	public void rewardedDisplayed()
	{
		EndlessManager.rewardedWatched = true;
		completeFilledImage();
		infoText.text = Lang.instance.getKey("thank_you");

		buttonsYesNo.SetActive(false);
		buttonsOkey.SetActive(true);

		// Reads the displayed number and counts up to double it, for example 40 to 80. int.Parse
		// throws if the text is not a plain integer.
		StartCoroutine(Settings.instance.incrementText(goldText, int.Parse(goldText.text), int.Parse(goldText.text) * 2, 1));
	}

	public void rewardedClosed()
	{
		GetComponent<Popup>().Close();
		// Sets the flag back to false, even if rewardedDisplayed set it to true earlier.
		EndlessManager.rewardedWatched = false;
		EndlessManager.instance.ShowGameOverPopup();
	}

	public void completeFilledImage()
	{
		filledImage.DOFillAmount(1f, 1f);
	}

	public void clickedYes()
	{
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		// Calls gameOverfreestar on the current Android activity; AndroidJavaClass works only on
		// Android. The popup stays open until the video's answer: rewardedDisplayed or rewardedClosed.
		activity.Call("gameOverfreestar");
	}

	public void clickedNo()
	{
		GetComponent<Popup>().Close();
		EndlessManager.rewardedWatched = false;
		EndlessManager.instance.ShowGameOverPopup();
	}

	public void clickedOkey()
	{
		GetComponent<Popup>().Close();
		// Sets the flag to true here, unlike clickedNo, so the game-over popup sees the reward as
		// taken.
		EndlessManager.rewardedWatched = true;
		EndlessManager.instance.ShowGameOverPopup();
	}
}

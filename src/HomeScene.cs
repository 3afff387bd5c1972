/*
 * Home screen controller. On wake it applies the theme and fills the best-score and gold texts. It
 * hands Escape, exit and play actions to the Android activity, and loads the endless game scene
 * behind a loading overlay.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine;

public class HomeScene : MonoBehaviour
{
	[SerializeField] private GameObject _loading;

	private void Awake() {
		ThemeManager.instance.ApplyActiveTheme();

		// GetInt returns 0 when no best score has been saved yet.
		GameObject.Find("Canvas/CenterGroup/StatsGroup/classicBestScore").GetComponent<Text>().text = PlayerPrefs.GetInt("Game.bestScoreEndless").ToString();

		updateGoldText();
	}

	private void Start() {
		// The daily reward check runs once Home is shown, after the 2 s splash.
		StartCoroutine(Settings.instance.startDailyReward(2.5f));
	}

	private void Update() {
		// On Android the back button arrives as Escape, and exiting is left to the Java activity
		// method mexitGame.
		if(Input.GetKeyDown(KeyCode.Escape)) {
			AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"); 
			obj_Activity.Call("mexitGame");
		}
	}

	public void PlayEndlessMode()
	{
		StartCoroutine(LoadScenesInOrder());
	}
	
	public void exitClicked() {
		AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"); 
		obj_Activity.Call("mexitGame");
	}

	public void showInAppPopup(string text = "") {
		Settings.instance.showInAppPopup(text);
	}

	public void updateGoldText() {
		GameObject goldText = GameObject.Find("Canvas/CenterGroup/TopGroup/goldGroup/gold");
		if(goldText!=null) {
			goldText.GetComponent<Text>().text = GoldManager.count().ToString();
		}
	}

	private IEnumerator LoadScenesInOrder()
	{ 
		// The scene name must match the build settings entry exactly as spelled here.
		yield return StartCoroutine(LoadScene("EndslessGame"));
	}

	private IEnumerator LoadScene(string sceneName)
	{
		_loading.SetActive(true);
		var asyncScene = SceneManager.LoadSceneAsync(sceneName);
		AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
		currentActivity.Call("mGameStart");
		// Holding activation keeps the old scene on screen once loading reaches 0.9, so the
		// overlay stays up until the wait below ends.
		asyncScene.allowSceneActivation = false;

		while (!asyncScene.isDone)
		{
			Debug.Log("progress :" + asyncScene.progress);
			// [0, 0.9] > [0, 1]
			if (asyncScene.progress >= 0.9f)
			{
				float elapsedTime = 0;
				while (elapsedTime < 0.1f)
				{
					// Dividing deltaTime by 10 stretches the 0.1 threshold to about one second of
					// frames before activation is allowed.
					elapsedTime += Time.deltaTime / 10;
					yield return new WaitForEndOfFrame();
				}

				asyncScene.allowSceneActivation = true;
				
			}

			yield return null;
		}
	}

	public void Rate()
	{
		var url = DataManager.Instance.GetStringWithName("RatingUs").ValueString;
		Application.OpenURL(url);
	}
}

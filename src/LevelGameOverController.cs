/*
 * Handles the buttons on the level game-over popup. Both the back button and the retry button
 * restart the same level through LevelManager.instance, and retry also sends a restart analytics
 * event. The rewarded-video answers hide the popup's videoAds group. A displayed reward sets
 * videoAdClicked on LevelManager and adds 15 gold.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelGameOverController : MonoBehaviour {
    
	
    public void Start()
    {
        Popup popup = GetComponent<Popup>();
		// Needs a Popup on the same GameObject. Back restarts the level just as retryClicked does,
		// but sends no analytics event.
		popup.onBackButtonCallback +=  delegate() {
           LevelManager.instance.retryLevelClicked();
        };
    }
    public void retryClicked()
    {
        LevelManager.instance.retryLevelClicked();
        Settings.instance.sendAnalyticsEvent("Mod" + LevelsManager.activeLevel.mod.ToString(), "Level" + LevelsManager.activeLevel.level.ToString(), "Restart");
    }
    public void videoYesClicked() {
        // Finds the popup by the scene path of the spawned prefab, so it relies on the prefab
        // sitting under Canvas with Unity's default (Clone) name.
        GameObject popup = GameObject.Find ("Canvas/LevelGameOverPrefab(Clone)").gameObject;
        if (popup != null)
            popup.transform.Find ("videoAds").gameObject.SetActive (false);

        Settings.instance.sendAnalyticsEvent("Level", "Rewarded", "clicked");
    }
    public void rewardedDisplayed () {
        LevelManager.instance.videoAdClicked = true;
        GoldManager.increment (15);
    }
    public void rewardedClosed () {
    }
    public void videoNoClicked() {
        GameObject popup = GameObject.Find ("Canvas/LevelGameOverPrefab(Clone)").gameObject;
        if(popup != null)
            popup.transform.Find ("videoAds").gameObject.SetActive (false);
    }
}

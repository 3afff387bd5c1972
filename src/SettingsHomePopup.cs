/*
 * Hides the gamecenterButton under ButtonsGroup as soon as this settings popup starts.
 */
using UnityEngine;

public class SettingsHomePopup : MonoBehaviour {

	void Start () {
		transform.Find("ButtonsGroup/gamecenterButton").gameObject.SetActive(false);
	}

    public void achievementButton()
    {
    }

    public void gameCenterButton(){
    }

    public void leaderboardButton(){
    }
}

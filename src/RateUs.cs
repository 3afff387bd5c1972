/*
 * Opens the game's Android store page so the player can rate it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RateUs : MonoBehaviour {
	
	void Start(){
		
	}
	
	public void rateUs()
	{
		Application.OpenURL("market://details?id=com.quavivel.game");
	}
	
}

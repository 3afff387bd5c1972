/*
 * Button handlers for a quit-confirmation popup that either close it or close it and return to
 * Home.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class OnQuitPopupController : MonoBehaviour {
	
	void Start(){
		
	}
	
	public void StayClicked()
	{
		GetComponent<Popup>().Close();
	}
	
	public void QuitClicked()
	{
		GetComponent<Popup>().Close();
		// The popup is closed first, then Home is loaded over one second using the theme's A1
		// color.
		Transition.LoadLevel("Home", 1f, ThemeManager.theme.A1);
	}
	
}

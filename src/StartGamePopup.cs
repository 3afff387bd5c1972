using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The popup before a level starts, showing the stars already won on it.
/// </summary>
public class StartGamePopup : Popup {

	/// <summary>
	/// Stars/star1 to star3 are reset to C5, then the first `stars` of them get C6.
	/// </summary>
	public void SetAchievedStars(int stars) {
		for (int i = 1; i <= 3; i++) {
			transform.Find("Stars/star" + i).GetComponent<Image>().color = i <= stars ? ThemeManager.theme.C6 : ThemeManager.theme.C5;
		}
	}
}

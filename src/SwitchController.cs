/*
 * Slider callbacks for the settings toggles. Sound and music update the Settings statics and store
 * them under the same keys Settings.Awake reads, and music also starts or stops SoundManager. A
 * value other than exactly 0 or 1 leaves the flag unchanged but still rewrites the stored pref.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwitchController : MonoBehaviour {

	public void SoundSwitch(float value){
		if(value == 1f) {
			Settings.isSoundActive = true;
		} else if (value == 0f) {
			Settings.isSoundActive = false;
		}
		PlayerPrefs.SetInt("Game.isSoundActive", Settings.isSoundActive ? 1 : 0);
	}

	public void MusicSwitch(float value){
		if(value == 1f) {
			SoundManager.instance.PlayBackgroundMusic();
			Settings.isMusicActive = true;
		} else if (value == 0f) {
			SoundManager.instance.StopBackgroundMusic();
			Settings.isMusicActive = false;
		}
		PlayerPrefs.SetInt("Game.isMusicActive", Settings.isMusicActive ? 1 : 0);
	}

	public void DarkThemeSwitch(float value){
		// The theme changes only when the requested state differs from the active theme, so
		// repeated events with the same value do not reapply it.
		if(value == 1f && ThemeManager.instance.getActiveTheme() == ThemeName.Classic) {
			ThemeManager.instance.ChangeTheme( ThemeName.Dark );
		} else if (value == 0f && ThemeManager.instance.getActiveTheme() == ThemeName.Dark) {
			ThemeManager.instance.ChangeTheme( ThemeName.Classic );
		}
	}
}

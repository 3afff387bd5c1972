/*
 * Backs one button on the mode menu; its mod number picks which scene to load and which progress
 * to show. The loaders go through Transition with the theme's A1 value. The update methods write a
 * finished/total count or a best score into the child scoreGroup/Text, and checkLock toggles the
 * tick, lock and score children.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ModController : MonoBehaviour
{
	public int mod;

	/// <summary>
	/// Only mods 1 and 4 lead anywhere, and any other value does nothing. The selected mode is
	/// stored before the load so the group screen can read it in its Awake.
	/// </summary>
	public void goToLevelList() {
		if(mod == 1 ) {
			LevelsManager.selectedLevelMode = mod;
			Transition.LoadLevel("Mod1Groups", 1f, ThemeManager.theme.A1);
			return;
		}
		else if(mod == 4) {
			LevelsManager.selectedLevelMode = mod;
			Transition.LoadLevel("Mod4Groups", 1f, ThemeManager.theme.A1);
			return;
		}
	}  

	public void PlayClassicMode() {
		Transition.LoadLevel("ClasicGame", 1f, ThemeManager.theme.A1);
	}

	public void PlayMakeFifteenMode() {
		Transition.LoadLevel("MakeFifteenLevelsManager", 1f, ThemeManager.theme.A1);
	}

	public void PlayBonusFifteenMode() {
		Transition.LoadLevel("BonusFifteenLevelsManager", 1f, ThemeManager.theme.A1);
	}


	public void updateTexts() {

		// Skipped while no levels are loaded, which leaves the label unchanged; otherwise it shows
		// something like 12/40.
		if(LevelsManager.levels.Count > 0) {
			var scoreGroup_text = transform.Find("scoreGroup/Text").GetComponent<Text>();
			scoreGroup_text.text = LevelsManager.getFinishedLevel(mod) + "/" + LevelsManager.getModLevelCount(mod);				
		}
	}

	public void updateClassicModeTexts() {
		var scoreGroup_text = transform.Find("scoreGroup/Text").GetComponent<Text>();
		scoreGroup_text.text = PlayerPrefs.GetInt("Game.bestScoreClassic").ToString();				
	}

	public void updateBonusFifteenTexts() {
		var scoreGroup_text = transform.Find("scoreGroup/Text").GetComponent<Text>();
		scoreGroup_text.text = PlayerPrefs.GetInt("Game.bestScoreBonusFifteen").ToString();				
	}
	public void updateMakeFifteenTexts() {
		var scoreGroup_text = transform.Find("scoreGroup/Text").GetComponent<Text>();
		scoreGroup_text.text = PlayerPrefs.GetInt("Game.bestScoreMakeFifteen").ToString();				
	}

	public void checkLock() {


		// Reset first so a button dimmed by an earlier call is restored if its state has changed.
		GetComponent<CanvasGroup>().alpha = 1f;

		if(LevelsManager.isModActive(mod))  { 
			
			// A mode counts as complete only when at least one level is finished and all levels
			// are, so 0 of 0 stays unticked.
			if(LevelsManager.getFinishedLevel(mod) != 0 && LevelsManager.getModLevelCount(mod) == LevelsManager.getFinishedLevel(mod)) {
				transform.Find("tick").gameObject.SetActive(true);
				transform.Find("locked").gameObject.SetActive(false);
				transform.Find("scoreGroup").gameObject.SetActive(false);
				GetComponent<CanvasGroup>().alpha = 0.57f;
			}
			else {
				transform.Find("scoreGroup").gameObject.SetActive(true);
				transform.Find("locked").gameObject.SetActive(false);
			}

		}
		else {
			transform.Find("scoreGroup").gameObject.SetActive(false);
			transform.Find("locked").gameObject.SetActive(true);
		}

	}

}

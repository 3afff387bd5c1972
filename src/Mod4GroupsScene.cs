/*
 * Sets up the group-selection screen for mode 4 in Awake. It applies the theme, shows a completion
 * percentage and the mode's name, and refreshes four group controllers and their localized labels
 * before showing the gold count. Start only reports the screen to analytics.
 */
using UnityEngine;
using UnityEngine.SceneManagement; 
using UnityEngine.UI;
using DG.Tweening;

public class Mod4GroupsScene : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Settings.instance.sendAnalyticsScreen("Groups");
	}

	void Awake () {
		ThemeManager.instance.ApplyActiveTheme(); 

		// Compute Stats

		var levelPercentage = GameObject.Find("Canvas/CenterGroup/StatsGroup/levelPercentage").GetComponent<Text>();
		// The numerator uses the selected mode's finished count, but the denominator is fixed to
		// mode 4's level count. The two agree when mode 4 is selected, which ModController sets
		// before loading this scene. Example: 8 of 40 gives %20.
		levelPercentage.text = "%"+((float)LevelsManager.getFinishedLevel(LevelsManager.selectedLevelMode) / (float)LevelsManager.getModLevelCount(4) * 100).ToString("F0");

		var levelText = GameObject.Find("Canvas/CenterGroup/StatsGroup/levelText").GetComponent<Text>();
		levelText.text = Lang.instance.getKey("mods_mod4");

		var groupsText = GameObject.Find("Canvas/CenterGroup/Texts/groupsText").GetComponent<Text>();
		groupsText.text = Lang.instance.getKey("mods_mod4");

		var mod4_easy = GameObject.Find("Canvas/CenterGroup/Groups/Mod4_Easy").GetComponent<GroupController>();
		mod4_easy.updateTexts();
		var mod4_medium = GameObject.Find("Canvas/CenterGroup/Groups/Mod4_Medium").GetComponent<GroupController>();
		mod4_medium.updateTexts();
		var mod4_hard = GameObject.Find("Canvas/CenterGroup/Groups/Mod4_Hard").GetComponent<GroupController>();
		mod4_hard.updateTexts();
		var mod4_iced = GameObject.Find("Canvas/CenterGroup/Groups/Mod4_Iced").GetComponent<GroupController>();
		mod4_iced.updateTexts();

		var mod4_easy_text = GameObject.Find("Canvas/CenterGroup/Groups/Mod4_Easy/Text").GetComponent<Text>();
		mod4_easy_text.text= Lang.instance.getKey("mods_easy");
		var mod4_medium_text = GameObject.Find("Canvas/CenterGroup/Groups/Mod4_Medium/Text").GetComponent<Text>();
		mod4_medium_text.text= Lang.instance.getKey("mods_medium");
		var mod4_hard_text = GameObject.Find("Canvas/CenterGroup/Groups/Mod4_Hard/Text").GetComponent<Text>();
		mod4_hard_text.text= Lang.instance.getKey("mods_hard");
		var mod4_iced_text = GameObject.Find("Canvas/CenterGroup/Groups/Mod4_Iced/Text").GetComponent<Text>();
		mod4_iced_text.text= Lang.instance.getKey("mods_iced");
		updateGoldText();
	}

	/// <summary>
	/// Finds the gold label again on each call and does nothing if it is not in the scene.
	/// </summary>
	public void updateGoldText() {
		var goldCount = GameObject.Find("Canvas/CenterGroup/Texts/goldCount");
		if(goldCount != null) {
			goldCount.GetComponent<Text>().text = GoldManager.count().ToString();
		}
	}	
}

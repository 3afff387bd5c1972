/*
 * Fills the group-selection screen for the currently selected level mode when the scene wakes.
 * Awake applies the theme, then shows the finished-level percentage and the mode's name. It asks
 * six group controllers to refresh their texts, sets a localized label on each group, and finally
 * shows the gold count. Start runs after Awake and only reports the screen to analytics.
 */
using UnityEngine;
using UnityEngine.SceneManagement; 
using UnityEngine.UI;
using DG.Tweening;

public class Mod1GroupsScene : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Settings.instance.sendAnalyticsScreen("Groups");
	}

	void Awake () {
		ThemeManager.instance.ApplyActiveTheme(); 

		// Compute Stats

		var levelPercentage = GameObject.Find("Canvas/CenterGroup/StatsGroup/levelPercentage").GetComponent<Text>();
		// Finished levels over total levels for the selected mode, times 100, rounded to a whole
		// number by F0: 15 of 60 gives %25. A total of zero makes the float division give NaN or
		// Infinity instead of throwing.
		levelPercentage.text = "%"+((float)LevelsManager.getFinishedLevel(LevelsManager.selectedLevelMode) / (float)LevelsManager.getModLevelCount(LevelsManager.selectedLevelMode) * 100).ToString("F0");

		var levelText = GameObject.Find("Canvas/CenterGroup/StatsGroup/levelText").GetComponent<Text>();
		levelText.text = Lang.instance.getKey("mods_mod"+LevelsManager.selectedLevelMode);

		var groupsText = GameObject.Find("Canvas/CenterGroup/Texts/groupsText").GetComponent<Text>();
		groupsText.text = Lang.instance.getKey("mods_mod"+LevelsManager.selectedLevelMode);

		// Each group is found by a fixed hierarchy path, so these objects must exist and be active
		// in the scene; GameObject.Find returns null otherwise, and GetComponent on that null
		// would throw.
		var mod1_easy = GameObject.Find("Canvas/CenterGroup/Groups/Mod1_Easy").GetComponent<GroupController>();
		mod1_easy.updateTexts();
		var mod1_medium = GameObject.Find("Canvas/CenterGroup/Groups/Mod1_Medium").GetComponent<GroupController>();
		mod1_medium.updateTexts();
		var mod1_hard = GameObject.Find("Canvas/CenterGroup/Groups/Mod1_Hard").GetComponent<GroupController>();
		mod1_hard.updateTexts();
		var mod1_iced = GameObject.Find("Canvas/CenterGroup/Groups/Mod1_Iced").GetComponent<GroupController>();
		mod1_iced.updateTexts();
		var mod2_easy = GameObject.Find("Canvas/CenterGroup/Groups/Mod2_Easy").GetComponent<GroupController>();
		mod2_easy.updateTexts();
		var mod3_easy = GameObject.Find("Canvas/CenterGroup/Groups/Mod3_Easy").GetComponent<GroupController>();
		mod3_easy.updateTexts();


		var mod1_easy_text = GameObject.Find("Canvas/CenterGroup/Groups/Mod1_Easy/Text").GetComponent<Text>();
		mod1_easy_text.text= Lang.instance.getKey("mods_easy");
		var mod1_medium_text = GameObject.Find("Canvas/CenterGroup/Groups/Mod1_Medium/Text").GetComponent<Text>();
		mod1_medium_text.text= Lang.instance.getKey("mods_medium");
		var mod1_hard_text = GameObject.Find("Canvas/CenterGroup/Groups/Mod1_Hard/Text").GetComponent<Text>();
		mod1_hard_text.text= Lang.instance.getKey("mods_hard");
		var mod1_iced_text = GameObject.Find("Canvas/CenterGroup/Groups/Mod1_Iced/Text").GetComponent<Text>();
		mod1_iced_text.text= Lang.instance.getKey("mods_iced");
		var mod2_easy_text = GameObject.Find("Canvas/CenterGroup/Groups/Mod2_Easy/Text").GetComponent<Text>();
		mod2_easy_text.text= Lang.instance.getKey("mods_mod2");
		var mod3_easy_text = GameObject.Find("Canvas/CenterGroup/Groups/Mod3_Easy/Text").GetComponent<Text>();
		mod3_easy_text.text= Lang.instance.getKey("mods_mod3");

		updateGoldText();
	}

	/// <summary>
	/// Looks the gold label up again on every call and quietly does nothing if it is absent, so the
	/// public method can be called at any time.
	/// </summary>
	public void updateGoldText() {
		var goldCount = GameObject.Find("Canvas/CenterGroup/Texts/goldCount");
		if(goldCount != null) {
			goldCount.GetComponent<Text>().text = GoldManager.count().ToString();
		}
	}	
}

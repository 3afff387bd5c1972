/*
 * Builds the mode-selection menu when the scene wakes. Awake applies the theme and shows the best
 * endless score and the overall level percentage. It lets each ModController fill its own score
 * text, sets localized labels, shows gold and sets the daily-level tile state, then starts a
 * once-a-second countdown refresh. Start only reports the screen to analytics, and ClickedDailyMod
 * launches the daily game.
 */
using UnityEngine;
using UnityEngine.SceneManagement; 
using UnityEngine.UI;
using DG.Tweening;

public class ModsScene : MonoBehaviour {
	// Use this for initialization
	void Start () {
		Settings.instance.sendAnalyticsScreen("Mods");
	}

	void Awake () {
		ThemeManager.instance.ApplyActiveTheme(); 

		//Check Mod1
		if(LevelsManager.isModActive(1)) {

		}	

		//Stats
		var classic_best = GameObject.Find("Canvas/CenterGroup/StatsGroup/classicBestScore").GetComponent<Text>();
		// PlayerPrefs.GetInt returns 0 for a key that was never saved, so a new player sees 0.
		classic_best.text = PlayerPrefs.GetInt("Game.bestScoreEndless").ToString();

		var level_percentage = GameObject.Find("Canvas/CenterGroup/StatsGroup/levelPercentage").GetComponent<Text>();
		level_percentage.text = "%"+LevelsManager.getAllLevelsPercentage().ToString();

		//Update Mod score texts
		var mod1 = GameObject.Find("Canvas/CenterGroup/Mods/Mod1").GetComponent<ModController>();
		mod1.updateTexts();		
		var mod4 = GameObject.Find("Canvas/CenterGroup/Mods/Mod4").GetComponent<ModController>();
		mod4.updateTexts();						

		var bonus_fifteen = GameObject.Find("Canvas/CenterGroup/Mods/BonusFifteenMode").GetComponent<ModController>();
		bonus_fifteen.updateBonusFifteenTexts();						
		var make_fifteen = GameObject.Find("Canvas/CenterGroup/Mods/MakeFifteenMode").GetComponent<ModController>();
		make_fifteen.updateMakeFifteenTexts();						

		var classic = GameObject.Find("Canvas/CenterGroup/Mods/ClassicMode").GetComponent<ModController>();
		classic.updateClassicModeTexts();						


		//Update Texts
		var mod1_text = GameObject.Find("Canvas/CenterGroup/Mods/Mod1/Text").GetComponent<Text>();
		mod1_text.text= Lang.instance.getKey("mods_mod1");
		var mod_bonus_fifteen_text = GameObject.Find("Canvas/CenterGroup/Mods/BonusFifteenMode/Text").GetComponent<Text>();
		mod_bonus_fifteen_text.text= Lang.instance.getKey("bonusFifteen");
		var mod_bonus_fifteen_high_text = GameObject.Find("Canvas/CenterGroup/Mods/BonusFifteenMode/scoreGroup/high_score_text").GetComponent<Text>();
		mod_bonus_fifteen_high_text.text= Lang.instance.getKey("best");
		var mod_make_fifteen_text = GameObject.Find("Canvas/CenterGroup/Mods/MakeFifteenMode/Text").GetComponent<Text>();
		mod_make_fifteen_text.text= Lang.instance.getKey("makeFifteen");
		var mod_make_fifteen_high_text = GameObject.Find("Canvas/CenterGroup/Mods/MakeFifteenMode/scoreGroup/high_score_text").GetComponent<Text>();
		mod_make_fifteen_high_text.text= Lang.instance.getKey("best");

		var mod4_text = GameObject.Find("Canvas/CenterGroup/Mods/Mod4/Text").GetComponent<Text>();
		mod4_text.text= Lang.instance.getKey("mods_mod4");
		var mod5_text = GameObject.Find("Canvas/CenterGroup/Mods/Mod5/Text").GetComponent<Text>();
		mod5_text.text= Lang.instance.getKey("daily_level");
		var mod9_text = GameObject.Find("Canvas/CenterGroup/Mods/ClassicMode/Text").GetComponent<Text>();
		mod9_text.text= Lang.instance.getKey("mods_mod9");

		var classic_high_text = GameObject.Find("Canvas/CenterGroup/Mods/ClassicMode/scoreGroup/high_score_text").GetComponent<Text>();
		classic_high_text.text= Lang.instance.getKey("best");

		updateGoldText();
		CheckDailyLevel();
		// The daily state is set before the timer starts. The countdown runs with no initial delay
		// and repeats every second, calling the method by its string name, so renaming
		// updateDailyLeveltime requires changing this string too.
		InvokeRepeating("updateDailyLeveltime", 0f, 1f);
	}

	/// <summary>
	/// Formats only the Hours and Minutes parts of the time left, so 5 h 7 min shows as 05:07.
	/// Seconds are dropped, which means the label changes only once a minute even though it is
	/// rewritten every second.
	/// </summary>
	public void updateDailyLeveltime() {
		var dailyLevel = GameObject.Find("Canvas/CenterGroup/Mods/Mod5");
		var t = Helper.timeLeftForNextDailyLevel();
		dailyLevel.transform.Find("waiting/Text").GetComponent<Text>().text = string.Format("{0:D2}:{1:D2}", t.Hours, t.Minutes);
	}

	/// <summary>
	/// The waiting and played children are always set opposite to each other, with waiting shown
	/// until the daily level is passed. The badge is a separate flag that is hidden once the daily
	/// level has been played at all.
	/// </summary>
	public void CheckDailyLevel() {
		var dailyLevel = GameObject.Find("Canvas/CenterGroup/Mods/Mod5");
		//Check Daily level
		//If DailyLevel not passed then show waiting screen
		if(LevelsManager.isDailyLevelPassed()){
			dailyLevel.transform.Find("waiting").gameObject.SetActive(false);
			dailyLevel.transform.Find("played").gameObject.SetActive(true);
		}
		else {
			dailyLevel.transform.Find("waiting").gameObject.SetActive(true);
			dailyLevel.transform.Find("played").gameObject.SetActive(false);
		}


		if(LevelsManager.isDailyLevelPlayed()){
			dailyLevel.transform.Find("badge").gameObject.SetActive(false);
		}
		else {
			dailyLevel.transform.Find("badge").gameObject.SetActive(true);
		}


	}

	public void updateGoldText() {
		var goldCount = GameObject.Find("Canvas/CenterGroup/Texts/goldCount");
		if(goldCount != null) {
			goldCount.GetComponent<Text>().text = GoldManager.count().ToString();
		}
	}

	public void ClickedDailyMod() {
		// The daily game always uses the same fixed entry in the levels table. The active level
		// and the mode are set before the scene load so they are in place when it starts.
		LevelsManager.activeLevel = LevelsManager.levels[5]["E"][1];
		LevelsManager.selectedLevelMode = 5;
		Transition.LoadLevel("DailyGame", 0.3f, ThemeManager.theme.A1);
	}
}

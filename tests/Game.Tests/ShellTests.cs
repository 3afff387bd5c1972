/*
 * Drives the app shell from Home and checks what lasts across Restart, which starts the player
 * again on the same save folder. Outside calls for ads, the store, push, web requests and Android
 * are checked only through the text their stubs write to Host.Log, read with Logged. SetRow edits
 * the Settings table in existing.db the way remote settings would. MoveFirstSessionBack moves the
 * stored first-session time into the past to stand for later days. Click joins a path, a method
 * and an optional argument into one click command.
 */
using System;
using System.IO;
using System.Linq;
using CompleteProject;
using PlayFab;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

// The app shell, played from Home.
public class ShellTests
{
	const string SettingsPopup = "Canvas/SettingsPopup(Clone)";

	/// <summary>
	/// Trim drops the trailing space when no argument is given.
	/// </summary>
	static string Click(string path, string method, string arg = "") => Play.Do(("click " + path + " " + method + " " + arg).Trim());

	// The player starts again on the same save folder, as after closing the app.
	static void Restart()
	{
		Play.Start();
		// Any exception recorded during the start fails the test.
		Assert.Empty(Host.Exceptions);
	}

	static string GoldLabel() => Play.Find<Text>("Canvas/CenterGroup/TopGroup/goldGroup/gold").text;

	/// <summary>
	/// Matches a substring on any log line, so the stub texts need not be whole lines.
	/// </summary>
	static bool Logged(string text) => Host.Log.Any(l => l.Contains(text));

	// A settings row changed in existing.db, as the remote settings would.
	static void SetRow(string name, int valueInt, string valueString = null)
	{
		using var db = new SQLite.SQLiteConnection(Path.Combine(Application.persistentDataPath, "existing.db"));
		// Passing null for valueString keeps the stored text through coalesce, so only ValueInt
		// changes.
		db.Execute("UPDATE Settings SET ValueInt = ?, ValueString = coalesce(?, ValueString) WHERE Name = ?", valueInt, valueString, name);
	}

	/// <summary>
	/// With days = 1, the next Restart is read as day 2 of the daily reward.
	/// </summary>
	static void MoveFirstSessionBack(int days) =>
		PlayerPrefs.SetString("DailyReward_firstSession", DateTime.Now.AddDays(-days).ToString(System.Globalization.CultureInfo.InvariantCulture));

	[Fact]
	public void StartTakesTheSystemLanguageOnceSignsInAndShowsGoldAndBestScore()
	{
		// The system language decides the game language only on first start; restarting under
		// English keeps TR.
		Play.Fresh("Turkish");
		Assert.Equal("TR", PlayerPrefs.GetString("Game.lang"));
		Assert.True(Logged("Playfab login success"));
		Assert.Equal(GoldManager.count().ToString(), GoldLabel());

		PlayerPrefs.SetInt("Game.bestScoreEndless", 1234);
		Environment.SetEnvironmentVariable("GAME_SYSTEM_LANGUAGE", "English");
		Restart();
		Assert.Equal("1234", Play.Find<Text>("Canvas/CenterGroup/StatsGroup/classicBestScore").text);
		Assert.Equal("TR", PlayerPrefs.GetString("Game.lang"));
	}

	[Fact]
	public void GoldIsStoredEncryptedSurvivesARestartAndNeverGoesBelowZero()
	{
		Play.Fresh();
		GoldManager.increment(25);
		int gold = GoldManager.count();
		string prefs = File.ReadAllText(Path.Combine(Application.persistentDataPath, "playerprefs.json"));
		// Neither the key name nor the plain amount appears in the prefs file.
		Assert.DoesNotContain("Gold.count", prefs);
		Assert.DoesNotContain("\"" + gold + "\"", prefs);

		Restart();
		Assert.Equal(gold, GoldManager.count());
		Assert.Equal(gold.ToString(), GoldLabel());
		// Spending more than is held leaves 0 rather than a negative count.
		GoldManager.spend(gold + 100);
		Assert.Equal(0, GoldManager.count());

		var des = new DESEncryption();
		string cipher = des.Encrypt("1234", "secret");
		Assert.True(des.TryDecrypt(cipher, "secret", out string text));
		Assert.Equal("1234", text);
		// A wrong key makes TryDecrypt return false with a null text.
		Assert.False(des.TryDecrypt(cipher, "other", out text));
		Assert.Null(text);
	}

	[Fact]
	public void SoundAndMusicSwitchesChangeWhatPlaysAndAreRemembered()
	{
		Play.Fresh();
		Click("Canvas/CenterGroup/TopGroup/SettingsButton", "OpenPopup");
		// Sound off (0) keeps effect sounds silent; music on (1) starts the background music, and
		// both are restored after Restart.
		Click(SettingsPopup + "/SoundSwitch", "SoundSwitch", "0");
		SoundManager.instance.PlaySound("magicSound");
		Assert.False(SoundManager.instance.GetComponent<AudioSource>().isPlaying);
		Click(SettingsPopup + "/MusicSwitch", "MusicSwitch", "1");
		Assert.True(SoundManager.instance.backgroundMusic.isPlaying);

		Restart();
		Assert.True(SoundManager.instance.backgroundMusic.isPlaying);
		Click("Canvas/CenterGroup/TopGroup/SettingsButton", "OpenPopup");
		Assert.Equal(0f, Play.Find<Slider>(SettingsPopup + "/SoundSwitch").value);
		Click(SettingsPopup + "/MusicSwitch", "MusicSwitch", "0");
		Click(SettingsPopup + "/SoundSwitch", "SoundSwitch", "1");

		Restart();
		Assert.False(SoundManager.instance.backgroundMusic.isPlaying);
		SoundManager.instance.PlaySound("magicSound");
		Assert.True(SoundManager.instance.GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void DarkThemeSwitchRecoloursTheSceneAndIsRemembered()
	{
		Play.Fresh();
		Assert.Equal(ThemeName.Dark, ThemeManager.instance.getActiveTheme());
		// The dark theme is the default; switching it off turns the background into the classic A1
		// colour, which is kept after Restart.
		Assert.Equal(new Color32(0x1E, 0x22, 0x28, 255), (Color32)Play.Find<Image>("Canvas/Background").color);
		Click("Canvas/CenterGroup/TopGroup/SettingsButton", "OpenPopup");
		Click(SettingsPopup + "/DarkThemeSwitch", "DarkThemeSwitch", "0");
		var classicA1 = new Color32(0xF4, 0xF1, 0xEA, 255);
		Assert.Equal(classicA1, (Color32)Play.Find<Image>("Canvas/Background").color);

		Restart();
		Assert.Equal(ThemeName.Classic, ThemeManager.instance.getActiveTheme());
		Assert.Equal(classicA1, (Color32)Play.Find<Image>("Canvas/Background").color);
		Assert.Equal(classicA1, ThemeManager.theme.A1);
	}

	[Fact]
	public void LanguageButtonsChangeTheTextsAndAnUnknownLanguageFallsBackToEnglish()
	{
		Play.Fresh();
		Click("Canvas/CenterGroup/TopGroup/SettingsButton", "OpenPopup");
		Click(SettingsPopup + "/ButtonsGroup/LangButton", "OpenPopup");
		Click("Canvas/LangPopup(Clone)/Langs/tr", "ChangeLang");
		Assert.Null(GameObject.Find("Canvas/LangPopup(Clone)"));
		// Setting the next gift date to now makes the gift due, so the popup text shows the chosen
		// language.
		Settings.nextGiftDate = DateTime.Now;
		Click("Settings", "onAdShown");
		Assert.Equal("İzlediğin için teşekkürler!\n3 altın senin.", Play.Find<Text>("Canvas/GiftPopup(Clone)/Text").text);
		Click("Canvas/CenterGroup/ModsButton", "PerformTransition");
		Assert.Contains("Bölümler", Play.Do("texts"));

		// An unknown code stores EN, and a missing key returns the key itself.
		Lang.instance.changeLang("de");
		Assert.Equal("EN", PlayerPrefs.GetString("Game.lang"));
		Assert.Equal("Daily Reward", Lang.instance.getKey("daily_reward_head"));
		Assert.Equal("no_such_key", Lang.instance.getKey("no_such_key"));
	}

	[Fact]
	public void DailyRewardGrantsEachDaysGoldOnceADayForSevenDays()
	{
		Play.Fresh();
		const string popup = "Canvas/DailyRewardPopup(Clone)";
		// The first start pays day 1's 10 gold, and a second start on the same day pays nothing.
		Assert.NotNull(GameObject.Find(popup + "/Days/day1/given"));
		Assert.Equal(10, GoldManager.count());
		Assert.Equal("10", GoldLabel());

		Restart();
		Assert.Null(GameObject.Find(popup));
		Assert.Equal(10, GoldManager.count());

		// A day later the start pays day 2's 20 gold (10 + 20 = 30) and marks day 3 as waiting.
		MoveFirstSessionBack(1);
		Restart();
		Assert.Equal(30, GoldManager.count());
		Assert.NotNull(GameObject.Find(popup + "/Days/day1/given"));
		Assert.NotNull(GameObject.Find(popup + "/Days/day2/given"));
		Assert.NotNull(GameObject.Find(popup + "/Days/day3/waiting"));

		// Seven days after the first session, neither the popup nor any gold comes.
		MoveFirstSessionBack(7);
		Restart();
		Assert.Null(GameObject.Find(popup));
		Assert.Equal(30, GoldManager.count());
	}

	[Fact]
	public void ShopGrantsGoldOnlyForAPurchaseThatSucceedsAndTheAndroidSideCreditsFreeGold()
	{
		Play.Fresh();
		int gold = GoldManager.count();
		Click("Canvas/CenterGroup/TopGroup/goldGroup", "OpenPopup");
		// Opening a purchase pays nothing; gold comes only when the store completes it.
		Click("Canvas/ShopPopup(Clone)", "buyTear2");
		Assert.Equal(gold, GoldManager.count());

		UnityPurchasing.TestCompletePurchase(IAPManager.tear1Product);
		UnityPurchasing.TestCompletePurchase(IAPManager.tear2Product);
		UnityPurchasing.TestCompletePurchase(IAPManager.tear3Product);
		// The three tiers together add 1460.
		Assert.Equal(gold + 1460, GoldManager.count());
		Assert.Equal((gold + 1460).ToString(), GoldLabel());
		Assert.Equal("Gold added to your account.", GameObject.Find("Message/Text").GetComponent<Text>().text);

		Click("Canvas/ShopPopup(Clone)", "freeGoldMainMenu");
		Assert.True(Logged("Android currentActivity.Call freeGoldMain"));
		// Free gold is credited only on the Android success callback, adding 10.
		Click("AndroidManager", "buyfreeGoldMainsucceed");
		Assert.Equal((gold + 1470).ToString(), GoldLabel());
		Click("Canvas/ShopPopup(Clone)", "restoreProducts");
		Assert.True(Logged("RestorePurchases FAIL. Not supported on this platform"));
	}

	[Fact]
	public void NoAdsPurchaseIsStoredAndStopsTheInterstitials()
	{
		Play.Fresh();
		// A ratio of 100 would show an interstitial on every resume, as the next test shows; here
		// the no-ads purchase stops it, even after Restart.
		SetRow("RatioApplicationFocus", 100);
		Click("Canvas/CenterGroup/TopGroup/goldGroup", "OpenPopup");
		UnityPurchasing.TestCompletePurchase(IAPManager.noAdsProduct);
		Assert.Equal(1, DataManager.Instance.GetProductInfo(IAPManager.noAdsProduct).Active);
		Play.Do("pause");
		Play.Do("resume");
		Restart();
		Play.Do("pause");
		Play.Do("resume");
		Assert.False(Logged("AdMob InterstitialAd.Show") || Logged("AppLovin.ShowInterstitial"));
	}

	[Fact]
	public void GiftAfterAnAdComesAtMostOncePerQuarterHour()
	{
		Play.Fresh();
		// The gift pays 3 once; the next onAdShown pays nothing, and the next gift date moves
		// about 15 minutes ahead.
		Settings.nextGiftDate = DateTime.Now;
		int gold = GoldManager.count();
		Click("Settings", "onAdShown");
		Assert.NotNull(GameObject.Find("Canvas/GiftPopup(Clone)"));
		Assert.Equal(gold + 3, GoldManager.count());
		Click("Settings", "onAdShown");
		Assert.Equal(gold + 3, GoldManager.count());
		Assert.InRange((Settings.nextGiftDate - DateTime.Now).TotalMinutes, 14.9, 15);

		Click("Canvas/CenterGroup/ModsButton", "PerformTransition");   // another scene's gold label follows too
		Settings.nextGiftDate = DateTime.Now;
		Click("Settings", "onAdShown");
		Assert.Equal(gold + 6, GoldManager.count());
		Assert.Equal((gold + 6).ToString(), Play.Find<Text>("Canvas/CenterGroup/Texts/goldCount").text);
	}

	[Fact]
	public void PauseUploadsTheBestScoreAndResumePicksInterstitialsByTheSettingsRows()
	{
		Play.Fresh();
		PlayerPrefs.SetInt("Game.bestScoreEndless", 1500);
		// Pausing uploads the stored endless best score as the "Best Score" statistic.
		Play.Do("pause");
		Assert.Equal(1500, PlayFabClientAPI.Statistics["Best Score"]);

		SetRow("RatioApplicationFocus", 100);   // InterstitialSort 3,1,4: AdMob, then AppLovin
		Play.Do("resume");
		Assert.True(Logged("AdMob InterstitialAd.Show"));
		Play.Do("pause");
		Play.Do("resume");
		Assert.True(Logged("AppLovin.ShowInterstitial"));
		Play.Do("pause");
		Play.Do("resume");
		Assert.True(Logged("AudienceNetwork.InterstitialAd.Show"));

		// A ratio of 0 shows no interstitial, though the resume still sets nextFocusDate forward.
		SetRow("RatioApplicationFocus", 0);
		MoveFirstSessionBack(3);
		Settings.nextFocusDate = DateTime.Now.AddMinutes(-5);
		int shows = Host.Log.Count(l => l.Contains("Interstitial"));
		Play.Do("pause");
		Play.Do("resume");
		Assert.Equal(shows, Host.Log.Count(l => l.Contains("Interstitial")));
		Assert.True(Settings.nextFocusDate > DateTime.Now.AddMinutes(-1));   // the focus ad's loading popup
	}

	[Fact]
	public void SettingsRowsAreReadByNameAndPurchasesStoredInTheDatabase()
	{
		Play.Fresh();
		// Rate opens whatever string the RatingUs row holds.
		SetRow("RatingUs", 0, "market://details?id=rated.by.row");
		Click("Canvas", "Rate");
		Assert.True(Logged("Application.OpenURL market://details?id=rated.by.row"));

		var data = new DataService("existing.db");
		// A name with no row returns null, and ActiveProductId activates only the product it is
		// given.
		Assert.Equal(30, data.GetStringWithName("RatioApplicationFocus").ValueInt);
		Assert.Null(data.GetStringWithName("NoSuchRow"));
		data.ActiveProductId(IAPManager.tear1Product);
		Assert.Equal(1, data.GetProductInfo(IAPManager.tear1Product).Active);
		Assert.Equal(0, data.GetProductInfo(IAPManager.tear2Product).Active);
	}

	[Fact]
	public void CountryCodeIsStoredOnSuccessAndFailuresStopAfterFive()
	{
		Play.Fresh();
		Assert.Equal("GET http://ip-api.com/json HTTP/1.1", CountryProxy.LastRequest);
		// Each start with a failing answer adds to the failure count; after five, no request is
		// sent.
		for (int i = 0; i < 5; i++) Restart();
		Assert.Equal(5, PlayerPrefs.GetInt("Game.countryCodeFailureCount"));
		Assert.False(Logged("WWW GET"));

		string failure = CountryProxy.Answer;
		CountryProxy.Answer = "{\"status\":\"success\",\"country\":\"Turkey\",\"countryCode\":\"TR\"}";
		try
		{
			Play.Fresh();
			Assert.Equal("TR", PlayerPrefs.GetString("CountryCode"));
			Restart();
			Assert.False(Logged("WWW GET"));
		}
		finally { CountryProxy.Answer = failure; }
	}

	[Fact]
	public void RateUsPushPromptAndReminderAnswer()
	{
		Play.Fresh();
		// A start schedules notification 1 with a 12-hour delay; rateUsAfter with 0 opens the rate
		// popup at once.
		Assert.True(Logged("NotificationManager.SendCustom id=1 delay=12:00:00"));
		Click("Settings", "rateUsAfter", "0");
		Click("Canvas/RateUsPopup(Clone)", "rateUs");
		Assert.True(Logged("Application.OpenURL market://details?id=com.quavivel.game"));
		Click("Canvas/CenterGroup/TopGroup/SettingsButton", "OpenPopup");
		Click(SettingsPopup + "/ButtonsGroup/NotificationButton", "OpenPopup");
		Click("Canvas/NotificationPopup(Clone)", "ClickedYes");
		Assert.True(Logged("OneSignal.RegisterForPushNotifications"));
	}

	[Fact]
	public void BackKeyClosesTheTopPopupAndQuitPopupAndScenesChangeBehindAFade()
	{
		Play.Fresh();
		Click("Canvas/CenterGroup/TopGroup/SettingsButton", "OpenPopup");
		Click(SettingsPopup + "/ButtonsGroup/LangButton", "OpenPopup");
		// Escape closes only the top popup, here the language popup, and leaves the settings popup
		// open.
		Play.Do("key Escape");
		Assert.Null(GameObject.Find("Canvas/LangPopup(Clone)"));
		Assert.NotNull(GameObject.Find(SettingsPopup));
		Assert.True(Logged("Android currentActivity.Call mexitGame"));
		Click("AndroidManager", "mexitGameSucceed");
		Assert.True(Logged("Application.Quit"));

		Click("Canvas", "PlayEndlessMode");
		Click("Canvas/CenterGroup/Buttons/QuitButton", "OpenPopup");
		Click("Canvas/OnQuitPopup(Clone)", "StayClicked");
		Assert.Null(GameObject.Find("Canvas/OnQuitPopup(Clone)"));
		Assert.Equal("EndslessGame", Play.Do("scene"));
		Click("Canvas/CenterGroup/Buttons/QuitButton", "OpenPopup");
		// Quitting fades in a Transition image: half a second in it is partly opaque, and after
		// another second Home is loaded.
		Play.Find<OnQuitPopupController>("Canvas/OnQuitPopup(Clone)").QuitClicked();
		Host.Run(0.5f);
		Assert.True(Play.Find<Image>("Transition").color.a is > 0f and < 1f);
		Play.Do("wait 1");
		Assert.Equal("Home", Play.Do("scene"));
	}

	[Fact]
	public void HouseVideoPlaysByTheSettingsRowsAndLinksToTheStore()
	{
		Play.Fresh();
		// A VideoAds value of 100 makes InitVideoAds play the house video; the reference click
		// opens a store link, and Close hides the image.
		SetRow("VideoAds", 100);
		Click("DataManager", "InitVideoAds");
		var image = GameObject.Find("DataManager/StreamVideo/VideoImage");
		Assert.True(image.activeInHierarchy);
		Assert.True(Logged("Done Playing Video"));
		Click("DataManager", "OnClickReference");
		Assert.True(Logged("Application.OpenURL market://details?id=com.example.housegame1"));
		Click("DataManager/StreamVideo", "Close");
		Assert.False(image.activeInHierarchy);

		// A warning logged this way sets the handler's private level field to "Warning".
		Debug.LogWarning("Stale touch detected!");
		var handler = GameObject.Find("LogOutputHandler").GetComponent<LogOutputHandler>();
		Assert.Equal("Warning", typeof(LogOutputHandler).GetField("level", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(handler));
	}

	[Fact]
	public void WeightedRandomizerHonoursTheWeightsAndNeverDrawsASwitchedOffType()
	{
		// Seed 7 makes the counts repeatable; the ranges allow sampling spread around a ratio of
		// about 1.5 and about 2.
		UnityEngine.Random.InitState(7);
		var endless = WeightedRandomizer.From(WeightedRandomizer.weightCalculation(0, 50, 0, -100, -100));
		var counts = Enumerable.Range(0, 6000).Select(_ => endless.TakeOne()).GroupBy(t => t).ToDictionary(g => g.Key, g => g.Count());
		Assert.Equal(new[] { 1, 2, 3 }, counts.Keys.OrderBy(k => k));
		Assert.InRange(counts[2] / (double)counts[1], 1.35, 1.65);
		var fifteen = WeightedRandomizer.From(WeightedRandomizer.weightCalculationMore(2048, 1024, 0));
		var drawn = Enumerable.Range(0, 3000).Select(_ => fifteen.TakeOne()).ToList();
		// A type whose weight is switched off is never drawn in 3000 tries.
		Assert.DoesNotContain(3, drawn);
		Assert.InRange(drawn.Count(t => t == 1) / (double)drawn.Count(t => t == 2), 1.75, 2.25);
	}
}

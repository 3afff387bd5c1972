// The objects of the scenes. The player starts the first scene (Home) with the objects that live for
// the whole run (the managers, and Settings with its popups), kept across scene loads; every scene has
// its Canvas.
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static GameObject Common()
	{
		Settings settings = Settings.instance == null ? RunLongObjects() : null;
		var canvas = Lay.Root("Canvas");
		Lay.At(canvas, "centerMessageGroup/Image", typeof(Image));
		Lay.Text(canvas, "centerMessageGroup/line1");
		// The splash waits inactive in the first scene until Settings.Start shows it.
		if (settings != null) settings.Splash = Lay.Inactive(Lay.At(canvas, "Splash", typeof(CanvasGroup), typeof(Image)));
		return canvas;
	}

	static Settings RunLongObjects()
	{
		Kept(Lay.Root("Lang", typeof(Lang)));
		Kept(Lay.Root("ThemeManager", typeof(ThemeManager)));
		Kept(Lay.Root("GoldManager", typeof(GoldManager)));
		var data = Kept(Lay.Root("DataManager", typeof(DataManager)));
		var video = Lay.At(data, "StreamVideo", typeof(StreamVideoController));
		video.GetComponent<StreamVideoController>().videoToPlay = new UnityEngine.Video.VideoClip("houseVideo", 3);
		Lay.Set(video.GetComponent<StreamVideoController>(), "image", Lay.Inactive(Lay.At(video, "VideoImage", typeof(RawImage))).GetComponent<RawImage>());
		Lay.Set(data.GetComponent<DataManager>(), "_streamVideo", video.GetComponent<StreamVideoController>());

		var sound = Kept(Lay.Root("SoundManager", typeof(SoundManager))).GetComponent<SoundManager>();
		sound.backgroundMusic = Lay.At(sound.gameObject, "Music", typeof(AudioSource)).GetComponent<AudioSource>();
		sound.backgroundMusic.loop = true;
		sound.backgroundMusic.clip = new AudioClip("backgroundMusic", 120f);
		foreach (var field in typeof(SoundManager).GetFields())
			if (field.FieldType == typeof(AudioClip)) field.SetValue(sound, new AudioClip(field.Name, 1f));

		var game = Kept(Lay.Root("GameManager", typeof(GameManager))).GetComponent<GameManager>();
		game.sprites = new[] { new Sprite(), new Sprite(), new Sprite(), new Sprite(), new Sprite() };

		Kept(Lay.Root("GameMasterAds", typeof(GameMasterAds)));
		Kept(Lay.Root("IAPManager", typeof(IAPManager)));
		Kept(Lay.Root("AndroidManager", typeof(AndroidManager)));
		Kept(Lay.Root("GetCountryCode", typeof(GetCountryCode)));
		Kept(Lay.Root("LogOutputHandler", typeof(LogOutputHandler)));

		var settings = Kept(Lay.Root("Settings", typeof(Settings), typeof(PopupOpener), typeof(DailyRewardCheck))).GetComponent<Settings>();
		settings.block_blank = Lay.Prefab("block_blank", typeof(Image));
		settings.messagePopup = Popup("MessagePopup", "Text");
		settings.inAppPopup = Popup("InAppPopup", "infoText");
		settings.giftPopup = Popup("GiftPopup", "Text");
		settings.giftOnlyStarPopup = Popup("GiftOnlyStarPopup", "Text");
		settings.onQuitPopup = Popup("OnQuitPopup", "Text");
		settings.onQuitPopup.AddComponent<OnQuitPopupController>();
		settings.loadingPopup = Popup("LoadingPopup", "Text");
		settings.notificationPopup = Popup("NotificationPopup", "Text");
		settings.notificationPopup.AddComponent<NotificationPromt>();
		settings.rateUsPrefab = Popup("RateUsPopup", "Text");
		settings.rateUsPrefab.AddComponent<RateUs>();
		settings.GetComponent<DailyRewardCheck>().dailyRewardPopup = DailyRewardPopup();
		return settings;
	}

	static GameObject Kept(GameObject root)
	{
		UnityEngine.Object.DontDestroyOnLoad(root);
		return root;
	}

	// The daily reward popup: its texts and the seven days, each with a waiting and a given face.
	static GameObject DailyRewardPopup()
	{
		var popup = Popup("DailyRewardPopup", "HeadText", "line1", "line2", "closeButton/Text");
		var reward = popup.AddComponent<DailyReward>();
		for (int day = 1; day <= 7; day++)
		{
			var d = Lay.At(popup, "Days/day" + day);
			Lay.Text(d, "waiting/dayText");
			Lay.Text(d, "given/dayText");
			Lay.Set(reward, "day" + day, d);
		}
		return popup;
	}

	// A board block: BlockManager of its type with the four link Images it slides and colours, its number
	// Text, and the ice of an iced block (types above 10).
	static GameObject Block(GameObject block, int type)
	{
		var manager = block.AddComponent<BlockManager>();
		block.AddComponent<AnimatedBlock>();
		manager.type = type;
		manager.textObject = Lay.Text(block, "Text");
		manager.rightBlock = Lay.At(block, "rightBlock", typeof(Image));
		manager.leftBlock = Lay.At(block, "leftBlock", typeof(Image));
		manager.upBlock = Lay.At(block, "upBlock", typeof(Image));
		manager.downBlock = Lay.At(block, "downBlock", typeof(Image));
		if (type > 10) Lay.At(block, "iced");
		return block;
	}

	// mblock1..12 of a fifteen board script, each prefab's BlockManager.type set to its number.
	static void NumberBlocks(Component board)
	{
		for (int type = 1; type <= 12; type++)
			Lay.Set(board, "mblock" + type, Block(Lay.Prefab("mblock" + type, typeof(Image)), type));
	}

	// The boost buttons under the Boost's group, named by their type, with what BoostButton finds.
	static void Boosts(Boost boost, params BoostType[] types)
	{
		foreach (var type in types)
		{
			var button = Lay.At(boost.boostGroup, type.ToString(), typeof(BoostButton)).GetComponent<BoostButton>();
			button.type = type;
			button.boostManager = boost;
			Lay.Text(button.gameObject, "goldText");
			foreach (var path in new[] { "activeBackgrounds/border", "icon", "star" })
				Lay.At(button.gameObject, path, typeof(Image));
			if (type == BoostType.Move) Lay.Text(button.gameObject, "iconText");
		}
	}

	// A popup prefab: a Popup with the Texts its code writes to.
	static GameObject Popup(string name, params string[] texts)
	{
		var popup = Lay.Prefab(name, typeof(Popup), typeof(Image));
		foreach (var path in texts) Lay.Text(popup, path);
		return popup;
	}

	// A level popup: its controller, the stars, the hidden rewarded button and the panel it resizes.
	static GameObject LevelPopup(string name, System.Type controller, params string[] texts)
	{
		var popup = Popup(name, texts);
		popup.AddComponent(controller);
		for (int star = 1; star <= 3; star++) Lay.At(popup, "Stars/star" + star, typeof(Image));
		Lay.At(popup, "nextLevelWithRewardedButton");
		Lay.At(popup, "Background/White", typeof(Image));
		return popup;
	}
}

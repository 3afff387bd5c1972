// The objects every scene holds, as the game's scenes do: the managers (the persistent ones keep
// their first copy and drop later ones), Settings with its popups, and the Canvas.
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static GameObject Common()
	{
		Lay.Root("Lang", typeof(Lang));
		Lay.Root("ThemeManager", typeof(ThemeManager));
		Lay.Root("GoldManager", typeof(GoldManager));
		var data = Lay.Root("DataManager", typeof(DataManager));
		var video = Lay.At(data, "StreamVideo", typeof(StreamVideoController));
		video.GetComponent<StreamVideoController>().videoToPlay = new UnityEngine.Video.VideoClip("houseVideo", 3);
		Lay.Set(video.GetComponent<StreamVideoController>(), "image", Lay.Inactive(Lay.At(data, "VideoImage", typeof(RawImage))).GetComponent<RawImage>());
		Lay.Set(data.GetComponent<DataManager>(), "_streamVideo", video.GetComponent<StreamVideoController>());

		var sound = Lay.Root("SoundManager", typeof(SoundManager)).GetComponent<SoundManager>();
		sound.backgroundMusic = Lay.At(sound.gameObject, "Music", typeof(AudioSource)).GetComponent<AudioSource>();
		sound.backgroundMusic.loop = true;
		sound.backgroundMusic.clip = new AudioClip("backgroundMusic", 120f);
		foreach (var field in typeof(SoundManager).GetFields())
			if (field.FieldType == typeof(AudioClip)) field.SetValue(sound, new AudioClip(field.Name, 1f));

		var game = Lay.Root("GameManager", typeof(GameManager)).GetComponent<GameManager>();
		game.sprites = new[] { new Sprite(), new Sprite(), new Sprite(), new Sprite(), new Sprite() };

		Lay.Root("GameMasterAds", typeof(GameMasterAds));
		Lay.Root("IAPManager", typeof(IAPManager));
		Lay.Root("AndroidManager", typeof(AndroidManager));
		Lay.Root("GetCountryCode", typeof(GetCountryCode));
		Lay.Root("LogOutputHandler", typeof(LogOutputHandler));

		var canvas = Lay.Root("Canvas");
		Lay.At(canvas, "Splash", typeof(CanvasGroup), typeof(Image));
		Lay.At(canvas, "centerMessageGroup/Image", typeof(Image));
		Lay.Text(canvas, "centerMessageGroup/line1");

		var settings = Lay.Root("Settings", typeof(Settings), typeof(PopupOpener), typeof(DailyRewardCheck)).GetComponent<Settings>();
		settings.Splash = canvas.transform.Find("Splash").gameObject;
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
		return canvas;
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

	// A popup prefab: a Popup with the Texts its code writes to.
	static GameObject Popup(string name, params string[] texts)
	{
		var popup = Lay.Prefab(name, typeof(Popup), typeof(Image));
		foreach (var path in texts) Lay.Text(popup, path);
		return popup;
	}
}

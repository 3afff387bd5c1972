// Bare layout standing in for the Home scene and its popups: settings (switches, language), language, shop.
// HomeParticle's floating squares are left out: decorative, nothing here reads them, and their endless tweens
// would keep every command on Home running for the 10 s that Host.Settle allows.
using UnityEngine;
using UnityEngine.UI;
using CompleteProject;

public static partial class Scenes
{
	[Scene]
	static void Home()
	{
		var canvas = Common();
		Lay.At(canvas, "Background", typeof(Image)).tag = "A1";
		Lay.Text(canvas, "CenterGroup/StatsGroup/classicBestScore").tag = "C2";
		Lay.Text(canvas, "CenterGroup/TopGroup/goldGroup/gold").tag = "C2";
		var loading = Lay.Inactive(Lay.At(canvas, "Loading", typeof(Image)));
		Lay.Set(canvas.AddComponent<HomeScene>(), "_loading", loading);
		Lay.At(canvas, "CenterGroup/ModsButton", typeof(SceneTransition)).GetComponent<SceneTransition>().scene = "Mods";
		Opener(canvas, "CenterGroup/TopGroup/goldGroup", ShopPopup());
		Opener(canvas, "CenterGroup/TopGroup/SettingsButton", SettingsPopup());
	}

	// A button whose OnClick opens a popup prefab (PopupOpener.OpenPopup).
	static void Opener(GameObject parent, string path, GameObject prefab) =>
		Lay.At(parent, path, typeof(PopupOpener)).GetComponent<PopupOpener>().popupPrefab = prefab;

	// The settings popup: each switch is a Slider whose OnValueChanged calls its SwitchController method
	// and SliderToPrefs.Switch; SliderToPrefs shows the stored state.
	static GameObject SettingsPopup()
	{
		var popup = Popup("SettingsPopup");
		popup.AddComponent<SettingsHomePopup>();
		Lay.At(popup, "ButtonsGroup/gamecenterButton");
		foreach (var name in new[] { "Sound", "Music", "DarkTheme" })
			Lay.At(popup, name + "Switch", typeof(Slider), typeof(SliderToPrefs), typeof(SwitchController))
				.GetComponent<SliderToPrefs>().playerPrefName = "Game.is" + name + "Active";
		Opener(popup, "ButtonsGroup/LangButton", LangPopup());
		Opener(popup, "ButtonsGroup/NotificationButton", GameObject.Find("Settings").GetComponent<Settings>().notificationPopup);
		return popup;
	}

	// The language popup: one ChangeLangController button for each language with strings.
	static GameObject LangPopup()
	{
		var popup = Popup("LangPopup");
		foreach (var lang in new[] { "en", "tr" })
			Lay.At(popup, "Langs/" + lang, typeof(ChangeLangController)).GetComponent<ChangeLangController>().lang = lang;
		return popup;
	}

	// The shop: Purchaser on the popup, the free gold row whose passive button it hides.
	static GameObject ShopPopup()
	{
		var popup = Popup("ShopPopup");
		var purchaser = popup.AddComponent<Purchaser>();
		Lay.Inactive(Lay.At(popup, "products/freeGold/buyButtonPassive"));
		purchaser.aa = Lay.At(popup, "products/freeGold/buyButton").transform;
		return popup;
	}
}

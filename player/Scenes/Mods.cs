// Bare layout standing in for the Mods scene: the mode cards (ModController), best scores,
// overall progress, the daily card with its countdown, and the way back to Home.
using UnityEngine;

public static partial class Scenes
{
	[Scene]
	static void Mods()
	{
		var canvas = Common();
		canvas.AddComponent<ModsScene>();
		Lay.Text(canvas, "CenterGroup/StatsGroup/classicBestScore");
		Lay.Text(canvas, "CenterGroup/StatsGroup/levelPercentage");
		Lay.Text(canvas, "CenterGroup/Texts/goldCount");
		ModCard(canvas, "Mod1", 1);
		ModCard(canvas, "Mod4", 4);
		foreach (var name in new[] { "ClassicMode", "BonusFifteenMode", "MakeFifteenMode" })
			Lay.Text(ModCard(canvas, name, 0), "scoreGroup/high_score_text");
		// The daily card; its button calls ModsScene.ClickedDailyMod (on Canvas), which opens DailyGame.
		var daily = Lay.At(canvas, "CenterGroup/Mods/Mod5");
		Lay.Text(daily, "Text");
		Lay.Text(daily, "waiting/Text");
		Lay.At(daily, "played");
		Lay.At(daily, "badge");
		Lay.At(canvas, "CenterGroup/BackButton", typeof(SceneTransition)).GetComponent<SceneTransition>().scene = "Home";
	}

	// A mode card: its title, score line and the mode number it stands for.
	static GameObject ModCard(GameObject canvas, string name, int mod)
	{
		var card = Lay.At(canvas, "CenterGroup/Mods/" + name, typeof(ModController));
		card.GetComponent<ModController>().mod = mod;
		Lay.Text(card, "Text");
		Lay.Text(card, "scoreGroup/Text");
		return card;
	}
}

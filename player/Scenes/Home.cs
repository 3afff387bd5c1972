// Bare layout standing in for the Home scene.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	[Scene]
	static void Home()
	{
		var canvas = Common();
		Lay.Text(canvas, "CenterGroup/StatsGroup/classicBestScore");
		Lay.Text(canvas, "CenterGroup/TopGroup/goldGroup/gold");
		var loading = Lay.Inactive(Lay.At(canvas, "Loading", typeof(Image)));
		Lay.Set(canvas.AddComponent<HomeScene>(), "_loading", loading);
		Lay.At(canvas, "CenterGroup/ModsButton", typeof(SceneTransition)).GetComponent<SceneTransition>().scene = "Mods";
	}
}

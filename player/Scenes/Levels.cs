// Bare layout standing in for the Levels scene: the level list of the selected mode and group
// (LevelsManager, one LevelsBlockController block per level in a ScrollSnapRect), the progress bar,
// and the camera the list tints. The object named LevelsManager carries the transition to GameLevel.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	[Scene]
	static void Levels()
	{
		var canvas = Common();
		Lay.Root("MainCamera", typeof(Camera));
		Lay.Text(canvas, "TopGroup/levels_head");
		Lay.At(canvas, "TopGroup/levelsBar/Bar/fillBackground");
		Lay.Text(canvas, "CenterGroup/goldText");
		var content = Lay.At(canvas, "CenterGroup/Mask/Scroll/Content");
		Lay.At(canvas, "CenterGroup/Mask/Scroll", typeof(ScrollRect), typeof(ScrollSnapRect)).GetComponent<ScrollRect>().content = content.GetComponent<RectTransform>();

		var manager = Lay.Root("LevelsManager", typeof(LevelsManager), typeof(SceneTransition));
		manager.GetComponent<SceneTransition>().scene = "GameLevel";
		var block = Lay.Prefab("LevelsBlock", typeof(LevelsBlockController), typeof(Image)).GetComponent<LevelsBlockController>();
		block.active = Lay.Inactive(Lay.At(block.gameObject, "active"));
		for (int i = 1; i <= 3; i++) Lay.At(block.active, "stars/star" + i, typeof(Image));
		block.text = Lay.Text(block.active, "Text");
		block.locked = Lay.At(block.gameObject, "locked");
		manager.GetComponent<LevelsManager>().levelsBlock = block.gameObject;
	}
}

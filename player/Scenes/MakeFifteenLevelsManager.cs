// Bare layout standing in for the MakeFifteenLevelsManager scene (Make Fifteen level list) and its level button prefab.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	[Scene]
	static void MakeFifteenLevelsManager()
	{
		var canvas = Common();
		Lay.Text(canvas, "TopGroup/levels_head");
		Lay.At(canvas, "TopGroup/levelsBar/Bar/fillBackground", typeof(Image));
		Lay.Text(canvas, "CenterGroup/goldText");
		Lay.Text(canvas, "PlayModeGroup/textGroup/bestText");
		var scroll = Lay.At(canvas, "CenterGroup/Mask/Scroll", typeof(ScrollRect), typeof(ScrollSnapRect));
		scroll.GetComponent<ScrollRect>().content = Lay.At(scroll, "Content").GetComponent<RectTransform>();

		// A level button opens the level through this object's SceneTransition.
		var root = Lay.Root("LevelsManager", typeof(global::MakeFifteenLevelsManager), typeof(SceneTransition));
		root.GetComponent<SceneTransition>().scene = "MakeFifteenLevel";
		// global:: reaches the component class, since the method name MakeFifteenLevelsManager
		// shadows it inside Scenes.
		var manager = root.GetComponent<global::MakeFifteenLevelsManager>();
		// Unlike the Bonus Fifteen list, lockedGroup sits under CenterGroup and is handed to the
		// manager straight from Lay.At.
		manager.lockedGroup = Lay.At(canvas, "CenterGroup/lockedGroup", typeof(Image));
		Lay.Text(manager.lockedGroup, "Text");

		// The prefab layout matches the Bonus Fifteen list: block.active is the initially inactive
		// child, and Text and stars/star1 to star3 hang under it, so these paths are relative to
		// active.
		var block = Lay.Prefab("levelBlock", typeof(Image), typeof(MakeFifteenLevelBlockController)).GetComponent<MakeFifteenLevelBlockController>();
		block.active = Lay.Inactive(Lay.At(block.gameObject, "active"));
		block.text = Lay.Text(block.active, "Text");
		for (int star = 1; star <= 3; star++) Lay.At(block.active, "stars/star" + star, typeof(Image));
		block.locked = Lay.At(block.gameObject, "locked", typeof(Image));
		manager.levelsBlock = block.gameObject;
	}
}

// Bare layout standing in for the BonusFifteenLevelsManager scene: the Bonus Fifteen level list.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	[Scene]
	static void BonusFifteenLevelsManager()
	{
		var canvas = Common();
		var scroll = Lay.At(canvas, "CenterGroup/Mask/Scroll", typeof(ScrollRect), typeof(ScrollSnapRect));
		// Any GameObject built through the stub constructor gets a RectTransform, so the Content
		// object always yields one for ScrollRect.content.
		scroll.GetComponent<ScrollRect>().content = Lay.At(scroll, "Content").GetComponent<RectTransform>();
		Lay.Text(canvas, "CenterGroup/goldText");
		Lay.Text(canvas, "TopGroup/levels_head");
		Lay.At(canvas, "TopGroup/levelsBar/Bar/fillBackground", typeof(Image));
		Lay.Text(canvas, "PlayModeGroup/textGroup/bestText");
		var locked = Lay.At(canvas, "lockedGroup", typeof(Image));
		Lay.Text(locked, "Text");

		var block = Lay.Prefab("levelBlock", typeof(Image), typeof(BonusFifteenLevelBlockController));
		var controller = block.GetComponent<BonusFifteenLevelBlockController>();
		// The active child starts out inactive; the text and the three stars live under it, at
		// active/Text and active/stars/star1 to star3.
		controller.active = Lay.Inactive(Lay.At(block, "active"));
		controller.text = Lay.Text(block, "active/Text");
		for (int i = 1; i <= 3; i++) Lay.At(block, "active/stars/star" + i, typeof(Image));
		controller.locked = Lay.At(block, "locked", typeof(Image));

		// global:: is required because inside Scenes the name BonusFifteenLevelsManager means this
		// method, which shadows the component class.
		var root = Lay.Root("LevelsManager", typeof(global::BonusFifteenLevelsManager), typeof(SceneTransition));
		root.GetComponent<SceneTransition>().scene = "BonusFifteenLevel";
		var manager = root.GetComponent<global::BonusFifteenLevelsManager>();
		manager.levelsBlock = block;
		manager.lockedGroup = locked;
	}
}

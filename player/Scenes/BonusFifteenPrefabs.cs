// Bare layouts shared by the Bonus Fifteen scenes: number blocks, boost buttons, score texts, popups.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	// A number block (mblockN): the four side images a BlockManager slides and colours, and its number Text.
	static GameObject BfBlock(GameObject g, int type)
	{
		var block = g.GetComponent<BlockManager>() ?? g.AddComponent<BlockManager>();
		g.AddComponent<AnimatedBlock>();
		block.type = type;
		block.upBlock = Lay.At(g, "upBlock", typeof(Image));
		block.downBlock = Lay.At(g, "downBlock", typeof(Image));
		block.leftBlock = Lay.At(g, "leftBlock", typeof(Image));
		block.rightBlock = Lay.At(g, "rightBlock", typeof(Image));
		Lay.Text(g, "Text");
		return g;
	}

	// mblock1..12 of a board script, each prefab's BlockManager.type set to its number.
	static void BfBlocks(Component board)
	{
		for (int i = 1; i <= 12; i++)
			Lay.Set(board, "mblock" + i, BfBlock(Lay.Prefab("mblock" + i), i));
	}

	static BoostButton BfBoost(GameObject group, string name, BoostType type, Boost boost)
	{
		var g = Lay.At(group, name, typeof(BoostButton));
		Lay.Text(g, "goldText");
		Lay.At(g, "activeBackgrounds/border", typeof(Image));
		Lay.At(g, "icon", typeof(Image));
		Lay.At(g, "star", typeof(Image));
		if (type == BoostType.Move) Lay.Text(g, "iconText");
		var button = g.GetComponent<BoostButton>();
		button.type = type;
		button.boostManager = boost;
		return button;
	}

	// What both Bonus Fifteen games find on their canvas: board, score texts, pause button with its popup,
	// the boost group and the sliding message; the manager object with its board script and Boost.
	static GameObject BfGame(GameObject canvas, params System.Type[] manager)
	{
		Lay.At(canvas, "CenterGroup/Board");
		foreach (var name in new[] { "bestScore", "score", "gold", "scoreAnimation" })
			Lay.Text(canvas, "CenterGroup/ScoreGroup/" + name);
		var pause = Popup("SettingsPopup");
		Lay.At(pause, "RetryButton", typeof(RetryController));
		Lay.At(pause, "ModesButton", typeof(SceneTransition)).GetComponent<SceneTransition>().scene = "Mods";
		Lay.At(canvas, "CenterGroup/Buttons/PauseButton", typeof(PopupOpener)).GetComponent<PopupOpener>().popupPrefab = pause;
		var message = Lay.At(canvas, "bonusMessage");
		message.transform.localPosition = new Vector3(-2000, 0, 0);
		Lay.Text(message, "Text");
		var root = Lay.Root(manager[0].Name, manager);
		root.AddComponent<Boost>().boostGroup = Lay.At(canvas, "CenterGroup/Boosts");
		Lay.Set(root.GetComponent(manager[0]), "bonusMessageObject", message);
		return root;
	}
}

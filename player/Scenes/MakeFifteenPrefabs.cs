// Bare prefabs and shapes shared by the Make Fifteen scenes (MakeFifteen, MakeFifteenLevel): the
// number blocks mblock1-12, boost buttons, the score group and the pause popup.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	// A number block: four link images that slide out when joined, and the number Text. Under parent when
	// given (the board picture of a popup), else a prefab.
	static GameObject MFBlock(string name, int type, GameObject parent = null)
	{
		var block = parent == null ? Lay.Prefab(name, typeof(Image), typeof(AnimatedBlock)) : Lay.At(parent, name, typeof(Image));
		var manager = block.AddComponent<BlockManager>();
		manager.type = type;
		manager.rightBlock = Lay.At(block, "rightBlock", typeof(Image));
		manager.leftBlock = Lay.At(block, "leftBlock", typeof(Image));
		manager.upBlock = Lay.At(block, "upBlock", typeof(Image));
		manager.downBlock = Lay.At(block, "downBlock", typeof(Image));
		Lay.Text(block, "Text");
		return block;
	}

	// The mblock1..mblock12 fields of a Make Fifteen board manager.
	static void MFBlocks(BoardManager board)
	{
		for (int type = 1; type <= 12; type++)
			Lay.Set(board, "mblock" + type, MFBlock("mblock" + type, type));
	}

	static BoostButton MFBoost(GameObject group, string name, BoostType type, Boost boost)
	{
		var button = Lay.At(group, name, typeof(BoostButton)).GetComponent<BoostButton>();
		button.type = type;
		button.boostManager = boost;
		Lay.Text(button.gameObject, "goldText");
		Lay.At(button.gameObject, "activeBackgrounds/border", typeof(Image));
		Lay.At(button.gameObject, "icon", typeof(Image));
		Lay.At(button.gameObject, "star", typeof(Image));
		return button;
	}

	// Score texts, the board, the message that slides in, and the pause button whose popup retries or goes home.
	static void MFGameCanvas(GameObject canvas)
	{
		foreach (var name in new[] { "bestScore", "score", "gold", "scoreAnimation" })
			Lay.Text(canvas, "CenterGroup/ScoreGroup/" + name);
		Lay.At(canvas, "CenterGroup/Board");
		Lay.Text(canvas, "bonusMessage/Text").transform.parent.localPosition = new Vector3(-2000, 0, 0);
		var pause = Popup("SettingsPopup");
		Lay.At(pause, "RetryButton", typeof(RetryController));
		Lay.At(pause, "HomeButton", typeof(SceneTransition)).GetComponent<SceneTransition>().scene = "Home";
		Lay.At(canvas, "CenterGroup/Buttons/PauseButton", typeof(PopupOpener)).GetComponent<PopupOpener>().popupPrefab = pause;
	}
}

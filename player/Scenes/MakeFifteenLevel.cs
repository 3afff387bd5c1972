// Bare layout standing in for the MakeFifteenLevel scene (one Make Fifteen level) and its popups.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	[Scene]
	static void MakeFifteenLevel()
	{
		var canvas = Common();
		MFGameCanvas(canvas);
		Lay.Text(canvas, "CenterGroup/levelBar/levelText");
		Lay.Text(canvas, "CenterGroup/levelBar/moveGroup/moveCount");
		Lay.At(canvas, "CenterGroup/levelBar/blockGrid");

		var root = Lay.Root("MakeFifteenLevelManager", typeof(MakeFifteenLevelManager), typeof(MakeFifteenLevelBoardManager), typeof(Boost));
		var manager = root.GetComponent<MakeFifteenLevelManager>();
		var board = root.GetComponent<MakeFifteenLevelBoardManager>();
		var boost = root.GetComponent<Boost>();
		boost.boostGroup = Lay.At(canvas, "BottomGroup/Boosts");
		Boosts(boost, BoostType.Thunderstorm, BoostType.Move);
		NumberBlocks(board);
		// Wall and empty cells: tapped like blocks, never joined, no number.
		board.mblock70 = Lay.Prefab("mblock70", typeof(Image), typeof(BlockManager));
		board.mblock80 = Lay.Prefab("mblock80", typeof(BlockManager));
		board.mblock70.GetComponent<BlockManager>().type = 70;
		board.mblock80.GetComponent<BlockManager>().type = 80;
		manager.bonusMessageObject = canvas.transform.Find("bonusMessage").gameObject;

		manager.levelBlock = Lay.Prefab("levelBlock", typeof(Image));
		Lay.Text(manager.levelBlock, "Text");
		manager.levelPassedPrefab = MFLevelPopup("MakeFifteenLevelPassedPrefab", typeof(MakeFifteenLevelPassedController), "Text", "gold_row/gold");
		manager.gameOverPrefab = MFLevelPopup("MakeFifteenLevelGameOverPrefab", typeof(MakeFifteenLevelGameOverController), "levelText");
		Lay.At(manager.gameOverPrefab, "videoAds");
	}

	// A level popup: its controller, the stars, the hidden rewarded button and the panel it resizes.
	static GameObject MFLevelPopup(string name, System.Type controller, params string[] texts)
	{
		var popup = Popup(name, texts);
		popup.AddComponent(controller);
		for (int star = 1; star <= 3; star++) Lay.At(popup, "Stars/star" + star, typeof(Image));
		Lay.At(popup, "nextLevelWithRewardedButton");
		Lay.At(popup, "Background/White", typeof(Image));
		return popup;
	}
}

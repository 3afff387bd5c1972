// Bare layout standing in for the BonusFifteenLevel scene (a Bonus Fifteen level) and its popups.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	[Scene]
	static void BonusFifteenLevel()
	{
		var canvas = Common();
		Lay.At(canvas, "CenterGroup/levelBar/blockGrid");
		Lay.Text(canvas, "CenterGroup/levelBar/levelText");
		Lay.Text(canvas, "CenterGroup/levelBar/moveGroup/moveCount");
		var root = BfGame(canvas, typeof(BonusFifteenLevelManager), typeof(BonusFifteenLevelBoardManager));
		var boost = root.GetComponent<Boost>();
		// Unlike the endless BonusFifteen scene, the level scene lists BoostType.Move besides
		// Thunderstorm.
		Boosts(boost, BoostType.Thunderstorm, BoostType.Move);
		var board = root.GetComponent<BonusFifteenLevelBoardManager>();
		NumberBlocks(board);
		// Lay.Prefab adds the BlockManager first, so the type set on the next line has a component
		// to land on; here both mblock70 and mblock80 also carry an Image.
		board.mblock70 = Lay.Prefab("mblock70", typeof(BlockManager), typeof(Image));
		board.mblock70.GetComponent<BlockManager>().type = 70;
		board.mblock80 = Lay.Prefab("mblock80", typeof(BlockManager), typeof(Image));
		board.mblock80.GetComponent<BlockManager>().type = 80;

		var manager = root.GetComponent<BonusFifteenLevelManager>();
		manager.levelBlock = Lay.Prefab("levelBlock", typeof(Image));
		Lay.Text(manager.levelBlock, "Text");

		manager.levelPassedPrefab = LevelPopup("BonusFifteenLevelPassedPrefab", typeof(BonusFifteenLevelPassedController), "Text", "gold_row/gold");

		// The game-over popup is built with Popup and AddComponent, while the passed popup comes
		// from LevelPopup with its controller type and text paths.
		var over = Popup("BonusFifteenLevelGameOverPrefab", "levelText");
		over.AddComponent<BonusFifteenLevelGameOverController>();
		Lay.At(over, "videoAds");
		manager.gameOverPrefab = over;
	}
}

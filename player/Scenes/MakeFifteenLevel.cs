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

		// Built with Lay.Root like MakeFifteen, so this Boost also needs its boostGroup set by
		// hand.
		var root = Lay.Root("MakeFifteenLevelManager", typeof(MakeFifteenLevelManager), typeof(MakeFifteenLevelBoardManager), typeof(Boost));
		var manager = root.GetComponent<MakeFifteenLevelManager>();
		var board = root.GetComponent<MakeFifteenLevelBoardManager>();
		var boost = root.GetComponent<Boost>();
		boost.boostGroup = Lay.At(canvas, "BottomGroup/Boosts");
		Boosts(boost, BoostType.Thunderstorm, BoostType.Move);
		NumberBlocks(board);
		// Wall and empty cells: tapped like blocks, never joined, no number.
		board.mblock70 = Lay.Prefab("mblock70", typeof(Image), typeof(BlockManager));
		// mblock80 gets no Image here, unlike mblock70 and unlike the BonusFifteenLevel scene,
		// where both have one.
		board.mblock80 = Lay.Prefab("mblock80", typeof(BlockManager));
		board.mblock70.GetComponent<BlockManager>().type = 70;
		board.mblock80.GetComponent<BlockManager>().type = 80;
		// Same precondition as in the MakeFifteen scene: bonusMessage must already be under the
		// canvas.
		manager.bonusMessageObject = canvas.transform.Find("bonusMessage").gameObject;

		manager.levelBlock = Lay.Prefab("levelBlock", typeof(Image));
		Lay.Text(manager.levelBlock, "Text");
		manager.levelPassedPrefab = LevelPopup("MakeFifteenLevelPassedPrefab", typeof(MakeFifteenLevelPassedController), "Text", "gold_row/gold");
		// Both level popups come from LevelPopup here; the game-over one then gets a videoAds
		// child, as the Bonus Fifteen level's game-over popup built with Popup does.
		manager.gameOverPrefab = LevelPopup("MakeFifteenLevelGameOverPrefab", typeof(MakeFifteenLevelGameOverController), "levelText");
		Lay.At(manager.gameOverPrefab, "videoAds");
	}
}

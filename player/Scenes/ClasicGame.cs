// Bare layout standing in for the ClasicGame scene (Classic mode, from Mods) and its prefabs:
// the blocks, the game-over popup with its board image.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	[Scene]
	static void ClasicGame()
	{
		var canvas = Common();
		Lay.Text(canvas, "CenterGroup/ScoreGroup/score", "0");
		Lay.Text(canvas, "CenterGroup/ScoreGroup/bestScore", "0");
		Lay.Text(canvas, "focusGroup/classicTutorialText/Text");
		Lay.At(canvas, "CenterGroup/Board");
		Lay.At(canvas, "CenterGroup/Buttons/RetryButton", typeof(RetryController));
		Lay.At(canvas, "CenterGroup/Buttons/PauseButton");
		// "Mods" is the same scene the game-over popups of BonusFifteen and MakeFifteen lead back
		// to.
		Lay.At(canvas, "CenterGroup/Buttons/HomeButton", typeof(SceneTransition)).GetComponent<SceneTransition>().scene = "Mods";

		var game = Lay.Root("ClasicManager", typeof(ClasicManager), typeof(ClasicBoardManager));
		var board = game.GetComponent<ClasicBoardManager>();
		// Each block prefab goes through Block with the number in its name, block1 with 1 up to
		// block4 with 4, and is stored in the matching ClasicBoardManager field.
		board.block1 = Block(Lay.Prefab("block1"), 1);
		board.block2 = Block(Lay.Prefab("block2"), 2);
		board.block3 = Block(Lay.Prefab("block3"), 3);
		board.block4 = Block(Lay.Prefab("block4"), 4);

		var popup = Popup("ClasicGameOverPopup", "score");
		popup.AddComponent<ClasicGameOverPopup>();
		Lay.At(popup, "videoAds");
		// 8 by 8 gives block_11 to block_88, 64 cells under BoardImage, each passed to Block with
		// 0.
		for (int x = 1; x <= 8; x++)
			for (int y = 1; y <= 8; y++)
				Block(Lay.At(popup, "BoardImage/block_" + x + y), 0);
		game.GetComponent<ClasicManager>().gameOverPrefab = popup;
	}
}

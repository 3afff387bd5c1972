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
		Lay.At(canvas, "CenterGroup/Buttons/HomeButton", typeof(SceneTransition)).GetComponent<SceneTransition>().scene = "Mods";

		var game = Lay.Root("ClasicManager", typeof(ClasicManager), typeof(ClasicBoardManager));
		var board = game.GetComponent<ClasicBoardManager>();
		board.block1 = ClasicBlock(Lay.Prefab("block1"), 1);
		board.block2 = ClasicBlock(Lay.Prefab("block2"), 2);
		board.block3 = ClasicBlock(Lay.Prefab("block3"), 3);
		board.block4 = ClasicBlock(Lay.Prefab("block4"), 4);

		var popup = Popup("ClasicGameOverPopup", "score");
		popup.AddComponent<ClasicGameOverPopup>();
		Lay.At(popup, "videoAds");
		for (int x = 1; x <= 8; x++)
			for (int y = 1; y <= 8; y++)
				ClasicBlock(Lay.At(popup, "BoardImage/block_" + x + y), 0);
		game.GetComponent<ClasicManager>().gameOverPrefab = popup;
	}

	// A block: BlockManager with its four link Images and the Text of its number.
	static GameObject ClasicBlock(GameObject block, int type)
	{
		var manager = block.AddComponent<BlockManager>();
		block.AddComponent<AnimatedBlock>();
		manager.type = type;
		manager.rightBlock = Lay.At(block, "rightBlock", typeof(Image));
		manager.leftBlock = Lay.At(block, "leftBlock", typeof(Image));
		manager.upBlock = Lay.At(block, "upBlock", typeof(Image));
		manager.downBlock = Lay.At(block, "downBlock", typeof(Image));
		manager.textObject = Lay.Text(block, "Text");
		return block;
	}
}

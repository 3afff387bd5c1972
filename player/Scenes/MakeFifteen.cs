// Bare layout standing in for the MakeFifteen scene (endless Make Fifteen) and its popups.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	[Scene]
	static void MakeFifteen()
	{
		var canvas = Common();
		MFGameCanvas(canvas);
		var tutorial = Lay.At(canvas, "BottomGroup/makeFifteenTutorialText");
		tutorial.transform.localPosition = new Vector3(-2000, 0, 0);
		Lay.Text(tutorial, "Text");
		Lay.At(tutorial, "border", typeof(Image));
		Lay.At(tutorial, "Image", typeof(Image));

		// Unlike BonusFifteen, which goes through BfGame, this scene builds its root directly with
		// Lay.Root and adds Boost itself, so boostGroup is wired here by hand.
		var root = Lay.Root("MakeFifteenManager", typeof(MakeFifteenManager), typeof(MakeFifteenBoardManager), typeof(Boost));
		var manager = root.GetComponent<MakeFifteenManager>();
		var boost = root.GetComponent<Boost>();
		boost.boostGroup = Lay.At(canvas, "BottomGroup/Boosts");
		Boosts(boost, BoostType.Thunderstorm);
		NumberBlocks(root.GetComponent<MakeFifteenBoardManager>());
		// bonusMessage must already be a child of the canvas when this runs: nothing in this
		// method makes it, and a null from Find would make .gameObject throw.
		manager.bonusMessageObject = canvas.transform.Find("bonusMessage").gameObject;

		// Continue popup: its buttons send ContinueGame or ContinueCanceled to MakeFifteenManager and close it.
		manager.rewardedContinuePopup = Popup("RewardedContinuePopup");
		Lay.At(manager.rewardedContinuePopup, "ButtonsYesNo/ContinueWithStar");
		Lay.At(manager.rewardedContinuePopup, "ButtonsYesNo/Close");

		var over = Popup("MakeFifteenGameOverPopup", "BoardGroup/earned/gold", "BoardGroup/score", "goldGroup/gold", "BetterThan/Text");
		over.AddComponent<MakeFifteenGameOverPopup>();
		Lay.At(over, "ModesScene/badge");
		Lay.At(over, "ModesScene", typeof(SceneTransition)).GetComponent<SceneTransition>().scene = "Mods";
		Lay.At(over, "2xStar");
		Lay.At(over, "RetryButton", typeof(RetryController));
		// 5 by 5 board image: block_11 to block_55, 25 cells, each with an Image and passed to
		// Block with 0.
		for (int x = 1; x <= 5; x++)
			for (int y = 1; y <= 5; y++)
				Block(Lay.At(over, "BoardGroup/BoardImage/block_" + x + y, typeof(Image)), 0);
		manager.gameOverPrefab = over;

		manager.makeFifteenCompletedPopup = Popup("MakeFifteenCompletedPopup");
		Lay.At(manager.makeFifteenCompletedPopup, "RetryButton", typeof(RetryController));
		// The completed popup offers Retry and a way back to "Home", while the game-over popup
		// leads to "Mods".
		Lay.At(manager.makeFifteenCompletedPopup, "HomeButton", typeof(SceneTransition)).GetComponent<SceneTransition>().scene = "Home";
	}
}

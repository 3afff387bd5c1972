// Bare layout standing in for the BonusFifteen scene (the endless Bonus Fifteen game) and its popups.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	[Scene]
	static void BonusFifteen()
	{
		var canvas = Common();
		var tutorial = Lay.At(canvas, "BottomGroup/bonusFifteenTutorialText");
		// The tutorial is placed at local x -2000, the same offset the MakeFifteen scene gives its
		// own tutorial.
		tutorial.transform.localPosition = new Vector3(-2000, 0, 0);
		Lay.Text(tutorial, "Text");
		Lay.At(tutorial, "border", typeof(Image));
		Lay.At(tutorial, "Image", typeof(Image));
		// BfGame is not given Boost, yet root.GetComponent<Boost>() below must find one; all three
		// GetComponent calls on root depend on what BfGame adds to it.
		var root = BfGame(canvas, typeof(BonusFifteenManager), typeof(BonusFifteenBoardManager));
		var boost = root.GetComponent<Boost>();
		Boosts(boost, BoostType.Thunderstorm);
		NumberBlocks(root.GetComponent<BonusFifteenBoardManager>());
		var manager = root.GetComponent<BonusFifteenManager>();

		var over = Popup("BonusFifteenGameOverPopup", "BoardGroup/earned/gold", "BoardGroup/score", "goldGroup/gold", "BetterThan/Text");
		over.AddComponent<BonusFifteenGameOverPopup>();
		Lay.At(over, "ModesScene", typeof(SceneTransition)).GetComponent<SceneTransition>().scene = "Mods";
		Lay.At(over, "ModesScene/badge");
		Lay.At(over, "2xStar");
		Lay.At(over, "RetryButton", typeof(RetryController));
		// x and y stay single digits, so "block_" + x + y is an unambiguous two-digit name (x 2, y
		// 5 gives block_25); the 6 by 6 loop covers block_11 to block_66, 36 cells, each passed to
		// Block with 0.
		for (int x = 1; x <= 6; x++)
			for (int y = 1; y <= 6; y++)
				Block(Lay.At(over, "BoardGroup/BoardImage/block_" + x + y), 0);
		manager.gameOverPrefab = over;

		var more = Popup("RewardedContinuePopup", "countDown");
		var continuePopup = more.AddComponent<BonusFifteenRewardedContinuePopup>();
		continuePopup.StarText = Lay.Text(more, "ButtonsYesNo/ContinueWithStar/Text");
		Lay.At(more, "ButtonsYesNo/ContinueWithRewarded");
		continuePopup.loadingBar = Lay.At(more, "loadingBar", typeof(Image));
		// Find("countDown") resolves only because "countDown" was among the paths given to Popup
		// above; no other line here creates it.
		continuePopup.countDownText = more.transform.Find("countDown").GetComponent<Text>();
		manager.rewardedContinuePopup = more;

		var video = Popup("RewardedVideoPopup", "infoText", "goldGroup/gold");
		var videoPopup = video.AddComponent<BonusFifteenRewardedVideoPopup>();
		videoPopup.filledImage = Lay.At(video, "filledImage", typeof(Image)).GetComponent<Image>();
		// infoText and goldGroup/gold likewise come from the paths given to Popup, while
		// filledImage and both button groups are made here with Lay.At.
		videoPopup.infoText = video.transform.Find("infoText").GetComponent<Text>();
		videoPopup.goldText = video.transform.Find("goldGroup/gold").GetComponent<Text>();
		videoPopup.buttonsYesNo = Lay.At(video, "ButtonsYesNo");
		videoPopup.buttonsOkey = Lay.At(video, "ButtonsOkey");
		manager.rewardedVideoPopup = video;
	}
}

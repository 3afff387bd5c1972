// Bare layout standing in for the EndslessGame scene (Endless mode, from Home) and its prefabs:
// the blocks, the boost bar, the tutorial panel, the goals, the bonus message and the popups
// (continue, rewarded video, game over with its board image, pause, goals).
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	[Scene]
	static void EndslessGame()
	{
		var canvas = Common();
		foreach (var name in new[] { "bestScore", "score", "gold", "scoreAnimation" })
			Lay.Text(canvas, "CenterGroup/ScoreGroup/" + name);
		Lay.At(canvas, "CenterGroup/Board");
		Lay.At(canvas, "CenterGroup/BoardHighlight/fingerGroup");

		var tutorial = Lay.At(canvas, "BottomGroup/endlessTutorialText");
		Lay.Text(tutorial, "Text");
		Lay.At(tutorial, "border", typeof(Image));
		Lay.At(tutorial, "Image", typeof(Image));
		for (int i = 1; i <= 4; i++) Lay.At(tutorial, "Animation" + i, typeof(Animator));

		var game = Lay.Root("EndlessManager", typeof(EndlessManager), typeof(EndlessBoardManager), typeof(Boost));
		var manager = game.GetComponent<EndlessManager>();
		var boost = game.GetComponent<Boost>();
		boost.boostGroup = Lay.At(canvas, "BottomGroup/BoostGroup");
		Lay.At(boost.boostGroup, "background");
		Boosts(boost, BoostType.Thunderstorm);

		var board = game.GetComponent<EndlessBoardManager>();
		foreach (var field in typeof(BoardManager).GetFields())
			if (field.FieldType == typeof(GameObject) && field.Name.StartsWith("block"))
				field.SetValue(board, Block(Lay.Prefab(field.Name), int.Parse(field.Name.Substring(5))));

		var goal = Lay.At(canvas, "CenterGroup/GoalBar", typeof(GoalManager)).GetComponent<GoalManager>();
		goal.particles = Lay.Inactive(Lay.At(goal.gameObject, "particles"));
		goal.icon = Lay.At(goal.gameObject, "icon", typeof(Image)).GetComponent<Image>();
		goal.sprites = new[] { new Sprite(), new Sprite(), new Sprite(), new Sprite(), new Sprite(), new Sprite() };
		manager.goalManager = goal;

		var message = Lay.At(canvas, "BonusMessage");
		Lay.Text(message, "Text");
		Lay.At(message, "combo_text/text", typeof(Image));
		Lay.At(message, "block/background", typeof(Image));
		Lay.Text(message, "block/text");
		manager.bonusMessageObject = message;

		// The pause button (and the back key) opens the pause popup, whose Home button leaves the game.
		var pause = Popup("SettingsPopup");
		Lay.At(pause, "HomeButton", typeof(SceneTransition)).GetComponent<SceneTransition>().scene = "Home";
		Lay.At(canvas, "CenterGroup/Buttons/PauseButton", typeof(PopupOpener)).GetComponent<PopupOpener>().popupPrefab = pause;
		// The quit button asks before leaving for Home (Settings' quit popup).
		Lay.At(canvas, "CenterGroup/Buttons/QuitButton", typeof(PopupOpener)).GetComponent<PopupOpener>().popupPrefab = Settings.instance.onQuitPopup;
		// The goals button opens the goal list: the goal to claim and the next one.
		var goals = Popup("GoalsPopup");
		var goalGroup = goals.AddComponent<GoalGroupManager>();
		goalGroup.goalText = Lay.Text(goals, "goalText");
		goalGroup.nextGoalText = Lay.Text(goals, "nextGoalText");
		Lay.At(canvas, "CenterGroup/Buttons/GoalsButton", typeof(PopupOpener)).GetComponent<PopupOpener>().popupPrefab = goals;

		var proceed = Popup("RewardedContinuePopup");
		var continuePopup = proceed.AddComponent<EndlessRewardedContinuePopup>();
		Lay.At(proceed, "ButtonsYesNo/ContinueWithRewarded", typeof(Image));
		continuePopup.StarText = Lay.Text(proceed, "ButtonsYesNo/ContinueWithStar/Text");
		continuePopup.loadingBar = Lay.At(proceed, "loadingBar", typeof(Image));
		continuePopup.countDownText = Lay.Text(proceed, "countDownText");
		manager.rewardedContinuePopup = proceed;

		var rewarded = Popup("RewardedVideoPopup");
		var video = rewarded.AddComponent<rewardedVideoPopup>();
		video.filledImage = Lay.At(rewarded, "filledImage", typeof(Image)).GetComponent<Image>();
		video.infoText = Lay.Text(rewarded, "infoText");
		video.goldText = Lay.Text(rewarded, "goldGroup/gold", "0");
		video.buttonsYesNo = Lay.At(rewarded, "ButtonsYesNo");
		video.buttonsOkey = Lay.At(rewarded, "ButtonsOkey");
		manager.rewardedVideoPopup = rewarded;

		var over = Popup("EndlessGameOverPopup", "BoardGroup/earned/gold", "BoardGroup/score", "goldGroup/gold");
		over.AddComponent<EndlessGameOverPopup>();
		Lay.At(over, "2xStar", typeof(Image));
		Lay.At(over, "RetryButton", typeof(RetryController));
		for (int x = 1; x <= 6; x++)
			for (int y = 1; y <= 6; y++)
				Block(Lay.At(over, "BoardGroup/BoardImage/block_" + x + y), 0);
		manager.gameOverPrefab = over;
	}
}

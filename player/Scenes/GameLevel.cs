// Bare layout standing in for the GameLevel scene and its prefabs: the level bar (goals, moves or time),
// score and gold, the board, the Move/Thunderstorm/Magnet boost buttons, and LevelManager with
// LevelBoardManager and Boost on one object with the block, goal and popup prefabs it is given.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	[Scene]
	static void GameLevel() => LevelGame("Levels");

	// Shared with DailyGame; back is the scene its back button returns to.
	static void LevelGame(string back)
	{
		var canvas = Common();
		Lay.At(canvas, "CenterGroup/levelBar/blockGrid");
		Lay.Text(canvas, "CenterGroup/levelBar/levelText");
		Lay.Text(canvas, "CenterGroup/levelBar/moveGroup/Text");
		Lay.Text(canvas, "CenterGroup/levelBar/moveGroup/moveCount");
		foreach (var name in new[] { "bestScore", "score", "gold" }) Lay.Text(canvas, "CenterGroup/ScoreGroup/" + name);
		Lay.At(canvas, "CenterGroup/Buttons/RetryButton", typeof(RetryController));
		Lay.At(canvas, "CenterGroup/Board");
		Lay.At(canvas, "CenterGroup/BackButton", typeof(SceneTransition)).GetComponent<SceneTransition>().scene = back;

		var manager = Lay.Root("LevelManager", typeof(LevelManager), typeof(LevelBoardManager), typeof(Boost));
		var boost = manager.GetComponent<Boost>();
		boost.boostGroup = Lay.At(canvas, "CenterGroup/Boosts");
		Boosts(boost, BoostType.Move, BoostType.Thunderstorm, BoostType.Magnet);

		var level = manager.GetComponent<LevelManager>();
		for (int i = 1; i <= 5; i++)
		{
			var goal = Lay.Prefab("levelBlock" + i, typeof(Image));
			Lay.Text(goal, "Text");
			typeof(LevelManager).GetField("levelBlock" + i).SetValue(level, goal);
		}
		level.levelPassedPrefab = LevelPopup("LevelPassedPrefab", typeof(LevelPassedController), "Text", "gold_row/gold");
		var gameOver = Popup("LevelGameOverPrefab", "levelText");
		gameOver.AddComponent<LevelGameOverController>();
		Lay.At(gameOver, "videoAds");
		level.gameOverPrefab = gameOver;
		// The daily popups' button returns to Mods.
		level.dailyPassedPrefab = Popup("DailyPassedPrefab", "gold_row/gold");
		level.dailyGameOverPrefab = Popup("DailyGameOverPrefab", "levelText");
		foreach (var popup in new[] { level.dailyPassedPrefab, level.dailyGameOverPrefab })
			popup.AddComponent<SceneTransition>().scene = "Mods";

		var board = manager.GetComponent<LevelBoardManager>();
		foreach (int type in new[] { 1, 2, 3, 4, 5, 7, 8, 11, 12, 13 })
			typeof(BoardManager).GetField("block" + type).SetValue(board, Block(Lay.Prefab("block" + type), type));
	}
}

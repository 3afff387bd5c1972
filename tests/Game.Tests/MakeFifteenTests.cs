/*
 * Drives the Make Fifteen mode from Home through the Play harness's text commands (click, tap,
 * board, scene), then checks scene objects, PlayerPrefs and board state. Each test starts through
 * Endless or Level. These call Play.Fresh, seed UnityEngine.Random with 1 and write PlayerPrefs
 * before ToList opens the level list, so boards and refills repeat from run to run. Saved builds
 * the board text that Endless stores. Shown parses the harness's board dump into a grid indexed
 * from 1. Tap checks after every tap that the screen matches boardMatrix, and Group finds a legal
 * merge through getConnectionMatrix.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Make Fifteen: the level list, the endless game and the level game, played from Home.
public class MakeFifteenTests
{
	/// <summary>
	/// Hierarchy paths of the popups created at the end of an endless game or a level; Open looks
	/// them up with GameObject.Find, so a missing object counts as not shown.
	/// </summary>
	const string Over = "Canvas/MakeFifteenGameOverPopup(Clone)", Continue = "Canvas/RewardedContinuePopup(Clone)";
	const string Passed = "Canvas/MakeFifteenLevelPassedPrefab(Clone)", Failed = "Canvas/MakeFifteenLevelGameOverPrefab(Clone)";

	/// <summary>
	/// Goes Home, then Mods, then Make Fifteen; the scene check stops the test at once if a click
	/// did not reach the level list.
	/// </summary>
	static void ToList()
	{
		Play.Do("click Canvas/CenterGroup/ModsButton PerformTransition");
		Play.Do("click Canvas/CenterGroup/Mods/MakeFifteenMode PlayMakeFifteenMode");
		Assert.Equal("MakeFifteenLevelsManager", Play.Do("scene"));
	}

	// The endless game from Home, on a saved board when one is given, after that many games of it.
	static BoardManager Endless(string saved = null, int games = 0)
	{
		// The prefs below are written after Play.Fresh and before the list scene loads, so the
		// endless scene already finds them when it starts.
		Play.Fresh();
		UnityEngine.Random.InitState(1);
		// A count of 0 makes this the first game, which the tutorial test needs; the stuck-board
		// tests pass 1.
		PlayerPrefs.SetInt("Game.makeFifteenGameCount", games);
		if (saved != null)
		{
			// Both keys are needed: the string holds the cells and the flag asks the scene to
			// build from it. The game-over and completed tests check that the flag goes back to 0.
			PlayerPrefs.SetString("Game.boardTextForMakeFifteen", saved);
			PlayerPrefs.SetInt("Game.setupBoardFromStringForMakeFifteen", 1);
		}
		ToList();
		Play.Do("click LevelsManager PlayEndlessMode");
		Assert.Equal("MakeFifteen", Play.Do("scene"));
		return MakeFifteenManager.instance.boardScript;
	}

	// A saved 5x5 board of 6 to 10 with no two equal neighbours, but for the given cells (x, y, number).
	static string Saved(params (int x, int y, int n)[] cells) => string.Join("|",
		from x in Enumerable.Range(1, 5) from y in Enumerable.Range(1, 5)
		select x + ";" + y + ";1;" + cells.Where(c => c.x == x && c.y == y).Select(c => c.n).DefaultIfEmpty(6 + (x + 2 * y) % 5).First());

	// One pair of 7s at the top left: after its merge nothing can be joined.
	static readonly string OnePair = Saved((1, 5, 7), (2, 5, 7));

	/// <summary>
	/// Marks level - 1 levels finished so the chosen one is unlocked in the list. For example,
	/// Level(2) stores 1, and the list test shows that this activates level_2 but not level_3.
	/// </summary>
	static BoardManager Level(int level)
	{
		Play.Fresh();
		UnityEngine.Random.InitState(1);
		MakeFifteenLevelsManager.setFinishedLevel(level - 1);
		ToList();
		Play.Do("click Canvas/CenterGroup/Mask/Scroll/Content/level_" + level + " loadLevel");
		Assert.Equal("MakeFifteenLevel", Play.Do("scene"));
		return MakeFifteenLevelManager.instance.boardScript;
	}

	// The board as the screen shows it: "type:number", or the type of a wall (70) or an empty cell (80).
	static string[,] Shown()
	{
		// 10x10 and indexed from 1 to match boardMatrix; cells the dump does not reach stay null,
		// which the completed-game test filters out.
		var cells = new string[10, 10];
		// Only lines with '|' are board rows: the number before the bar is y, and the
		// space-separated cells after it run from x = 1.
		foreach (var row in Play.Do("board").Split('\n').Where(l => l.Contains('|')))
		{
			var parts = row.Split('|');
			var rowCells = parts[1].Split(' ', StringSplitOptions.RemoveEmptyEntries);
			for (int x = 0; x < rowCells.Length; x++) cells[x + 1, int.Parse(parts[0])] = rowCells[x];
		}
		return cells;
	}

	/// <summary>
	/// Parses the whole dump again on every call.
	/// </summary>
	static string At(int x, int y) => Shown()[x, y];

	// A tap, then every cell on screen must hold what the board's matrix says.
	static void Tap(BoardManager board, int x, int y)
	{
		Play.Do("tap " + x + " " + y);
		var shown = Shown();
		// Only the current Settings.columns by Settings.rows area is compared, so a 6-column level
		// is checked over 6 columns.
		for (int i = 1; i <= Settings.columns; i++)
			for (int j = 1; j <= Settings.rows; j++)
			{
				int n = board.boardMatrix[i, j];
				// Numbers up to 12 are blocks shown as "type:number", so 8 must read "8:8". Larger
				// values are walls (70) and empty cells (80), shown as the bare number.
				Assert.Equal(n > 12 ? n.ToString() : n + ":" + n, shown[i, j]);
			}
	}

	// The first cell (lowest number first when asked, else highest) that joins a neighbour of that number.
	static (int x, int y) Group(BoardManager board, bool lowest = false)
	{
		// Walls and empty cells (above 12) are skipped. A cell counts when getConnectionMatrix
		// returns at least one neighbour. Ordering by -n puts the highest number first, and the
		// stable OrderBy breaks ties by x, then y.
		var cells = from x in Enumerable.Range(1, Settings.columns) from y in Enumerable.Range(1, Settings.rows)
					let n = board.boardMatrix[x, y]
					where n <= 12 && board.getConnectionMatrix(x, y).Count > 0
					orderby lowest ? n : -n select (x, y);
		// Fails the test rather than tapping when the board has no legal merge.
		Assert.NotEmpty(cells);
		return cells.First();
	}

	static string Text(string path) => Play.Find<Text>(path).text;
	static bool Open(string path) => GameObject.Find(path) != null;

	[Fact]
	public void LevelListShowsProgressAndOpensTheChosenLevel()
	{
		// An endless game is opened and left through the pause popup first, so the list is reached
		// again from Home after a game.
		Endless();
		Play.Do("click Canvas/CenterGroup/Buttons/PauseButton OpenPopup");
		Play.Do("click Canvas/SettingsPopup(Clone)/HomeButton PerformTransition");
		// One of three levels finished gives the "33% completed" header, with two stars stored for
		// level 1.
		MakeFifteenLevelsManager.setFinishedLevel(1);
		MakeFifteenLevelsManager.setFinishedLevelStar(1, 2);
		ToList();
		Assert.False(Open("Canvas/CenterGroup/lockedGroup"));
		Assert.Equal("33% completed", Text("Canvas/TopGroup/levels_head"));
		Assert.Equal("2", Text("Canvas/CenterGroup/Mask/Scroll/Content/level_2/active/Text"));
		Assert.False(Open("Canvas/CenterGroup/Mask/Scroll/Content/level_3/active"));
		Play.Do("click Canvas/CenterGroup/Mask/Scroll/Content/level_2 loadLevel");
		Assert.Equal("Level 2", Text("Canvas/CenterGroup/levelBar/levelText"));
		// Level 2 starts with 20 moves and goals of 4 and 5.
		Assert.Equal("20", Text("Canvas/CenterGroup/levelBar/moveGroup/moveCount"));
		Assert.Equal("4", Text("Canvas/CenterGroup/levelBar/blockGrid/goal1/Text"));
		Assert.Equal("5", Text("Canvas/CenterGroup/levelBar/blockGrid/goal2/Text"));
	}

	[Fact]
	public void MergeMakesTheNextNumberAndTheScoreKeepsTheHighest()
	{
		var board = Endless(Saved((1, 5, 7), (2, 5, 7), (4, 1, 3), (5, 1, 3)));
		// (3,3) holds 6 + (3 + 2*3) % 5 = 10 and its neighbours hold 9, 6, 8 and 7, so tapping it
		// changes nothing.
		Tap(board, 3, 3);
		Assert.Equal("10:10", At(3, 3));
		// The two 7s merge into an 8 on the tapped cell, and the other cell is refilled with a
		// number from 1 to 4.
		Tap(board, 1, 5);
		Assert.Equal("8:8", At(1, 5));
		Assert.InRange(board.boardMatrix[2, 5], 1, 4);
		Assert.Equal("8", Text("Canvas/CenterGroup/ScoreGroup/score"));
		Assert.Equal("8", Text("Canvas/CenterGroup/ScoreGroup/bestScore"));
		// Merging the 3s into a 4 leaves the score at 8, because the score keeps the highest
		// number made, not a sum.
		Tap(board, 4, 1);
		Assert.Equal("4:4", At(4, 1));
		Assert.Equal("8", Text("Canvas/CenterGroup/ScoreGroup/score"));
		Assert.Equal(8, PlayerPrefs.GetInt("Game.bestScoreMakeFifteen"));
	}

	[Fact]
	public void FirstGameShowsTheTutorialUntilTheFourthMove()
	{
		var board = Endless();
		var tutorial = GameObject.Find("Canvas/BottomGroup/makeFifteenTutorialText");
		Assert.Equal(0f, tutorial.transform.localPosition.x);
		Assert.EndsWith("Can you make " + MakeFifteenManager.limit + "?", Text("Canvas/BottomGroup/makeFifteenTutorialText/Text"));
		// The tutorial mode stays 1 through four merges and turns to 2 after them; the text then
		// moves off-screen to x = -2000.
		for (int move = 1; move <= 4; move++)
		{
			Assert.Equal(1, PlayerPrefs.GetInt("MakeFifteenTutorialMode"));
			var (x, y) = Group(board);
			Tap(board, x, y);
		}
		Assert.Equal(2, PlayerPrefs.GetInt("MakeFifteenTutorialMode"));
		Assert.Equal(-2000f, tutorial.transform.localPosition.x);
	}

	[Fact]
	public void ThunderstormRemovesATappedBlockForGoldAndDoublesItsPrice()
	{
		var board = Endless(Saved((1, 5, 7), (2, 5, 7)));
		// With 40 gold, the first thunderstorm costs 15 (40 - 25), and the price shown afterwards
		// doubles to 30.
		GoldManager.setGold(40);
		Play.Do("click Canvas/BottomGroup/Boosts/Thunderstorm OnMouseDown");
		Assert.Equal(BoostType.Thunderstorm, Boost.activeBoost);
		Tap(board, 5, 1);
		Assert.Equal("10:10", At(5, 1));
		Assert.Equal(25, GoldManager.count());
		Assert.Equal("30", Text("Canvas/BottomGroup/Boosts/Thunderstorm/goldText"));
		Assert.Equal(BoostType.None, Boost.activeBoost);

		// With 25 gold against a price of 30, the tap removes nothing, shows the gold popup and
		// disarms the boost.
		Play.Do("click Canvas/BottomGroup/Boosts/Thunderstorm OnMouseDown");
		Tap(board, 5, 1);
		Assert.Equal("10:10", At(5, 1));
		Assert.Equal("You don't have enough gold for this boost.", Text("Canvas/InAppPopup(Clone)/infoText"));
		Assert.Equal(BoostType.None, Boost.activeBoost);
	}

	[Fact]
	public void StuckBoardOffersAContinueThatArmsTheThunderstorm()
	{
		// After OnePair's merge no pair is left, so the board is stuck; with 40 gold, a continue
		// is offered.
		var board = Endless(OnePair, 1);
		GoldManager.setGold(40);
		Tap(board, 1, 5);
		Assert.True(Open(Continue));
		Play.Do("click " + Continue + " Close");
		Play.Do("click MakeFifteenManager ContinueGame");
		Assert.Equal(BoostType.Thunderstorm, Boost.activeBoost);
		Assert.Equal("Tap a block to remove it", Text("Canvas/bonusMessage/Text"));
		Tap(board, 5, 1);
		Assert.True(Open(Over));
		// The continue spends one 15-gold thunderstorm, and the game over then pays 1 gold: 40 -
		// 15 + 1 = 26.
		Assert.Equal(40 - 15 + 1, GoldManager.count());
	}

	[Fact]
	public void GameOverPaysGoldAndRetryStartsAFreshBoard()
	{
		var board = Endless(OnePair, 1);
		int gold = GoldManager.count();
		// With less than 15 gold, a stuck board goes straight to game over without offering the
		// continue.
		Assert.True(gold < 15);
		Tap(board, 1, 5);
		Assert.False(Open(Continue));
		Assert.Equal("1", Text(Over + "/BoardGroup/earned/gold"));
		Assert.Equal("8", Text(Over + "/BoardGroup/score"));
		Assert.Equal((gold + 1).ToString(), Text(Over + "/goldGroup/gold"));
		Assert.Equal(0, PlayerPrefs.GetInt("Game.setupBoardFromStringForMakeFifteen"));
		Play.Do("click " + Over + "/RetryButton OnMouseDown");
		Play.Do("click " + Over + " Close");
		Assert.False(Open(Over));
		Assert.Equal("0", Text("Canvas/CenterGroup/ScoreGroup/score"));
		// The saved pattern is full of 9s and 10s and the fresh board has none, which shows that
		// retry did not reload the save.
		Assert.DoesNotContain(Shown().Cast<string>(), c => c == "9:9" || c == "10:10");
	}

	[Fact]
	public void DecliningTheContinueEndsTheGame()
	{
		var board = Endless(OnePair, 1);
		GoldManager.setGold(40);
		Tap(board, 1, 5);
		Play.Do("click " + Continue + " Close");
		// Declining costs nothing: 40 gold plus the 1 gold game-over pay gives 41.
		Play.Do("click MakeFifteenManager ContinueCanceled");
		Assert.Equal("1", Text(Over + "/BoardGroup/earned/gold"));
		Assert.Equal(41, GoldManager.count());
	}

	[Fact]
	public void MergingTwelvesCompletesTheGameAndSetsTheBest()
	{
		// Two 12s merge into 13, one above the largest block, which completes the game with a
		// score of 13.
		Endless(Saved((1, 5, 12), (2, 5, 12)));
		Play.Do("tap 1 5");
		Assert.True(Open("Canvas/MakeFifteenCompletedPopup(Clone)"));
		Assert.All(Shown().Cast<string>().Where(c => c != null), c => Assert.Equal("12:12", c));
		Assert.Equal(13, MakeFifteenManager.instance.score);
		Assert.Equal(0, PlayerPrefs.GetInt("Game.setupBoardFromStringForMakeFifteen"));
		Play.Do("click Canvas/MakeFifteenCompletedPopup(Clone)/HomeButton PerformTransition");
		Play.Do("click Canvas/CenterGroup/ModsButton PerformTransition");
		Assert.Equal("13", Text("Canvas/CenterGroup/Mods/MakeFifteenMode/scoreGroup/Text"));
	}

	[Fact]
	public void SavedBoardAndPriceComeBackOnReturn()
	{
		// The tap at (1,1) spends the first 15-gold thunderstorm, so the price saved with the
		// board is 30.
		var board = Endless();
		GoldManager.setGold(40);
		Play.Do("click Canvas/BottomGroup/Boosts/Thunderstorm OnMouseDown");
		Tap(board, 1, 1);
		var (x, y) = Group(board);
		Tap(board, x, y);
		var before = Play.Do("board");
		var score = Text("Canvas/CenterGroup/ScoreGroup/score");
		Play.Do("click Canvas/CenterGroup/Buttons/PauseButton OpenPopup");
		Play.Do("click Canvas/SettingsPopup(Clone)/HomeButton PerformTransition");
		ToList();
		Play.Do("click LevelsManager PlayEndlessMode");
		Assert.Equal(before, Play.Do("board"));
		Assert.Equal(score, Text("Canvas/CenterGroup/ScoreGroup/score"));
		Assert.Equal("30", Text("Canvas/BottomGroup/Boosts/Thunderstorm/goldText"));
	}

	[Fact]
	public void SavedBoardWithNoMoveIsReplacedByAFreshOne()
	{
		// Moving one step in x shifts (x + 2y) % 5 by 1 and one step in y shifts it by 2, so no
		// two neighbours match; with no move, the scene must replace this board.
		Endless(Saved());
		Assert.DoesNotContain(Shown().Cast<string>(), c => c == "9:9" || c == "10:10");
	}

	[Fact]
	public void RetryKeepsTheEndlessThunderstormPrice()
	{
		Endless();
		// The retry leaves the stored price at 60 while the endless label shows 15.
		PlayerPrefs.SetInt("Game.LastThunderstormGold", 60);
		Play.Do("click Canvas/CenterGroup/Buttons/PauseButton OpenPopup");
		Play.Do("click Canvas/SettingsPopup(Clone)/RetryButton OnMouseDown");
		Assert.Equal(60, PlayerPrefs.GetInt("Game.LastThunderstormGold"));
		Assert.Equal("15", Text("Canvas/BottomGroup/Boosts/Thunderstorm/goldText"));
	}

	[Fact]
	public void LevelShowsWallsAndEmptyCellsThatTapsCannotMove()
	{
		var board = Level(2);
		// Level 2 is 6 columns wide, with a wall at (3,3) and an empty cell at (1,6).
		Assert.Equal(6, Settings.columns);
		Assert.Equal("70", At(3, 3));
		Assert.Equal("80", At(1, 6));
		Tap(board, 3, 3);
		// Taps on a wall or an empty cell use no move; only the merge below takes the count from
		// 20 to 19.
		Tap(board, 6, 6);
		Assert.Equal("20", Text("Canvas/CenterGroup/levelBar/moveGroup/moveCount"));
		var (x, y) = Group(board);
		Tap(board, x, y);
		Assert.Equal("19", Text("Canvas/CenterGroup/levelBar/moveGroup/moveCount"));
		Assert.Equal("70", At(3, 3));
		Assert.Equal("80", At(6, 6));
	}

	[Fact]
	public void PassingALevelGivesStarsAndGoldAndNextOpensTheNextLevel()
	{
		var board = Level(1);
		int gold = GoldManager.count();
		// Level 1 has 12 moves; taking the highest merge each time reaches the passed popup within
		// that limit.
		for (int move = 0; move < 12 && !Open(Passed); move++)
		{
			var (x, y) = Group(board);
			Tap(board, x, y);
		}
		Assert.True(Open(Passed));
		int stars = MakeFifteenLevelsManager.getFinishedLevelStar(1);
		Assert.InRange(stars, 1, 3);
		Assert.Equal(1, MakeFifteenLevelsManager.getFinishedLevel());
		// The gold paid equals the number of stars, and the last earned star is coloured theme C6.
		Assert.Equal(gold + stars, GoldManager.count());
		Assert.Equal(stars.ToString(), Text(Passed + "/gold_row/gold"));
		Assert.Equal((Color)ThemeManager.theme.C6, Play.Find<Image>(Passed + "/Stars/star" + stars).color);
		Play.Do("click " + Passed + " nextLevelClicked+Close");
		Assert.False(Open(Passed));
		Assert.Equal("Level 2", Text("Canvas/CenterGroup/levelBar/levelText"));
		Assert.Equal("20", Text("Canvas/CenterGroup/levelBar/moveGroup/moveCount"));
		Assert.Equal("70", At(3, 3));
	}

	[Fact]
	public void RunningOutOfMovesFailsAndRetryRestartsTheLevel()
	{
		var board = Level(1);
		for (int move = 0; move < 12; move++)
		{
			// Taking the lowest merge every time uses all 12 moves without passing, which opens
			// the failed popup.
			var (x, y) = Group(board, true);
			Tap(board, x, y);
		}
		Assert.False(Open(Passed));
		Assert.Equal("Level 1", Text(Failed + "/levelText"));
		Play.Do("click " + Failed + " retryClicked+Close");
		Assert.False(Open(Failed));
		Assert.Equal("12", Text("Canvas/CenterGroup/levelBar/moveGroup/moveCount"));
		// Retry restores the 12-move limit and resets moveCount, the number of moves used, to 0.
		Assert.Equal(0, board.moveCount);
	}

	[Fact]
	public void BoostsCostGoldAndWithoutEnoughTheNextTapStillMerges()
	{
		var board = Level(3);
		const string moves = "Canvas/CenterGroup/levelBar/moveGroup/moveCount";
		// The gold from a fresh start is too little for either boost.
		int left = int.Parse(Text(moves));
		Play.Do("click Canvas/BottomGroup/Boosts/Move OnMouseDown");
		Assert.Equal(left.ToString(), Text(moves));
		Play.Do("click Canvas/InAppPopup(Clone) Close");
		Play.Do("click Canvas/BottomGroup/Boosts/Thunderstorm OnMouseDown");
		var (x, y) = Group(board);
		Tap(board, x, y);
		Assert.Equal("You don't have enough gold for this boost.", Text("Canvas/InAppPopup(Clone)/infoText"));
		Assert.Equal(BoostType.None, Boost.activeBoost);
		Play.Do("click Canvas/InAppPopup(Clone) Close");
		// The failed thunderstorm used no move; this plain tap merges and uses one.
		Tap(board, x, y);
		Assert.Equal((left - 1).ToString(), Text(moves));

		GoldManager.setGold(40);
		Play.Do("click Canvas/BottomGroup/Boosts/Move OnMouseDown");
		// The move boost adds 3 moves: left - 1 + 3.
		Assert.Equal((left + 2).ToString(), Text(moves));
		Play.Do("click Canvas/BottomGroup/Boosts/Thunderstorm OnMouseDown");
		Tap(board, 1, 1);
		// 40 - 15 for the move boost - 15 for the thunderstorm = 10.
		Assert.Equal(10, GoldManager.count());
		Assert.Equal("30", Text("Canvas/BottomGroup/Boosts/Thunderstorm/goldText"));
	}

	[Fact]
	public void AThunderstormOnTheLastMoveEndsTheLevelAndRetryKeepsTheLevelsOwnLimit()
	{
		var board = Level(1);
		GoldManager.setGold(40);
		Play.Do("click Canvas/BottomGroup/Boosts/Move OnMouseDown");
		// The move boost raises level 1's 12 moves to 15; moveCount 14 then leaves one move.
		Assert.Equal("15", Text("Canvas/CenterGroup/levelBar/moveGroup/moveCount"));
		board.moveCount = 14;
		Play.Do("click Canvas/BottomGroup/Boosts/Thunderstorm OnMouseDown");
		Tap(board, 1, 1);
		Assert.Equal("0", Text("Canvas/CenterGroup/levelBar/moveGroup/moveCount"));
		Assert.True(Open(Failed));
		// Retry drops the bought moves and goes back to the level's own limit of 12.
		Play.Do("click " + Failed + " retryClicked+Close");
		Assert.Equal("12", Text("Canvas/CenterGroup/levelBar/moveGroup/moveCount"));
		Assert.Equal(12, MakeFifteenLevelsManager.getLevel(1).moveLimit);

		var level = MakeFifteenLevelsManager.activeLevel;
		// With no move limit, 5 used moves still give 3 stars; the limit is set back to 12
		// afterwards so the level keeps its value.
		level.moveLimit = 0; // a level with no move limit
		board.moveCount = 5;
		Assert.Equal(3, MakeFifteenLevelManager.instance.calculateLevelStar());
		level.moveLimit = 12;
	}

	[Fact]
	public void EmptyCellsOutlastTheSquareBonusAndAStuckBoardOfBigBlocksIsShuffledFree()
	{
		var board = (MakeFifteenLevelBoardManager)Level(2);
		// While the bonus coroutine runs, the empty cell at (1,6) keeps its 80.
		board.StartCoroutine(board.type4Bonus(0, 2, 5));
		Play.Do("wait 2");
		Assert.Equal("80", At(1, 6));

		// A stuck board counts as game over until shuffleBoard runs; after the shuffle, walls and
		// empty cells stay where they were.
		Play.StuckBoardOfBigBlocks(board);
		Assert.True(board.checkGameOver());
		board.StartCoroutine(board.shuffleBoard());
		Play.Do("wait 5");
		Assert.False(board.checkGameOver());
		Assert.Equal("70", At(3, 3));
		Assert.Equal("80", At(6, 6));
	}

	[Fact]
	public void NextAfterTheLastLevelGoesBackToMods()
	{
		// Level 3 is the last level, so "next" leaves the mode and returns to Mods.
		Level(3);
		Play.Do("click MakeFifteenLevelManager nextLevelClicked");
		Assert.Equal("Mods", Play.Do("scene"));
	}
}

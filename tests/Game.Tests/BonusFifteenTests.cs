/*
 * Drives the Bonus Fifteen mode end to end through Play.Do text commands and checks the scene
 * name, UI texts, PlayerPrefs, gold and log that result. The commands are clicks on a scene path
 * plus a method, taps on board cells, waits, keys, and prints of the scene or board. Helpers set
 * each scenario up: Endless writes a 6x6 board string into PlayerPrefs and opens the endless game,
 * Level opens a numbered level, Board parses the printed board into a grid indexed [x, y], and
 * TapGroup plays a level by a preference. Most scenarios start from Play.Fresh and then open the
 * list through OpenList.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Bonus Fifteen: the level list, the endless game and the levels, played from Home through Mods.
public class BonusFifteenTests
{
	static string Text(string path) => Play.Find<Text>(path).text;
	/// <summary>
	/// Uses the overloaded == of UnityEngine.Object, so a path that GameObject.Find does not return
	/// counts as not shown. So does a destroyed object.
	/// </summary>
	static bool Shown(string path) => GameObject.Find(path) != null;
	const string List = "Canvas/CenterGroup/Mask/Scroll/Content/";
	/// <summary>
	/// Popups are instantiated copies, hence the (Clone) suffix that Instantiate appends to their
	/// names.
	/// </summary>
	const string Over = "Canvas/BonusFifteenGameOverPopup(Clone)";
	const string More = "Canvas/RewardedContinuePopup(Clone)";
	const string Score = "Canvas/CenterGroup/ScoreGroup/", Boosts = "Canvas/CenterGroup/Boosts/", Tutorial = "Canvas/BottomGroup/bonusFifteenTutorialText";

	// Home → Mods → the Bonus Fifteen card.
	static void OpenList()
	{
		// Each click names an object path and then the method to call on it. The scene check
		// afterwards proves that the card opened the levels list.
		Play.Do("click Canvas/CenterGroup/ModsButton PerformTransition");
		Play.Do("click Canvas/CenterGroup/Mods/BonusFifteenMode PlayBonusFifteenMode");
		Assert.Equal("BonusFifteenLevelsManager", Play.Do("scene"));
	}

	// The endless game on a saved board: the given cells, the rest a checkerboard of 9s and 10s (no move there).
	static void Endless(int gold, params (int x, int y, int type)[] cells)
	{
		Play.Fresh();
		BonusFifteenManager.rewardedWatched = false; // as at a start of the game
		GoldManager.setGold(gold);
		var text = new List<string>();
		for (int x = 1; x <= 6; x++)
			for (int y = 1; y <= 6; y++)
			{
				// This builds the checkerboard: (1,1) sums to 2, which is even, so it gets 10, and
				// (2,1) sums to 3, so it gets 9. No two side-by-side cells share a type, so only
				// the given cells can form a group.
				int type = (x + y) % 2 == 0 ? 10 : 9;
				foreach (var c in cells) if (c.x == x && c.y == y) type = c.type;
				// Each cell is written as x;y;type;type, with the type twice, and the cells are
				// joined with |.
				text.Add(x + ";" + y + ";" + type + ";" + type);
			}
		PlayerPrefs.SetString("Game.boardTextForBonusFifteen", string.Join("|", text));
		// This flag makes the game load the string above. A game over clears it back to 0, as the
		// rewarded-continue test checks.
		PlayerPrefs.SetInt("Game.setupBoardFromStringForBonusFifteen", 1);
		OpenList();
		Play.Do("click LevelsManager PlayEndlessMode");
		Assert.Equal("BonusFifteen", Play.Do("scene"));
	}

	// Three 4s in the top row: the one move leaves a board with no move.
	static readonly (int, int, int)[] LastMove = { (1, 6, 4), (2, 6, 4), (3, 6, 4) };

	// The board as the player prints it: "type:number" per cell, "." where no block is.
	static string[,] Board()
	{
		var grid = new string[10, 10];
		// Each printed line is a row number, then |, then that row's cells from x = 1 up, so 6|4:4
		// 10:10 sets grid[1,6] to 4:4. Lines without | are skipped, walls print as a bare 70 or
		// 80, and index 0 of the 10x10 array stays unused.
		foreach (var line in Play.Do("board").Split('\n'))
		{
			var parts = line.Split('|');
			if (parts.Length < 2) continue;
			var cells = parts[1].Split(' ', StringSplitOptions.RemoveEmptyEntries);
			for (int x = 0; x < cells.Length; x++) grid[x + 1, int.Parse(parts[0])] = cells[x];
		}
		return grid;
	}

	// Opens level n from the list, the endless game already played once.
	static void Level(int n, int finished = 0)
	{
		Play.Fresh();
		// One played endless game lifts the lock on the list. Every call passes the last finished
		// level (n - 1), which makes level n the newest open one, as the first test shows for
		// level_2.
		PlayerPrefs.SetInt("Game.bonusFifteenGameCount", 1);
		BonusFifteenLevelsManager.setFinishedLevel(finished);
		OpenList();
		Play.Do("click " + List + "level_" + n + " loadLevel");
		Assert.Equal("BonusFifteenLevel", Play.Do("scene"));
		Assert.Equal("Level " + n, Text("Canvas/CenterGroup/levelBar/levelText"));
	}

	// Taps a group the player wants most (want(type) > 0); false when there is none.
	static bool TapGroup(Func<int, int> want)
	{
		var board = BonusFifteenLevelManager.instance.boardScript;
		int bx = 0, by = 0, best = 0;
		for (int x = 1; x <= Settings.columns; x++)
			for (int y = 1; y <= Settings.rows; y++)
			{
				int type = board.boardMatrix[x, y];
				// Types of 70 and up are walls and are skipped. A cell counts only when its
				// connected group has at least two blocks. The strict > keeps the first cell found
				// among equal scores, scanning x and then y from 1.
				if (type < 70 && board.getConnectionMatrix(x, y).Count >= 2 && want(type) > best) { best = want(type); bx = x; by = y; }
			}
		// Returning false when no wanted group is left ends the callers' while loops even if no
		// popup ever appears.
		if (best > 0) Play.Do("tap " + bx + " " + by);
		return best > 0;
	}

	/// <summary>
	/// This label shows the moves left, while boardScript.moveCount counts the moves made. After a
	/// retry the count is 0 and the label shows the full limit.
	/// </summary>
	static int Moves() => int.Parse(Text("Canvas/CenterGroup/levelBar/moveGroup/moveCount"));

	[Fact]
	public void LevelListLocksUntilTheFirstEndlessGameThenShowsStarsAndProgress()
	{
		Play.Fresh();
		OpenList();
		Assert.Equal("Play one game to unlock the levels", Text("Canvas/lockedGroup/Text"));
		Assert.Equal("1", Text(List + "level_1/active/Text"));
		Assert.False(Shown(List + "level_2/active"));
		Assert.Equal("0% completed", Text("Canvas/TopGroup/levels_head"));
		Play.Do("click LevelsManager PlayEndlessMode");
		Assert.Equal("BonusFifteen", Play.Do("scene"));

		BonusFifteenLevelsManager.setFinishedLevel(1);
		BonusFifteenLevelsManager.setFinishedLevelStar(1, 2);
		// Escape opens the settings popup, whose ModesButton leads back to Mods, so the card is
		// entered again and shows the new progress.
		Play.Do("key Escape");
		Play.Do("click Canvas/SettingsPopup(Clone)/ModesButton PerformTransition");
		Play.Do("click Canvas/CenterGroup/Mods/BonusFifteenMode PlayBonusFifteenMode");
		Assert.False(Shown("Canvas/lockedGroup"));
		// One of the three levels finished gives 1/3. That shows as 33% and as a bar scale of
		// about 0.33, compared to two decimals.
		Assert.Equal("33% completed", Text("Canvas/TopGroup/levels_head"));
		Assert.Equal(0.33f, GameObject.Find("Canvas/TopGroup/levelsBar/Bar/fillBackground").transform.localScale.x, 2);
		// Level 1 was finished with 2 stars, so star2 takes the theme's E1 colour and star3 does
		// not.
		Color32 lit = ThemeManager.theme.E1;
		Assert.Equal(lit, (Color32)Play.Find<Image>(List + "level_1/active/stars/star2").color);
		Assert.NotEqual(lit, (Color32)Play.Find<Image>(List + "level_1/active/stars/star3").color);
		Assert.Equal("2", Text(List + "level_2/active/Text"));
		Play.Do("click LevelsManager BackButton");
		Assert.Equal("Mods", Play.Do("scene"));
	}

	[Fact]
	public void EndlessMergesIntoTheNextNumberEndsTheTutorialAtSevenAndRestoresTheSavedBoard()
	{
		// The board has three 3s on the bottom row and three 6s on the top right. A column of 2s
		// keeps a group on the board once those two groups are merged.
		Endless(0, (1, 1, 3), (2, 1, 3), (3, 1, 3), (4, 6, 6), (5, 6, 6), (6, 6, 6), (6, 1, 2), (6, 2, 2), (6, 3, 2));
		Assert.True(BonusFifteenManager.tutorialMode);
		Assert.Equal(0f, GameObject.Find(Tutorial).transform.localPosition.x);

		Play.Do("tap 1 1");
		var board = Board();
		Assert.Equal("4:4", board[1, 1]);
		// The 10 at (2,1) is the block from (2,2) above, since new blocks come in at 4 or less.
		Assert.Equal("10:10", board[2, 1]);
		Assert.Equal("20", Text(Score + "score"));
		Assert.Equal("20", Text(Score + "bestScore"));
		Assert.Equal(20, PlayerPrefs.GetInt("Game.bestScoreBonusFifteen"));

		Play.Do("tap 4 6");
		// Merging the 6s makes a 7, which ends the tutorial and raises the score by 100, from 20
		// to 120.
		Assert.False(BonusFifteenManager.tutorialMode);
		Assert.Equal(2, PlayerPrefs.GetInt("BonusFifteenTutorialMode"));
		Assert.Equal(-2000f, GameObject.Find(Tutorial).transform.localPosition.x);
		Assert.Equal("120", Text(Score + "score"));
		board = Board();
		for (int x = 3; x <= 5; x++)
			for (int y = 5; y <= 6; y++)
				Assert.True(int.Parse(board[x, y].Split(':')[0]) <= 4, "the 7 clears the cells around it");

		// The printed board is kept to check that leaving and re-entering the endless game
		// restores it exactly, along with the score.
		string saved = Play.Do("board");
		Play.Do("key Escape");
		Play.Do("click Canvas/SettingsPopup(Clone)/ModesButton PerformTransition");
		Play.Do("click Canvas/CenterGroup/Mods/BonusFifteenMode PlayBonusFifteenMode");
		Assert.Equal("Best : 120", Text("Canvas/PlayModeGroup/textGroup/bestText"));
		Play.Do("click LevelsManager PlayEndlessMode");
		Assert.Equal(saved, Play.Do("board"));
		Assert.Equal("120", Text(Score + "score"));
	}

	[Fact]
	public void ThunderstormRemovesTheTappedBlockForGoldAndDoublesItsPrice()
	{
		// With 20 gold, the first Thunderstorm costs 15 and leaves 5, and its price then doubles
		// to 30.
		Endless(20, (6, 1, 2), (6, 2, 2), (6, 3, 2));
		Play.Do("click " + Boosts + "Thunderstorm OnMouseDown");
		Play.Do("tap 1 6");
		Assert.True(int.Parse(Board()[1, 6].Split(':')[0]) <= 4, "a new block comes in");
		Assert.Equal(5, GoldManager.count());
		Assert.Equal("5", Text(Score + "gold"));
		Assert.Equal("30", Text(Boosts + "Thunderstorm/goldText"));

		// Now too poor: the in-app popup opens and the tap is a plain tap again.
		Play.Do("click " + Boosts + "Thunderstorm OnMouseDown");
		Play.Do("tap 2 6");
		Assert.True(Shown("Canvas/InAppPopup(Clone)"));
		Assert.Equal(BoostType.None, Boost.activeBoost);
		// (2,6) is a 10 on the checkerboard because 2+6 is even. A lone block does not merge, so
		// the cell is unchanged.
		Assert.Equal("10:10", Board()[2, 6]);
		Assert.Equal(5, GoldManager.count());
	}

	[Fact]
	public void ContinueWithTheRewardedVideoThenGameOverPaysGoldAndRetryStartsAFreshBoard()
	{
		Endless(40, LastMove);
		// The normal game's Thunderstorm price is set to show that this mode uses its own key,
		// Game.BonusFifteenLastThunderstormGold, and leaves this one alone.
		PlayerPrefs.SetInt("Game.LastThunderstormGold", 60);
		Play.Do("tap 1 6");
		// With no move left and 40 gold, the continue popup offers a star continue at 15 gold plus
		// the rewarded video.
		Assert.Equal("15", Text(More + "/ButtonsYesNo/ContinueWithStar/Text"));
		Assert.True(Shown(More + "/ButtonsYesNo/ContinueWithRewarded"));

		// The video plays past the countdown, which ends nothing once a continue was chosen; its
		// answer continues: the popup goes, and the next tap is a free Thunderstorm.
		Play.Do("click " + More + " ContinueWithRewarded");
		Play.Do("wait 11");
		Assert.DoesNotContain(Host.Log, l => l.Contains("m50GameOver"));
		Play.Do("click " + More + " rewardedDisplayed");
		Assert.False(Shown(More));
		Assert.Equal(BoostType.Thunderstorm, Boost.activeBoost);
		Play.Do("tap 2 6");
		// The free Thunderstorm costs no gold. The next continue costs 30, and the rewarded option
		// is not offered again in the same game.
		Assert.Equal(40, GoldManager.count());
		Assert.Equal("30", Text(More + "/ButtonsYesNo/ContinueWithStar/Text"));
		Assert.False(Shown(More + "/ButtonsYesNo/ContinueWithRewarded"));

		Play.Do("click " + More + " CloseClicked+Close");
		Assert.Contains(Host.Log, l => l.Contains("m50GameOver"));
		// Closing ends the game: a score of 30 earns 10 gold, taking 40 to 50. It also clears the
		// saved-board flag and this mode's Thunderstorm price.
		Assert.Equal("10", Text(Over + "/BoardGroup/earned/gold"));
		Assert.Equal("30", Text(Over + "/BoardGroup/score"));
		Assert.Equal("50", Text(Over + "/goldGroup/gold"));
		Assert.Equal(0, PlayerPrefs.GetInt("Game.setupBoardFromStringForBonusFifteen"));
		Assert.Equal(0, PlayerPrefs.GetInt("Game.BonusFifteenLastThunderstormGold"));
		Assert.Equal(60, PlayerPrefs.GetInt("Game.LastThunderstormGold"));

		// Retry followed by Close starts a fresh board: the score is 0, the Thunderstorm price is
		// back to 15, and no checkerboard 10s remain.
		Play.Do("click " + Over + "/RetryButton OnMouseDown");
		Play.Do("click " + Over + " Close");
		Assert.False(Shown(Over));
		Assert.Equal("0", Text(Score + "score"));
		Assert.Equal("15", Text(Boosts + "Thunderstorm/goldText"));
		Assert.Equal(60, PlayerPrefs.GetInt("Game.LastThunderstormGold"));
		Assert.DoesNotContain("10:10", Play.Do("board"));
	}

	[Fact]
	public void WithoutGoldNoContinueIsOfferedAndTheGameOverPopupOpensWhateverTheDraw()
	{
		Endless(0, LastMove);
		UnityEngine.Random.InitState(3); // the popup opens whatever Random draws, with no answer from the Android side
		Play.Do("tap 1 6");
		Assert.False(Shown(More));
		Assert.True(Shown(Over));
		// 30 points earn 1 gold; the first game of the first session pays at least 10.
		Assert.Equal("10", Text(Over + "/BoardGroup/earned/gold"));
	}

	[Fact]
	public void ASavedBoardWithNoMoveIsReplacedByAFreshOne()
	{
		Endless(0);
		Assert.DoesNotContain("10:10", Play.Do("board"));
		// This board is only the checkerboard, so it has no group and is replaced. Each printed
		// cell holds exactly one colon, so 36 colons means all 6x6 cells hold blocks.
		Assert.Equal(36, Play.Do("board").Split(':').Length - 1);
	}

	[Fact]
	public void GoldAndBetterThanFollowTheScore()
	{
		var holder = new GameObject();
		// The holder is made inactive before the manager is added, so the scoring methods run on a
		// bare manager with only score set.
		holder.SetActive(false);
		var manager = holder.AddComponent<BonusFifteenManager>();
		// 500 pays 5 and 1000 pays 10, but 3000 pays only 14 and 7000 pays 20, so the gold per
		// point falls above 1000.
		foreach (var (score, gold) in new[] { (0, 0), (500, 5), (1000, 10), (3000, 14), (7000, 20) })
		{
			manager.score = score;
			Assert.Equal(gold, manager.calculateGold());
		}
		Assert.Equal(1, manager.getBetterThanPercetage(0));
		Assert.Equal(69, manager.getBetterThanPercetage(1000));
		Assert.Equal(99, manager.getBetterThanPercetage(1000000));
	}

	[Fact]
	public void RewardedVideoPopupDoublesTheGoldOfTheGameOver()
	{
		// Merging the three 5s at (1,1) gives the score, and the 2s in column 6 keep the saved
		// board from being replaced.
		Endless(0, (1, 1, 5), (2, 1, 5), (3, 1, 5), (6, 1, 2), (6, 2, 2), (6, 3, 2));
		Play.Do("tap 1 1");
		Play.Do("click BonusFifteenManager DisplayRewardedVideoPopup");
		const string video = "Canvas/RewardedVideoPopup(Clone)";
		Assert.Equal("You earned 1 gold. Watch a video to double it?", Text(video + "/infoText"));
		Assert.Equal("1", Text(video + "/goldGroup/gold"));
		Play.Do("click " + video + " clickedYes");
		// The log entry shows the rewarded video was requested, and rewardedDisplayed then plays
		// its answer.
		Assert.Contains(Host.Log, l => l.Contains("gameOverfreestar"));
		Play.Do("click " + video + " rewardedDisplayed");
		Assert.Equal("2", Text(video + "/goldGroup/gold"));
		Assert.True(Shown(video + "/ButtonsOkey"));
		Play.Do("click " + video + " clickedOkey");
		Assert.False(Shown(video));
		Assert.Equal("20", Text(Over + "/BoardGroup/earned/gold"));
		Assert.Equal(20, GoldManager.count());
	}

	[Fact]
	public void LevelPassesWithStarsAndGoldThenTheNextLevelHasWalls()
	{
		Level(1);
		Assert.Equal("3", Text("Canvas/CenterGroup/levelBar/blockGrid/goal1/Text"));
		Assert.Equal("4", Text("Canvas/CenterGroup/levelBar/blockGrid/goal2/Text"));
		int gold = GoldManager.count();
		const string passed = "Canvas/BonusFifteenLevelPassedPrefab(Clone)";
		// This prefers groups of 3s, then 2s, then anything, until the passed popup shows or no
		// group is left.
		while (!Shown(passed) && TapGroup(type => type == 3 ? 3 : type == 2 ? 2 : 1)) { }
		Assert.True(Shown(passed));
		int stars = BonusFifteenLevelsManager.getFinishedLevelStar(1);
		// The stars saved for level 1 match calculateLevelStar, and the gold paid equals that star
		// count.
		Assert.Equal(BonusFifteenLevelManager.instance.calculateLevelStar(), stars);
		Assert.Equal(ThemeManager.theme.C6, (Color32)Play.Find<Image>(passed + "/Stars/star" + stars).color);
		Assert.Equal(stars.ToString(), Text(passed + "/gold_row/gold"));
		Assert.Equal(gold + stars, GoldManager.count());
		Assert.Equal(1, BonusFifteenLevelsManager.getFinishedLevel());

		Play.Do("click " + passed + " nextLevelClicked+Close");
		Assert.Equal("Level 2", Text("Canvas/CenterGroup/levelBar/levelText"));
		Assert.Equal("20", Text("Canvas/CenterGroup/levelBar/moveGroup/moveCount"));
		Assert.Equal("7", Text("Canvas/CenterGroup/levelBar/blockGrid/goal3/Text"));
		var board = Board();
		// Level 2 has walls, printed as 70, at (4,3) and (4,5), and tapping one uses no move.
		Assert.Equal("70", board[4, 3]);
		Assert.Equal("70", board[4, 5]);
		Play.Do("tap 4 3");
		Assert.Equal(20, Moves());
	}

	[Fact]
	public void LevelFailsAtTheMoveLimitAfterTheBoostsAndRetryStartsOver()
	{
		Level(3, 2);
		GoldManager.setGold(40);
		var board = Board();
		Assert.Equal("80", board[1, 8]);
		Assert.Equal("80", board[6, 8]);
		Assert.Equal("70", board[2, 4]);
		Assert.Equal("70", board[5, 4]);
		// The limit is read from the level data, so these checks hold whatever level 3's move
		// limit is.
		int limit = BonusFifteenLevelsManager.getLevel(3).moveLimit;

		// The Move boost adds 3 moves for 15 gold, so 40 becomes 25.
		Play.Do("click " + Boosts + "Move OnMouseDown");
		Assert.Equal(limit + 3, Moves());
		Assert.Equal(25, GoldManager.count());

		// A wall takes no Thunderstorm; a block does, for the price, as one move.
		Play.Do("click " + Boosts + "Thunderstorm OnMouseDown");
		// The tap on the wall charges nothing and leaves the Thunderstorm armed. The tap on (1,1)
		// then costs 15, taking 25 to 10, and counts as move 1.
		Play.Do("tap 2 4");
		Assert.Equal(25, GoldManager.count());
		Play.Do("tap 1 1");
		Assert.Equal(10, GoldManager.count());
		Assert.Equal("30", Text(Boosts + "Thunderstorm/goldText"));
		Assert.Equal(1, BonusFifteenLevelManager.instance.boardScript.moveCount);
		Assert.Equal("70", Board()[2, 4]);

		// Never a 5 (4s come only from 3s), other goals only when there is no other group: the moves run out.
		const string over = "Canvas/BonusFifteenLevelGameOverPrefab(Clone)";
		while (!Shown(over) && TapGroup(type => type == 4 ? 0 : type == 3 ? 1 : type == 6 ? 2 : 3)) { }
		// The loop stops at the game-over popup, when every move up to limit + 3 has been used.
		Assert.Equal(limit + 3, BonusFifteenLevelManager.instance.boardScript.moveCount);
		Assert.Equal("Level 3", Text(over + "/levelText"));
		Assert.False(Shown(over + "/videoAds"));
		Assert.Equal(0, BonusFifteenLevelsManager.getFinishedLevelStar(3));

		// Retry resets the move count and the score and restores the walls.
		Play.Do("click " + over + " retryClicked+Close");
		Assert.False(Shown(over));
		Assert.Equal(0, BonusFifteenLevelManager.instance.boardScript.moveCount);
		Assert.Equal(limit, Moves());
		Assert.Equal("0", Text(Score + "score"));
		Assert.Equal("80", Board()[1, 8]);

		// Next after the last level: the message, then Mods.
		Play.Do("click BonusFifteenLevelManager nextLevelClicked");
		Assert.Equal("Mods", Play.Do("scene"));
	}

	[Fact]
	public void StarsFollowTheShareOfMovesLeftAndEachMergeMeetsOneGoal()
	{
		Level(2, 1);
		var board = BonusFifteenLevelManager.instance.boardScript;
		// With a limit of 20, 0 or 15 moves made leave 100% or 25% and give 3 stars, 17 leaves 15%
		// and gives 2, and 19 or 20 give 1. A finished level never gets 0.
		foreach (var (moves, stars) in new[] { (0, 3), (15, 3), (17, 2), (19, 1), (20, 1) })
		{
			board.moveCount = moves;
			Assert.Equal(stars, BonusFifteenLevelManager.instance.calculateLevelStar());
		}
		var level = BonusFifteenLevelsManager.activeLevel;
		level.moveLimit = 0; // a level with no move limit
		Assert.Equal(3, BonusFifteenLevelManager.instance.calculateLevelStar());
		level.moveLimit = 20;
		board.setupScene();
		// Level 2's goals are 3, 4 and 7 in slots 1 to 3. checkGoalCompleted returns the slot that
		// the merged type meets, and 0 once that goal is already met.
		Assert.Equal(2, board.checkGoalCompleted(4));
		Assert.Equal(0, board.checkGoalCompleted(4));
		Assert.False(board.checkLevelPassed());
		Assert.Equal(1, board.checkGoalCompleted(3));
		Assert.Equal(3, board.checkGoalCompleted(7));
		Assert.True(board.checkLevelPassed());
	}

	[Fact]
	public void AThunderstormOnTheLastMoveEndsTheLevel()
	{
		Level(1);
		GoldManager.setGold(40);
		// This leaves one move before the limit. The Thunderstorm's tap counts as that last move,
		// so the moves left reach 0 and the level fails.
		BonusFifteenLevelManager.instance.boardScript.moveCount = BonusFifteenLevelsManager.getLevel(1).moveLimit - 1;
		Play.Do("click " + Boosts + "Thunderstorm OnMouseDown");
		Play.Do("tap 1 1");
		Assert.Equal(0, Moves());
		Assert.True(Shown("Canvas/BonusFifteenLevelGameOverPrefab(Clone)"));
	}

	[Fact]
	public void WallsAndEmptyCellsOutlastTheSquareBonusAndAStuckBoardOfBigBlocksIsShuffledFree()
	{
		Level(3, 2);
		var board = BonusFifteenLevelManager.instance.boardScript;
		// Each wait lets the type4Bonus coroutine finish before the walls are checked.
		board.StartCoroutine(board.type4Bonus(7, 2, 7));
		Play.Do("wait 2");
		board.StartCoroutine(board.type4Bonus(7, 5, 5));
		Play.Do("wait 2");
		Assert.Equal("80", Board()[1, 8]);
		Assert.Equal("70", Board()[5, 4]);

		// The stuck board leaves no move, so checkGameOver is true, and seed 1 makes the shuffle
		// repeatable.
		Play.StuckBoardOfBigBlocks(board);
		Assert.True(board.checkGameOver());
		UnityEngine.Random.InitState(1);
		board.StartCoroutine(board.shuffleBoard());
		Play.Do("wait 5");
		Assert.False(board.checkGameOver());
		// After the shuffle a move exists again, and the walls are still in their places.
		Assert.Equal("70", Board()[2, 4]);
		Assert.Equal("80", Board()[6, 8]);
	}
}

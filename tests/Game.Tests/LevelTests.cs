/*
 * Covers the level screens and the level rules. Tests either walk the menus with Enter to a real
 * level, or build a Level with Own and load GameLevel directly through PlayOwn, where the rule is
 * picked by mode number (the tests use 2 for spin, 3 for time and 4 for pairs). Fresh seeds
 * UnityEngine.Random, so a given seed deals the same boards on every run. Groups lists what a tap
 * would merge, and PlayOut keeps tapping the best or the worst group until a passed or game-over
 * popup opens. This way the outcomes follow from the rules rather than from fixed coordinates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The level modes: the Mods screen, the groups screens, the level list, a level
// under each rule (scene GameLevel) and the daily level (scene DailyGame).
public class LevelTests
{
	static void Fresh(int seed = 1)
	{
		Play.Fresh();
		// With a fixed seed, the boards and therefore the groups PlayOut picks repeat from run to
		// run. Some tests pass seed 2 or 3.
		UnityEngine.Random.InitState(seed);
		// These are set after Play.Fresh, so every test starts with both type weights at 0.
		Settings.type1PercentageLevelGame = Settings.type2PercentageLevelGame = 0;
	}

	static void Enter(string card, string group, int level = 1)
	{
		Play.Do("click Canvas/CenterGroup/ModsButton PerformTransition");
		Play.Do("click Canvas/CenterGroup/Mods/" + card + " goToLevelList");
		Play.Do("click Canvas/CenterGroup/Groups/" + group + " goToLevelList");
		// Each click names the method the button runs. A level_N button opens its level only when
		// that level is unlocked.
		Play.Do("click Canvas/CenterGroup/Mask/Scroll/Content/level_" + level + " loadLevel");
	}

	// A level of our own, for a rule that needs a known board; with 2 colours and type 2 off, the board is all type 1.
	static void PlayOwn(Level level, int mode, bool onlyType1 = false, int seed = 1)
	{
		Fresh(seed);
		// The -100 holds only while the scene builds its board. It goes back to 0 after wait 0, so
		// later blocks can be type 2 again.
		if (onlyType1) Settings.type2PercentageLevelGame = -100;
		LevelsManager.selectedLevelMode = mode;
		LevelsManager.activeLevel = level;
		// Both fields are static and are set before the load, so the scene starts on this level
		// and this rule.
		SceneManager.LoadScene("GameLevel");
		// wait 0 lets the scene start and build its board before the test reads it.
		Play.Do("wait 0");
		Settings.type2PercentageLevelGame = 0;
	}

	// 6x6, 15 moves, a goal never reached.
	static Level Own(int color = 2) =>
		new Level { mod = 1, group = "E", level = 1, color = color, moveLimit = 15, goal1 = new[] { 4, 99 } };

	// Column 1 alone, four colours; played in pairs, a board with no pair comes often and a shuffle may not mend it.
	static Level Column()
	{
		var level = Own(color: 4);
		// Every cell from column 2 onward is marked empty, leaving one column of six cells.
		for (int x = 2; x <= level.columns; x++)
			for (int y = 1; y <= level.rows; y++) level.empty.Add(new[] { x, y });
		return level;
	}

	// Every cell of the board holds a live block.
	static void Filled()
	{
		for (int x = 1; x <= Settings.columns; x++)
			for (int y = 1; y <= Settings.rows; y++)
				Assert.True(Board.getBlockObject(x, y) != null && Board.boardMatrix[x, y] != 0);
	}

	static void Tap(Vector2 cell) => Play.Do("tap " + cell.x + " " + cell.y);

	static LevelBoardManager Board => LevelManager.instance.boardScript;
	static string Text(string path) => Play.Find<Text>(path).text;
	static string Moves => Text("Canvas/CenterGroup/levelBar/moveGroup/moveCount");
	static bool IsOpen(string popup) => GameObject.Find("Canvas/" + popup + "(Clone)") != null;
	/// <summary>
	/// This is true once any end popup of a level or a daily game is open. PlayOut stops on it.
	/// </summary>
	static bool AnyPopup => new[] { "LevelPassedPrefab", "LevelGameOverPrefab", "DailyPassedPrefab", "DailyGameOverPrefab" }.Any(IsOpen);

	// The shuffles running now: the engine stand-in's live coroutines that run shuffleBoard.
	static int Shuffles()
	{
		// The private routine and done fields of each Coroutine in Host's private static routines
		// list are read by reflection. A coroutine counts while it is not done and its routine's
		// type name contains shuffleBoard.
		var routine = typeof(Coroutine).GetField("routine", BindingFlags.Instance | BindingFlags.NonPublic);
		var done = typeof(Coroutine).GetField("done", BindingFlags.Instance | BindingFlags.NonPublic);
		return ((IList)typeof(Host).GetField("routines", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Cast<Coroutine>()
			.Count(c => !(bool)done.GetValue(c) && routine.GetValue(c).GetType().Name.Contains("shuffleBoard"));
	}

	// Every group that a tap merges: its type, cells and the sum of their numbers.
	static List<(int type, List<Vector2> cells, int sum)> Groups()
	{
		// seen holds every cell already placed in a group, so each group is listed once, from its
		// first cell in column order.
		var seen = new HashSet<Vector2>();
		var groups = new List<(int, List<Vector2>, int)>();
		for (int x = 1; x <= Settings.columns; x++)
			for (int y = 1; y <= Settings.rows; y++)
			{
				int type = Board.boardMatrix[x, y];
				// Types above 5 are left out because walls read 7 and empty cells read 8 in the
				// matrix.
				if (type < 1 || type > 5 || seen.Contains(new Vector2(x, y))) continue;
				var cells = Board.getConnectionMatrix(x, y);
				// getConnectionMatrix lists the linked cells without the start cell, so the start
				// is inserted first and cells[0] becomes the cell to tap. The sum adds each
				// block's connectionCount.
				cells.Insert(0, new Vector2(x, y));
				cells.ForEach(c => seen.Add(c));
				// Groups smaller than Settings.minimumConnectionCount are skipped, so the list
				// follows the rule the level runs under.
				if (cells.Count >= Settings.minimumConnectionCount)
					groups.Add((type, cells, cells.Sum(c => Board.getBlockObject((int)c.x, (int)c.y).GetComponent<BlockManager>().connectionCount)));
			}
		return groups;
	}

	// Taps until a popup opens: toward the goals (the biggest sum of a wanted type), or away from them.
	static void PlayOut(bool toWin)
	{
		var level = LevelsManager.activeLevel;
		// A goal is a [type, amount] array, and only goals with a type above 0 are chased.
		var goals = new[] { level.goal1, level.goal2, level.goal3, level.goal4, level.goal5 }.Where(g => g[0] > 0).ToList();
		// The loop is capped at 40 taps, so a level that never ends fails at the Assert below
		// instead of hanging.
		for (int i = 0; i < 40 && !AnyPopup; i++)
		{
			var groups = Groups();
			// With no group on the board, one second is waited before looking again, giving a
			// running shuffle time to end.
			if (groups.Count == 0) { Play.Do("wait 1"); continue; }
			// Take a goal of [1, 10]. A type-1 group summing 12 ranks at 1012, a type-1 group
			// summing 4 ranks at 4, and a type-2 group summing 6 ranks at -6, so the goal is met
			// first and unwanted types are spent smallest first. A type-5 goal accepts any type.
			var pick = toWin
				? groups.OrderByDescending(g => goals.Any(o => (o[0] == g.type || o[0] == 5) && g.sum >= o[1]) ? 1000 + g.sum : goals.Any(o => o[0] == g.type) ? g.sum : -g.sum).First()
				: groups.OrderBy(g => g.sum).First();
			// The goal that the pick completes is dropped so later taps chase the rest. A goal of
			// the group's own type is removed before a type-5 goal.
			var done = goals.FirstOrDefault(o => o[0] == pick.type && pick.sum >= o[1]) ?? goals.FirstOrDefault(o => o[0] == 5 && pick.sum >= o[1]);
			if (done != null) goals.Remove(done);
			Tap(pick.cells[0]);
		}
		Assert.True(AnyPopup);
	}

	[Fact]
	public void ModsScreenShowsProgressBestScoresAndTheDailyCountdown()
	{
		Fresh();
		// Two levels of mod 1 group E and one level of mod 4 group M make three finished levels.
		LevelsManager.setFinishedLevel(1, "E", 2);
		LevelsManager.setFinishedLevel(4, "M", 1);
		PlayerPrefs.SetInt("Game.bestScoreClassic", 321);
		Play.Do("click Canvas/CenterGroup/ModsButton PerformTransition");
		Assert.Equal("2/" + LevelsManager.getModLevelCount(1), Text("Canvas/CenterGroup/Mods/Mod1/scoreGroup/Text"));
		Assert.Equal("1/" + LevelsManager.getModLevelCount(4), Text("Canvas/CenterGroup/Mods/Mod4/scoreGroup/Text"));
		// The percentage is the 3 finished levels times 100 over the level count of mods 1 and 4,
		// using integer division.
		Assert.Equal("%" + 300 / (LevelsManager.getModLevelCount(1) + LevelsManager.getModLevelCount(4)), Text("Canvas/CenterGroup/StatsGroup/levelPercentage"));
		Assert.Equal("321", Text("Canvas/CenterGroup/Mods/ClassicMode/scoreGroup/Text"));
		// The daily card shows a two-digit, colon, two-digit countdown.
		Assert.Matches(@"^\d\d:\d\d$", Text("Canvas/CenterGroup/Mods/Mod5/waiting/Text"));
		Play.Do("click Canvas/CenterGroup/BackButton PerformTransition");
		Assert.Equal("Home", Play.Do("scene"));
	}

	[Fact]
	public void GroupsScreensCountEachGroupAndTheListOfSpinOrTimeLevelsLeadsBackToModeOne()
	{
		Fresh();
		LevelsManager.setFinishedLevel(1, "H", 1);
		Play.Do("click Canvas/CenterGroup/ModsButton PerformTransition");
		Play.Do("click Canvas/CenterGroup/Mods/Mod4 goToLevelList");
		Assert.Equal("Mod4Groups", Play.Do("scene"));
		// Each card shows finished levels over the levels in its group. The Hard level finished
		// above counts only on the mod 1 screen.
		Assert.Equal("0/2", Text("Canvas/CenterGroup/Groups/Mod4_Iced/scoreGroup/Text"));
		Play.Do("click Canvas/CenterGroup/BackButton PerformTransition");
		Play.Do("click Canvas/CenterGroup/Mods/Mod1 goToLevelList");
		Assert.Equal("1/2", Text("Canvas/CenterGroup/Groups/Mod1_Hard/scoreGroup/Text"));
		// The Spin and Time groups sit on the Mod1Groups screen. Back from their level list
		// returns there with the mod 1 title.
		foreach (var group in new[] { "Mod2_Easy", "Mod3_Easy" })
		{
			Play.Do("click Canvas/CenterGroup/Groups/" + group + " goToLevelList");
			Assert.Equal("Levels", Play.Do("scene"));
			Play.Do("click LevelsManager BackButton");
			Assert.Equal("Mod1Groups", Play.Do("scene"));
			Assert.Equal(Lang.instance.getKey("mods_mod1"), Text("Canvas/CenterGroup/StatsGroup/levelText"));
		}
	}

	[Fact]
	public void LevelListShowsPassedLevelsWithStarsAndOpensOnlyUnlockedOnes()
	{
		Fresh();
		Play.Do("click Canvas/CenterGroup/ModsButton PerformTransition");
		Play.Do("click Canvas/CenterGroup/Mods/Mod1 goToLevelList");
		Play.Do("click Canvas/CenterGroup/Groups/Mod1_Medium goToLevelList");
		Assert.Equal("0% completed", Text("Canvas/TopGroup/levels_head"));
		// Level 2 is still locked, so the click leaves the game on the Levels scene.
		Play.Do("click Canvas/CenterGroup/Mask/Scroll/Content/level_2 loadLevel");
		Assert.Equal("Levels", Play.Do("scene"));

		LevelsManager.setFinishedLevel(1, "M", 1);
		// With 2 stars recorded, star2 and star3 must show different colours.
		LevelsManager.setFinishedLevelStar(1, "M", 1, 2);
		Play.Do("click LevelsManager BackButton");
		Play.Do("click Canvas/CenterGroup/Groups/Mod1_Medium goToLevelList");
		// One of the group's two levels is done.
		Assert.Equal("50% completed", Text("Canvas/TopGroup/levels_head"));
		var star = Play.Find<Image>("Canvas/CenterGroup/Mask/Scroll/Content/level_1/active/stars/star2").color;
		Assert.NotEqual(star, Play.Find<Image>("Canvas/CenterGroup/Mask/Scroll/Content/level_1/active/stars/star3").color);
		Play.Do("click Canvas/CenterGroup/Mask/Scroll/Content/level_2 loadLevel");
		Assert.Equal("GameLevel", Play.Do("scene"));
		Assert.Equal("Level 2", Text("Canvas/CenterGroup/levelBar/levelText"));
		Assert.Equal("22", Moves);
	}

	[Fact]
	public void PassingGivesStarsAndGoldSavesProgressUnlocksTheNextAndTheLastSaysAllDone()
	{
		Fresh(3);
		Enter("Mod1", "Mod1_Easy");
		int gold = GoldManager.count();
		PlayOut(true);
		Assert.True(IsOpen("LevelPassedPrefab"));
		int stars = LevelsManager.getFinishedLevelStar(1, "E", 1);
		Assert.InRange(stars, 1, 3);
		// The gold rises by exactly the stars won, and the popup's gold text shows the same
		// number.
		Assert.Equal(gold + stars, GoldManager.count());
		Assert.Equal(1, LevelsManager.getFinishedLevel(1, "E"));
		Assert.Equal(stars.ToString(), Text("Canvas/LevelPassedPrefab(Clone)/gold_row/gold"));

		Play.Do("click Canvas/LevelPassedPrefab(Clone) nextLevelClicked+Close");
		Assert.Equal("Level 2", Text("Canvas/CenterGroup/levelBar/levelText"));
		Assert.Equal("18", Moves);
		PlayOut(true);
		Assert.Equal(2, LevelsManager.getFinishedLevel(1, "E"));
		Play.Do("click Canvas/LevelPassedPrefab(Clone) nextLevelClicked+Close");
		// After the group's last level, the next button shows the finished_all_level message and
		// returns to Mods. Passing true lets GetComponentInChildren find the text even when it is
		// inactive.
		Assert.Equal(Lang.instance.getKey("finished_all_level"), GameObject.Find("Message").GetComponentInChildren<Text>(true).text);
		Assert.Equal("Mods", Play.Do("scene"));
	}

	[Fact]
	public void RunningOutOfMovesOpensGameOverAndRetryRebuildsTheLevel()
	{
		Fresh();
		GoldManager.increment(15);
		Enter("Mod1", "Mod1_Hard");
		// The three moves of the boost are this attempt's only.
		Play.Do("click Canvas/CenterGroup/Boosts/Move OnMouseDown");
		// PlayOut(false) always taps the smallest group, so the moves run out before the goal is
		// met.
		PlayOut(false);
		Assert.True(IsOpen("LevelGameOverPrefab"));
		Assert.Equal("0", Moves);
		Assert.Equal(0, LevelsManager.getFinishedLevel(1, "H"));
		Play.Do("click Canvas/LevelGameOverPrefab(Clone) retryClicked+Close");
		// Retry restores the level's own 25 moves without the 3 the boost added, and resets
		// moveCount to 0.
		Assert.Equal("25", Moves);
		Assert.Equal(0, Board.moveCount);
		Filled();
		PlayOut(false);
		// Escape on the game-over popup also retries, so the count is back at 25.
		Play.Do("key Escape");
		Assert.Equal("25", Moves);
	}

	[Fact]
	public void TimeLevelCountsSecondsTheMoveBoostAddsFiveAndTimeUpEndsIt()
	{
		Fresh();
		GoldManager.increment(15);
		Enter("Mod1", "Mod3_Easy");
		Assert.Equal(Lang.instance.getKey("level_time"), Text("Canvas/CenterGroup/levelBar/moveGroup/Text"));
		Assert.Equal("+5", Text("Canvas/CenterGroup/Boosts/Move/iconText"));
		int left = Board.timeLeft;
		// The boost adds 5 seconds, and a second can tick away during the click, hence the range 4
		// to 5.
		Play.Do("click Canvas/CenterGroup/Boosts/Move OnMouseDown");
		Assert.InRange(Board.timeLeft, left + 4, left + 5);
		Play.Do("wait " + (Board.timeLeft - 12));
		Assert.False(IsOpen("LevelGameOverPrefab"));
		// The game-over popup opens within the next five seconds.
		Play.Do("wait 5");
		Assert.True(IsOpen("LevelGameOverPrefab"));
	}

	[Fact]
	public void TimeLevelEndedByItsMovesStopsTheCountdown()
	{
		PlayOwn(Own(), 3);
		// The time bought lets the player make the 15 moves well before the time is up.
		GoldManager.increment(90);
		// Six Move boosts at 15 gold each spend the 90 and add 30 seconds.
		for (int i = 0; i < 6; i++) Play.Do("click Canvas/CenterGroup/Boosts/Move OnMouseDown");
		PlayOut(false);
		Assert.Equal(15, Board.moveCount);
		int left = Board.timeLeft;
		Play.Do("wait 3");
		// Three seconds later timeLeft has not changed, so the countdown stopped when the moves
		// ran out.
		Assert.Equal(left, Board.timeLeft);
	}

	[Fact]
	public void SpinLevelTurnsTheBoardAfterEveryFifthMove()
	{
		var level = Own(color: 3);
		// The empty cell, which reads 8 in the matrix, sits at the top-left corner so the turn can
		// be tracked.
		level.empty.Add(new[] { 1, 6 });
		PlayOwn(level, 2);
		// After four moves the board is still as built.
		for (int i = 0; i < 4; i++) Tap(Groups().First().cells[0]);
		Assert.Equal(8, Board.boardMatrix[1, 6]);
		Tap(Groups().First().cells[0]);
		// On the fifth move the top-left corner turns to the top-right corner, (6, 6).
		Assert.Equal(8, Board.boardMatrix[6, 6]);
		Assert.NotEqual(8, Board.boardMatrix[1, 6]);
		// The first printed line is the top row, and its last cell is now the empty one.
		Assert.Equal("8", Play.Do("board").Split('\n')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries).Last());
		// A retry starts from the level as it was, not as the spins left it.
		PlayOut(false);
		Play.Do("key Escape");
		// A retry puts the empty cell back at (1, 6).
		Assert.Equal(8, Board.boardMatrix[1, 6]);
	}

	[Fact]
	public void PairLevelMergesTwoLinkedBlocksWhereOtherModesRefuseThem()
	{
		foreach (int mode in new[] { 1, 4 })
		{
			// Walls cut the pair 1,1 2,1 off the rest of the board.
			var level = Own();
			level.wall.AddRange(new[] { new[] { 3, 1 }, new[] { 1, 2 }, new[] { 2, 2 } });
			PlayOwn(level, mode, onlyType1: true);
			Play.Do("tap 1 1");
			// Mode 4 takes the pair as a move, so the count goes from 15 to 14. Mode 1 refuses it
			// and leaves 15.
			Assert.Equal(mode == 4 ? "14" : "15", Moves);
		}
	}

	[Fact]
	public void AShuffleThatLeavesNoGroupIsFollowedByOneShuffleAtATime()
	{
		PlayOwn(Column(), 4);
		int most = 0;
		// Host.OnFrame runs count every frame, keeping the highest number of shuffles live at
		// once.
		Action<float> count = _ => most = Math.Max(most, Shuffles());
		Host.OnFrame += count;
		for (int i = 0; i < 14; i++) Tap(Groups().First().cells[0]);
		Host.OnFrame -= count;
		// At least one shuffle ran, and never more than two at the same time.
		Assert.InRange(most, 1, 2);
		Filled();
	}

	[Fact]
	public void ThunderstormThatLeavesNoGroupShufflesAndOnTheLastMoveEndsTheLevel()
	{
		var level = Column();
		// With a limit of two moves, the second Thunderstorm is the last move.
		level.moveLimit = 2;
		PlayOwn(level, 4, seed: 3);
		GoldManager.increment(30);
		// The 30 gold pays for two Thunderstorms at 15 each.
		Play.Do("click Canvas/CenterGroup/Boosts/Thunderstorm OnMouseDown");
		Play.Do("tap 1 5");
		// Once the removal left no group, a shuffle dealt one.
		Assert.NotEmpty(Groups());
		Play.Do("click Canvas/CenterGroup/Boosts/Thunderstorm OnMouseDown");
		Play.Do("tap 1 5");
		Assert.True(IsOpen("LevelGameOverPrefab"));
	}

	[Fact]
	public void WallsAndEmptyCellsStayPutRefuseTapsAndTheRestRefills()
	{
		var level = Own();
		level.wall.Add(new[] { 3, 2 });
		level.empty.Add(new[] { 5, 6 });
		PlayOwn(level, 1, onlyType1: true);
		Play.Do("tap 3 2");
		Play.Do("tap 5 6");
		// Neither the wall nor the empty cell accepts a tap, so moveCount stays 0.
		Assert.Equal(0, Board.moveCount);
		Play.Do("tap 1 1");
		Assert.Equal("14", Moves);
		// After the merge and refill, the wall (7) and the empty cell (8) are still in place.
		Assert.Equal(7, Board.boardMatrix[3, 2]);
		Assert.Equal(8, Board.boardMatrix[5, 6]);
		Assert.Equal(7, Board.getBlockObject(3, 2).GetComponent<BlockManager>().type);
		// The whole board is type 1, so the tap merges the 36 cells except the wall and the empty
		// cell, giving 34.
		Assert.Equal("1:34", Play.Do("board").Split('\n')[5].Split(' ', StringSplitOptions.RemoveEmptyEntries)[2]);
		Filled();
	}

	[Fact]
	public void IcedBlockRefusesTapsAndThawsWhenItFalls()
	{
		var level = Own();
		level.iced.Add(new[] { 2, 3 }, 2);
		PlayOwn(level, 1, onlyType1: true);
		Play.Do("tap 2 3");
		Assert.Equal(0, Board.moveCount);
		var iced = Board.getBlockObject(2, 3).GetComponent<BlockManager>();
		// The merge empties the cells below the iced block, so it falls from (2, 3) to (2, 1).
		Play.Do("tap 1 1");
		// It is the same BlockManager, so the block was moved and not replaced.
		Assert.Same(iced, Board.getBlockObject(2, 1).GetComponent<BlockManager>());
		Assert.Equal(2, iced.type);
		Assert.Equal(2, Board.boardMatrix[2, 1]);
		Assert.False(iced.transform.Find("iced").gameObject.activeSelf);
	}

	[Fact]
	public void BoostsWithEnoughGoldChargeAndAct()
	{
		Fresh();
		GoldManager.increment(60);
		Enter("Mod1", "Mod1_Easy");
		int gold = GoldManager.count();
		var block = Board.getBlockObject(2, 6);
		Play.Do("click Canvas/CenterGroup/Boosts/Thunderstorm OnMouseDown");
		Play.Do("tap 2 6");
		// Unity's overloaded == compares a destroyed object equal to null.
		Assert.True(block == null);
		// Thunderstorm costs 15 gold and counts as a move.
		Assert.Equal(gold - 15, GoldManager.count());
		Assert.Equal("14", Moves);

		// The blocks Magnet will take are read before the tap.
		var same = Board.getSameMatrix(1, 1).Select(c => Board.getBlockObject((int)c.x, (int)c.y)).ToList();
		Play.Do("click Canvas/CenterGroup/Boosts/Magnet OnMouseDown");
		Play.Do("tap 1 1");
		Assert.All(same, b => Assert.True(b == null));
		// Magnet costs 30, so 15 + 30 = 45 gold has been spent.
		Assert.Equal(gold - 45, GoldManager.count());
		Assert.Equal("13", Moves);
		Assert.Equal((gold - 45).ToString(), Text("Canvas/CenterGroup/ScoreGroup/gold"));

		Play.Do("click Canvas/CenterGroup/Boosts/Move OnMouseDown");
		Assert.Equal(gold - 60, GoldManager.count());
		// The Move boost costs 15 gold and adds three moves.
		Assert.Equal("16", Moves);
	}

	[Fact]
	public void BoostsWithoutEnoughGoldSayItAndLeaveTheBoardPlayable()
	{
		Fresh();
		Enter("Mod1", "Mod1_Easy");
		// All the gold is spent, so every boost is too expensive.
		GoldManager.spend(GoldManager.count());
		foreach (var boost in new[] { "Thunderstorm", "Magnet" })
		{
			var block = Board.getBlockObject(1, 1);
			Play.Do("click Canvas/CenterGroup/Boosts/" + boost + " OnMouseDown");
			Play.Do("tap 1 1");
			Assert.Equal(Lang.instance.getKey("boost_no_enough_gold"), Text("Canvas/InAppPopup(Clone)/infoText"));
			Play.Do("click Canvas/InAppPopup(Clone) Close");
			// The block under the tap is the same object, so nothing was removed.
			Assert.True(block == Board.getBlockObject(1, 1));
			Assert.Equal(BoostType.None, Boost.activeBoost);
			// The refused boost leaves no active boost and the game not busy, so ordinary taps
			// still work.
			Assert.False(Settings.isGameBusy);
		}
		Play.Do("click Canvas/CenterGroup/Boosts/Move OnMouseDown");
		Assert.Equal("15", Moves);
		Play.Do("click Canvas/InAppPopup(Clone) Close");
		Tap(Groups().First().cells[0]);
		Assert.Equal("14", Moves);
		Assert.Equal(0, GoldManager.count());
	}

	[Fact]
	public void DailyLevelPaysFiftyOnTheFirstPassOfADayThenOne()
	{
		Fresh(2);
		Play.Do("click Canvas/CenterGroup/ModsButton PerformTransition");
		for (int pass = 0; pass < 2; pass++)
		{
			int gold = GoldManager.count();
			Play.Do("click Canvas ClickedDailyMod");
			Assert.Equal("DailyGame", Play.Do("scene"));
			Assert.Equal(Lang.instance.getKey("daily_level"), Text("Canvas/CenterGroup/levelBar/levelText"));
			PlayOut(true);
			Assert.True(IsOpen("DailyPassedPrefab"));
			// The day's first pass pays 50 gold and the second pass pays 1.
			Assert.Equal(gold + (pass == 0 ? 50 : 1), GoldManager.count());
			Play.Do("click Canvas/DailyPassedPrefab(Clone) PerformTransition+Close");
			Assert.Equal("Mods", Play.Do("scene"));
			// Once passed, the daily card shows neither the countdown nor the badge.
			Assert.Null(GameObject.Find("Canvas/CenterGroup/Mods/Mod5/waiting"));
			Assert.Null(GameObject.Find("Canvas/CenterGroup/Mods/Mod5/badge"));
		}
		// A day later the daily level waits again.
		PlayerPrefs.SetString("DailyReward_firstSession", Helper.getFirstSession().AddDays(-1).ToString(System.Globalization.CultureInfo.InvariantCulture));
		// With the first session moved one day back, reloading Mods brings back the countdown and
		// the badge.
		Play.Do("click Canvas/CenterGroup/BackButton PerformTransition");
		Play.Do("click Canvas/CenterGroup/ModsButton PerformTransition");
		Assert.NotNull(GameObject.Find("Canvas/CenterGroup/Mods/Mod5/waiting"));
		Assert.NotNull(GameObject.Find("Canvas/CenterGroup/Mods/Mod5/badge"));
	}
}

/*
 * Drives Endless mode. Enter resets the prefs and the static mode flags, writes an optional 6x6
 * board, sets the gold, opens the game from Home and returns the board manager so tests can check
 * boardMatrix and moveCount directly. Tests then tap through Play.Do, click popup methods by name,
 * and read a column from the bottom up with Column, which drops a three-character prefix from each
 * of the first six printed lines. The default prefs skip the first-game tutorial, show the
 * Thunderstorm bar and keep type 4 out of new blocks, so refills come only from types 1 to 3. The
 * game-over tests share the Over board and follow the popups it opens in turn: the paid continue,
 * the rewarded video, then the game-over popup.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Endless mode (scene EndslessGame) played from Home through the player's layouts.
public class EndlessTests
{
	// Boards as saved by the game, rows from the top (y 6) down, "type" or "type:number" per cell.
	static readonly string[] Merge = { "2 3 2 3 1 1", "3 2 3 2 3 2", "2 3 2 3 2 3", "3 2 3 2 3 2", "2 3 2 3 2 3", "1:2 1:3 1:4 2 3 2" };
	/// <summary>
	/// Column 1 holds three plain 1s under 2:4, 3:5 and 2:6, so merging the 1s drops the numbered
	/// blocks by two cells.
	/// </summary>
	static readonly string[] Fall = { "2:6 3 2 3 2 3", "3:5 2 3 2 3 2", "2:4 3 2 3 2 3", "1 2 3 2 3 2", "1 3 2 3 2 3", "1 2 3 2 3 2" };
	/// <summary>
	/// Column 1 holds 1:40, 1:5 and 1:5 under two 5:50 bonus blocks, so a single tap sums to 50
	/// right below them.
	/// </summary>
	static readonly string[] Bonus = { "2 3 2 3 2 3", "5:50 2 3 2 3 2", "5:50 3 2 3 2 3", "1:5 2 3 2 3 2", "1:5 3 2 3 2 3", "1:40 2 3 2 3 2" };
	// One group (the 4s); new blocks (types 1 to 3) can't make another, so the tap on 1 4 ends the game.
	static readonly string[] Over = { "4 5:50 2 3 2 3", "4 5:50 3 2 3 2", "4 3 2 3 2 3", "3 2 3 2 3 2", "2 3 2 3 2 3", "3 2 3 2 3 2" };

	// Home, then Endless past its tutorial with the saved board (if any), the gold and the prefs ("key=value", "key=" removes).
	static EndlessBoardManager Enter(string[] rows = null, int gold = 0, params string[] prefs)
	{
		// Play.Fresh runs first. The static flags live outside any scene, so they are reset here
		// by hand.
		Play.Fresh();
		EndlessManager.tutorialMode = EndlessManager.thunderstormMode = EndlessManager.learn150Mode = false;
		// The caller's prefs come after the defaults, so "Game.thunderstormModeStatus=" deletes
		// the default value of 3.
		foreach (var pref in new[] { "Game.endlessGameCount=5", "TutorialMode=4", "Game.thunderstormModeStatus=3", "Game.type4PercentageEndlessGame=-100" }.Concat(prefs))
		{
			var kv = pref.Split('=');
			if (kv[1] == "") PlayerPrefs.DeleteKey(kv[0]);
			else PlayerPrefs.SetInt(kv[0], int.Parse(kv[1]));
		}
		if (rows != null)
		{
			PlayerPrefs.SetInt("Game.setupBoardFromStringForEndless", 1);
			// y runs from 1 to 6 in the outer loop, and rows[6 - y] takes the last string for y 1.
			// "1:2" gives number 2 and type 1, while a bare "3" gives number 1 and type 3, so the
			// bottom-left cell of Merge becomes "1;1;2;1".
			PlayerPrefs.SetString("Game.boardTextForEndless", string.Join("|", from y in Enumerable.Range(1, 6) from x in Enumerable.Range(1, 6)
				let cell = rows[6 - y].Split(' ')[x - 1].Split(':') select x + ";" + y + ";" + (cell.Length > 1 ? cell[1] : "1") + ";" + cell[0]));
		}
		GoldManager.setGold(gold);
		Play.Do("click Canvas PlayEndlessMode");
		Assert.Equal("EndslessGame", Play.Do("scene"));
		return EndlessManager.instance.boardScript;
	}

	// Column x of the board on screen, from the bottom.
	static string Column(int x) => string.Join(" ", Play.Do("board").Split('\n').Take(6).Reverse()
		.Select(l => l.Substring(3).Split(' ', StringSplitOptions.RemoveEmptyEntries)[x - 1]));

	static string Text(string path) => Play.Find<Text>(path).text;

	static string Score => Text("Canvas/CenterGroup/ScoreGroup/score");

	[Fact]
	public void ATapMergesTheGroupIntoTheTappedBlockWithTheSummedNumber()
	{
		Enter(Merge);
		// The three type-1 blocks numbered 2, 3 and 4 merge into 9 at (2, 1). Columns 1 and 3 each
		// lose their bottom cell and drop by one. Substring(0, 11) leaves out column 2's top cell.
		Play.Do("tap 2 1");
		Assert.Equal("1:9 3 2 3 2", Column(2).Substring(0, 11));
		Assert.StartsWith("2 3 2 3 2 ", Column(1));
		Assert.StartsWith("2 3 2 3 2 ", Column(3));
		// The score counts the three merged blocks, giving 3, not their sum of 9.
		Assert.Equal("3", Score);
	}

	[Fact]
	public void BlocksAboveFallAndNewOnesComeInWhileFullColumnsStay()
	{
		var board = Enter(Fall);
		string column2 = Column(2);
		// The group covers 1 1 to 1 3. The merged block lands at y 1, and 2:4, 3:5 and 2:6 follow
		// it down by two.
		Play.Do("tap 1 3");
		Assert.StartsWith("1:3 2:4 3:5 2:6 ", Column(1));
		Assert.Equal(column2, Column(2));
		// 36 children means no removed block was left behind and none was duplicated.
		Assert.Equal(36, GameObject.Find("Canvas/CenterGroup/Board").transform.childCount);
		// boardMatrix is indexed [x, y]. The two refills at y 5 and y 6 are of types 1 to 3
		// because type 4 is off.
		Assert.InRange(board.boardMatrix[1, 5], 1, 3);
		Assert.InRange(board.boardMatrix[1, 6], 1, 3);
	}

	[Fact]
	public void FallBlocksFillsGapsFromBelowAndLeavesAFullColumn()
	{
		var board = Enter(Fall);
		int[] full = Enumerable.Range(1, 6).Select(y => board.boardMatrix[2, y]).ToArray();
		// These are distinct nonzero values with gaps at y 2 and y 4, written straight into the
		// matrix.
		int[] column = { 7, 0, 8, 0, 11, 12 };
		for (int y = 1; y <= 6; y++) board.boardMatrix[1, y] = column[y - 1];
		board.FallBlocks();
		// Each value moves down past the zeros below it, and the top two cells are left at 0.
		Assert.Equal(new[] { 7, 8, 11, 12, 0, 0 }, Enumerable.Range(1, 6).Select(y => board.boardMatrix[1, y]));
		Assert.Equal(full, Enumerable.Range(1, 6).Select(y => board.boardMatrix[2, y]));
		// Each entry is old x, old y, new x, new y, and only blocks that moved get one: 8 goes
		// from y 3 to 2, 11 from 5 to 3 and 12 from 6 to 4, while 7 stays put.
		Assert.Equal(new[] { "1 3 1 2", "1 5 1 3", "1 6 1 4" }, board.oldAndNewCoordinats.Select(m => string.Join(" ", m)));
	}

	[Fact]
	public void AGroupOfTwoDoesNotMerge()
	{
		var board = Enter(Merge);
		string before = Play.Do("board");
		// (5, 6) and (6, 6) are Merge's only type-1 pair. A group of two is below the minimum, so
		// no move is made and moveCount stays 0.
		Play.Do("tap 5 6");
		Assert.Equal(before, Play.Do("board"));
		Assert.Equal("0", Score);
		Assert.Equal(0, board.moveCount);
	}

	[Fact]
	public void ScoreCountsTheMergedBlocksAndBestScoreFollowsIt()
	{
		Enter(Merge, 0, "Game.bestScoreEndless=2");
		Assert.Equal("2", Text("Canvas/CenterGroup/ScoreGroup/bestScore"));
		Play.Do("tap 2 1");
		Assert.Equal("3", Score);
		// Once the score passes the best, the best follows it and is saved to PlayerPrefs at once.
		Assert.Equal("3", Text("Canvas/CenterGroup/ScoreGroup/bestScore"));
		Assert.Equal(3, PlayerPrefs.GetInt("Game.bestScoreEndless"));
	}

	// The last tutorial step (TutorialMode 2) ends when a merge reaches 50 and makes a bonus block.
	[Fact]
	public void FiftyMakesABonusBlockAndThreeBonusBlocksComboAndClearAround()
	{
		// Deleting the status lets the test see it set to 1 when this last tutorial step ends.
		var board = Enter(Bonus, 0, "TutorialMode=2", "Game.thunderstormModeStatus=");
		Assert.True(EndlessManager.tutorialMode);
		// The merge gives 40 + 5 + 5 = 50, so the merged block becomes a type-5 bonus block next
		// to the two already there.
		Play.Do("tap 1 1");
		Assert.StartsWith("5:50 5:50 5:50 2 ", Column(1));
		Assert.Equal("53", Score);
		Assert.Equal(4, PlayerPrefs.GetInt("TutorialMode"));
		Assert.Equal(1, PlayerPrefs.GetInt("Game.thunderstormModeStatus"));

		// The three 5:50 blocks form a group and give Combo 3. The score goes from 53 to 556, and
		// the cells are refilled, so no 5:150 block is left.
		Play.Do("tap 1 1");
		Assert.Equal("Combo 3", Text("Canvas/BonusMessage/Text"));
		Assert.Equal("556", Score);
		Assert.Equal(1, PlayerPrefs.GetInt("Game.150done"));
		Assert.InRange(board.boardMatrix[1, 1], 1, 5);
		Assert.DoesNotContain("5:150", Play.Do("board"));
	}

	[Fact]
	public void TheFirstGameTeachesStepByStep()
	{
		// There is no Enter here, so fresh prefs start the real first game, whose tutorial board
		// has a fixed column 6.
		Play.Fresh();
		EndlessManager.tutorialMode = EndlessManager.thunderstormMode = EndlessManager.learn150Mode = false;
		Play.Do("click Canvas PlayEndlessMode");
		const string panel = "Canvas/BottomGroup/endlessTutorialText/";
		Assert.Equal("Tap a group of 3 or more blocks of the same colour.", Text(panel + "Text"));
		Assert.Contains("Start", Play.Find<Animator>(panel + "Animation1").triggers);
		// GameObject.Find returns null for an object that is missing or inactive, so the boost bar
		// is not shown during the tutorial.
		Assert.Null(GameObject.Find("Canvas/BottomGroup/BoostGroup"));
		Assert.Equal("3 3 3 1 1 3", Column(6));

		Play.Do("tap 2 1");
		Assert.Equal("1:7", Column(2).Split(' ')[0]);
		Assert.Equal("The group merges into the block you tap and the numbers add up.", Text(panel + "Text"));
		Assert.Contains("Start", Play.Find<Animator>(panel + "Animation2").triggers);
		Assert.Null(GameObject.Find(panel + "Animation1"));

		Play.Do("tap 5 1");
		Assert.Equal("Merge big groups to make a bonus block!", Text(panel + "Text"));
		Assert.NotNull(GameObject.Find(panel + "Animation3"));
		// After the second tap the tutorial reaches step 2, the bonus step that the Fifty test
		// starts from.
		Assert.Equal(2, PlayerPrefs.GetInt("TutorialMode"));
	}

	[Fact]
	public void GoalsFollowTheScoreAndAReachedGoalIsClaimed()
	{
		// With the 150 step done and a saved endless score of 1500, the goal bar shows its second
		// sprite.
		Enter(Merge, 0, "Game.150done=1", "Game.endless_score=1500");
		var goal = Play.Find<GoalManager>("Canvas/CenterGroup/GoalBar");
		Assert.Same(goal.sprites[1], goal.icon.sprite);

		Play.Do("click Canvas/CenterGroup/Buttons/GoalsButton OpenPopup");
		Assert.Equal("50", Text("Canvas/GoalsPopup(Clone)/goalText"));
		Assert.Equal("10000", Text("Canvas/GoalsPopup(Clone)/nextGoalText"));
		// claimClicked records goal 0 as claimed, and the reopened popup shows 70 in place of 50.
		Play.Do("click Canvas/GoalsPopup(Clone) claimClicked+Close");
		Assert.Equal(1, PlayerPrefs.GetInt("goal_claimed_0"));
		Play.Do("click Canvas/CenterGroup/Buttons/GoalsButton OpenPopup");
		Assert.Equal("70", Text("Canvas/GoalsPopup(Clone)/goalText"));
	}

	// The tap before the boost takes the thunderstorm tutorial down (it hides the boost's background).
	[Fact]
	public void ThunderstormIsFreeOnceAfterTheTutorialThenCostsDoubleEachTime()
	{
		// There is no saved board. Status 1 with 20 gold shows a Thunderstorm price of 15.
		var board = Enter(null, 20, "Game.thunderstormModeStatus=1");
		Assert.Equal("15", Text("Canvas/BottomGroup/BoostGroup/Thunderstorm/goldText"));
		Play.Do("tap 1 3");
		Assert.Equal("1:3", Column(1).Split(' ')[2]);
		// The tap moves the status from 1 to 3, the same value Enter sets by default.
		Assert.Equal(3, PlayerPrefs.GetInt("Game.thunderstormModeStatus"));

		Play.Do("click Canvas/BottomGroup/BoostGroup/Thunderstorm OnMouseDown");
		// The first Thunderstorm after the tutorial costs nothing: the gold stays at 20 and the
		// bottom block of column 6 is removed.
		Play.Do("tap 6 1");
		Assert.StartsWith("2 1 3 2 2 ", Column(6));
		Assert.Equal(20, GoldManager.count());
		Assert.Equal(PlayerPrefs.GetInt("Game.endlessGameCount") - 1, PlayerPrefs.GetInt("Game.endlessContinueQuestionGameCount"));

		string column = Column(5);
		Play.Do("click Canvas/BottomGroup/BoostGroup/Thunderstorm OnMouseDown");
		Play.Do("tap 5 1");
		// The second Thunderstorm charges 15, taking the gold from 20 to 5, and the price doubles
		// to 30.
		Assert.Equal(5, GoldManager.count());
		Assert.Equal("30", Text("Canvas/BottomGroup/BoostGroup/Thunderstorm/goldText"));
		// Substring(2, 9) skips the old bottom block and its space, so the next five blocks are
		// compared where they now sit, one cell lower.
		Assert.Equal(column.Substring(2, 9), Column(5).Substring(0, 9));
		// The tap at 1 3 and both Thunderstorm taps each count as a move.
		Assert.Equal(3, board.moveCount);
	}

	const string Continue = "Canvas/RewardedContinuePopup(Clone)";

	[Fact]
	public void AtGameOverGoldBuysAThunderstormToContinue()
	{
		Enter(Over, 20);
		// Merging the three 4s leaves no group among types 1 to 3, so the game ends. With status 3
		// and 20 gold, the paid continue popup opens.
		Play.Do("tap 1 4");
		Assert.Equal("15", Text(Continue + "/ButtonsYesNo/ContinueWithStar/Text"));
		Play.Do("click " + Continue + " ContinueWithStar+Close");
		Assert.Null(GameObject.Find(Continue));
		// The continue grants a Thunderstorm, so the next tap removes a single block.
		Assert.Equal("Tap a block to remove it", Text("Canvas/BonusMessage/Text"));
		Play.Do("tap 3 1");
		// The tap charges the 15 shown, taking the gold from 20 to 5.
		Assert.Equal(5, GoldManager.count());
		Assert.Equal("30", Text("Canvas/BottomGroup/BoostGroup/Thunderstorm/goldText"));
		// Column 3 loses its bottom block and the blocks above drop by one.
		Assert.StartsWith("2 3 2 3 2 ", Column(3));
	}

	// The video's continue grants the price that the tap then charges: the continue is free.
	[Fact]
	public void TheRewardedContinueCostsNothing()
	{
		Enter(Over, 20);
		Play.Do("tap 1 4");
		Play.Do("click " + Continue + " ContinueWithRewarded+Close");
		Play.Do("tap 3 1");
		Assert.Equal(20, GoldManager.count());
		Assert.StartsWith("2 3 2 3 2 ", Column(3));
	}

	// Before the Thunderstorm bar is shown there is no paid continue, whatever the gold.
	[Fact]
	public void WithoutTheBoostBarTheGameOverGoesToTheRewardedPopup()
	{
		// Status 0 hides the boost bar, so the game over skips straight to the rewarded popup.
		Enter(Over, 20, "Game.thunderstormModeStatus=0");
		Play.Do("tap 1 4");
		Assert.Null(GameObject.Find(Continue));
		Assert.NotNull(GameObject.Find("Canvas/RewardedVideoPopup(Clone)"));
	}

	[Fact]
	public void DecliningTheContinueLeadsToTheRewardedPopup()
	{
		Enter(Over, 20);
		Play.Do("tap 1 4");
		Play.Do("click " + Continue + " CloseClicked+Close");
		Assert.Null(GameObject.Find(Continue));
		Assert.NotNull(GameObject.Find("Canvas/RewardedVideoPopup(Clone)"));
		// Declining the continue leaves the gold untouched.
		Assert.Equal(20, GoldManager.count());
	}

	[Fact]
	public void TheRewardedPopupOffersToDoubleTheGoldAndAWatchedVideoDoublesIt()
	{
		// The game resumes with the saved endless score of 2998. The merge of three adds 3,
		// reaching 3001, which earns 15 gold.
		Enter(Over, 0, "Game.endless_score=2998");
		Play.Do("tap 1 4");
		const string popup = "Canvas/RewardedVideoPopup(Clone)/";
		Assert.Equal("You earned 15 gold. Watch a video to double it?", Text(popup + "infoText"));
		Assert.Equal("15", Text(popup + "goldGroup/gold"));
		Play.Do("click Canvas/RewardedVideoPopup(Clone) clickedYes");
		// clickedYes requests the video by the placement name gameOverfreestar, which shows up in
		// Host.Log. Calling rewardedDisplayed then acts as the finished video.
		Assert.Contains(Host.Log, l => l.Contains("gameOverfreestar"));
		Play.Do("click EndlessManager rewardedDisplayed");
		Assert.Equal("Thank you!", Text(popup + "infoText"));
		// The earned 15 is doubled to 30.
		Assert.Equal("30", Text(popup + "goldGroup/gold"));
		Play.Do("click Canvas/RewardedVideoPopup(Clone) clickedOkey");
		Assert.Equal("30", Text("Canvas/EndlessGameOverPopup(Clone)/BoardGroup/earned/gold"));
		Assert.Equal(30, GoldManager.count());
	}

	[Fact]
	public void TheGameOverPopupShowsTheScoreAndTheGoldEarned()
	{
		Enter(Over, 0, "Game.endless_score=2998");
		Play.Do("tap 1 4");
		Play.Do("click Canvas/RewardedVideoPopup(Clone) clickedNo");
		const string popup = "Canvas/EndlessGameOverPopup(Clone)/";
		Assert.Equal("3001", Text(popup + "BoardGroup/score"));
		Assert.Equal("15", Text(popup + "BoardGroup/earned/gold"));
		Assert.Equal("15", Text(popup + "goldGroup/gold"));
		Assert.Equal(15, GoldManager.count());
		// block_14 is cell (1, 4), where the three 4s merged into number 3.
		Assert.Equal("3", Text(popup + "BoardGroup/BoardImage/block_14/Text"));

		var game = EndlessManager.instance;
		int[] scores = { 0, 500, 1000, 3000, 5000, 7000 }, gold = { 0, 5, 10, 14, 18, 20 };
		// calculateGold is read at fixed scores. A score of 3000 gives 14, while the 3001 above
		// earned 15.
		for (int i = 0; i < scores.Length; i++) { game.score = scores[i]; Assert.Equal(gold[i], game.calculateGold()); }
	}

	// Before the tutorial's end the boost bar is hidden; the retry must still find it.
	[Fact]
	public void RetryStartsANewBoardFromZero()
	{
		// Status 0 keeps the boost bar hidden for the whole round, including the retry.
		Enter(Over, 0, "Game.thunderstormModeStatus=0");
		Play.Do("tap 1 4");
		Play.Do("click Canvas/RewardedVideoPopup(Clone) clickedNo");
		// RetryButton's OnMouseDown runs before the popup's Close.
		Play.Do("click Canvas/EndlessGameOverPopup(Clone)/RetryButton OnMouseDown");
		Play.Do("click Canvas/EndlessGameOverPopup(Clone) Close");
		Assert.Null(GameObject.Find("Canvas/EndlessGameOverPopup(Clone)"));
		Assert.Equal("0", Score);
		// The game count goes from the 5 that Enter set to 7.
		Assert.Equal(7, PlayerPrefs.GetInt("Game.endlessGameCount"));
		// The restore flag is cleared, so the next entry deals a new board.
		Assert.Equal(0, PlayerPrefs.GetInt("Game.setupBoardFromStringForEndless"));
		Assert.Equal(36, GameObject.Find("Canvas/CenterGroup/Board").transform.childCount);
	}

	[Fact]
	public void TheBoardAndScoreAreRestoredWhenComingBack()
	{
		Enter(Merge);
		Play.Do("tap 2 1");
		string board = Play.Do("board");
		Play.Do("click Canvas/CenterGroup/Buttons/PauseButton OpenPopup");
		Play.Do("click Canvas/SettingsPopup(Clone)/HomeButton PerformTransition");
		Assert.Equal("Home", Play.Do("scene"));
		Play.Do("click Canvas PlayEndlessMode");
		Assert.Equal(board, Play.Do("board"));
		Assert.Equal("3", Score);
	}

	[Fact]
	public void TheBackKeyOpensThePauseMenuWhoseHomeButtonGoesHome()
	{
		Enter(Merge, 7);
		Play.Do("tap 2 1");
		// Escape opens the same SettingsPopup that the PauseButton opens.
		Play.Do("key Escape");
		Play.Do("click Canvas/SettingsPopup(Clone)/HomeButton PerformTransition");
		Assert.Equal("Home", Play.Do("scene"));
		// Home's classicBestScore text reads 3, this round's score, and the gold text shows the 7
		// given to Enter.
		Assert.Equal("3", Text("Canvas/CenterGroup/StatsGroup/classicBestScore"));
		Assert.Equal("7", Text("Canvas/CenterGroup/TopGroup/goldGroup/gold"));
	}
}

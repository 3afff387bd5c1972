/*
 * Drives Classic mode end to end. Each test writes a known 8x8 board to PlayerPrefs with
 * SaveBoard, enters through Home and the Mods screen, taps cells through Play.Do, and reads the
 * result back from the printed board, the score texts and PlayerPrefs. Every cell a test does not
 * name is part of a checkerboard of types 3 and 4, so the only groups are the ones the test
 * builds. Tests that end a round use TapLastGroup, which also sets the type percentages so that
 * refills cannot form a new group. Play.Fresh runs first in every test because the saved board and
 * the scores live in PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Classic mode (scene ClasicGame), reached from Home through the Mods screen's ClassicMode card.
public class ClassicTests
{
	// A saved board as saveBoardState writes it: "x;y;number;type" joined by '|'. Cells not given
	// are a checkerboard of types 3 and 4, which holds no group.
	static void SaveBoard(params (int x, int y, int type, int number)[] cells)
	{
		var parts = new List<string>();
		for (int x = 1; x <= 8; x++)
			for (int y = 1; y <= 8; y++)
			{
				var c = cells.FirstOrDefault(c => c.x == x && c.y == y);
				// A cell that is not listed is the default tuple, whose type is 0, so it gets
				// number 1 and its checker type. The tuple holds type before number, but the
				// string writes number before type: (1, 8, 1, 2) becomes "1;8;2;1".
				parts.Add(c.type == 0 ? x + ";" + y + ";1;" + Checker(x, y) : x + ";" + y + ";" + c.number + ";" + c.type);
			}
		PlayerPrefs.SetString("Game.boardTextForClasic", string.Join("|", parts));
		// The flag is written together with the string. AFinishedBoardIsNotRestored expects the
		// game to reset it to 0 once a round ends.
		PlayerPrefs.SetInt("Game.setupBoardFromStringForClasic", 1);
	}

	/// <summary>
	/// Cells that are next to each other along x or y always differ in the parity of x + y, so they
	/// never share a type: (1,1) is 3, while (2,1) and (1,2) are 4.
	/// </summary>
	static int Checker(int x, int y) => (x + y) % 2 == 0 ? 3 : 4;

	static void EnterClassic()
	{
		Play.Do("click Canvas/CenterGroup/ModsButton PerformTransition");
		Play.Do("click Canvas/CenterGroup/Mods/ClassicMode PlayClassicMode");
		Assert.Equal("ClasicGame", Play.Do("scene"));
	}

	// The board as the player prints it: (x, y) -> "type" or "type:number".
	static Dictionary<(int, int), string> Board()
	{
		// Lines without '|' are skipped. On the other lines the text before '|' is y and the
		// tokens after it run from x = 1 upward. A cell saved with number 1 prints as its type
		// alone, as the Checker(...) comparisons show.
		var cells = new Dictionary<(int, int), string>();
		foreach (var line in Play.Do("board").Split('\n').Where(l => l.Contains('|')))
		{
			var parts = line.Split('|');
			var row = parts[1].Split(' ', StringSplitOptions.RemoveEmptyEntries);
			for (int x = 1; x <= row.Length; x++) cells[(x, int.Parse(parts[0]))] = row[x - 1];
		}
		return cells;
	}

	static string Text(string path) => Play.Find<Text>(path).text;
	/// <summary>
	/// transform.Find also reaches inactive children, which GameObject.Find does not, so activeSelf
	/// can be checked on a hidden RetryButton or PauseButton.
	/// </summary>
	static GameObject Buttons(string name) => GameObject.Find("Canvas/CenterGroup/Buttons").transform.Find(name).gameObject;
	/// <summary>
	/// This is null while no game-over popup is open, which the Retry and Escape tests assert.
	/// </summary>
	static GameObject GameOverPopup => GameObject.Find("Canvas/ClasicGameOverPopup(Clone)");

	// A board whose only group is 1,8 2,8 3,8; with new blocks only of type 2 no move is left after it.
	static void TapLastGroup()
	{
		SaveBoard((1, 8, 1, 2), (2, 8, 1, 3), (3, 8, 1, 4));
		EnterClassic();
		// These are set after EnterClassic, so the loaded board keeps its saved types and only the
		// blocks made after the tap are affected.
		Settings.type1PercentageClasicGame = Settings.type3PercentageClasicGame = Settings.type4PercentageClasicGame = -100;
		// The numbers merge as 2 + 3 + 4 = 9, the score that the game-over tests read.
		Play.Do("tap 2 8");
	}

	[Fact]
	public void ATapMergesTheGroupIntoTheTappedBlockWithTheSummedNumber()
	{
		Play.Fresh();
		SaveBoard((1, 1, 1, 2), (2, 1, 1, 3), (1, 2, 1, 4));
		EnterClassic();
		// The group merges into the tapped cell as 2 + 3 + 4 = 9. Column 1 loses two cells, so the
		// blocks from y 3 and y 4 drop to y 1 and y 2, hence Checker(1, 3) and Checker(1, 4).
		Play.Do("tap 2 1");
		var board = Board();
		Assert.Equal("1:9", board[(2, 1)]);
		Assert.Equal(Checker(1, 3).ToString(), board[(1, 1)]);
		Assert.Equal(Checker(1, 4).ToString(), board[(1, 2)]);
	}

	[Fact]
	public void BlocksAboveFallIntoTheGapsAndNewBlocksFillTheTop()
	{
		Play.Fresh();
		SaveBoard((4, 2, 1, 1), (4, 3, 1, 1), (4, 4, 1, 1));
		EnterClassic();
		// The merged 1:3 falls from y 4 to y 2. The blocks from y 5 to 8 drop two cells, the two
		// new top blocks carry no number, and column 5 is untouched.
		Play.Do("tap 4 4");
		var board = Board();
		Assert.Equal(64, board.Count);
		Assert.Equal("1:3", board[(4, 2)]);
		for (int y = 3; y <= 6; y++) Assert.Equal(Checker(4, y + 2).ToString(), board[(4, y)]);
		Assert.DoesNotContain(":", board[(4, 7)] + board[(4, 8)]);
		Assert.Equal(Checker(5, 8).ToString(), board[(5, 8)]);
	}

	[Fact]
	public void ScoreAndBestScoreCountUpAndTheModsCardShowsTheBest()
	{
		Play.Fresh();
		SaveBoard((1, 1, 1, 2), (2, 1, 1, 3), (1, 2, 1, 4));
		EnterClassic();
		Play.Do("tap 2 1");
		Assert.Equal("9", Text("Canvas/CenterGroup/ScoreGroup/score"));
		Assert.Equal("9", Text("Canvas/CenterGroup/ScoreGroup/bestScore"));
		Assert.Equal(9, PlayerPrefs.GetInt("Game.bestScoreClassic"));
		Play.Do("click Canvas/CenterGroup/Buttons/HomeButton PerformTransition");
		Assert.Equal("9", Text("Canvas/CenterGroup/Mods/ClassicMode/scoreGroup/Text"));
	}

	[Fact]
	public void TheTutorialMessageShowsInTheSystemLanguage()
	{
		Play.Fresh("Turkish");
		EnterClassic();
		Assert.Equal(Lang.instance.getKey("classic_game_message"), Text("Canvas/focusGroup/classicTutorialText/Text"));
		Assert.StartsWith("Aynı renkte", Text("Canvas/focusGroup/classicTutorialText/Text"));
	}

	[Fact]
	public void NoMoveLeftEndsTheGameWithThePopupAndTheFinalBoardImage()
	{
		Play.Fresh();
		TapLastGroup();
		Assert.True(Buttons("RetryButton").activeSelf);
		Assert.False(Buttons("PauseButton").activeSelf);
		Assert.NotNull(GameOverPopup);
		Assert.Equal("9", GameOverPopup.transform.Find("score").GetComponent<Text>().text);
		Assert.True(GameOverPopup.transform.Find("videoAds").gameObject.activeSelf);
		var board = Board();
		for (int x = 1; x <= 8; x++)
			for (int y = 1; y <= 8; y++)
			{
				// "block_" + x + y joins the two digits, so cell (2, 8) is block_28. Each image
				// block shows its cell's number, and an empty text where the board prints none.
				var block = GameOverPopup.transform.Find("BoardImage/block_" + x + y).GetComponent<BlockManager>();
				Assert.Equal(board[(x, y)].Contains(':') ? board[(x, y)].Split(':')[1] : "", block.textObject.text);
			}
		// The last AudioSource holds the latest sound. Play.Fresh leaves the best at 0, so 9 is a
		// new best and the congratulation sound plays, unlike the round below the best.
		Assert.Equal("congratulationSound", SoundManager.instance.GetComponents<AudioSource>().Last().clip.name);
	}

	[Fact]
	public void RetryStartsAFreshRoundAndKeepsTheBest()
	{
		Play.Fresh();
		TapLastGroup();
		// The "+" runs retryGame and then Close on the popup.
		Play.Do("click Canvas/ClasicGameOverPopup(Clone) retryGame+Close");
		Assert.Null(GameOverPopup);
		Assert.False(Buttons("RetryButton").activeSelf);
		Assert.True(Buttons("PauseButton").activeSelf);
		Assert.Equal("0", Text("Canvas/CenterGroup/ScoreGroup/score"));
		Assert.Equal("9", Text("Canvas/CenterGroup/ScoreGroup/bestScore"));
		Assert.NotEqual("1:9", Board()[(2, 8)]);
		// checkGameOver returns false here, which means the new board has a move.
		Assert.False(ClasicManager.instance.boardScript.checkGameOver());
	}

	[Fact]
	public void TheSavedBoardAndScoreComeBackOnReturn()
	{
		Play.Fresh();
		EnterClassic();
		var manager = ClasicManager.instance.boardScript;
		// Each i maps to x = (i - 1) / 8 + 1 and y = (i - 1) % 8 + 1, so i = 9 is (2, 1). The
		// first cell with at least two linked cells is the one tapped.
		var group = Enumerable.Range(1, 64).Select(i => (x: (i - 1) / 8 + 1, y: (i - 1) % 8 + 1))
			.First(c => manager.getConnectionMatrix(c.x, c.y).Count >= 2);
		Play.Do("tap " + group.x + " " + group.y);
		var before = Play.Do("board");
		string score = Text("Canvas/CenterGroup/ScoreGroup/score");
		Play.Do("click Canvas/CenterGroup/Buttons/HomeButton PerformTransition");
		Play.Do("click Canvas/CenterGroup/Mods/ClassicMode PlayClassicMode");
		Assert.Equal(before, Play.Do("board"));
		Assert.Equal(score, Text("Canvas/CenterGroup/ScoreGroup/score"));
	}

	// Faults in Classic's own rules.

	[Fact]
	public void APairIsNoMoveAndFreesTheBoardForTheNextTap()
	{
		Play.Fresh();
		// The pair and the triple are far apart, so the second tap shows that the refused pair
		// left nothing blocking the board.
		SaveBoard((1, 1, 1, 1), (2, 1, 1, 1), (4, 2, 1, 1), (4, 3, 1, 1), (4, 4, 1, 1));
		EnterClassic();
		string before = Play.Do("board");
		Play.Do("tap 1 1");
		Assert.Equal(before, Play.Do("board"));
		Play.Do("tap 4 4");
		Assert.Equal("1:3", Board()[(4, 2)]);
	}

	[Fact]
	public void ATapWhileAMoveRunsIsIgnored()
	{
		Play.Fresh();
		SaveBoard((1, 1, 1, 2), (2, 1, 1, 3), (1, 2, 1, 4), (6, 6, 2, 1), (7, 6, 2, 1), (8, 6, 2, 1));
		EnterClassic();
		var board = ClasicManager.instance.boardScript;
		// OnMouseDown is called twice in the same frame, so the second tap lands while the first
		// merge is still running. wait 0 then lets that merge finish.
		board.getBlockObject(2, 1).GetComponent<BlockManager>().OnMouseDown();
		board.getBlockObject(7, 6).GetComponent<BlockManager>().OnMouseDown();
		Play.Do("wait 0");
		Assert.Equal("1:9", Board()[(2, 1)]);
		Assert.Equal("2", Board()[(7, 6)]);
		Assert.Equal("9", Text("Canvas/CenterGroup/ScoreGroup/score"));
	}

	[Fact]
	public void TheScoreIsTheBiggestMergedNumberNotASum()
	{
		Play.Fresh();
		SaveBoard((1, 1, 1, 2), (2, 1, 1, 3), (1, 2, 1, 4), (6, 6, 2, 1), (7, 6, 2, 1), (8, 6, 2, 1));
		EnterClassic();
		Play.Do("tap 2 1");
		// The second merge makes 1 + 1 + 1 = 3, which is below 9, so the score stays at the
		// biggest number reached rather than 12.
		Play.Do("tap 7 6");
		Assert.Equal("2:3", Board()[(7, 6)]);
		Assert.Equal("9", Text("Canvas/CenterGroup/ScoreGroup/score"));
		Assert.Equal(9, PlayerPrefs.GetInt("Game.bestScoreClassic"));
	}

	[Fact]
	public void ARoundBelowTheBestKeepsItAndEndsWithTheGameOverSound()
	{
		Play.Fresh();
		// The best is set before TapLastGroup enters, so the round starts with a best of 50, above
		// the 9 it will reach.
		PlayerPrefs.SetInt("Game.bestScoreClassic", 50);
		TapLastGroup();
		Assert.Equal("9", GameOverPopup.transform.Find("score").GetComponent<Text>().text);
		Assert.Equal("50", Text("Canvas/CenterGroup/ScoreGroup/bestScore"));
		Assert.Equal(50, PlayerPrefs.GetInt("Game.bestScoreClassic"));
		Assert.Equal("gameOverSound", SoundManager.instance.GetComponents<AudioSource>().Last().clip.name);
	}

	[Fact]
	public void ClosingThePopupLeavesTheRetryButtonWhichRestarts()
	{
		Play.Fresh();
		TapLastGroup();
		Play.Do("key Escape");
		Assert.Null(GameOverPopup);
		Play.Do("click Canvas/CenterGroup/Buttons/RetryButton OnMouseDown");
		Assert.False(Buttons("RetryButton").activeSelf);
		Assert.Equal("0", Text("Canvas/CenterGroup/ScoreGroup/score"));
		Assert.False(ClasicManager.instance.boardScript.checkGameOver());
	}

	[Fact]
	public void AFinishedBoardIsNotRestored()
	{
		Play.Fresh();
		TapLastGroup();
		// The restore flag is already 0 when the round ends, so coming back deals a new board.
		Assert.Equal(0, PlayerPrefs.GetInt("Game.setupBoardFromStringForClasic"));
		Play.Do("click Canvas/CenterGroup/Buttons/HomeButton PerformTransition");
		Play.Do("click Canvas/CenterGroup/Mods/ClassicMode PlayClassicMode");
		Assert.NotEqual("1:9", Board()[(2, 8)]);
		Assert.Equal("0", Text("Canvas/CenterGroup/ScoreGroup/score"));
		Assert.False(ClasicManager.instance.boardScript.checkGameOver());
	}

	[Fact]
	public void ASavedBoardWithNoMoveIsReplacedByAFreshOne()
	{
		Play.Fresh();
		// With no cells given, the whole board is the checkerboard, which holds no group. The game
		// has to deal a board that has a move, and it is still 8x8.
		SaveBoard();
		EnterClassic();
		Assert.False(ClasicManager.instance.boardScript.checkGameOver());
		Assert.Equal(64, Board().Count);
	}
}

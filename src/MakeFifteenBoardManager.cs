/*
 * Runs the board for a merge-up number game on a grid stored in boardMatrix, whose cells
 * 1..columns by 1..rows hold tile types, with blockObjectHolder holding the matching scene
 * objects. setupScene either restores a saved board string or builds a new one. A click then flows
 * through checkBoardClick: the clicked group is merged into the next type, the other tiles are
 * removed, tiles fall and empty cells are refilled by weighted random draw, and connection
 * visuals, game over and the save are refreshed. The type reached raises the spawn weight of lower
 * types through updateProbability. The thunderstorm boost removes a single tile at a gold cost
 * that doubles with each paid use. Settings.isGameBusy is raised while these sequences animate so
 * that clicks in the meantime are rejected.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class MakeFifteenBoardManager : BoardManager
{
	private bool goToType5;
	/// <summary>
	/// A value of -1 means no move is set to force a type 5 tile; PutNewBlocks compares it with
	/// moveCount.
	/// </summary>
	private int forceType5MoveCount = -1;
	private int bonusBlockCount;
	private int bonusCount;

	/// <summary>
	/// createBlock finds these prefabs by reflection from the string "mblock" plus the tile type,
	/// so the field names must stay exactly as they are and only types 1 to 12 can be created.
	/// </summary>
	public GameObject mblock1;
	public GameObject mblock2;
	public GameObject mblock3;
	public GameObject mblock4;
	public GameObject mblock5;
	public GameObject mblock6;
	public GameObject mblock7;
	public GameObject mblock8;
	public GameObject mblock9;
	public GameObject mblock10;
	public GameObject mblock11;
	public GameObject mblock12;

	IEnumerator BoardSetup()
	{
		// Unity's Destroy takes effect at the end of the frame, so the old blocks stay in the
		// hierarchy until after this method yields.
		foreach (Transform child in boardHolder) {
			Destroy (child.gameObject);
		}
		boardMatrix = new int[9, 9];
		blockObjectHolder = new GameObject[9, 9];
		fillMatrix ();
		
		for (int i = 1; i < Settings.columns + 1; i++) {
			for (int j = 1; j < Settings.rows + 1; j++) {
				// createBlock turns a 0 cell into a random type 1 or 2, because the int overload
				// of Random.Range excludes its upper bound.
				createBlock (i, j, boardMatrix [i, j]);
			}
		}

		// Lets a frame pass so that the destroyed blocks are gone and the new ones exist before
		// connections and lightup are computed.
		yield return new WaitForSeconds (0.02f);

		makeConnection ();
		moveCount = 0;
		checkLightup();
		// A new game always resets the thunderstorm cost to its base of 15 gold.
		MakeFifteenManager.instance.boost.setBoostGold(BoostType.Thunderstorm, 15);
	}

	IEnumerator BoardSetupFromString (string boardText)
	{
		foreach (Transform child in boardHolder) {
			Destroy (child.gameObject);
		}
		boardMatrix = new int[Settings.columns + 2, Settings.columns + 2];
		blockObjectHolder = new GameObject[Settings.columns + 2, Settings.columns + 2];
		fillMatrix ();
		// The string comes from saveBoardState: the cells are separated by "|", and each cell
		// holds "x;y;connectionCount;type".
		var tileList = boardText.Split ("|" [0]);
		foreach (var tileString in tileList) {
			var curTile = tileString.Split (";" [0]);
			int x = int.Parse (curTile [0]);
			int y = int.Parse (curTile [1]);
			int count = int.Parse (curTile [2]);
			int type = int.Parse (curTile [3]);
			createBlock (x, y, type, count);
		}
		yield return new WaitForSeconds (0.02f);
		// A restored board with no playable group is thrown away, and a fresh board is built
		// instead.
		if (checkGameOver ()) {
			StartCoroutine (BoardSetup());
		} else {
			makeConnection ();
			moveCount = 0;
			MakeFifteenManager.instance.updateScore(PlayerPrefs.GetInt("Game.makeFifteen_score"));
			// A stored cost of 0 is written when a game is won, so it falls back to the base cost
			// of 15.
			if (PlayerPrefs.GetInt("Game.MakeFifteenLastThunderstormGold") > 0) {
				MakeFifteenManager.instance.boost.setBoostGold(BoostType.Thunderstorm, PlayerPrefs.GetInt("Game.MakeFifteenLastThunderstormGold"));
			} else {
				MakeFifteenManager.instance.boost.setBoostGold(BoostType.Thunderstorm, 15);
			}
			checkLightup();
		}
	}

	public IEnumerator checkBoardClick(int x, int y) {
		// While a boost is armed, the click is used as the boost target and is not treated as a
		// merge.
		if (Boost.activeBoost != BoostType.None) {
			boostClicked(x, y);
			yield break;
		}
		if (Settings.isGameBusy) {
			SoundManager.instance.PlaySound("disableBlockSound");
			yield break;
		}
		Settings.isGameBusy = true;
		GameObject clickedBlockObject = getBlockObject (x, y);
		List<Vector2> coordinats = getConnectionMatrix (x, y);
		// This uses the same threshold as checkGameOver and makeConnection. The connection list is
		// compared with one less than the minimum, so with a minimum of 3 at least 2 matching
		// neighbours are needed.
		if (coordinats.Count < Settings.minimumConnectionCount - 1) {
			clickedBlockObject.GetComponent<AnimatedBlock> ().Press ();
			SoundManager.instance.PlaySound("disableBlockSound");
			Settings.isGameBusy = false;
			yield break;
		}
		SoundManager.instance.PlaySound("blockClickSound");
		moveCount++;

		// The tutorial ends after the fourth successful move. The stored value of 2 stops
		// setupScene from showing it again.
		if (MakeFifteenManager.tutorialMode && moveCount > 3) {
			MakeFifteenManager.tutorialMode = false;
			PlayerPrefs.SetInt ("MakeFifteenTutorialMode", 2);
			GameObject.Find ("Canvas/BottomGroup/makeFifteenTutorialText").transform.DOLocalMoveX (-2000, 1, false);
		}

		BlockManager blockManager = clickedBlockObject.GetComponent<BlockManager> ();
		if (clickedBlockObject) {
			clickedBlockObject.transform.SetAsLastSibling ();
		}
		int nextType = blockManager.type + 1;
		// Reaching the limit wins the game. The whole board is turned to the top type, the save
		// flag is cleared so the next setupScene starts a new board, and the stored score and
		// thunderstorm cost are reset.
		if (nextType >= MakeFifteenManager.limit) {
			SoundManager.instance.PlaySound ("bonusAnimation");
			removeConnection (x, y);
			yield return new WaitForSeconds (0.3f);

			TransAllBoard ();

			yield return new WaitForSeconds (1.5f);
			MakeFifteenManager.instance.score = MakeFifteenManager.limit;
			Settings.instance.OpenPrefab (MakeFifteenManager.instance.makeFifteenCompletedPopup);
			PlayerPrefs.SetInt ("Game.bestScoreMakeFifteen", MakeFifteenManager.limit);
			PlayerPrefs.SetInt ("Game.setupBoardFromStringForMakeFifteen", 0);
			PlayerPrefs.SetInt ("Game.MakeFifteenLastThunderstormGold", 0);
			PlayerPrefs.SetInt ("Game.makeFifteen_score", 0);
			yield break;
		} 
		MakeFifteenManager.instance.updateScore(nextType);

		removeConnection (x, y);
		blockManager.setNumber (nextType);

		// The order matters. The group is animated out over 0.25s and then destroyed, the
		// remaining tiles fall, and empty cells are refilled, with each wait matching the tween
		// before it.
		DeleteBlocks (coordinats, x, y, 0.25f);
		yield return new WaitForSeconds (0.25f);
		DestroyBlocks (coordinats);
		FallBlocks ();
		yield return new WaitForSeconds (0.05f);
		PutNewBlocks ();
		yield return new WaitForSeconds (0.25f);
		LeanTween.cancel ("blink");

		// coodinats of block after
		foreach (int[] coords_update in oldAndNewCoordinats) {
			if (coords_update[0] == x && coords_update[1] == y) {
				x = coords_update[2];
				y = coords_update[3];
				break;
			}
		}

		updateProbability (nextType);
		if (blockManager != null) {
			blockManager.makeFiftenTransTo (nextType);
		}
		boardMatrix [x, y] = nextType;
		yield return new WaitForSeconds (0.3f);
		makeConnection ();
		StartCoroutine (Settings.instance.activateGame (0.2f));
		// The save is started last, and it waits out the remaining animations before reading the
		// board.
		StartCoroutine (saveBoardState ());
		checkGameOverAndFinishGame ();
	}

	/// <summary>
	/// Each type reached gives the type one below it a fixed spawn weight, halving at each step.
	/// Reaching 6 sets type 5 to 128, and reaching 13 sets type 12 to 1. Nothing here lowers a
	/// weight again.
	/// </summary>
	public void updateProbability (int type) {
		if (type == 6) {
			Settings.type5PercentageMakeFifteenGame = 128;
		}
		if (type == 7) {
			Settings.type6PercentageMakeFifteenGame = 64;
		}
		if (type == 8) {
			Settings.type7PercentageMakeFifteenGame = 32;
		}
		if (type == 9) {
			Settings.type8PercentageMakeFifteenGame = 16;
		}
		if (type == 10) {
			Settings.type9PercentageMakeFifteenGame = 8;
		}
		if (type == 11) {
			Settings.type10PercentageMakeFifteenGame = 4;
		}
		if (type == 12) {
			Settings.type11PercentageMakeFifteenGame = 2;
		}
		if (type == 13) {
			Settings.type12PercentageMakeFifteenGame = 1;
		}
	}


	/// <summary>
	/// If no group is left, the player is either offered a continue or the game ends, depending on
	/// CheckContinueQuestion.
	/// </summary>
	public void checkGameOverAndFinishGame() {
		if (checkGameOver ()) {
			if (MakeFifteenManager.instance.CheckContinueQuestion ()) {
				MakeFifteenManager.instance.ContinueQuestion();
			} else {
				StartCoroutine (MakeFifteenManager.instance.GameOver ());
			}
		}
	}

	public void boostClicked(int x, int y) {
		if (Boost.activeBoost == BoostType.Thunderstorm) {
			if (MakeFifteenManager.nextMoveHideMessage) {
				MakeFifteenManager.instance.hideMessage ();
				MakeFifteenManager.nextMoveHideMessage = false;
			}
			// A free use through thunderstormMode skips both the charge and the price increase. A
			// paid use doubles the cost, for example 15, then 30, then 60.
			if (GoldManager.count () >= MakeFifteenManager.instance.boost.getBoostGold (BoostType.Thunderstorm) || MakeFifteenManager.thunderstormMode) {
				if (MakeFifteenManager.thunderstormMode) {
					SoundManager.instance.PlaySound ("magicSound");
					StartCoroutine (boostThunderstorm (x, y));
					MakeFifteenManager.thunderstormMode = false;
				} else {
					GoldManager.spend (MakeFifteenManager.instance.boost.getBoostGold (BoostType.Thunderstorm));
					MakeFifteenManager.instance.updateGoldText ();
					SoundManager.instance.PlaySound ("magicSound");
					StartCoroutine (boostThunderstorm (x, y));
					int newGold = MakeFifteenManager.instance.boost.getBoostGold (BoostType.Thunderstorm) * 2;
					MakeFifteenManager.instance.boost.setBoostGold (BoostType.Thunderstorm, newGold);
					Settings.instance.sendAnalyticsEvent ("MakeFifteen", "Boost", "Thunderstorm", newGold);
				}
			} else {
				// Without enough gold the boost is disarmed, so the next click is handled as a
				// normal move.
				Settings.instance.showInAppPopup(Lang.instance.getKey("boost_no_enough_gold"));
				MakeFifteenManager.instance.boost.SetPassiveAll ();
			}
		}
	}

	/// <summary>
	/// This follows the same delete, fall and refill order as a merge, but only for the one clicked
	/// cell. It also counts as a move.
	/// </summary>
	public IEnumerator boostThunderstorm (int x, int y)
	{
		Settings.isGameBusy = true;
		List<Vector2> coordinats = new List<Vector2> ();
		coordinats.Add (new Vector2 (x, y));
		removeConnection (x, y);
		DeleteBlocks (coordinats, x, y, 0.25f);
		yield return new WaitForSeconds (0.25f);
		DestroyBlocks (coordinats);
		FallBlocks ();
		yield return new WaitForSeconds (0.05f);
		PutNewBlocks ();
		yield return new WaitForSeconds (0.25f);
		makeConnection ();
		MakeFifteenManager.instance.boost.SetPassiveAll ();
		moveCount++;
		StartCoroutine (Settings.instance.activateGame (0.25f));
		checkGameOverAndFinishGame();
	}

	public void thunderstormClicked() {

	}

	/// <summary>
	/// Text is shown for each integer from "from" through "to" inclusive. The total time is split
	/// evenly, so counting from 0 to 4 over 1s shows five values 0.2s apart.
	/// </summary>
	public IEnumerator incrementText (Text text, int from, int to, float time)
	{
		int increment = to - from;
		int length = Mathf.CeilToInt (to - from);
		for (int i = from; i <= to; i++) {
			text.text = i.ToString();
			yield return new WaitForSeconds (time / (length + 1));
		}
	}

	public void shakeBoard ()
	{
		for (int i = 1; i < Settings.columns + 1; i++) {
			for (int j = 1; j < Settings.rows + 1; j++) {
				GameObject blockObject = getBlockObject (i, j);
				if (blockObject == null) {
					continue;
				}
				blockObject.transform.DOPunchRotation (new Vector3 (0, 0, 10), 1.5f, 7, 1f);
			}
		}
	}

	/// <summary>
	/// Every remaining tile is shown as the type just below the limit. This is used as the win
	/// animation before the completion popup.
	/// </summary>
	public void TransAllBoard() {
		for (int i = 1; i < Settings.columns + 1; i++) {
			for (int j = 1; j < Settings.rows + 1; j++) {
				GameObject blockObject = getBlockObject (i, j);
				if (blockObject == null) {
					continue;
				}
				BlockManager blockManager = blockObject.GetComponent<BlockManager> ();
				if (blockManager == null) {
					continue;
				}
				blockManager.makeFiftenTransTo (MakeFifteenManager.limit - 1);
				blockManager.setNumber (MakeFifteenManager.limit - 1);
			}
		}
	}

	void deleteTutorialBoard ()
	{
		// The finger pointer is kept and only moved off screen, so that tutorialStep can reuse it.
		foreach (Transform child in GameObject.Find("Canvas/CenterGroup/BoardHighlight").gameObject.transform) {
			if (child.gameObject.name != "fingerGroup") {
				Destroy (child.gameObject);
			}
		}
		GameObject.Find ("Canvas/CenterGroup/BoardHighlight/fingerGroup").transform.DOLocalMove (new Vector3 (-1000, -1000, 0), 0.4f, false);
	}

	/// <summary>
	/// The result is a square of cells within spread of the centre, clamped to the board, with the
	/// centre added first. The centre therefore appears twice. For example, spread 1 at (1,1) gives
	/// five entries: the centre, then (1,1), (1,2), (2,1) and (2,2).
	/// </summary>
	private List<Vector2> getSquareBonusMatrix (int xcoor, int ycoor, int spread)
	{
		List<Vector2> returnMatrix = new List<Vector2> ();

		returnMatrix.Add (new Vector2 (xcoor, ycoor));
		
		int xmin = xcoor - spread;
		int xmax = xcoor + spread;
		int ymin = ycoor - spread;
		int ymax = ycoor + spread;

		if (xmin < 1) {
			xmin = 1;
		}

		if (ymin < 1) {
			ymin = 1;
		}

		if (xmax > Settings.columns) {
			xmax = Settings.columns;
		}
		
		if (ymax > Settings.rows) {
			ymax = Settings.rows;
		}

		for (int x = xmin; x <= xmax; x++) {
			for (int y = ymin; y <= ymax; y++) {
				returnMatrix.Add (new Vector2 (x, y));
			}
		}

		return returnMatrix;
	}

	/// <summary>
	/// The centre and its four orthogonal neighbours are returned without clamping, so an edge cell
	/// yields coordinates of 0 or columns+1.
	/// </summary>
	private List<Vector2> getPlusBonusMatrix (int x, int y)
	{
		List<Vector2> returnMatrix = new List<Vector2> ();
		returnMatrix.Add (new Vector2 (x, y));
		
		returnMatrix.Add (new Vector2 (x - 1, y));
		returnMatrix.Add (new Vector2 (x + 1, y));
		returnMatrix.Add (new Vector2 (x, y - 1));
		returnMatrix.Add (new Vector2 (x, y + 1));

		return returnMatrix;
	}

	/// <summary>
	/// Clears the 3x3 square around (x, y). The centre tile grows and then shrinks away, while its
	/// neighbours change colour and lose their tag before all of them shrink, are destroyed, fall
	/// and are refilled.
	/// </summary>
	public IEnumerator type4Bonus (int bonusCount, int x, int y)
	{
		Settings.isGameBusy = true;
		List<Vector2> coordinats = getSquareBonusMatrix (x, y, 1);

		SoundManager.instance.PlaySound("bonusAnimation");
		
		foreach (Vector2 v in coordinats) {
			removeConnection ((int)v.x, (int)v.y);
		}

		yield return new WaitForSeconds(0.1f);

		GameObject clickedObject = getBlockObject (x, y);
		if (clickedObject != null) {

			clickedObject.transform.DOScale (new Vector3 (1.23f, 1.23f, 0), 0.1f).SetEase (Ease.InQuad);

			foreach (Vector2 v in coordinats) {
				GameObject blockObject = getBlockObject ((int)v.x, (int)v.y);
				if (blockObject != null) {
					if (v.x == x && v.y == y) {
						continue;
					}
					
					
					blockObject.GetComponent<BlockManager> ().changeColorType5 (0.2f);
					blockObject.tag = "Untagged"; 
				}

				// The cells are zeroed at once, even though their objects are still animating.
				boardMatrix [(int)v.x, (int)v.y] = 0;
			}

			yield return new WaitForSeconds (0.1f);
			clickedObject.transform.DOScale (new Vector3 (0, 0, 0), 0.4f).SetEase (Ease.InQuad).OnComplete (() => {
				Destroy (clickedObject);
			}); 
		}


		yield return new WaitForSeconds (0.4f);

		foreach (Vector2 v in coordinats) {
			GameObject blockObject = getBlockObject ((int)v.x, (int)v.y);
			if (blockObject != null) {
				blockObject.transform.DOScale (new Vector3 (0, 0, 0), 0.3f);
			}

			boardMatrix [(int)v.x, (int)v.y] = 0;
		}

		yield return new WaitForSeconds (0.3f);

		DestroyBlocks (coordinats);
		FallBlocks ();
		yield return new WaitForSeconds (0.05f);
		PutNewBlocks ();
		yield return new WaitForSeconds (0.25f);
		LeanTween.cancel ("blink");

		makeConnection ();

		StartCoroutine (Settings.instance.activateGame (0.3f));

		checkLightup ();
	}

	/// <summary>
	/// Empty cells are skipped. The result is true only when no tile has enough matching neighbours
	/// to be clicked.
	/// </summary>
	public bool checkGameOver ()
	{
		int possibility = 0;
		for (int i = 1; i < Settings.columns + 1; i++) {
			for (int j = 1; j < Settings.rows + 1; j++) {
				if (boardMatrix [i, j] != 0) {
					List<Vector2> coordinats = getConnectionMatrix (i, j);
					if (coordinats.Count >= Settings.minimumConnectionCount - 1) {
						possibility++;
					}
				}
			}
		}
		return possibility == 0;
	}

	public void setupScene() {
		// The stored flag is 1 only after saveBoardState has written a board, and it is reset to 0
		// on a win.
		if (PlayerPrefs.GetInt ("Game.setupBoardFromStringForMakeFifteen") == 1) {
			StartCoroutine (BoardSetupFromString (PlayerPrefs.GetString ("Game.boardTextForMakeFifteen")));
		} else {
			StartCoroutine (BoardSetup ());
		}
		bonusBlockCount = 0;
		bonusCount = 0;
		// The tutorial text is shown only while the stored tutorial value is still 1. After the
		// fourth move, checkBoardClick sets it to 2.
		if (MakeFifteenManager.tutorialMode && PlayerPrefs.GetInt ("MakeFifteenTutorialMode") == 1) {
			GameObject.Find ("Canvas/BottomGroup/makeFifteenTutorialText").transform.DOLocalMoveX(0, 0.5f, false);
			SetTutorialText (Lang.instance.getKey ("makeFifteen_tutorial_step1"), ThemeManager.theme.M1, ThemeManager.theme.A2);
		}
	}

	public IEnumerator saveBoardState() {
		// The delay lets the refill and merge tweens settle before the block objects are read.
		yield return new WaitForSeconds (0.6f);
		try {
			List<string> boardTextModuleList = new List<string> ();
			for (int i = 1; i < Settings.columns + 1; i++) {
				for (int j = 1; j < Settings.rows + 1; j++) {
					GameObject blockObject = getBlockObject (i, j);
					if (blockObject == null) {
						// If any cell has no block object, the save is abandoned completely, and
						// the previously stored board is kept.
						yield break;
					}
					if (blockObject.GetComponent<BlockManager> () == null) {
						yield break;
					}
					BlockManager blockManager = blockObject.GetComponent<BlockManager> ();
					boardTextModuleList.Add (i + ";" + j + ";"+ blockManager.connectionCount + ";"+ boardMatrix [i, j]);
				}
			}
			string boardText = string.Join ("|", boardTextModuleList.ToArray());
			PlayerPrefs.SetString ("Game.boardTextForMakeFifteen", boardText);
			PlayerPrefs.SetInt ("Game.setupBoardFromStringForMakeFifteen", 1);
			PlayerPrefs.SetInt ("Game.makeFifteen_score", MakeFifteenManager.instance.score);
			PlayerPrefs.SetInt ("Game.MakeFifteenLastThunderstormGold", MakeFifteenManager.instance.boost.getBoostGold(BoostType.Thunderstorm));
		} catch (System.Exception ex) {}
	}

	/// <summary>
	/// "connection" highlights the clicked tile and its group. "all" clears the highlight and
	/// returns without moving the finger. Any other value only moves the finger to the tile, using
	/// the same local coordinates as createBlock.
	/// </summary>
	public void tutorialStep (int x, int y, string type)
	{
		deleteTutorialBoard ();
		if (type == "connection") {
			List<Vector2> connectionMatrix = getConnectionMatrix (x, y);
			connectionMatrix.Add (new Vector2 (x, y));
			highlight (connectionMatrix);
		} else if (type == "all") {
			List<Vector2> connectionMatrix = new List<Vector2>();
			highlight (connectionMatrix);
			return;
		}

		

		GameObject.Find ("Canvas/CenterGroup/BoardHighlight/fingerGroup").transform.SetAsLastSibling ();
		GameObject.Find ("Canvas/CenterGroup/BoardHighlight/fingerGroup").transform.DOLocalMove (new Vector3 (x * blockSize, y * blockSize, 0), 0.4f, false);
	}

	public void SetTutorialText (string message, Color32 color, Color32 background, bool animated = true)
	{
		GameObject.Find ("Canvas/BottomGroup/makeFifteenTutorialText/Text").GetComponent<Text> ().DOColor (color, 0.3f);
		GameObject.Find ("Canvas/BottomGroup/makeFifteenTutorialText/border").GetComponent<Image> ().DOColor (color, 0.3f);
		GameObject.Find ("Canvas/BottomGroup/makeFifteenTutorialText/Image").GetComponent<Image> ().DOColor (background, 0.3f);
		// When animated, the old text slides out to the right, jumps to the far left, takes the
		// new message, and then slides in to rest at x 116.
		if (animated) {
			GameObject.Find ("Canvas/BottomGroup/makeFifteenTutorialText/Text").transform.DOLocalMoveX (1500, 0.2f, false)
				.OnComplete (() => {
					GameObject.Find ("Canvas/BottomGroup/makeFifteenTutorialText/Text").transform.localPosition = new Vector3 (-1500, 0, 0);
					GameObject.Find ("Canvas/BottomGroup/makeFifteenTutorialText/Text").GetComponent<Text> ().text = message;
					GameObject.Find ("Canvas/BottomGroup/makeFifteenTutorialText/Text").transform.DOLocalMoveX (116, 0.3f, false);
				});
		} else {
			GameObject.Find ("Canvas/BottomGroup/makeFifteenTutorialText/Text").GetComponent<Text> ().text = message;
		}
	}

	public Dictionary<int, int> newBlockWeights()
	{
		// The twelve weights are passed in type order, 1 through 12. The values set by
		// updateProbability feed in here.
		return WeightedRandomizer.weightCalculationMore(
			Settings.type1PercentageMakeFifteenGame, Settings.type2PercentageMakeFifteenGame, Settings.type3PercentageMakeFifteenGame, Settings.type4PercentageMakeFifteenGame, Settings.type5PercentageMakeFifteenGame, Settings.type6PercentageMakeFifteenGame,
			Settings.type7PercentageMakeFifteenGame, Settings.type8PercentageMakeFifteenGame, Settings.type9PercentageMakeFifteenGame, Settings.type10PercentageMakeFifteenGame, Settings.type11PercentageMakeFifteenGame, Settings.type12PercentageMakeFifteenGame
		);
	}

	public void PutNewBlocks ()
	{
		Dictionary<int, int> typeWeights = newBlockWeights();

		for (int i = 1; i < Settings.columns + 1; i++) {
			for (int j = 1; j < Settings.rows + 1; j++) {
				if (boardMatrix [i, j] == 0) {
					// The weights are computed once per refill, so all cells filled in one pass
					// use the same distribution.
					int type = WeightedRandomizer.From(typeWeights).TakeOne();

					// forceType5MoveCount forces a type 5 tile on one chosen move and then resets
					// to -1, so it fires once.
					if (moveCount == forceType5MoveCount) {
						type = 5;
						forceType5MoveCount = -1;
					}

					// Type 5 tiles are created with a number argument of 50, while all other types
					// use the default of 1.
					if (type == 5) {
						createBlock (i, j, type, 50);
					} else {
						createBlock (i, j, type);
					}
				}
			}
		}
	}

	public void makeConnection ()
	{
		// Only tiles that are part of a clickable group get connection visuals. Each side is
		// flagged when the neighbour has the same type, and the bounds checks keep lookups inside
		// cells 1..columns and 1..rows. "Top" is j+1, because higher rows are placed at greater y.
		for (int i = 1; i < Settings.columns + 1; i++) {
			for (int j = 1; j < Settings.rows + 1; j++) {
				List<Vector2> connectionMatrix = getConnectionMatrix (i, j);
				if (connectionMatrix.Count >= Settings.minimumConnectionCount - 1) {
					bool topConnection = false;
					bool rightConnection = false;
					bool bottomConnection = false;
					bool leftConnection = false;
					if (j < Settings.rows && boardMatrix [i, j + 1] == boardMatrix [i, j]) {
						topConnection = true;
					}
					if (i < Settings.columns && boardMatrix [i + 1, j] == boardMatrix [i, j]) {
						rightConnection = true;
					}
					if (j > 1 && boardMatrix [i, j - 1] == boardMatrix [i, j]) {
						bottomConnection = true;
					}
					if (i > 1 && boardMatrix [i - 1, j] == boardMatrix [i, j]) {
						leftConnection = true;
					}
					GameObject blockObject = getBlockObject (i, j);
					if (blockObject != null) {
						blockObject.GetComponent<BlockManager> ().makeConnection (topConnection, rightConnection, bottomConnection, leftConnection);
					}
				} else {
					GameObject blockObject = getBlockObject (i, j);
					if (blockObject != null) {
						blockObject.GetComponent<BlockManager> ().removeConnection ();
					}
				}
			}
		}
	}

	public void createBlock (int x, int y, int type, int number = 1)
	{
		if (type == 0) {
			type = Random.Range (1, 3);
		}
		boardMatrix [x, y] = type;
		// The prefab is looked up by field name, so the type must be between 1 and 12.
		GameObject blockPrefab = (GameObject)GetType ().GetField ("mblock" + type.ToString ()).GetValue (this);
		float xcoor = x * blockSize;
		float ycoor = y * blockSize;
		// The block is spawned two cells above its target and moved down over 0.25s, which shows
		// it falling into place.
		GameObject block = Instantiate (blockPrefab, new Vector3 (xcoor, blockSize * (y + 2), 0f), Quaternion.identity);
		block.name = "block_" + x + y;
		block.transform.position = new Vector3 (xcoor, blockSize * (y + 2), 0);
		// Passing false keeps the values as local coordinates under boardHolder, so x*blockSize
		// and y*blockSize are board-relative.
		block.transform.SetParent (boardHolder, false);
		block.GetComponent<BlockManager> ().setNumber (type, true);
		blockObjectHolder [x, y] = block;
		block.transform.DOLocalMove (new Vector3 (xcoor, ycoor, 0f), 0.25f).SetEase (Ease.Linear);
	}
}

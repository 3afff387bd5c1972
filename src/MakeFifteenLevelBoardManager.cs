/*
 * Runs the board for the make-fifteen levels on a grid where a cell holds 0 for a gap to fill, 70
 * for a wall, 80 for an empty cell, and otherwise a block number. setupScene clears the goal flags
 * and starts BoardSetup, which lays out walls, empty cells and blocks. Each tap then goes through
 * checkBoardClick: it removes the tapped group and raises the tapped block by one, drops blocks
 * into gaps with FallBlocks, refills gaps with PutNewBlocks and redraws links with makeConnection.
 * boardMatrix, blockObjectHolder and the block object names must agree, because boardFix rebuilds
 * the matrix from the names after a shuffle. After each move the level succeeds when all goals are
 * met, ends when the move limit is reached, or shuffles when no group is large enough.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// boardMatrix, blockObjectHolder, tempMatrix, oldAndNewCoordinats, moveCount and blockSize are not
/// declared here and come from BoardManager. This class adds goal tracking and the rules for the
/// cell codes.
/// </summary>
public class MakeFifteenLevelBoardManager : BoardManager
{
    public int timeLeft;
    /// <summary>
    /// Block prefabs by number. createBlock finds them through reflection by building the field
    /// name "mblock" + type, so these field names must stay as they are. Only a number that has a
    /// field here can be created.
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

    /// <summary>
    /// Prefabs for wall (70) and empty (80) cells, found by the same reflection lookup in
    /// createBlock.
    /// </summary>
    public GameObject mblock70;
    public GameObject mblock80;

    /// <summary>
    /// Move count at which the next PutNewBlocks call makes its first filled gap a 5. -1 means
    /// nothing is pending, and the field goes back to -1 after use.
    /// </summary>
    private int forceType5MoveCount = -1;

    /// <summary>
    /// One flag per level goal. checkGoalCompleted sets a flag when its goal is first reached,
    /// checkLevelPassed also sets the flags of goals whose value is 0, and setupScene clears them
    /// all.
    /// </summary>
    bool goal1Passed;
    bool goal2Passed;
    bool goal3Passed;
    bool goal4Passed;
    bool goal5Passed;

    /// <summary>
    /// Builds a fresh board. It destroys the old objects under boardHolder, recreates both matrices
    /// and gives every cell an object. The arrays are 9x9 and cells are read from index 1, so
    /// boards of up to 8 columns and 8 rows fit.
    /// </summary>
    private IEnumerator BoardSetup()
    {
        foreach (Transform item in boardHolder)
        {
            Destroy(item.gameObject);
        }

        boardMatrix = new int[9, 9];
        blockObjectHolder = new GameObject[9, 9]; // array for block game objects for easy access

        fillMatrix(); // create game matrix for an easy check

        // apply empty cells and wall cells
        applyBoardElements();

        // Walls and empty cells get objects too, taken from their codes. A cell still at 0 becomes
        // a random 1 or 2 inside createBlock.
        for (int x = 1; x < Settings.columns + 1; x++)
        {
            for (int y = 1; y < Settings.rows + 1; y++)
            {
                createBlock(x, y, boardMatrix[x, y], 1);
            }
        }

        yield return new WaitForSeconds(0.02f);

        makeConnection();

        // Starting from 0 here makes the move limit count only taps made after setup.
        moveCount = 0; //  cycle of game after initialization
        checkLightup();

        // Thunderstorm costs 15 gold at the start of every level, and boostClicked doubles the
        // cost after each use.
        MakeFifteenLevelManager.instance.boost.setBoostGold(BoostType.Thunderstorm, 15);
        setMoveCountColor(Settings.gameColor1);
    }

    public void setMoveCountColor(Color32 color)
    {
        // Fades the move counter text to the given colour over 0.5 s. The UI path must exist in
        // the scene.
        GameObject.Find("Canvas/CenterGroup/levelBar/moveGroup/moveCount").GetComponent<Text>().DOColor(color, 0.5f);
    }

    /// <summary>
    /// Marks the active level's empty cells with 80 and its walls with 70. Each entry is an [x, y]
    /// pair in the 1-based grid. Walls are written second, so a cell in both lists ends up a wall.
    /// </summary>
    public void applyBoardElements()
    {
        foreach (int[] item in MakeFifteenLevelsManager.activeLevel.empty)
        {
            boardMatrix[item[0], item[1]] = 80;
        }

        foreach (int[] item in MakeFifteenLevelsManager.activeLevel.wall)
        {
            boardMatrix[item[0], item[1]] = 70;
        }
    }

    /// <summary>
    /// Collects the up, down, right and left neighbours of (x, y), in that order, whose code is 7.
    /// </summary>
    public List<Vector2> checkWallBlocks(int x, int y)
    {
        List<Vector2> markedCoordinats = new List<Vector2>();

        if (boardMatrix[x, y + 1] == 7)
            markedCoordinats.Add(new Vector2(x, y + 1));
        if (boardMatrix[x, y - 1] == 7)
            markedCoordinats.Add(new Vector2(x, y - 1));
        if (boardMatrix[x + 1, y] == 7)
            markedCoordinats.Add(new Vector2(x + 1, y));
        if (boardMatrix[x - 1, y] == 7)
            markedCoordinats.Add(new Vector2(x - 1, y));

        return markedCoordinats;
    }

    // returns goal index that completed
    public int checkGoalCompleted(int type)
    {
        // Goals are tried in order 1 to 5, and only the first unpassed goal equal to type is
        // marked, so one merge meets at most one goal. Example: with goal1 = 6 and goal2 = 6, the
        // first merge into a 6 returns 1, the second returns 2 and a third returns 0.
        if (!goal1Passed && MakeFifteenLevelsManager.activeLevel.goal1 == type)
        {
            goal1Passed = true;
            return 1;
        }
        else if (!goal2Passed && MakeFifteenLevelsManager.activeLevel.goal2 == type)
        {
            goal2Passed = true;
            return 2;
        }
        else if (!goal3Passed && MakeFifteenLevelsManager.activeLevel.goal3 == type)
        {
            goal3Passed = true;
            return 3;
        }
        else if (!goal4Passed && MakeFifteenLevelsManager.activeLevel.goal4 == type)
        {
            goal4Passed = true;
            return 4;
        }
        else if (!goal5Passed && MakeFifteenLevelsManager.activeLevel.goal5 == type)
        {
            goal5Passed = true;
            return 5;
        }

        return 0;
    }

    /// <summary>
    /// Handles one tap on (x, y) as a coroutine. Walls and empty cells only play a sound. Otherwise
    /// isGameBusy is set for the length of the move; this method clears it itself only on the
    /// too-small path, and the merge path hands over to Settings.instance.activateGame. The waits
    /// between steps let each tween start before the next matrix change.
    /// </summary>
    public IEnumerator checkBoardClick(int x, int y)
    {
        // if empty or wall
        if (boardMatrix[x, y] == 70 || boardMatrix[x, y] == 80)
        {
            SoundManager.instance.PlaySound("disableBlockSound");
            yield break;
        }

        // The boost check comes before the busy check, so a tap during an active boost reaches
        // boostClicked even while a move is running.
        if (Boost.activeBoost != BoostType.None)
        {
            boostClicked(x, y);
            yield break;
        }
        else if (Settings.isGameBusy)
        {
            SoundManager.instance.PlaySound("disableBlockSound");
            yield break;
        }

        Settings.isGameBusy = true;

        GameObject clickedBlockObject = getBlockObject(x, y);

        // get selected block connections
        List<Vector2> coordinats = getConnectionMatrix(x, y);

        // if connection is too small, nothing happens
        if (coordinats.Count < Settings.minimumConnectionCount - 1)
        {
            // The list must reach minimumConnectionCount - 1 entries. With a minimum of 3, a list
            // of 2 merges, while a list of 1 only plays the press animation and frees the game.
            clickedBlockObject.GetComponent<AnimatedBlock>().Press();
            SoundManager.instance.PlaySound("disableBlockSound");
            Settings.isGameBusy = false;
            yield break;
        }

        SoundManager.instance.PlaySound("blockClickSound");

        // increase move count
        moveCount++;
        // The move is counted as soon as the tap is accepted, before any animation runs.
        MakeFifteenLevelManager.instance.updateMoveCount();

        BlockManager blockManager = clickedBlockObject.GetComponent<BlockManager>();

        // for blockreachsprite to bring clicked block to front before animation
        if (clickedBlockObject)
        {
            clickedBlockObject.transform.SetAsLastSibling();
        }

        // Goal and probability updates use the new number, while the score below uses the old one.
        // Example: merging 3s adds scoreMap(3) = 20 and can meet a goal of 4.
        int nextType = blockManager.type + 1;

        int completedGoal = checkGoalCompleted(nextType);

        if (completedGoal > 0)
        {
            MakeFifteenLevelManager.instance.blockReachAnimation(completedGoal);
        }

        MakeFifteenLevelManager.instance.updateScore(scoreMap(blockManager.type));

        // remove connection after click
        removeConnection(x, y);

        // change block number
        blockManager.setNumber(nextType, false);

        // generate game after merge
        DeleteBlocks(coordinats, x, y, 0.25f);

        // The wait matches the 0.25 s given to DeleteBlocks before the objects are destroyed.
        yield return new WaitForSeconds(0.25f);

        // delete block after merge
        DestroyBlocks(coordinats);

        // drop to blank cells after merge
        FallBlocks();

        yield return new WaitForSeconds(0.05f);

        // create new blocks if cell is blank
        PutNewBlocks();

        yield return new WaitForSeconds(0.25f);

        // FallBlocks may have moved the tapped block down. oldAndNewCoordinats maps its old cell
        // to the new one, so the new number is written where the block now sits. Example: tapped
        // at (3,5) with two gaps below, the entry {3,5,3,3} turns x, y into (3,3).
        foreach (var item in oldAndNewCoordinats)
        {
            if (item[0] == x && item[1] == y)
            {
                x = item[2];
                y = item[3];
                break;
            }
        }
        
        // Lowers the spawn weight of the number just below a newly reached high number.
        updateProbability(nextType);

        if (blockManager != null)
        {
            blockManager.makeFiftenTransTo(nextType);
        }

        // set matrix
        boardMatrix[x, y] = nextType;

        yield return new WaitForSeconds(0.3f);

        // Links are redrawn only after the matrix holds the new number.
        makeConnection();
        StartCoroutine(Settings.instance.activateGame(0.2f));

        // Outcomes are checked in order: success, then move limit, then stuck board. So a move
        // that reaches the last goal on the final allowed move counts as a success.
        if (checkLevelPassed())
        {
            // check level success after connection control after animations for delay
            MakeFifteenLevelManager.instance.LevelSuccess();
            
            Settings.instance.sendAnalyticsEvent("Levels", "MakeFifteenLevel_" + MakeFifteenLevelsManager.activeLevel.level.ToString(), "Success");
        }
        else if (checkMoveCountReached())
        {
            MakeFifteenLevelManager.instance.GameOver();

            Settings.instance.sendAnalyticsEvent("Levels", "MakeFifteenLevel_" + MakeFifteenLevelsManager.activeLevel.level.ToString(), "GameOver");
        }
        else if (checkGameOver())
        {
            shakeBoard();

            yield return new WaitForSeconds(.1f);

            // The shuffle is started but not awaited, so this tap's coroutine ends here while the
            // shuffle keeps running.
            StartCoroutine(shuffleBoard());
            
            Settings.instance.sendAnalyticsEvent("Levels", "MakeFifteenLevel_" + MakeFifteenLevelsManager.activeLevel.level.ToString(), "Shuffle");
        }
    }

    /// <summary>
    /// A moveLimit of 0 or less means no limit. With a limit of 20, this becomes true once
    /// moveCount reaches 20.
    /// </summary>
    public bool checkMoveCountReached()
    {
        bool reached = false;

        if (MakeFifteenLevelsManager.activeLevel.moveLimit > 0 && moveCount >= MakeFifteenLevelsManager.activeLevel.moveLimit)
        {
            reached = true;
        }

        return reached;
    }

    /// <summary>
    /// A goal value of 0 marks an unused slot, which counts as passed. Example: goals 5, 6, 0, 0, 0
    /// need only a 5 and a 6 to be made.
    /// </summary>
    public bool checkLevelPassed()
    {
        if (MakeFifteenLevelsManager.activeLevel.goal1 == 0)
        {
            goal1Passed = true;
        }

        if (MakeFifteenLevelsManager.activeLevel.goal2 == 0)
        {
            goal2Passed = true;
        }

        if (MakeFifteenLevelsManager.activeLevel.goal3 == 0)
        {
            goal3Passed = true;
        }

        if (MakeFifteenLevelsManager.activeLevel.goal4 == 0)
        {
            goal4Passed = true;
        }

        if (MakeFifteenLevelsManager.activeLevel.goal5 == 0)
        {
            goal5Passed = true;
        }

        bool result = goal1Passed == true && goal2Passed == true && goal3Passed == true && goal4Passed == true && goal5Passed == true;
        return result;
    }

    // fall blocks to empty cells
    public override void FallBlocks()
    {
        // Each fall starts a new list, which checkBoardClick reads to find where the tapped block
        // went.
        oldAndNewCoordinats = new List<int[]>();
        // tempMatrix keeps a copy of the board as it was before the fall.
        for (int x = 1; x < Settings.columns + 1; x++)
            for (int y = 1; y < Settings.rows + 1; y++)
                tempMatrix[x, y] = boardMatrix[x, y];

        // Columns are scanned from the bottom row (y = 1) upward while boardMatrix changes in
        // place, so each block lands on the lowest gap left after the blocks below it have moved.
        for (int x = 1; x < Settings.columns + 1; x++)
        {
            for (int y = 1; y < Settings.rows + 1; y++)
            {
                if (boardMatrix[x, y] != 0 && boardMatrix[x, y] != 70 && boardMatrix[x, y] != 80)
                {
                    // emptyLine ends as the row of the lowest 0 cell below y, or as y itself when
                    // there is none. Walls and empty cells do not stop the search, so a block
                    // drops past them into a gap below. Example: a column 0, 3, 0, 2 from the
                    // bottom: the 3 in row 2 moves to row 1, then the 2 in row 4 finds row 2 free
                    // and moves there.
                    int emptyLine = 1;
                    for (int _y = 1; _y < y; _y++)
                    {
                        if (boardMatrix[x, _y] != 80 && boardMatrix[x, _y] != 70 && boardMatrix[x, _y] == 0)
                        {
                            break;
                        }
                        else
                            emptyLine++;
                    }
                    int fallCount = y - emptyLine;

                    if (fallCount > 0)
                    {
                        boardMatrix[x, y - fallCount] = boardMatrix[x, y];
                        blockObjectHolder[x, y - fallCount] = blockObjectHolder[x, y];
                        boardMatrix[x, y] = 0;

                        GameObject blockObject = getBlockObject(x, y);
                        if (blockObject != null)
                        {
                            // The name is rebuilt as "block_" + column + row (e.g. block_32), and
                            // boardFix looks blocks up by this name.
                            getBlockObject(x, y).name = "block_" + x + (y - fallCount);
                            float xcoor = x * blockSize;
                            // Only moves that have an object are recorded.
                            oldAndNewCoordinats.Add(new int[] { x, y, x, y - fallCount });
                            blockObject.transform.DOLocalMove(new Vector3(xcoor, (y - fallCount) * blockSize, 0f), 0.2f).SetEase(Ease.Linear);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Points for merging blocks of a given number: 5, 10, 20, 30, 50, 100 and 500 for 1 to 7, and
    /// 0 for any other value.
    /// </summary>
    public int scoreMap(int type)
    {
        if (type == 1)
        {
            return 5;
        }
        else if (type == 2)
        {
            return 10;
        }
        else if (type == 3)
        {
            return 20;
        }
        else if (type == 4)
        {
            return 30;
        }
        else if (type == 5)
        {
            return 50;
        }
        else if (type == 6)
        {
            return 100;
        }
        else if (type == 7)
        {
            return 500;
        }

        return 0;
    }

    /// <summary>
    /// When a number from 4 to 13 is made, the spawn weight of the number one below it is set,
    /// halving at each step. Making a 4 sets type 3 to 512 and making a 5 sets type 4 to 256, down
    /// to making a 13, which sets type 12 to 1. Any other value changes nothing.
    /// </summary>
    public void updateProbability(int type)
    {
        if (type == 4)
        {
            Settings.type3PercentageMakeFifteenGame = 512;
        }
        else if (type == 5)
        {
            Settings.type4PercentageMakeFifteenGame = 256;
        }
        else if (type == 6)
        {
            Settings.type5PercentageMakeFifteenGame = 128;
        }
        else if (type == 7)
        {
            Settings.type6PercentageMakeFifteenGame = 64;
        }
        else if (type == 8)
        {
            Settings.type7PercentageMakeFifteenGame = 32;
        }
        else if (type == 9)
        {
            Settings.type8PercentageMakeFifteenGame = 16;
        }
        else if (type == 10)
        {
            Settings.type9PercentageMakeFifteenGame = 8;
        }
        else if (type == 11)
        {
            Settings.type10PercentageMakeFifteenGame = 4;
        }
        else if (type == 12)
        {
            Settings.type11PercentageMakeFifteenGame = 2;
        }
        else if (type == 13)
        {
            Settings.type12PercentageMakeFifteenGame = 1;
        }
    }

    // boost functions make block empty
    public void boostClicked(int x, int y)
    {
        // Only Thunderstorm is handled here. With any other boost active, the tap does nothing in
        // this method.
        if (Boost.activeBoost == BoostType.Thunderstorm)
        {
            if (MakeFifteenLevelManager.nextMoveHideMessage)
            {
                MakeFifteenLevelManager.instance.hideMessage();
                MakeFifteenLevelManager.nextMoveHideMessage = false;
            }

            // The price is checked and spent, and then doubled for the next use: 15, 30, 60 and so
            // on, until BoardSetup resets it to 15.
            if (GoldManager.count() >= MakeFifteenLevelManager.instance.boost.getBoostGold(BoostType.Thunderstorm))
            {
                GoldManager.spend(MakeFifteenLevelManager.instance.boost.getBoostGold(BoostType.Thunderstorm));
                MakeFifteenLevelManager.instance.updateGoldText();
                SoundManager.instance.PlaySound("magicSound");
                StartCoroutine(boostThunderstorm(x, y));
                int nextGoldCount = MakeFifteenLevelManager.instance.boost.getBoostGold(BoostType.Thunderstorm) * 2;
                MakeFifteenLevelManager.instance.boost.setBoostGold(BoostType.Thunderstorm, nextGoldCount);

                // Analytics receive the new, doubled price.
                Settings.instance.sendAnalyticsEvent("MakeFifteenLevel", "Boost", "Thunderstorm", nextGoldCount);
            }
            else
            {
                // With too little gold, a popup is shown and all boosts are turned off.
                Settings.instance.showInAppPopup(Lang.instance.getKey("boost_no_enough_gold"));
                MakeFifteenLevelManager.instance.boost.SetPassiveAll();
            }
        }
    }

    /// <summary>
    /// Removes one block as a boost. This adds to moveCount; it meets no goal, so only the move
    /// limit and a stuck board are checked.
    /// </summary>
    public IEnumerator boostThunderstorm(int x, int y)
    {
        Settings.isGameBusy = true;
        List<Vector2> coordinats = new List<Vector2>();
        // Only the tapped cell is removed. The rest uses the same delete, destroy, fall and refill
        // steps as a normal move.
        coordinats.Add(new Vector2(x, y));

        // remove connection after click
        removeConnection(x, y);

        // generate game after merge
        DeleteBlocks(coordinats, x, y, 0.25f);

        yield return new WaitForSeconds(0.25f);

        // delete block after merge
        DestroyBlocks(coordinats);

        // drop to blank cells after merge
        FallBlocks();

        yield return new WaitForSeconds(0.05f);

        // create new blocks if cell is blank
        PutNewBlocks();

        yield return new WaitForSeconds(0.25f);

        makeConnection();

        MakeFifteenLevelManager.instance.boost.SetPassiveAll();

        // The move is counted after the refill, unlike a normal move, and the limit check just
        // below sees it.
        moveCount++;
        MakeFifteenLevelManager.instance.updateMoveCount();
        StartCoroutine(Settings.instance.activateGame(0.25f));

        if (checkMoveCountReached())
        {
            MakeFifteenLevelManager.instance.GameOver();
        }
        else if (checkGameOver())
        {
            shakeBoard();
            StartCoroutine(shuffleBoard());
        }
    }

    public void thunderstormClicked()
    {

    }

    // anim text
    public IEnumerator incrementText(Text text, int from, int to, float time)
    {
        // Shows every integer from from to to, waiting time / (to - from + 1) after each, so the
        // whole count takes about time. Example: 0 to 4 over 1 s shows 5 values, 0.2 s apart. When
        // to is below from, nothing is written.
        int increment = to - from;
        int length = Mathf.CeilToInt(to - from);

        for (int i = from; i <= to; i++)
        {
            text.text = "" + i;
            yield return new WaitForSeconds(time / (length + 1));

        }
    }

    // multi cell bonus
    private List<Vector2> getSquareBonusMatrix(int xcoor, int ycoor, int spread)
	{
		// Lists the centre, then every cell of the square of half-width spread around it, clipped
		// to 1..columns and 1..rows, so the centre appears twice. Example: spread 1 at (1,1) clips
		// to x and y of 1..2, which gives 4 cells plus the centre.
		List<Vector2> squareBonusMatrix = new List<Vector2>();
		squareBonusMatrix.Add(new Vector2(xcoor, ycoor));

        int xmin = xcoor - spread;
        int xmax = xcoor + spread;
        int ymin = ycoor - spread;
        int ymax = ycoor + spread;
		
		if(xmin < 1)
			xmin = 1;
			
		if(ymin < 1)
			ymin = 1;
			
		if(xmax > Settings.columns)
			xmax = Settings.columns;
			
		if(ymax > Settings.rows)
			ymax = Settings.rows;
		
		for(int x = xmin; x <= xmax; ++x)
		{
			for(int y = ymin; y <= ymax; ++y)
			{
                squareBonusMatrix.Add(new Vector2(x, y));		
			}
		}
		
		return squareBonusMatrix;
	}

    // multi cell bonus
	 private List<Vector2> getPlusBonusMatrix(int x, int y)
	{
		// Lists the centre and its four neighbours with no clipping, so at an edge it includes
		// index 0 or one past the last row or column.
		List<Vector2> plusBonusMatrix = new List<Vector2>();
		
		plusBonusMatrix.Add(new Vector2(x, y));
		
		plusBonusMatrix.Add(new Vector2(x - 1, y));
		plusBonusMatrix.Add(new Vector2(x + 1, y));
		plusBonusMatrix.Add(new Vector2(x, y - 1));
		plusBonusMatrix.Add(new Vector2(x, y + 1));
		
		return plusBonusMatrix;
	}

    /// <summary>
    /// Clears the 3x3 square around (x, y) without counting a move or checking goals or game over.
    /// The centre grows and then shrinks away, the other blocks play their bonus animation, every
    /// listed cell is zeroed, and the board then falls and refills as after a merge.
    /// </summary>
    public IEnumerator type4Bonus(int bonusCount, int x, int y)
    {
        Settings.isGameBusy = true;
		
        List<Vector2> coordinats = getSquareBonusMatrix(x, y, 1); // 3x3 maximum square free
        // Walls and empty cells stay as they are.
        coordinats.RemoveAll(c => boardMatrix[(int)c.x, (int)c.y] == 70 || boardMatrix[(int)c.x, (int)c.y] == 80);

        SoundManager.instance.PlaySound("magicSound");
        
        foreach (Vector2 item in coordinats)
        {
            // Links are removed before the cells clear so no connection graphics stay behind.
            removeConnection((int)item.x, (int)item.y);
        }

        yield return new WaitForSeconds(.1f);

        GameObject clickedObject = getBlockObject(x, y);

        // The animations need the centre object. Without it, the cells are zeroed only by the
        // later pass.
        if (clickedObject != null)
        {
            clickedObject.transform.DOScale(new Vector3(1.23f, 1.23f, 0f), 0.1f).SetEase(Ease.InQuad);
            
            foreach (Vector2 item in coordinats)
            {
                GameObject obj = getBlockObject((int)item.x, (int)item.y);
                if (obj != null)
                {
                    // The centre skips the bonus animation because it has its own scale tween, but
                    // its cell is still zeroed below.
                    if (item.x == x && item.y == y)
                        continue;

                    obj.GetComponent<BlockManager>().bonusFifteenTrans(0.2f);
                    obj.tag = "Untagged";
                }
                boardMatrix[(int)item.x, (int)item.y] = 0;
            }

            yield return new WaitForSeconds(.1f);

            clickedObject.transform.DOScale(new Vector3(0f, 0f, 0f), 0.4f).SetEase(Ease.InQuad).OnComplete(() =>
            {
                Destroy(clickedObject);
            });
        }
        
        yield return new WaitForSeconds(.4f);

        // This second pass zeroes every listed cell again, which also covers a missing centre
        // object, and shrinks the remaining objects over 0.3 s.
        foreach (Vector2 item in coordinats)
        {
            GameObject obj = getBlockObject((int)item.x, (int)item.y);
            if (obj != null)
            {
                obj.transform.DOScale(new Vector3(0f, 0f, 0f), 0.3f);
            }
            boardMatrix[(int)item.x, (int)item.y] = 0;
        }

        yield return new WaitForSeconds(0.3f);

        DestroyBlocks(coordinats);

        FallBlocks();

        yield return new WaitForSeconds(0.05f);

        PutNewBlocks();

        yield return new WaitForSeconds(0.25f);

        LeanTween.cancel("blink");
        makeConnection();
        StartCoroutine(Settings.instance.activateGame(0.3f));
        checkLightup();
    }

    /// <summary>
    /// Returns true when no block in a cell other than a gap, wall or empty cell has a connection
    /// list of at least minimumConnectionCount - 1, so no tap can merge anything.
    /// </summary>
    public bool checkGameOver()
    {
        int block_connectable = 0;
        for (int x = 1; x < Settings.columns + 1; ++x)
        {
            for (int y = 1; y < Settings.rows + 1; ++y)
            {
                // if not empty and not wall
                if (boardMatrix[x, y] != 0 &&
                    boardMatrix[x, y] != 70 && boardMatrix[x, y] != 80)
                {
                    List<Vector2> matrix = getConnectionMatrix(x, y);

                    if (matrix.Count >= Settings.minimumConnectionCount - 1)
                    {
                        block_connectable++;
                    }
                }
            }
        }

        return block_connectable == 0;
    }

    public void shakeBoard()
    {
        for (int x = 1; x < Settings.columns + 1; ++x)
        {
            for (int y = 1; y < Settings.rows + 1; ++y)
            {
                GameObject blockObject = getBlockObject(x, y);

                if (blockObject == null)
                    continue;

                // Each block gets a short 10-degree punch rotation around z as a cue before the
                // shuffle.
                blockObject.transform.DOPunchRotation(new Vector3(0f, 0f, 10f), 0.1f, 7, 1f);
            }
        }
    }

    /// <summary>
    /// Shuffles the playable blocks by moving their objects and renaming them after their target
    /// cells. boardFix then reads the new layout back from those names.
    /// </summary>
    public IEnumerator shuffleBoard()
    {
        removeConnection();
        
        yield return new WaitForSeconds(.1f);

        List<Vector2> shuffleList = new List<Vector2>();

        int[,] tempBoardMatrix = new int[10, 10];
        GameObject[,] tempBlockObjectHolder = new GameObject[10, 10];

        for (int x = 1; x < Settings.columns + 1; ++x)
        {
            for (int y = 1; y < Settings.rows + 1; ++y)
            {
                tempBoardMatrix[x, y] = boardMatrix[x, y];
                tempBlockObjectHolder[x, y] = blockObjectHolder[x, y];

                // put block coordinates into list if they are not empty or wall
                if (boardMatrix[x, y] != 70 && boardMatrix[x, y] != 80)
                {
                    // Cells holding 0 are included too; only walls and empty cells keep their
                    // place.
                    shuffleList.Add(new Vector2(x, y));
                }
            }
        }

        // newList keeps the target cells in scan order, while shuffleList loses one random source
        // per step, so each source object goes to exactly one target. Example with cells A, B, C:
        // step 0 may send C's object to A, step 1 A's to B and step 2 B's to C.
        List<Vector2> newList = new List<Vector2>(shuffleList);
        int length = newList.Count;        
        // shuffle and put it in

        for (int x = 0; x < length; ++x) 
        {
            Vector2 rand = shuffleList[Random.Range(0, shuffleList.Count)];
            shuffleList.Remove(rand);

            int randX = (int) rand.x;
            int randY = (int) rand.y;
            
            int newX = (int) newList[x].x;
            int newY = (int) newList[x].y;

            GameObject blockObject = getBlockObject(randX, randY);
            if (blockObject != null)
            {
                // The type comes from the snapshot taken before any object moved, and the name
                // becomes the target cell.
                blockObject.GetComponent<BlockManager>().type = tempBoardMatrix[randX, randY];
                blockObject.name = "block_" + newX + newY;
                blockObject.transform.DOLocalMove(new Vector3(newX * blockSize, newY * blockSize, 0f), 0.25f).SetEase(Ease.OutQuad);
            }
        }

        // boardFix turns the new names back into boardMatrix and blockObjectHolder, then restores
        // walls and empty cells.
        boardFix();

        yield return new WaitForSeconds(0.25f);

        // Each loop pass waits for a nested shuffle to end, so one shuffle runs at a time.
        while (checkShuffle())
        {
            yield return StartCoroutine(shuffleBoard());
            yield return new WaitForSeconds(0.35f);
        }

        makeConnection();
    }

    /// <summary>
    /// Runs the same test as checkGameOver, and shuffleBoard repeats while it stays true.
    /// </summary>
    public bool checkShuffle()
    {
        int block_connectable = 0;
        for (int x = 1; x < Settings.columns + 1; ++x)
        {
            for (int y = 1; y < Settings.rows + 1; ++y)
            {
                // if not empty and not wall
                if (boardMatrix[x, y] != 70 && boardMatrix[x, y] != 80 && boardMatrix[x, y] != 0)
                {
                    List<Vector2> matrix = getConnectionMatrix(x, y);

                    if (matrix.Count >= Settings.minimumConnectionCount - 1)
                    {
                        block_connectable++;
                    }
                }
            }
        }

        return block_connectable == 0;
    }

    // if blocks not placed correctly
    public void boardFix()
    {
        // Rebuilds both arrays from objects named block_<x><y>. A cell with no such object, or
        // with an object that has no BlockManager, keeps its old values. The level's empty cells
        // and walls are written last so no block's type overwrites them.
        for (int x = 1; x < Settings.columns + 1; ++x)
        {
            for (int y = 1; y < Settings.rows + 1; ++y)
            {
                GameObject blockObject = GameObject.Find("block_" + x + y);
                if (blockObject == null)
                    continue;
                BlockManager block = blockObject.GetComponent<BlockManager>();

                if (block == null)
                    continue;

                boardMatrix[x, y] = block.type;
                blockObjectHolder[x, y] = blockObject;
            }
        }

        foreach (int[] item in MakeFifteenLevelsManager.activeLevel.empty)
        {
            boardMatrix[item[0], item[1]] = 80;
        }

        foreach (int[] item in MakeFifteenLevelsManager.activeLevel.wall)
        {
            boardMatrix[item[0], item[1]] = 70;
        }
    }

    public void setupScene()
    {
        goal1Passed = false;
        goal2Passed = false;
        goal3Passed = false;
        goal4Passed = false;
        goal5Passed = false;

        // The goal flags must be cleared before BoardSetup runs, because checkGoalCompleted skips
        // any goal already marked.
        StartCoroutine(BoardSetup());
    }

    public Dictionary<int, int> newBlockWeights()
    {
        // Spawn weights for numbers 1 to 8 come from Settings, and the last four slots are 0.
        // updateProbability changes these weights as higher numbers are made.
        int[] blocks = {  Settings.type1PercentageMakeFifteenGame, Settings.type2PercentageMakeFifteenGame, Settings.type3PercentageMakeFifteenGame, Settings.type4PercentageMakeFifteenGame,
                            Settings.type5PercentageMakeFifteenGame, Settings.type6PercentageMakeFifteenGame, Settings.type7PercentageMakeFifteenGame, Settings.type8PercentageMakeFifteenGame,
                            0, 0, 0, 0
                        };

        Dictionary<int, int> dict = WeightedRandomizer.weightCalculationMore(blocks[0], blocks[1], blocks[2], blocks[3],
            blocks[4], blocks[5], blocks[6], blocks[7], blocks[8], blocks[9], blocks[10], blocks[11]);

        return dict;
    }

    // if cells are null
    public void PutNewBlocks()
    {
        // One weight table serves every gap filled in this call.
        Dictionary<int, int> dict = newBlockWeights();

        for (int x = 1; x < Settings.columns + 1; ++x)
        {
            for (int y = 1; y < Settings.rows + 1; ++y)
            {
                if (boardMatrix[x, y] == 0)
                {
                    int type = WeightedRandomizer.From(dict).TakeOne();

                    // At the forced move count the first gap filled gets a 5, and the field is
                    // reset so only one block is forced.
                    if (moveCount == forceType5MoveCount)
                    {
                        type = 5;
                        
                        forceType5MoveCount = -1;
                    }

                    if (type == 5)
                    {
                        createBlock(x, y, type, 50);
                    }
                    else
                    {
                        createBlock(x, y, type);
                    }
                }
            }
        }
    }

    // connection visuals are controlled
    public void makeConnection()
    {
        // Every block in a cell other than a gap, wall or empty cell is visited. If its group is
        // big enough to merge, it gets a link flag for each side whose neighbour holds the same
        // number; if not, its links are removed. The bounds checks keep neighbour reads inside
        // 1..columns and 1..rows.
        for (int x = 1; x < Settings.columns + 1; ++x)
        {
            for (int y = 1; y < Settings.rows + 1; ++y)
            {
                if (boardMatrix[x, y] != 70 && boardMatrix[x, y] != 80 && boardMatrix[x, y] != 0)
                {
                    List<Vector2> matrix = getConnectionMatrix(x, y);

                    if (matrix.Count >= Settings.minimumConnectionCount - 1)
                    {
                        // make connection
                        bool up = false, right = false, down = false, left = false;

                        // if top is not empty and not have wall and have same number
                        if (y < Settings.rows)
                        {
                            if (boardMatrix[x, y + 1] == boardMatrix[x, y])
                            {
                                up = true;
                            }
                        }

                        if (x < Settings.columns)
                        {
                            if (boardMatrix[x + 1, y] == boardMatrix[x, y])
                            {
                                right = true;
                            }
                        }

                        if (y > 1)
                        {
                            if (boardMatrix[x, y - 1] == boardMatrix[x, y])
                            {
                                down = true;
                            }
                        }

                        if (x > 1)
                        {
                            if (boardMatrix[x - 1, y] == boardMatrix[x, y])
                            {
                                left = true;
                            }
                        }

                        GameObject blockObject = getBlockObject(x, y);

                        if (blockObject != null)
                        {
                            BlockManager blockManager = blockObject.GetComponent<BlockManager>();
                            blockManager.makeConnection(up, right, down, left);
                        }
                    }
                    else
                    {
                        GameObject blockObject = getBlockObject(x, y);

                        if (blockObject != null)
                        {
                            BlockManager blockManager = blockObject.GetComponent<BlockManager>();
                            blockManager.removeConnection();
                        }
                    }
                }
            }
        }
    }

    // create block
    public void createBlock(int x, int y, int type, int number = 1)
    {
        // Random.Range with int bounds excludes the upper bound, so a 0 becomes 1 or 2.
        if (type == 0) // random block
        {
            type = Random.Range(1, 3);
        }

        boardMatrix[x, y] = type;

        // use
        // mblock1 or mblock2 or mblock3...
        var blockPrefab = (GameObject)GetType().GetField("mblock" + type.ToString()).GetValue(this);

        float xcoor = x * blockSize;
        float ycoor = y * blockSize;

        // The block spawns two rows above its cell and drops in with the 0.25 s tween below.
        // Because SetParent keeps x, y as local values inside boardHolder, the tween moves in the
        // same coordinates.
        var blockInstance = Instantiate(blockPrefab, new Vector3(xcoor, blockSize * (y + 2), 0f), Quaternion.identity);

        blockInstance.name = "block_" + x + y;

        blockInstance.transform.position = new Vector3(xcoor, blockSize * (y + 2), 0f);
        blockInstance.transform.SetParent(boardHolder, false);

        // Walls (70) and empty cells (80) get no number.
        if (type <= 15)
        {
            blockInstance.GetComponent<BlockManager>().setNumber(type, true);
        }

        blockObjectHolder[x, y] = blockInstance;
        blockInstance.transform.DOLocalMove(new Vector3(xcoor, ycoor, 0f), 0.25f).SetEase(Ease.Linear);
    }
}

/*
 * Runs one level of a tap-to-merge block puzzle on a grid of integer cell codes held in
 * boardMatrix, with a parallel array of block objects. BoardSetup builds a fresh board, and each
 * tap goes through checkBoardClick and then the performBoardClickAction coroutine. That coroutine
 * merges the connected group into the tapped block, lets blocks fall and refills empty cells, and
 * then checks the goals, the move or time limit and whether any group is left, shuffling or
 * spinning the board when needed. Settings.isGameBusy is the shared lock: it is set at the start
 * of a move and cleared later through Settings.instance.activateGame, so a move must finish before
 * the next tap is accepted. The order of removal, FallBlocks and PutNewBlocks matters because
 * FallBlocks records in oldAndNewCoordinats where each moved block landed, and later steps use
 * that list to find the tapped block again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class LevelBoardManager : BoardManager
{
    /// <summary>
    /// Coordinates of iced cells that a falling block landed on; FallBlocks adds entries here and
    /// starts the ice break for each one.
    /// </summary>
    private List<Vector2> movedIcedBlocks = new List<Vector2>();
    /// <summary>
    /// Set during a tap when a block below type 5 reaches Settings.hideLimit. At the end of the
    /// same move the tapped block is turned into type 5, and then the flag is cleared.
    /// </summary>
    private bool goToType5 = false;
    /// <summary>
    /// Set when a tap completes a goal. After the first fall and refill, the tapped block is
    /// removed from the board as well; cleared when that step ends.
    /// </summary>
    private bool destroyBlockMode = false;

    /// <summary>
    /// One flag per level goal. setupScene clears them, checkGoalCompleted sets them, and
    /// checkLevelPassed sets the flag for any goal slot whose type is 0.
    /// </summary>
    private bool goal1Passed = false;
    private bool goal2Passed = false;
    private bool goal3Passed = false;
    private bool goal4Passed = false;
    private bool goal5Passed = false;

    /// <summary>
    /// Handle of the running countDown, kept so that it can be stopped before a new one starts or
    /// when the level ends.
    /// </summary>
    private Coroutine coroutine;

    /// <summary>
    /// Seconds left in time mode. countDown shows this value in the move counter slot.
    /// </summary>
    public int timeLeft;

    void Update()
    {
        
    }

    /// <summary>
    /// Ticks once per second from seconds down to 0 inclusive, so a 30 second limit shows 31 values
    /// (30 to 0). After the wait that follows 0, timeLeft becomes -1, the loop ends and the game is
    /// over. Stopping the coroutine through the coroutine field is the only thing that ends it
    /// early.
    /// </summary>
    IEnumerator countDown(int seconds)
    {
        timeLeft = seconds;
        while (timeLeft >= 0) 
        { 
            LevelManager.instance.setMoveCount(timeLeft);

            // For each of the last eleven ticks (10 to 0) the counter pulses, the tick sound plays
            // and the counter fades to block1Color.
            if (timeLeft <= 10)
            {
                GameObject.Find("Canvas/CenterGroup/levelBar/moveGroup/moveCount").transform.DOPunchScale(new Vector3(0.5f, 0.5f, 0), 0.9f, 5, 1);
                SoundManager.instance.PlaySound("countTime");
                setMoveCountColor(Settings.block1Color);
            }

            yield return new WaitForSeconds(1);

            timeLeft--;
        }

        // Reached only when time ran out; a level that is won stops this coroutine first, so
        // GameOver is not called after success.
        LevelManager.instance.GameOver();
        Settings.instance.sendAnalyticsEvent("Mod" + LevelsManager.activeLevel.mod, "Level" + LevelsManager.activeLevel.level, "TimeOver");
    }

    public void setMoveCountColor(Color32 color)
    {
        GameObject.Find("Canvas/CenterGroup/levelBar/moveGroup/moveCount").GetComponent<Text>().DOColor(color, 0.5f);
    }

    /// <summary>
    /// Gives one full turn of the move counter. performBoardClickAction uses it to warn that the
    /// next move will spin the board.
    /// </summary>
    public void spinMoveCount()
    {
        GameObject.Find("Canvas/CenterGroup/levelBar/moveGroup/moveCount").transform.DORotate(new Vector3(0, 0, -360), 0.6f, RotateMode.FastBeyond360);
    }

    /// <summary>
    /// Clears old block objects and builds new matrices. It then retries random arrangements until
    /// a count falls in range, lays the level's fixed cells on top, creates a block for every cell,
    /// and starts the timer in time mode.
    /// </summary>
    IEnumerator BoardSetup()
    {
        // arrange board
        foreach (Transform child in boardHolder)
        {
            Destroy(child.gameObject);
        }
        // Allocated at 10 by 10, but only indexes 1..columns and 1..rows are filled. Row and
        // column 0 and the unused edge stay 0, which lets neighbour checks such as checkWallBlocks
        // read x-1 or y+1 without leaving the array.
        boardMatrix = new int[10, 10];
        blockObjectHolder = new GameObject[10, 10];

        fillMatrix();

        int tekliBagSayisi = 0;

        // Up to 100 attempts to get tekliBagSayisi between 5 and 15. Below 5 the matrix is
        // refilled, and above 15 it is arranged again within the same attempt. If no attempt lands
        // in range, setup goes on with the last arrangement.
        for (int i = 0; i < 100; i++)
        {
            tekliBagSayisi = arrangeMatrix();
            
            if(tekliBagSayisi < 5)
            {
                fillMatrix();
            } 
            else if (tekliBagSayisi > 15)
            {
                tekliBagSayisi = arrangeMatrix();
            }

            if(tekliBagSayisi >= 5 && tekliBagSayisi <= 15)
            {
                break;
            }
        }

        // When the board already has no playable move, the same retry loop runs once more. This
        // second loop checks only the range again, not checkGameOver.
        if (checkGameOver())
        {
            for (int i = 0; i < 100; i++)
            {
                tekliBagSayisi = arrangeMatrix();
                
                if(tekliBagSayisi < 5)
                {
                    fillMatrix();
                } 
                else if (tekliBagSayisi > 15)
                {
                    tekliBagSayisi = arrangeMatrix();
                }

                if(tekliBagSayisi >= 5 && tekliBagSayisi <= 15)
                {
                    break;
                }
            }
        }

        // Runs after the random arrangement so that empty, wall and iced cells overwrite whatever
        // random types were placed there.
        applyBoardElements();

        // Creates an object for every cell, including the special codes, so createBlock must find
        // a block field for each code in use.
        for (int i = 1; i < Settings.columns + 1; i++)
        {
            for (int j = 1; j < Settings.rows + 1; j++)
            {
                createBlock(i, j, boardMatrix[i, j]);
            }
        }

        // Waits one short frame before makeConnection so the newly created blocks exist before
        // connections are computed.
        yield return new WaitForSeconds(0.02f);

        makeConnection();
        moveCount = 0;

        // In time mode moveLimit is read as seconds. Any earlier countdown is stopped first, so
        // only one timer runs.
        if (LevelsManager.isTimeMod == true)
        {
            if (coroutine != null)
                StopCoroutine(coroutine);

            coroutine = StartCoroutine(countDown(LevelsManager.activeLevel.moveLimit));
        }
        setMoveCountColor(Settings.gameColor1);
    }

    /// <summary>
    /// Cell codes set here: 8 marks an empty cell and 7 a wall. An iced cell stores 10 plus its
    /// underlying type, so iced type 2 becomes 12. Later checks treat 11 to 13 as iced.
    /// </summary>
    public void applyBoardElements()
    {
        foreach (int[] item in LevelsManager.activeLevel.empty)
        {
            boardMatrix[item[0], item[1]] = 8;
        }
        foreach (int[] item in LevelsManager.activeLevel.wall)
        {
            boardMatrix[item[0], item[1]] = 7;
        }
        foreach (KeyValuePair<int[], int> item in LevelsManager.activeLevel.iced)
        {
            boardMatrix[item.Key[0], item.Key[1]] = 10 + item.Value;
        }
    }

    /// <summary>
    /// Entry point for a tap, and it decides in a fixed order. First, cells that cannot be tapped
    /// (7, 8, 11, 12, 13) only play a sound. Second, an armed boost fires if no move is running.
    /// Third, a running move rejects the tap. Otherwise the tapped group is checked and played.
    /// </summary>
    public IEnumerator checkBoardClick(int x, int y)
    {
        if ((boardMatrix[x, y] == 7) || (boardMatrix[x, y] == 8) || (boardMatrix[x, y] == 11) || (boardMatrix[x, y] == 12)  || (boardMatrix[x, y] == 13))
        {
            SoundManager.instance.PlaySound("disableBlockSound");
            yield break;
        }
        else if (Boost.activeBoost != BoostType.None && Settings.isGameBusy == false)
        {
            // The armed boost is copied and cleared before boostClicked runs, so a second tap
            // cannot fire it again; the game is locked for the boost's own coroutine.
            BoostType boost1 = Boost.activeBoost;
            Boost.activeBoost = BoostType.None;
            Settings.isGameBusy = true;
            boostClicked(boost1, x, y);
            yield break;
        }
        else if (Settings.isGameBusy)
        {
            SoundManager.instance.PlaySound("disableBlockSound");
            yield break;
        }

        // The lock is taken before the connection lookup, and every path below either clears it
        // again or hands it to performBoardClickAction.
        Settings.isGameBusy = true;

        GameObject gObject = getBlockObject(x, y);
        List<Vector2> coordinats = getConnectionMatrix(x, y);

        // The list is compared against one less than minimumConnectionCount. With a minimum of 3,
        // a list of 1 is rejected with a press animation and a list of 2 is played.
        if (coordinats.Count < (Settings.minimumConnectionCount - 1))
        {
            gObject.GetComponent<AnimatedBlock>().Press();
            SoundManager.instance.PlaySound("disableBlockSound");

            Settings.isGameBusy = false;
            yield break;
        }

        // Started as its own coroutine, so this method returns while isGameBusy stays true until
        // the move ends with activateGame.
        StartCoroutine(performBoardClickAction(x, y, coordinats));
    }

    /// <summary>
    /// Plays one move for the tapped block at (x, y) and its group coordinats. It merges the
    /// group's connection counts into the tapped block, removes the group, lets blocks fall and
    /// refills. It then handles goal completion or promotion to type 5, checks win and loss, and
    /// may shuffle or spin. Magnet also calls this, with its own list of cells.
    /// </summary>
    public IEnumerator performBoardClickAction(int x, int y, List<Vector2> coordinats)
    {
        GameObject clickedBlockObject = getBlockObject(x, y);
        SoundManager.instance.PlaySound("blockClickSound");
         
        // Hamle sayisi
        moveCount++;
        // In time mode the counter shows seconds, so only the internal moveCount goes up.
        if (LevelsManager.isTimeMod == false)
            LevelManager.instance.updateMoveCount();

        // Adds up connectionCount over every other block in the group. biggestConnection holds the
        // largest single count.
        int totalConnection = 0, biggestConnection = 0;
        foreach (Vector2 item in coordinats)
        {
            GameObject gObject = getBlockObject((int)item.x, (int)item.y);

            if (gObject != null) {
                totalConnection += gObject.GetComponent<BlockManager>().connectionCount;

                if (gObject.GetComponent<BlockManager>().connectionCount > biggestConnection)
                    biggestConnection = gObject.GetComponent<BlockManager>().connectionCount;
            }
        }

        if (clickedBlockObject == null)
            yield return new WaitForSeconds(1);

        BlockManager blockManager = clickedBlockObject.GetComponent<BlockManager>();

        if (clickedBlockObject)
        {
            clickedBlockObject.transform.SetAsLastSibling();

            if (blockManager.connectionCount > biggestConnection)
                biggestConnection = blockManager.connectionCount;

            // Total for the merged block. For example, a tapped block with connectionCount 2 and
            // group blocks with 1 and 3 gives 2 + 4 = 6.
            int invidualBlockCount = blockManager.connectionCount + totalConnection;

            if (blockManager.type < 5 && invidualBlockCount >= Settings.hideLimit)
            {
                goToType5 = true;
            }

            // Only one goal can complete per tap. When one does, the tapped block is removed later
            // instead of being promoted to type 5, even if it reached hideLimit.
            int goalNumber = checkGoalCompleted(blockManager.type, invidualBlockCount);

            if(goalNumber > 0)
            {
                destroyBlockMode = true;
                goToType5 = false;
                LevelManager.instance.blockReachAnimation(goalNumber);
            }
        }

        removeConnection(x, y);

        // For types below 5 the shown number rises to at most hideLimit. With hideLimit 7, a count
        // of 2 plus 6 animates from 2 to 7, not to 8. Type 5 blocks get the full sum.
        if (blockManager.type < 5)
        {
            if ((blockManager.connectionCount+totalConnection) < Settings.hideLimit)
                StartCoroutine(incrementBlockNumber(blockManager, blockManager.connectionCount, (blockManager.connectionCount + totalConnection), 0.3f));
            else
                StartCoroutine(incrementBlockNumber(blockManager, blockManager.connectionCount, Settings.hideLimit, 0.3f));
        }
        else
        {
            StartCoroutine(incrementBlockNumber(blockManager, blockManager.connectionCount, (blockManager.connectionCount + totalConnection), 0.3f));
        }

        // The group fades over 0.25 s. Only then are the objects destroyed, the columns dropped,
        // and new blocks spawned after a short pause so they arrive once the falls have started.
        DeleteBlocks(coordinats, x, y, 0.25f);

        yield return new WaitForSeconds(0.25f);

        DestroyBlocks(coordinats);
        FallBlocks();

        yield return new WaitForSeconds(0.05f);

        PutNewBlocks();

        yield return new WaitForSeconds(0.25f);

        // The tapped block may have fallen, so its new cell is looked up in oldAndNewCoordinats,
        // whose entries are old x, old y, new x, new y. If it did not move, x and y stay as they
        // were. It is then destroyed, its cell set to 0, and the board falls and refills again.
        if(destroyBlockMode)
        {
            foreach (int[] item in oldAndNewCoordinats)
            {
                if(item[0] == x && item[1] == y)
                {
                    x = item[2];
                    y = item[3];
                    break;
                }
            }

            coordinats = new List<Vector2>();
            coordinats.Add(new Vector2(x, y));

            yield return new WaitForSeconds(0.2f);

            DestroyBlocks(coordinats);
            boardMatrix[x, y] = 0;

            FallBlocks();

            yield return new WaitForSeconds(0.05f);

            PutNewBlocks();

            yield return new WaitForSeconds(0.25f);

            destroyBlockMode = false;
        }

        if (blockManager.type == 5)
        {
            SoundManager.instance.PlaySound("magicSound");
            makeConnection();
        }

        float activateGame = 0.25f;

        // Promotion to type 5: the cell is followed through the last fall in the same way, 50
        // points are added, and the cell code becomes 5 before connections are rebuilt. The extra
        // 0.3 s wait is added to the unlock delay.
        if (goToType5)
        {
            foreach (int[] item in oldAndNewCoordinats)
            {
                if(item[0] == x && item[1] == y)
                {
                    x = item[2];
                    y = item[3];
                    break;
                }
            }

            SoundManager.instance.PlaySound("magicSound");
            LevelManager.instance.updateScore(50);

            if (blockManager != null)
                blockManager.transType5();

            boardMatrix[x, y] = 5;


            yield return new WaitForSeconds(0.3f);

            goToType5 = false;

            makeConnection();
            activateGame = activateGame + 0.3f;
        }
        else if (blockManager.type < 5)
        {
            makeConnection();
        }

        // Checked in this order: all goals passed wins; otherwise a reached move limit loses;
        // otherwise, if no group can be tapped, the board is shuffled, or the level is lost in
        // daily mode.
        if (checkLevelPassed() == true)
        {
            if (LevelsManager.isTimeMod == true)
            {
                if (coroutine != null)
                    StopCoroutine(coroutine);
            }

            // Level basarili olarak bitirildi
            LevelManager.instance.LevelSuccess();
            Settings.instance.sendAnalyticsEvent("Mod" + LevelsManager.activeLevel.mod + "_" + LevelsManager.activeLevel.group, "Level" + LevelsManager.activeLevel.level, "Success");
        }
        else if (checkMoveCountReached() == true)
        {
            // Hamle Sayisi doldu, kaybetti
            if (coroutine != null)
                StopCoroutine(coroutine);
            LevelManager.instance.GameOver();
            Settings.instance.sendAnalyticsEvent("Mod" + LevelsManager.activeLevel.mod + "_" + LevelsManager.activeLevel.group, "Level" + LevelsManager.activeLevel.level, "GameOver");
        }
        else if (checkGameOver() == true)
        {
            // In daily mode the coroutine returns here, so the spin and the activateGame call at
            // the end of this method do not run.
            if (LevelsManager.isDailyMode == true)
            {
                // Gunluk modda hamle yapilacak birsey kalmadiysa bolumu kaybetmis sayiyoruz.
                LevelManager.instance.GameOver();
                Settings.instance.sendAnalyticsEvent("Mod" + LevelsManager.activeLevel.mod + "_" + LevelsManager.activeLevel.group, "Level" + LevelsManager.activeLevel.level, "GameOver");
                yield break;
            }
            // Hamle yapilacak birsey kalmadi, tahta karistirilacak
            shakeBoard();

            yield return new WaitForSeconds(0.1f);

            StartCoroutine(shuffleBoard());
            Settings.instance.sendAnalyticsEvent("Mod" + LevelsManager.activeLevel.mod + "_" + LevelsManager.activeLevel.group, "Level" + LevelsManager.activeLevel.level, "Shuffle");
        }

        // In spin mode every fifth move rotates the board, at moves 5, 10, 15 and so on. It keeps
        // the lock and adds 0.45 s to the unlock delay.
        if (isBoardWillSpin(moveCount))
        {
            yield return new WaitForSeconds(0.1f);
            Settings.isGameBusy = true;

            StartCoroutine(spinBoard());
            activateGame = activateGame + 0.45f;
        }

        // Warns one move ahead: after move 4 the check for 5 is true, so the counter spins and
        // turns block3Color; otherwise it returns to the normal colour.
        if(isBoardWillSpin(moveCount+1))
        {
            spinMoveCount();
            setMoveCountColor(Settings.block3Color);
        }
        else
        {
            setMoveCountColor(Settings.gameColor1);
        }

        // Unlocks after 0.25 s, plus 0.3 if a block was promoted and 0.45 if the board spun.
        StartCoroutine(Settings.instance.activateGame(activateGame));
    }

    public void checkTimeModeMoveCountSpin()
    {
    }

    /// <summary>
    /// The parameter hides the moveCount field, so callers can ask about the current move or the
    /// next one.
    /// </summary>
    bool isBoardWillSpin(int moveCount)
    {
        return (LevelsManager.isSpinMode == true && moveCount > 0 && (moveCount % 5 == 0));
    }

    /// <summary>
    /// Gives each existing block a short rotation punch as a visual cue before shuffleBoard.
    /// </summary>
    public void shakeBoard()
    {
        for (int i = 1; i < Settings.columns + 1; i++)
        {
            for (int j = 1; j < Settings.rows + 1; j++)
            {
                GameObject blockObject = getBlockObject(i, j);

                if (blockObject == null)
                    continue;

                blockObject.transform.DOPunchRotation(new Vector3(0, 0, 10), 0.1f, 7, 1);
            }
        }
    }

    /// <summary>
    /// Rearranges the blocks whose code is below 5 in random order. Only the objects are moved and
    /// renamed; boardFix then rebuilds both matrices from the object names. If the result still has
    /// no playable group, the method shuffles again.
    /// </summary>
    public IEnumerator shuffleBoard()
    {
        removeConnection();

        yield return new WaitForSeconds(0.1f);

        List<Vector2> shuffleList = new List<Vector2>();
        int[,] tempBoardMatrix = new int[10, 10];
        GameObject[,] tempBlockObjectHolder = new GameObject[10, 10];

        for (int i = 1; i < Settings.columns + 1; i++)
        {
            for (int j = 1; j < Settings.rows + 1; j++)
            {
                tempBoardMatrix[i, j] = boardMatrix[i, j];
                tempBlockObjectHolder[i, j] = blockObjectHolder[i, j];

                // Codes 5, 7, 8 and 11 to 13 stay in place; every cell below 5 joins the shuffle.
                if (boardMatrix[i, j] < 5)
                {
                    shuffleList.Add(new Vector2(i, j));
                }
            }
        }

        List<Vector2> newList = new List<Vector2>(shuffleList);
        int count = newList.Count;

        // newList keeps the original order of target cells. Each step draws a random remaining
        // source cell and moves its block to newList[i], so every source and every target is used
        // exactly once.
        for (int i = 0; i < count; i++)
        {
            Vector2 coordinate = shuffleList[UnityEngine.Random.Range(0, shuffleList.Count)];
            shuffleList.Remove(coordinate);
            int oldX = (int)coordinate.x;
            int oldY = (int)coordinate.y;
            int newX = (int)newList[i].x;
            int newY = (int)newList[i].y;

            GameObject blockObject = getBlockObject(oldX, oldY);
            if (blockObject != null)
            {
                blockObject.GetComponent<BlockManager>().type = tempBoardMatrix[oldX, oldY];
                // Names follow "block_" plus x plus y, for example "block_37" for cell (3, 7).
                // boardFix and getBlockObject depend on this, and it reads correctly only while
                // both coordinates are single digits.
                blockObject.name = "block_" + newX + newY;

                blockObject.transform.DOLocalMove(new Vector3(newX * blockSize, newY * blockSize, 0), 0.25f, false).SetEase(Ease.OutQuad);
            }
        }

        // The matrices are rebuilt from the new names before the recheck, so checkShuffle sees the
        // shuffled layout.
        boardFix();

        yield return new WaitForSeconds(0.25f);

        // The board is reshuffled while no tappable group is large enough: the next shuffle checks
        // again itself, so only one runs at a time.
        if (checkShuffle())
        {
            StartCoroutine(shuffleBoard());
            yield return new WaitForSeconds(0.35f);
        }

        makeConnection();
    }

    /// <summary>
    /// Returns true when no cell outside codes 0, 5, 7, 8 and 11 to 13 has a group large enough to
    /// tap, using the same threshold as checkBoardClick.
    /// </summary>
    public bool checkShuffle()
    {
        int counter = 0;
        for (int i = 1; i < Settings.columns + 1; i++)
        {
            for (int j = 1; j < Settings.rows + 1; j++)
            {
                if ((boardMatrix[i, j] != 5) && (boardMatrix[i, j] != 7) && (boardMatrix[i, j] != 8) && (boardMatrix[i, j] != 11) && (boardMatrix[i, j] != 12) && (boardMatrix[i, j] != 13) && (boardMatrix[i, j] != 0))
                {
                    List<Vector2> coordinats = getConnectionMatrix(i, j);

                    if (coordinats.Count >= (Settings.minimumConnectionCount - 1))
                    {
                        counter++;
                    }
                }
            }
        }

        return (counter == 0);
    }

    /// <summary>
    /// Turns every block to a new cell given by spinCoordinat90clockwise, swaps the level's row and
    /// column counts, and moves the empty and wall lists the same way. It then rebuilds the
    /// matrices through prepareLevelBoard and boardFix and restores connections.
    /// </summary>
    public IEnumerator spinBoard()
    {
        removeConnection();

        yield return new WaitForSeconds(0.1f);

        List<Vector2> shuffleList = new List<Vector2>();
        int[,] tempBoardMatrix = new int[10, 10];
        GameObject[,] tempBlockObjectHolder = new GameObject[10, 10];

        for (int i = 1; i < Settings.columns + 1; i++)
        {
            for (int j = 1; j < Settings.rows + 1; j++)
            {
                tempBoardMatrix[i, j] = boardMatrix[i, j];
                tempBlockObjectHolder[i, j] = blockObjectHolder[i, j];
            }
        }

        for (int i = 1; i < Settings.columns + 1; i++)
        {
            for (int j = 1; j < Settings.rows + 1; j++)
            {
                int oldX = i;
                int oldY = j;

                int[] newCoor = spinCoordinat90clockwise(i, j, Settings.columns);

                int newX = newCoor[0];
                int newY = newCoor[1];

                GameObject blockObject = getBlockObject(oldX, oldY);

                if (blockObject != null)
                {
                    blockObject.GetComponent<BlockManager>().type = tempBoardMatrix[oldX, oldY];
                    blockObject.name = "block_" + newX + newY;

                    blockObject.transform.DOLocalMove(new Vector3(newX * blockSize, newY * blockSize, 0), 0.35f, false).SetEase(Ease.OutQuad);
                }
            }
        }

        // The current level's row and column counts are swapped, which matters on boards that are
        // not square.
        int tempInt = LevelManager.instance.currentLevel.rows;
        LevelManager.instance.currentLevel.rows = LevelManager.instance.currentLevel.columns;
        LevelManager.instance.currentLevel.columns = tempInt;


        // Only the empty and wall lists are turned; boardFix reapplies their codes after the
        // objects move.
        List<int[]> tempList = new List<int[]>();
        foreach (int[] item in LevelsManager.activeLevel.empty)
        {
            tempList.Add(spinCoordinat90clockwise(item[0], item[1], Settings.columns));
        }
        LevelsManager.activeLevel.empty = new List<int[]>(tempList);


        tempList = new List<int[]>();
        foreach (int[] item in LevelsManager.activeLevel.wall)
        {
            tempList.Add(spinCoordinat90clockwise(item[0], item[1], Settings.columns));
        }
        LevelsManager.activeLevel.wall = new List<int[]>(tempList);

        LevelManager.instance.prepareLevelBoard();

        boardFix();

        yield return new WaitForSeconds(0.35f);

        makeConnection();
    }

    /// <summary>
    /// Maps (x, y) to (y, boardColumns + 1 - x). With 8 columns, (1, 1) goes to (1, 8) and (8, 3)
    /// goes to (3, 1).
    /// </summary>
    public int[] spinCoordinat90clockwise(int x, int y, int boardColumns)
    {
        return new int[] { y, ((boardColumns + 1) - x) };
    }

    /// <summary>
    /// Makes boardMatrix and blockObjectHolder match the objects in the scene. For each cell it
    /// finds the object named after that cell and copies its type. A cell with no such object keeps
    /// its previous values. Empty and wall codes are written last so they win.
    /// </summary>
    public void boardFix()
    {
        for (int i = 1; i < Settings.columns + 1; i++)
        {
            for (int j = 1; j < Settings.rows + 1; j++)
            {
                GameObject currentBlockObject = GameObject.Find("block_" + i + j);

                if (currentBlockObject == null)
                    continue;

                BlockManager blockManager = currentBlockObject.GetComponent<BlockManager>();

                if (blockManager == null)
                    continue;

                boardMatrix[i, j] = blockManager.type;
                blockObjectHolder[i, j] = currentBlockObject;
            }
        }

        foreach (int[] item in LevelsManager.activeLevel.empty)
        {
            boardMatrix[item[0], item[1]] = 8;
        }
        foreach (int[] item in LevelsManager.activeLevel.wall)
        {
            boardMatrix[item[0], item[1]] = 7;
        }
    }

    /// <summary>
    /// Earlier shuffle variant. It includes type 5 cells and writes the matrices directly instead
    /// of rebuilding them through boardFix.
    /// </summary>
    public IEnumerator shuffleBoard_old()
    {
        removeConnection();

        yield return new WaitForSeconds(0.1f);

        List<Vector2> shuffleList = new List<Vector2>();
        int[,] tempBoardMatrix = new int[10, 10];
        GameObject[,] tempBlockObjectHolder = new GameObject[10, 10];

        for (int i = 1; i < Settings.columns + 1; i++)
        {
            for (int j = 1; j < Settings.rows + 1; j++)
            {
                tempBoardMatrix[i, j] = boardMatrix[i, j];
                tempBlockObjectHolder[i,j] = blockObjectHolder[i, j];

                if (boardMatrix[i, j] <= 5) {
                    shuffleList.Add(new Vector2(i, j));
                }
            }
        }

        List<Vector2> newList = new List<Vector2>(shuffleList);
        int count = newList.Count;

        for (int i = 0; i < count; i++)
        {
            Vector2 coordinate = shuffleList[UnityEngine.Random.Range(0, shuffleList.Count)];
            shuffleList.Remove(coordinate);
            int oldX = (int)coordinate.x;
            int oldY = (int)coordinate.y;
            int newX = (int)newList[i].x;
            int newY = (int)newList[i].y;

            GameObject blockObject = getBlockObject(oldX, oldY);

            boardMatrix[newX, newY] = tempBoardMatrix[oldX, oldY];
            blockObjectHolder[newX, newY] = tempBlockObjectHolder[oldX, oldY];

            blockObjectHolder[newX, newY].GetComponent<BlockManager>().connectionCount = tempBlockObjectHolder[oldX, oldY].GetComponent<BlockManager>().connectionCount;
            blockObjectHolder[newX, newY].GetComponent<BlockManager>().type = tempBlockObjectHolder[oldX, oldY].GetComponent<BlockManager>().type;

            if (blockObject != null)
            {
                blockObject.GetComponent<BlockManager>().type = tempBoardMatrix[oldX, oldY];
                blockObject.name = "block_" + newX + newY;
            }

            GameObject gObject = blockObjectHolder[newX, newY];

            if (gObject != null)
            {
                gObject.transform.DOLocalMove(new Vector3(newX * blockSize, newY * blockSize, 0), 0.25f, false).SetEase(Ease.OutQuad);
            }
        }

        yield return new WaitForSeconds(0.25f);

        if (checkGameOver()) {
            StartCoroutine(shuffleBoard());
            yield return new WaitForSeconds(0.35f);
        }

        makeConnection();
    }

    /// <summary>
    /// Lists the four side neighbours of (x, y) that are walls (code 7). It relies on the unused
    /// border indexes around the board.
    /// </summary>
    public List<Vector2> checkWallBlocks(int x, int y)
    {
        List<Vector2> coordinats = new List<Vector2>();

        if (boardMatrix[x, y + 1] == 7)
            coordinats.Add(new Vector2(x, y + 1));
        if (boardMatrix[x, y - 1] == 7)
            coordinats.Add(new Vector2(x, y - 1));
        if (boardMatrix[x + 1, y] == 7)
            coordinats.Add(new Vector2(x + 1, y));
        if (boardMatrix[x - 1, y] == 7)
            coordinats.Add(new Vector2(x - 1, y));

        return coordinats;
    }

    /// <summary>
    /// Goals are pairs of type and required count. The first pass finds the lowest unpassed goal
    /// whose type equals the tapped type and whose count is met. The second pass lets a goal of
    /// type 5 accept any type. For example, with goal2 = {5, 8}, a type 2 merge of 9 that matches
    /// no goal in the first pass completes goal 2 and returns 2. A return of 0 means no goal was
    /// completed.
    /// </summary>
    public int checkGoalCompleted(int type, int count)
    {
        if(goal1Passed == false && LevelsManager.activeLevel.goal1[0] == type && count >= LevelsManager.activeLevel.goal1[1])
        {
            goal1Passed = true;
            return 1;
        }
        else if(goal2Passed == false && LevelsManager.activeLevel.goal2[0] == type && count >= LevelsManager.activeLevel.goal2[1])
        {
            goal2Passed = true;
            return 2;
        }
        else if(goal3Passed == false && LevelsManager.activeLevel.goal3[0] == type && count >= LevelsManager.activeLevel.goal3[1])
        {
            goal3Passed = true;
            return 3;
        }
        else if(goal4Passed == false && LevelsManager.activeLevel.goal4[0] == type && count >= LevelsManager.activeLevel.goal4[1])
        {
            goal4Passed = true;
            return 4;
        }
        else if(goal5Passed == false && LevelsManager.activeLevel.goal5[0] == type && count >= LevelsManager.activeLevel.goal5[1])
        {
            goal5Passed = true;
            return 5;
        }

        if(goal1Passed == false && LevelsManager.activeLevel.goal1[0] == 5 && count >= LevelsManager.activeLevel.goal1[1])
        {
            goal1Passed = true;
            return 1;
        }
        else if(goal2Passed == false && LevelsManager.activeLevel.goal2[0] == 5 && count >= LevelsManager.activeLevel.goal2[1])
        {
            goal2Passed = true;
            return 2;
        }
        else if(goal3Passed == false && LevelsManager.activeLevel.goal3[0] == 5 && count >= LevelsManager.activeLevel.goal3[1])
        {
            goal3Passed = true;
            return 3;
        }
        else if(goal4Passed == false && LevelsManager.activeLevel.goal4[0] == 5 && count >= LevelsManager.activeLevel.goal4[1])
        {
            goal4Passed = true;
            return 4;
        }
        else if(goal5Passed == false && LevelsManager.activeLevel.goal5[0] == 5 && count >= LevelsManager.activeLevel.goal5[1])
        {
            goal5Passed = true;
            return 5;
        }

        return 0;
    }

    /// <summary>
    /// Drops each block down its column onto the nearest filled cell. It moves the codes and
    /// objects in both matrices, renames and animates the moved objects, and records every move in
    /// oldAndNewCoordinats. Cells are visited from the bottom up, so the cells below are already
    /// settled when a block is placed.
    /// </summary>
    public override void FallBlocks()
    {
        // Reset on each call, so the list only describes the latest fall; performBoardClickAction
        // reads it right after a fall.
        oldAndNewCoordinats = new List<int[]>();

        for (int i = 1; i < Settings.columns + 1; i++)
        {
            for (int j = 1; j < Settings.rows + 1; j++)
            {
                tempMatrix[i, j] = boardMatrix[i, j];
            }
        }

        for (int i = 1; i < Settings.columns + 1; i++)
        {
            for (int j = 1; j < Settings.rows + 1; j++)
            {
                // Empty cells, walls and empty-marked cells do not fall, so walls block falls
                // through their column. Iced cells (11 to 13) do fall.
                if (boardMatrix[i, j] == 0 || boardMatrix[i, j] == 7 || boardMatrix[i, j] == 8)
                    continue;

                // landingRow is 1 plus the number of non-zero cells below j, counted up to the
                // first 0. Walls and empties count as filled. For example, with cells 1 = 3, 2 = 0
                // and 3 = 0, the block at 4 gets landingRow 2 and falls by 2, to cell 2.
                int landingRow = 1;
                for (int k = 1; k < j; k++)
                {
                    if (boardMatrix[i, k] != 8 && boardMatrix[i, k] != 7 && boardMatrix[i, k] == 0)
                    {
                        break;
                    }
                    landingRow++;
                }

                // The falling block leaves code 0 behind, which PutNewBlocks fills later.
                int fallCount = (j - landingRow);
                if (fallCount > 0)
                {
                    boardMatrix[i, (j - fallCount)] = boardMatrix[i, j];
                    blockObjectHolder[i, (j - fallCount)] = blockObjectHolder[i, j];
                    boardMatrix[i, j] = 0;

                    GameObject gObject = getBlockObject(i, j);

                    if (gObject != null)
                    {
                        getBlockObject(i, j).name = "block_" + i + (j - fallCount);
                        float xValue = i * blockSize;
                        oldAndNewCoordinats.Add(new int[] { i, j, i, (j - fallCount) });
                        gObject.transform.DOLocalMove(new Vector3(xValue, (j - fallCount) * blockSize, 0), 0.2f, false).SetEase(Ease.Linear);
                        
                        // An iced block that moved breaks its ice.
                        if (boardMatrix[i, (j - fallCount)] == 11 || boardMatrix[i, (j - fallCount)] == 12 || boardMatrix[i, (j - fallCount)] == 13)
                        {
                            movedIcedBlocks.Add(new Vector2(i, (j-fallCount)));
                            StartCoroutine(BreakIcedBlock(i, (j - fallCount)));
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// The cell code drops by 10 at once, for example 12 to 2, so the matrix already shows a
    /// tappable block. The ice animation and sound follow 0.2 s later.
    /// </summary>
    public IEnumerator BreakIcedBlock(int x, int y)
    {
        boardMatrix[x, y] = boardMatrix[x, y]-10;

        yield return new WaitForSeconds(0.2f);

        SoundManager.instance.PlaySound("plopSound");

        getBlockObject(x, y).GetComponent<BlockManager>().breakIce();
    }

    /// <summary>
    /// Scans downward from currentY and returns the first row holding a wall, or 1 if there is
    /// none.
    /// </summary>
    public int findWallYCoor(int currentX, int currentY)
    {
        for (int row = currentY; row > 0; row--)
        {
            if (boardMatrix[currentX, row] == 7)
                return row;
        }

        return 1;
    }

    /// <summary>
    /// Counts cells from currentY down to row 1 whose code is at most 5 or equal to 9.
    /// </summary>
    public int findFilledBlock(int currentX, int currentY)
    {
        int count = 0;

        for (int row = currentY; row > 0; row--)
        {
            if(boardMatrix[currentX, row] <= 5 || boardMatrix[currentX, row] == 9)
                count++;
        }

        return count;
    }

    /// <summary>
    /// Only Thunderstorm and Magnet are handled. The gold cost is checked and spent before the
    /// boost coroutine starts. If gold is short, a popup appears, all boosts are deactivated and
    /// the lock is released.
    /// </summary>
    public void boostClicked(BoostType activeBoost, int x, int y)
    {
        if (activeBoost == BoostType.Thunderstorm)
        {
            if (GoldManager.count() >= LevelManager.instance.boost.getBoostGold(BoostType.Thunderstorm))
            {
                Boost.activeBoost = BoostType.None;
                GoldManager.spend(LevelManager.instance.boost.getBoostGold(BoostType.Thunderstorm));
                LevelManager.instance.updateGoldText();

                SoundManager.instance.PlaySound("magicSound");
                StartCoroutine(boostThunderstorm(x, y));
            }
            else
            {
                Settings.instance.showInAppPopup(Lang.instance.getKey("boost_no_enough_gold"));
                LevelManager.instance.boost.SetPassiveAll();
                Settings.isGameBusy = false;
            }
        }
        else if (activeBoost == BoostType.Magnet)
        {
            if (GoldManager.count() >= LevelManager.instance.boost.getBoostGold(BoostType.Magnet))
            {
                Boost.activeBoost = BoostType.None;
                GoldManager.spend(LevelManager.instance.boost.getBoostGold(BoostType.Magnet));
                LevelManager.instance.updateGoldText();

                SoundManager.instance.PlaySound("magicSound");
                StartCoroutine(boostMagnet(x, y));
            }
            else
            {
                Settings.instance.showInAppPopup(Lang.instance.getKey("boost_no_enough_gold"));
                LevelManager.instance.boost.SetPassiveAll();
                Settings.isGameBusy = false;
            }
        }
    }

    /// <summary>
    /// Thunderstorm removes only the tapped cell and counts as a move. It uses the same remove,
    /// fall and refill timing as a tap, but with no merging, goals or promotion.
    /// </summary>
    public IEnumerator boostThunderstorm(int x, int y)
    {
        // Hamle sayisi
        moveCount++;
        if (LevelsManager.isTimeMod == false)
            LevelManager.instance.updateMoveCount();

        List<Vector2> coordinats = new List<Vector2>();
        coordinats.Add(new Vector2(x, y));

        removeConnection(x, y);

        DeleteBlocks(coordinats, x, y, 0.25f);

        yield return new WaitForSeconds(0.25f);

        DestroyBlocks(coordinats);
        FallBlocks();

        yield return new WaitForSeconds(0.05f);

        PutNewBlocks();

        yield return new WaitForSeconds(0.25f);

        makeConnection();
        // As after a tap (a removal completes no goal): the last move ends the level, and a board
        // left without a group is shuffled, or ends the daily level.
        if (checkMoveCountReached() == true || (checkGameOver() == true && LevelsManager.isDailyMode == true))
        {
            if (coroutine != null)
                StopCoroutine(coroutine);
            LevelManager.instance.GameOver();
        }
        else if (checkGameOver() == true)
            StartCoroutine(shuffleBoard());
        StartCoroutine(Settings.instance.activateGame(0.25f));

        LevelManager.instance.boost.SetPassiveAll();
    }

    /// <summary>
    /// Magnet plays a normal move over the cells from getSameMatrix, so goals, promotion and end
    /// checks run as they do after a tap. The boost buttons are reset after 0.8 s.
    /// </summary>
    public IEnumerator boostMagnet(int x, int y)
    {
        List<Vector2> coordinats = getSameMatrix(x, y);

        StartCoroutine(performBoardClickAction(x, y, coordinats));

        yield return new WaitForSeconds(0.8f);

        LevelManager.instance.boost.SetPassiveAll();
    }

    /// <summary>
    /// A moveLimit of 0 or less means no limit. Otherwise the limit is reached once moveCount is
    /// equal to it or greater.
    /// </summary>
    public bool checkMoveCountReached()
    {
        bool limitReached = false;

        if (LevelsManager.activeLevel.moveLimit > 0 && moveCount >= LevelsManager.activeLevel.moveLimit)
        {
            limitReached = true;
        }

        return limitReached;
    }

    /// <summary>
    /// A goal slot whose type is 0 is unused and is counted as passed. The level is won only when
    /// all five flags are set.
    /// </summary>
    public bool checkLevelPassed()
    {
        if (LevelsManager.activeLevel.goal1[0] == 0)
            goal1Passed = true;

        if (LevelsManager.activeLevel.goal2[0] == 0)
            goal2Passed = true;

        if (LevelsManager.activeLevel.goal3[0] == 0)
            goal3Passed = true;

        if (LevelsManager.activeLevel.goal4[0] == 0)
            goal4Passed = true;

        if (LevelsManager.activeLevel.goal5[0] == 0)
            goal5Passed = true;

        return goal1Passed && goal2Passed && goal3Passed && goal4Passed && goal5Passed;
    }

    /// <summary>
    /// Returns the centre first and then every cell in the square of the given spread around it,
    /// clipped to the board. The centre therefore appears twice. At (1, 1) with spread 1 the result
    /// is the centre plus the 2 by 2 corner, which is 5 entries.
    /// </summary>
    private List<Vector2> getSquareBonusMatrix(int xcoor, int ycoor, int spread)
    {
        List<Vector2> coordinats = new List<Vector2>();

        coordinats.Add(new Vector2(xcoor, ycoor));

        int minx = xcoor - spread;
        int maxx = xcoor + spread;
        int miny = ycoor - spread;
        int maxy = ycoor + spread;

        if (minx < 1)
        {
            minx = 1;
        }
        if (miny < 1)
        {
            miny = 1;
        }

        if (maxx > Settings.columns)
        {
            maxx = Settings.columns;
        }
        if (maxy > Settings.rows)
        {
            maxy = Settings.rows;
        }

        for (int i = minx; i <= maxx; i++)
        {
            for (int j = miny; j <= maxy; j++)
            {
                coordinats.Add(new Vector2(i, j));
            }
        }

        return coordinats;
    }

    /// <summary>
    /// Clears the 3 by 3 area around (x, y): the centre grows and then shrinks away, while the
    /// neighbours recolour and shrink. The cells are set to 0 so that FallBlocks and PutNewBlocks
    /// refill them. The game is locked while this runs and unlocked through activateGame.
    /// </summary>
    public IEnumerator type4Bonus(int bonusCount, int x, int y)
    {
        Settings.isGameBusy = true;
        List<Vector2> coordinats = null;

        {
            coordinats = getSquareBonusMatrix(x, y, 1);
        }

        SoundManager.instance.PlaySound("bonusAnimation");
        foreach (Vector2 item in coordinats)
        {
            removeConnection((int)item.x, (int)item.y);
        }

        yield return new WaitForSeconds(0.1f);

        GameObject clickedObject = getBlockObject(x, y);

        if (clickedObject != null)
        {
            clickedObject.transform.DOScale(new Vector3(1.23f, 1.23f, 0), 0.1f).SetEase(Ease.InQuad);

            foreach (Vector2 item in coordinats)
            {
                GameObject gObject = getBlockObject((int)item.x, (int)item.y);

                if (gObject != null)
                {
                    if (item.x == x && item.y == y)
                        continue;

                    gObject.GetComponent<BlockManager>().changeColorType5(0.2f);
                }

                // The codes are set to 0 before the objects are destroyed, so later board checks
                // already treat these cells as empty.
                boardMatrix[(int)item.x, (int)item.y] = 0;
            }

            yield return new WaitForSeconds(0.1f);

            // The centre object destroys itself when its shrink tween completes.
            clickedObject.transform.DOScale(new Vector3(0, 0, 0), 0.4f).SetEase(Ease.InQuad).OnComplete(() => { Destroy(clickedObject); });
        }

        yield return new WaitForSeconds(0.4f);

        foreach (Vector2 item in coordinats)
        {
            GameObject gObject = getBlockObject((int)item.x, (int)item.y);

            if (gObject != null)
            {
                gObject.transform.DOScale(new Vector3(0, 0, 0), 0.3f);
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
    /// The goal flags must be cleared before BoardSetup starts, or goals from the last level would
    /// stay passed.
    /// </summary>
    public void setupScene()
    {
        goal1Passed = false;
        goal2Passed = false;
        goal3Passed = false;
        goal4Passed = false;
        goal5Passed = false;
        StartCoroutine(BoardSetup());
    }

    public Dictionary<int, int> newBlockWeights()
    {
        return WeightedRandomizer.weightCalculation(Settings.type1PercentageLevelGame, Settings.type2PercentageLevelGame, Settings.type3PercentageLevelGame, Settings.type4PercentageLevelGame, Settings.type5PercentageLevelGame);
    }

    /// <summary>
    /// Fills every cell with code 0 with a new block drawn from the level's type weights. The
    /// weights are computed once per call.
    /// </summary>
    public void PutNewBlocks()
    {
        Dictionary<int, int> blockWeights = newBlockWeights();

        for (int i = 1; i < Settings.columns + 1; i++)
        {
            for (int j = 1; j < Settings.rows + 1; j++)
            {

                if (boardMatrix[i, j] == 0)
                {
                    int typeNumber = WeightedRandomizer.From(blockWeights).TakeOne();
                    createBlock(i, j, typeNumber);
                }
            }
        }
    }

    /// <summary>
    /// Returns true if any cell from currentY up to the top row in that column is a wall.
    /// </summary>
    public bool checkIfHasBlockTop(int currentX, int currentY)
    {
        for (int i = currentY; i <= Settings.rows; i++)
        {
            if (boardMatrix[currentX, i] == 7)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Writes the type into boardMatrix and spawns a block that drops into its cell. The prefab is
    /// read through reflection from a public field named "block" plus the type, for example
    /// block12. If that field does not exist, GetField returns null and the GetValue call throws.
    /// </summary>
    public override void createBlock(int x, int y, int type, int number = 1)
    {
        boardMatrix[x, y] = type;
        GameObject block = (GameObject)this.GetType().GetField("block" + type).GetValue(this);

        float xValue = x * blockSize;
        float yValue = y * blockSize;
        // The block is placed two cells above its target row. Because SetParent keeps local values
        // here, that offset is in board space, and the tween then moves the block down into place
        // over 0.25 s.
        GameObject newBlock = Instantiate(block, new Vector3(xValue, blockSize * (y + 2), 0f), Quaternion.identity);
        newBlock.name = "block_" + x + y;
        newBlock.transform.position = new Vector3(xValue, blockSize * (y + 2), 0f);
        newBlock.transform.SetParent(boardHolder, false);

        // Only counts above 1 are set on the block, so the default of 1 leaves its number
        // unchanged.
        if(number > 1)
            newBlock.GetComponent<BlockManager>().setNumber(number, false);

        blockObjectHolder[x, y] = newBlock;
        newBlock.transform.DOLocalMove(new Vector3(xValue, yValue, 0), 0.25f, false).SetEase(Ease.Linear);
    }
}

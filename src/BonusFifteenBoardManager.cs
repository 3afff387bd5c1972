/*
 * Runs a merge-puzzle board: clicking a block whose same-type group is large enough removes the
 * group and promotes the clicked block to the next type, and a promotion to type 7 clears the 3x3
 * square around it instead. setupScene starts either BoardSetup or BoardSetupFromString, which
 * fill boardMatrix (block types, addressed from 1 by column and row) and blockObjectHolder (the
 * matching UI objects). Each move runs as a coroutine that sets Settings.isGameBusy, deletes,
 * drops and refills blocks through PutNewBlocks and createBlock, redraws links with makeConnection
 * and gives control back through Settings.instance.activateGame. After a click, saveBoardState
 * stores the board, score and Thunderstorm price in PlayerPrefs, and checkGameOver decides whether
 * any move remains.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;

/// <summary>
/// Builds on BoardManager, whose boardHolder, boardMatrix, blockObjectHolder, blockSize and grid
/// helpers are used throughout; in boardMatrix a 0 marks a cell that has been emptied and waits for
/// PutNewBlocks.
/// </summary>
public class BonusFifteenBoardManager : BoardManager
{
    /// <summary>
    /// Block prefabs, one per type; createBlock finds them by building the field name "mblock" plus
    /// the type number, so type N always spawns mblockN.
    /// </summary>
    public GameObject mblock1, mblock2, mblock3, mblock4, mblock5, mblock6, mblock7, mblock8, mblock9, mblock10, mblock11, mblock12;
    /// <summary>
    /// Move number at which PutNewBlocks forces one type 5 block; -1 switches the trigger off, and
    /// PutNewBlocks sets it back to -1 once it fires.
    /// </summary>
    private int forceType5MoveCount = -1;
    private bool goToType5 = false;
    /// <summary>
    /// Both counters are reset to 0 in setupScene.
    /// </summary>
    private int bonusBlockCount = 0;
    private int bonusCount = 0;
    /// <summary>
    /// Builds a fresh board: old block objects are destroyed, fillMatrix fills boardMatrix and
    /// every cell of the columns by rows grid is spawned through createBlock with the type stored
    /// there. After a 0.02 s wait the links are drawn, moveCount restarts and the Thunderstorm
    /// price returns to 15 gold.
    /// </summary>
    IEnumerator BoardSetup()
    {
        foreach (Transform child in boardHolder) Destroy(child.gameObject);
        // The grid is addressed from index 1, so these 9 by 9 arrays cover at most 8 columns and 8
        // rows.
        boardMatrix = new int[9, 9];
        blockObjectHolder = new GameObject[9, 9];
        fillMatrix();
        for (int x = 1; x < Settings.columns + 1; x++)
            for (int y = 1; y < Settings.rows + 1; y++)
                createBlock(x, y, boardMatrix[x, y], 1);
        yield return new WaitForSeconds(.02f);
        makeConnection();
        moveCount = 0;

        checkLightup();

        BonusFifteenManager.instance.boost.setBoostGold(BoostType.Thunderstorm, 15);

    }
    /// <summary>
    /// Parses the "x;y;number;type" records written by saveBoardState; field 2 is the block number
    /// and field 3 its type, passed to createBlock in that order. A saved board with no available
    /// move is thrown away and a fresh board is built instead.
    /// </summary>
    IEnumerator BoardSetupFromString(string boardText)
    {
        foreach (Transform child in boardHolder) Destroy(child.gameObject);
        boardMatrix = new int[9, 9];
        blockObjectHolder = new GameObject[9, 9];
        // Records are separated by '|' and their fields by ';', matching the string saveBoardState
        // joins.
        string[] blockEntries = boardText.Split('|');
        foreach (string blockEntry in blockEntries)
        {
            string[] blockDetails = blockEntry.Split(';');
            int x = int.Parse(blockDetails[0]);
            int y = int.Parse(blockDetails[1]);
            int number = int.Parse(blockDetails[2]);
            int objectType = int.Parse(blockDetails[3]);


            // createBlock takes the type before the number, so fields 3 and 2 are given in swapped
            // order here.
            createBlock(x, y, objectType, number);

        }
        yield return new WaitForSeconds(.02f);
        // When the restored board is replaced, this coroutine stops here, so the saved score and
        // Thunderstorm price below are not applied and BoardSetup's price of 15 stands.
        if (checkGameOver())
        {
            StartCoroutine(BoardSetup());
            yield break;
        }
        makeConnection();
        moveCount = 0;
        BonusFifteenManager.instance.updateScore(PlayerPrefs.GetInt("Game.bonusFifteen_score"));
        // A saved price above 0 is restored; 0, which GetInt also gives for a missing key, falls
        // back to the starting price of 15.
        if (PlayerPrefs.GetInt("Game.BonusFifteenLastThunderstormGold") > 0)
            BonusFifteenManager.instance.boost.setBoostGold(BoostType.Thunderstorm, PlayerPrefs.GetInt("Game.BonusFifteenLastThunderstormGold"));
        else
            BonusFifteenManager.instance.boost.setBoostGold(BoostType.Thunderstorm, 15);

        checkLightup();
    }
    /// <summary>
    /// Handles one click on cell (x, y). An active boost takes the click instead, and a busy game
    /// only plays a refusal sound. A valid click scores the clicked type, deletes the connected
    /// group, drops and refills the board, then promotes the clicked block at the spot it fell to;
    /// promotion to 7 triggers the 3x3 clear in type4Bonus. The move ends by re-enabling input,
    /// saving the board and checking for game over.
    /// </summary>
    public IEnumerator checkBoardClick(int x, int y)
    {
        if (Boost.activeBoost != BoostType.None)
        {
            boostClicked(x, y);
            yield break;
        }
        if (Settings.isGameBusy)
        {
            SoundManager.instance.PlaySound("disableBlockSound");
            yield break;
        }
        // Set before any wait so further clicks are refused until activateGame runs at the end of
        // the move.
        Settings.isGameBusy = true;
        GameObject clickedBlockObject = getBlockObject(x, y);
        List<Vector2> coordinats = getConnectionMatrix(x, y);
        // The list is compared with minimumConnectionCount - 1; for example, with a minimum of 3,
        // a list of 0 or 1 coordinates is rejected, the block plays its press animation and the
        // game is freed again.
        if (coordinats.Count < Settings.minimumConnectionCount - 1)
        {
            clickedBlockObject.GetComponent<AnimatedBlock>().Press();
            SoundManager.instance.PlaySound("disableBlockSound");
            Settings.isGameBusy = false;
            yield break;
        }
        SoundManager.instance.PlaySound("blockClickSound");
        moveCount++;
        BlockManager blockManager = clickedBlockObject.GetComponent<BlockManager>();
        if (clickedBlockObject)
        {
            // Moving the clicked block last in the sibling order makes the UI draw it above the
            // blocks deleted around it.
            clickedBlockObject.transform.SetAsLastSibling();
        }
        int nextType = blockManager.type + 1;
        // The tutorial ends on the first promotion to type 7; storing 2 keeps setupScene, which
        // only shows the text when the value is 1, from showing it again.
        if (BonusFifteenManager.tutorialMode && nextType == 7)
        {
            BonusFifteenManager.tutorialMode = false;
            PlayerPrefs.SetInt("BonusFifteenTutorialMode", 2);
            GameObject.Find("Canvas/BottomGroup/bonusFifteenTutorialText").transform.DOLocalMoveX(-2000, 1f);
        }

        // Points come from the type before promotion: merging type 3 blocks adds 20.
        BonusFifteenManager.instance.updateScore(scoreMap(blockManager.type));
        removeConnection(x, y);
        blockManager.setNumber(nextType);
        DeleteBlocks(coordinats, x, y);
        yield return new WaitForSeconds(.25f);
        DestroyBlocks(coordinats);
        FallBlocks();
        yield return new WaitForSeconds(.05f);
        PutNewBlocks();
        yield return new WaitForSeconds(.25f);
        LeanTween.cancel("blink");
        // Entries of oldAndNewCoordinats hold an old cell in their first two values and where that
        // block fell to in the last two, so x and y are moved to the clicked block's position
        // after the drop.
        foreach (int[] coor in oldAndNewCoordinats)
        {
            if (coor[0] == x && coor[1] == y)
            {
                x = coor[2];
                y = coor[3];
                break;
            }
        }
        // The 1.2 s wait equals the waits type4Bonus makes when the clicked block exists (0.1 +
        // 0.1 + 0.4 + 0.3 + 0.05 + 0.25), so saving and the game-over check run after the clear
        // has finished.
        if (nextType == 7)
        {
            StartCoroutine(type4Bonus(nextType, x, y));
            yield return new WaitForSeconds(1.2f);
        }
        else
        {
            updateProbability(nextType);
            if (blockManager != null)
                blockManager.makeFiftenTransTo(nextType);

            // The matrix is set to the new type before makeConnection so the promoted block links
            // with its new same-type neighbours.
            boardMatrix[x, y] = nextType;
            yield return new WaitForSeconds(.3f);
            makeConnection();
        }
        StartCoroutine(Settings.instance.activateGame(0.2f));
        // saveBoardState waits 0.6 s on its own before reading the board.
        StartCoroutine(saveBoardState());
        checkGameOverAndFinishGame();

    }
    /// <summary>
    /// Points per merged type: 1 to 7 give 5, 10, 20, 30, 50, 100 and 500; any other type gives 0.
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
    /// Reaching type 6, 7 or 8 sets the spawn weight of the type one below it to 128, 64 or 32;
    /// PutNewBlocks reads these weights through newBlockWeights.
    /// </summary>
    public void updateProbability(int type)
    {
        if (type == 6)
        {
            Settings.type5PercentageBonusFifteenGame = 128;
        }
        if (type == 7)
        {
            Settings.type6PercentageBonusFifteenGame = 64;
        }
        if (type == 8)
        {
            Settings.type7PercentageBonusFifteenGame = 32;
        }

    }
    /// <summary>
    /// With no move left, the player is offered a continue if BonusFifteenManager allows one;
    /// otherwise the game-over coroutine starts.
    /// </summary>
    public void checkGameOverAndFinishGame()
    {
        if (checkGameOver())
        {
            if (BonusFifteenManager.instance.CheckContinueQuestion())
            {
                BonusFifteenManager.instance.ContinueQuestion();
            }
            else
            {
                StartCoroutine(BonusFifteenManager.instance.GameOver());
            }
        }
    }
    /// <summary>
    /// Applies the Thunderstorm boost to the clicked cell; other active boosts do nothing here.
    /// </summary>
    public void boostClicked(int x, int y)
    {
        if (Boost.activeBoost == BoostType.Thunderstorm)
        {
            if (BonusFifteenManager.nextMoveHideMessage)
            {
                BonusFifteenManager.instance.hideMessage();
                BonusFifteenManager.nextMoveHideMessage = false;
            }

            // A free use through thunderstormMode is consumed by this click and costs no gold.
            if (GoldManager.count() >= BonusFifteenManager.instance.boost.getBoostGold(BoostType.Thunderstorm) || BonusFifteenManager.thunderstormMode)
            {
                if (BonusFifteenManager.thunderstormMode)
                {
                    SoundManager.instance.PlaySound("magicSound");
                    StartCoroutine(boostThunderstorm(x, y));
                    BonusFifteenManager.thunderstormMode = false;
                }
                else
                {
                    GoldManager.spend(BonusFifteenManager.instance.boost.getBoostGold(BoostType.Thunderstorm));
                    BonusFifteenManager.instance.updateGoldText();
                    SoundManager.instance.PlaySound("magicSound");
                    StartCoroutine(boostThunderstorm(x, y));
                    // Each paid use doubles the price, so it runs 15, 30, 60 and so on;
                    // saveBoardState keeps the current price.
                    int newBoostGold = BonusFifteenManager.instance.boost.getBoostGold(BoostType.Thunderstorm) * 2;
                    BonusFifteenManager.instance.boost.setBoostGold(BoostType.Thunderstorm, newBoostGold);
                    Settings.instance.sendAnalyticsEvent(
                                        "BonusFifteenLevel",
                                        "Boost",
                                        "Thunderstorm",
                                        newBoostGold
                                    );
                }
            }
            else
            {
                // Without enough gold, a purchase prompt is shown and the boosts are deselected,
                // so the next click is handled as a normal move.
                Settings.instance.showInAppPopup(Lang.instance.getKey("boost_no_enough_gold"));
                BonusFifteenManager.instance.boost.SetPassiveAll();
            }
        }

    }
    /// <summary>
    /// Removes only the clicked block, refills the board and counts a move; unlike a normal click
    /// it adds no score, promotes nothing and does not save the board.
    /// </summary>
    public IEnumerator boostThunderstorm(int x, int y)
    {
        Settings.isGameBusy = true;
        List<Vector2> coordinats = new List<Vector2>();
        coordinats.Add(new Vector2(x, y));
        removeConnection(x, y);
        DeleteBlocks(coordinats, x, y);
        yield return new WaitForSeconds(.25f);
        DestroyBlocks(coordinats);
        FallBlocks();
        yield return new WaitForSeconds(.05f);
        PutNewBlocks();
        yield return new WaitForSeconds(.25f);
        makeConnection();
        BonusFifteenManager.instance.boost.SetPassiveAll();
        moveCount++;
        StartCoroutine(Settings.instance.activateGame(.25f));
        checkGameOverAndFinishGame();
    }

    public void thunderstormClicked()
    {
    }
    /// <summary>
    /// Counts the text from one value up to another, inclusive; for example, 0 to 9 over 1 s shows
    /// ten values 0.1 s apart. If to is below from, the text is left unchanged.
    /// </summary>
    public IEnumerator incrementText(Text text, int from, int to, float time)
    {

        int increment = to - from;
        int length = Mathf.CeilToInt(to - from);
        for (int i = from; i <= to; i++)
        {
            text.text = i.ToString();
            yield return new WaitForSeconds(time / (length + 1));
        }
    }

    public void shakeBoard()
    {
        // Gives every block on the board a short rotation punch of 10 degrees lasting 1.5 s.
        for (int x = 1; x < Settings.columns + 1; x++)
        {
            for (int y = 1; y < Settings.rows + 1; y++)
            {
                GameObject block = getBlockObject(x, y);
                if (block != null)
                {
                    block.transform.DOPunchRotation(new Vector3(0, 0, 10f), 1.5f, 7, 1f);
                }
            }
        }
    }
    /// <summary>
    /// Clears the tutorial highlight layer except the finger pointer, which is moved out of view at
    /// (-1000, -1000).
    /// </summary>
    void deleteTutorialBoard()
    {

        foreach (Transform child in GameObject.Find("Canvas/CenterGroup/BoardHighlight").gameObject.transform)
        {
            if (child.gameObject.name != "fingerGroup")
            {
                Destroy(child.gameObject);
            }
        }
        GameObject.Find("Canvas/CenterGroup/BoardHighlight/fingerGroup").transform.DOLocalMove(new Vector3(-1000, -1000, 0), .4f);

    }
    /// <summary>
    /// Returns the centre cell followed by every cell of the square within spread of it, clamped to
    /// the board, so the centre appears twice; at corner (1, 1) with spread 1 the list has 5
    /// entries: the centre and then the 2x2 square.
    /// </summary>
    List<Vector2> getSquareBonusMatrix(int xcoor, int ycoor, int spread)
    {
        List<Vector2> list = new List<Vector2>();

        list.Add(new Vector2(xcoor, ycoor));
        int minX = xcoor - spread;
        int maxX = xcoor + spread;
        int minY = ycoor - spread;
        int maxY = ycoor + spread;

        if (minX < 1) minX = 1;
        if (minY < 1) minY = 1;
        if (maxX > Settings.columns) maxX = Settings.columns;
        if (maxY> Settings.rows) maxY = Settings.rows;


        for (int i = minX; i <= maxX; i++)
            for (int j = minY; j <= maxY; j++)
            {
                list.Add(new Vector2(i, j));
            }


        return list;
    }
    /// <summary>
    /// Returns the centre and its four orthogonal neighbours without clamping, so an edge cell
    /// yields coordinates outside 1 to columns or rows.
    /// </summary>
    List<Vector2> getPlusBonusMatrix(int x, int y)
    {
        List<Vector2> list = new List<Vector2>();
        list.Add(new Vector2(x, y));
        list.Add(new Vector2(x - 1, y));
        list.Add(new Vector2(x + 1, y));
        list.Add(new Vector2(x, y - 1));
        list.Add(new Vector2(x, y + 1));
        return list;
    }
    //bonus t4 bloğu
    public IEnumerator type4Bonus(int bonusCount, int x, int y)
    {
        // Clears the 3x3 square around the block just promoted to type 7: links are removed, the
        // neighbours run their transition and lose their tag, the clicked block grows and then
        // shrinks away, and every cell in the square is zeroed so that PutNewBlocks refills it.
        Settings.isGameBusy = true;
        List<Vector2> coordinats = getSquareBonusMatrix(x, y, 1); // 3x3

        SoundManager.instance.PlaySound("bonusAnimation");

        foreach (Vector2 coor in coordinats)
        {
            removeConnection((int)coor.x, (int)coor.y);
        }

        yield return new WaitForSeconds(.1f);

        GameObject clickedObject = getBlockObject(x, y);
        if (clickedObject != null)
        {
            clickedObject.transform.DOScale(new Vector3(1.23f, 1.23f, 0), .1f).SetEase(Ease.InQuad);
            foreach (Vector2 coor in coordinats)
            {
                GameObject currentObject = getBlockObject((int)coor.x, (int)coor.y);
                if (currentObject != null)
                {

                    // The clicked block is skipped here because it runs its own scale-up and
                    // scale-down animation.
                    if (coor.x == x && coor.y == y) continue;
                    currentObject.GetComponent<BlockManager>().bonusFifteenTrans(0.2f);
                    currentObject.tag = "Untagged";
                }
                boardMatrix[(int)coor.x, (int)coor.y] = 0;
            }
            yield return new WaitForSeconds(.1f);
            // The clicked block is destroyed only when its 0.4 s shrink finishes.
            clickedObject.transform.DOScale(new Vector3(0.0f, 0.0f, 0), .4f).SetEase(Ease.InQuad)
                    .OnComplete(() =>
                    {
                        Destroy(clickedObject);
                    });
        }
        yield return new WaitForSeconds(.4f);
        foreach (Vector2 coor in coordinats)
        {
            GameObject currentObject = getBlockObject((int)coor.x, (int)coor.y);
            if (currentObject != null)
            {
                currentObject.transform.DOScale(new Vector3(0.0f, 0.0f, 0), .3f);
            }
            boardMatrix[(int)coor.x, (int)coor.y] = 0;
        }

        yield return new WaitForSeconds(.3f);

        DestroyBlocks(coordinats);
        FallBlocks();
        yield return new WaitForSeconds(.05f);
        PutNewBlocks();
        yield return new WaitForSeconds(.25f);
        LeanTween.cancel("blink");
        makeConnection();
        StartCoroutine(Settings.instance.activateGame(0.3f));
        checkLightup();
    }
    /**
    * Check possible moves exists
    * @return bool
    */
    public bool checkGameOver()
    {
        // Returns true when no non-empty cell has a connection list long enough to be clicked,
        // using the same minimumConnectionCount - 1 test as checkBoardClick.
        int connectionCountMet = 0;
        for (var x = 1; x < Settings.columns + 1; x++)
        {
            for (var y = 1; y < Settings.rows + 1; y++)
            {
                if (boardMatrix[x, y] != 0)
                {
                    List<Vector2> coordinats = getConnectionMatrix(x, y);
                    if (coordinats.Count >= Settings.minimumConnectionCount - 1)
                    {
                        connectionCountMet++;
                    }
                }
            }
        }
        
        return (connectionCountMet == 0);
    }
    public void setupScene()
    {
        // A value of 1, stored by saveBoardState, means a saved board exists; otherwise a new
        // board is built.
        if (PlayerPrefs.GetInt("Game.setupBoardFromStringForBonusFifteen") == 1)
        {

            StartCoroutine(BoardSetupFromString(PlayerPrefs.GetString("Game.boardTextForBonusFifteen")));
        }
        else
        {
            StartCoroutine(BoardSetup());
        }
        bonusBlockCount = 0;
        bonusCount = 0;
        // The tutorial text is shown only while tutorialMode is set and the stored step is still
        // 1.
        if (BonusFifteenManager.tutorialMode && PlayerPrefs.GetInt("BonusFifteenTutorialMode") == 1)
        {
            GameObject.Find("Canvas/BottomGroup/bonusFifteenTutorialText").transform.DOLocalMoveX(0, .5f);
            SetTutorialText(Lang.instance.getKey("bonusFifteen_tutorial_step1"), ThemeManager.theme.M7, ThemeManager.theme.A2);
        }


    }
    /// <summary>
    /// After a 0.6 s wait, stores each cell as "x;y;connectionCount;type", joined with '|',
    /// together with the score and the current Thunderstorm price. If any cell lacks a block object
    /// or a BlockManager, the coroutine stops and nothing is stored, so a board still falling is
    /// not saved half-filled.
    /// </summary>
    public IEnumerator saveBoardState()
    {
        yield return new WaitForSeconds(.6f);
        try
        {
            List<string> boardText = new List<string>();
            for (int x = 1; x < Settings.columns + 1; x++)
            {
                for (int y = 1; y < Settings.rows + 1; y++)
                {
                    GameObject currentObject = getBlockObject(x, y);
                    if (currentObject == null)
                    {
                        yield break;
                    }
                    else
                    {
                        if (currentObject.GetComponent<BlockManager>() == null)
                        {
                            yield break;
                        }
                        else
                        {
                            BlockManager blockManager = currentObject.GetComponent<BlockManager>();
                            boardText.Add(x + ";" + y + ";" + blockManager.connectionCount + ";" + boardMatrix[x, y]);
                        }
                    }
                }
            }
            string rowText = string.Join("|", boardText.ToArray());
            PlayerPrefs.SetString("Game.boardTextForBonusFifteen", rowText);
            PlayerPrefs.SetInt("Game.setupBoardFromStringForBonusFifteen", 1);
            PlayerPrefs.SetInt("Game.bonusFifteen_score", BonusFifteenManager.instance.score);
            PlayerPrefs.SetInt("Game.BonusFifteenLastThunderstormGold", BonusFifteenManager.instance.boost.getBoostGold(BoostType.Thunderstorm));
        }
        catch (System.Exception)
        {
            yield break;
        }
    }

    /// <summary>
    /// Redraws the tutorial highlight. "connection" highlights the clicked group including the
    /// clicked cell, "all" highlights an empty list and leaves the finger in place, and any other
    /// type only moves the finger.
    /// </summary>
    public void tutorialStep(int x, int y, string type)
    {
        deleteTutorialBoard();
        if (type == "connection")
        {
            List<Vector2> coordinats = getConnectionMatrix(x, y);
            coordinats.Add(new Vector2(x, y));
            highlight(coordinats);
        }
        else if (type == "all")
        {
            List<Vector2> coordinats = new List<Vector2>();
            highlight(coordinats);
            return;
        }

        GameObject.Find("Canvas/CenterGroup/BoardHighlight/fingerGroup").transform.SetAsLastSibling();
        // The finger goes to the same local position, x and y times blockSize, that createBlock
        // gives the block in that cell.
        GameObject.Find("Canvas/CenterGroup/BoardHighlight/fingerGroup").transform.DOLocalMove(new Vector3(x * blockSize, y * blockSize, 0), .4f);

    }

    /// <summary>
    /// Fades the tutorial panel to the given colours; when animated, the text slides out to x =
    /// 1500, jumps to -1500, takes the new message and slides in to x = 116.
    /// </summary>
    public void SetTutorialText(string message, Color32 color, Color32 background, bool animated = true)
    {
        GameObject.Find("Canvas/BottomGroup/bonusFifteenTutorialText/Text").GetComponent<Text>().DOColor(color, 0.3f);
        GameObject.Find("Canvas/BottomGroup/bonusFifteenTutorialText/border").GetComponent<Image>().DOColor(color, 0.3f);
        GameObject.Find("Canvas/BottomGroup/bonusFifteenTutorialText/Image").GetComponent<Image>().DOColor(background, 0.3f);
        if (animated)
        {
            GameObject.Find("Canvas/BottomGroup/bonusFifteenTutorialText/Text").transform.DOLocalMoveX(1500, .2f).OnComplete(() =>
            {
                GameObject.Find("Canvas/BottomGroup/bonusFifteenTutorialText/Text").transform.localPosition = new Vector3(-1500, 0, 0);
                GameObject.Find("Canvas/BottomGroup/bonusFifteenTutorialText/Text").GetComponent<Text>().text = message;
                GameObject.Find("Canvas/BottomGroup/bonusFifteenTutorialText/Text").transform.DOLocalMoveX(116, .3f);
            });
        }
        else
        {
            GameObject.Find("Canvas/BottomGroup/bonusFifteenTutorialText/Text").GetComponent<Text>().text = message;
        }

    }
    /// <summary>
    /// Builds the spawn weights for types 1 to 8 from the eight values in Settings, in that order.
    /// </summary>
    public Dictionary<int, int> newBlockWeights()
    {
        return WeightedRandomizer.weightCalculationMore(
            Settings.type1PercentageBonusFifteenGame,
            Settings.type2PercentageBonusFifteenGame,
            Settings.type3PercentageBonusFifteenGame,
            Settings.type4PercentageBonusFifteenGame,
            Settings.type5PercentageBonusFifteenGame,
            Settings.type6PercentageBonusFifteenGame,
            Settings.type7PercentageBonusFifteenGame,
            Settings.type8PercentageBonusFifteenGame
        );
    }
    /// <summary>
    /// Only cells whose type is 0 are filled. When moveCount equals forceType5MoveCount one block
    /// is forced to type 5 and the trigger is reset to -1, so it fires once.
    /// </summary>
    public void PutNewBlocks()
    {
        // The weights are built once per call, so every refill in one move uses the same odds.
        Dictionary<int, int> weights = newBlockWeights();

        for (int x = 1; x < Settings.columns + 1; x++)
        {
            for (int y = 1; y < Settings.rows + 1; y++)
            {
                if (boardMatrix[x, y] == 0)
                {
                    int type = WeightedRandomizer.From(weights).TakeOne();
                    // The check runs for each empty cell, column by column, so only the first
                    // empty cell found gets the forced type 5 before the trigger is reset.
                    if (moveCount == forceType5MoveCount)
                    {
                        type = 5;
                        forceType5MoveCount = -1;
                    }
                    if (type == 5)
                    {
                        createBlock(x, y, type, 50);
                        continue;
                    }

                    createBlock(x, y, type);
                }
            }

        }
    }
    /**
    * Make connection between blocks functionally    
    */
    public void makeConnection()
    {
        // For every cell whose group is large enough to click, the block is told which orthogonal
        // neighbours share its type; all other blocks have their links removed.
        int connectionCountMin = Settings.minimumConnectionCount - 1;
        for (int x = 1; x < Settings.columns + 1; x++)
        {
            for (int y = 1; y < Settings.rows + 1; y++)
            {
                List<Vector2> coordinats = getConnectionMatrix(x, y);
                if (coordinats.Count >= connectionCountMin)
                {
                    bool top = false;
                    bool right = false;
                    bool bottom = false;
                    bool leftside = false;

                    // Higher rows sit higher on screen because createBlock places row y at y times
                    // blockSize, so the neighbour at y + 1 counts as top.
                    if (y < Settings.rows && boardMatrix[x, y + 1] == boardMatrix[x, y])
                        top = true;

                    if (x < Settings.columns && boardMatrix[x + 1, y] == boardMatrix[x, y])
                        right = true;

                    if (y > 1 && boardMatrix[x, y - 1] == boardMatrix[x, y])
                        bottom = true;

                    if (x > 1 && boardMatrix[x - 1, y] == boardMatrix[x, y])
                        leftside = true;

                    GameObject currentObject = getBlockObject(x, y);
                    if (currentObject != null)
                        currentObject.GetComponent<BlockManager>().makeConnection(top, right, bottom, leftside);
                }
                else
                {
                    GameObject currentObject = getBlockObject(x, y);
                    if (currentObject != null)
                        currentObject.GetComponent<BlockManager>().removeConnection();
                }
            }
        }
    }
    /**
    * Creates block as UI object        
    */
    public void createBlock(int x, int y, int type, int number = 1)
    {
        // Random.Range with integers excludes the upper bound, so an empty type becomes 1 or 2.
        if (type == 0)
            type = Random.Range(1, 3);
        boardMatrix[x, y] = type;
        // The prefab field is looked up by name, for example "mblock5" for type 5.
        GameObject toInstantiate = (GameObject)this.GetType().GetField("mblock" + type.ToString()).GetValue(this);

        var xPos = x * blockSize;
        var yPos = y * blockSize;
        GameObject instance = Instantiate(toInstantiate, new Vector3(xPos, blockSize * (y + 2), 0f), Quaternion.identity);
        // Name joins x and y with no separator, so cell (3, 5) becomes "block_35".
        instance.name = "block_" + x + y;

        instance.transform.position = new Vector3(xPos, blockSize * (y + 2));


        // Parenting with worldPositionStays false keeps the values set above as local ones, so the
        // block starts two rows above its cell and falls into place over 0.25 s.
        instance.transform.SetParent(boardHolder, false);
        instance.GetComponent<BlockManager>().setNumber(type, true);
        blockObjectHolder[x, y] = instance;
        instance.transform.DOLocalMove(new Vector3(xPos, yPos, 0), .25f).SetEase(Ease.Linear);

    }

}

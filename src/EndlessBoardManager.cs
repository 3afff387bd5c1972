/*
 * Runs the endless-mode board: it builds the starting grid, handles each tap and boost, refills
 * emptied cells and saves the grid between sessions. setupScene picks one of five coroutines to
 * fill boardMatrix and blockObjectHolder: a random board, a saved board string, or one of three
 * fixed tutorial layouts. A tap goes through checkBoardClick, which scores the connected group and
 * clears, drops and refills tiles. It then promotes or fires type 5 tiles, saves the board through
 * saveBoardState and checks for game over. Move code sets Settings.isGameBusy and later calls
 * Settings.instance.activateGame with a delay; a tap that arrives while the flag is set only plays
 * a sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Linq;
using System;

/// <summary>
/// Board cells are addressed from 1 to Settings.columns and 1 to Settings.rows; every loop here
/// starts at 1, so row and column 0 of the 9x9 arrays are never filled by these loops.
/// </summary>
public class EndlessBoardManager : BoardManager
{
    /// <summary>
    /// Set during a tap when the clicked tile's group reaches Settings.hideLimit; read later in the
    /// same checkBoardClick call to turn the tile into type 5, then reset at the end of that call.
    /// </summary>
    private bool goToType5 = false;
    /// <summary>
    /// Counts groups that reached the hide limit; only the first one schedules a forced type 5 tile
    /// through forceType5MoveCount.
    /// </summary>
    private int bonusBlockCount = 0;
    /// <summary>
    /// Counts fired type 5 tiles in this game; setupScene resets it to zero.
    /// </summary>
    private int bonusCount = 0;
    /// <summary>
    /// 0 lets boostClicked take the Android activity path once when gold is short; that path sets
    /// it to 1.
    /// </summary>
    public int adBoostState;
    /// <summary>
    /// Move number at which PutNewBlocks turns one new tile into type 5; -1 means none is
    /// scheduled, because moveCount starts at 0 and only grows.
    /// </summary>
    private int forceType5MoveCount = -1;

    /// <summary>
    /// Builds a random board. It retries generation up to 100 times until arrangeMatrix reports a
    /// count from 7 to 12, then creates the tile objects and links them.
    /// </summary>
    private IEnumerator BoardSetup()
    {
        foreach (Transform child in boardHolder)
        {
            Destroy(child.gameObject);
        }

        // Fresh arrays replace the old board, so nothing from a previous game survives in
        // boardMatrix or blockObjectHolder.
        boardMatrix = new int[9, 9];
        blockObjectHolder = new GameObject[9, 9];

        fillMatrix();
        int tekliBagSayisi = 0;
        // If no attempt lands in the 7 to 12 range within 100 passes, the loop ends anyway and the
        // last arrangement is used.
        for (int k = 0; k < 100; k++)
        {
            tekliBagSayisi = arrangeMatrix();
            // Too few means the whole matrix is refilled. Too many means it is arranged once more
            // in the same pass, and that second result is what the range check below tests.
            if (tekliBagSayisi < 7)
            {
                fillMatrix();
            }
            else if (tekliBagSayisi > 12)
            {
                tekliBagSayisi = arrangeMatrix();
            }

            if (tekliBagSayisi >= 7 && tekliBagSayisi <= 12)
            {
                break;
            }
        }

        // Creates one tile object per cell from the generated types, column by column.
        for (int i = 1; i < Settings.columns + 1; i++)
        {
            for (int j = 1; j < Settings.rows + 1; j++)
            {
                createBlock(i, j, boardMatrix[i, j]);
            }
        }
        // The short wait lets the new objects exist for a frame before makeConnection links
        // neighbours.
        yield return new WaitForSeconds(0.02f);
        makeConnection();
        moveCount = 0;

        checkLightup();
        // A new board resets the Thunderstorm boost price to 15 gold.
        EndlessManager.instance.boost.setBoostGold(BoostType.Thunderstorm, 15);
    }

    /// <summary>
    /// Rebuilds the board saved by saveBoardState. The text holds entries joined by '|', each laid
    /// out as "x;y;connectionCount;type"; for example "2;3;4;1" puts a type 1 tile with count 4 at
    /// column 2, row 3.
    /// </summary>
    IEnumerator BoardSetupFromString(string boardText)
    {
        foreach (Transform child in boardHolder)
        {
            Destroy(child.gameObject);
        }

        boardMatrix = new int[9, 9];
        blockObjectHolder = new GameObject[9, 9];

        // Each entry needs four integer fields in that order, or int.Parse throws and the
        // coroutine stops.
        var splited = boardText.Split('|');

        foreach (var item in splited)
        {
            var t = item.Split(';');
            int x = int.Parse(t[0]);
            int y = int.Parse(t[1]);
            int connectionCount = int.Parse(t[2]);
            int type = int.Parse(t[3]);

            createBlock(x, y, type, connectionCount);
        }

        // Links are rebuilt only after every saved tile exists.
        yield return new WaitForSeconds(0.02f);
        makeConnection();

        // A saved board with no moves left is dropped and replaced by a fresh random board, so a
        // finished game is not resumed.
        if (checkGameOver())
            StartCoroutine(BoardSetup());
        else
        {
            moveCount = 0;
            // The stored score, type 4 chance and boost price are restored only for a resumed
            // board.
            EndlessManager.instance.updateScore(PlayerPrefs.GetInt("Game.endless_score"));
            Settings.type4PercentageEndlessGame = PlayerPrefs.GetInt("Game.type4PercentageEndlessGame");

            // GetInt returns 0 for a missing key, so a missing or zero stored price falls back to
            // 15 gold.
            if (PlayerPrefs.GetInt("Game.LastThunderstormGold") > 0)
                EndlessManager.instance.boost.setBoostGold(BoostType.Thunderstorm, PlayerPrefs.GetInt("Game.LastThunderstormGold"));
            else
                EndlessManager.instance.boost.setBoostGold(BoostType.Thunderstorm, 15);

            checkLightup();
        }
    }

    /// <summary>
    /// Builds the first fixed 6x6 tutorial board, highlights the group at (2, 1), points the finger
    /// at it and shows the first hint text and animation.
    /// </summary>
    IEnumerator FirstBoardSetup()
    {
        foreach (Transform child in boardHolder)
        {
            Destroy(child.gameObject);
        }

        boardMatrix = new int[9, 9];
        blockObjectHolder = new GameObject[9, 9];

        // Setup tutorial board
        createBlock(1, 6, 2); createBlock(1, 5, 1); createBlock(1, 4, 3); createBlock(1, 3, 3); createBlock(1, 2, 1); createBlock(1, 1, 1);
        createBlock(2, 6, 2); createBlock(2, 5, 3); createBlock(2, 4, 3); createBlock(2, 3, 1); createBlock(2, 2, 1); createBlock(2, 1, 1);
        createBlock(3, 6, 1); createBlock(3, 5, 1); createBlock(3, 4, 2); createBlock(3, 3, 2); createBlock(3, 2, 1); createBlock(3, 1, 1);
        createBlock(4, 6, 3); createBlock(4, 5, 3); createBlock(4, 4, 2); createBlock(4, 3, 2); createBlock(4, 2, 3); createBlock(4, 1, 3);
        createBlock(5, 6, 3); createBlock(5, 5, 3); createBlock(5, 4, 1); createBlock(5, 3, 1); createBlock(5, 2, 3); createBlock(5, 1, 3);
        createBlock(6, 6, 3); createBlock(6, 5, 1); createBlock(6, 4, 1); createBlock(6, 3, 3); createBlock(6, 2, 3); createBlock(6, 1, 3);

        // The connection data must exist before tutorialStep asks for the group at (2, 1).
        yield return new WaitForSeconds(0.02f);
        makeConnection();

        moveCount = 0;

        // Highlights the connected group that includes tile (2, 1), then moves the finger to that
        // cell.
        tutorialStep(2, 1, "connection");
        SetTutorialText(Lang.instance.getKey("endless_tutorial_step1"), ThemeManager.theme.B1, ThemeManager.theme.A2, true);

        GameObject.Find("Canvas/BottomGroup/endlessTutorialText").transform.DOLocalMoveX(0, .5f);

        ShowTutorialAnimation(1);
        GameObject.Find("Canvas/BottomGroup/endlessTutorialText/Animation1").GetComponent<Animator>().SetTrigger("Start");

        EndlessManager.instance.boost.setBoostGold(BoostType.Thunderstorm, 15);
    }

    /// <summary>
    /// Builds the fixed 6x6 board used in learn150Mode. It shows no hint text here; checkBoardClick
    /// refills this mode through PutNewBlocksTutorial.
    /// </summary>
    IEnumerator SecondBoardSetup()
    {
        foreach (Transform child in boardHolder)
        {
            Destroy(child.gameObject);
        }

        boardMatrix = new int[9, 9];
        blockObjectHolder = new GameObject[9, 9];

        // Setup tutorial board
        createBlock(1, 6, 2); createBlock(1, 5, 3); createBlock(1, 4, 2); createBlock(1, 3, 3); createBlock(1, 2, 1); createBlock(1, 1, 1);
        createBlock(2, 6, 1); createBlock(2, 5, 1); createBlock(2, 4, 1); createBlock(2, 3, 1); createBlock(2, 2, 1); createBlock(2, 1, 1);
        createBlock(3, 6, 1); createBlock(3, 5, 1); createBlock(3, 4, 1); createBlock(3, 3, 1); createBlock(3, 2, 1); createBlock(3, 1, 1);
        createBlock(4, 6, 1); createBlock(4, 5, 1); createBlock(4, 4, 1); createBlock(4, 3, 1); createBlock(4, 2, 1); createBlock(4, 1, 1);
        createBlock(5, 6, 1); createBlock(5, 5, 1); createBlock(5, 4, 1); createBlock(5, 3, 1); createBlock(5, 2, 1); createBlock(5, 1, 1);
        createBlock(6, 6, 2); createBlock(6, 5, 3); createBlock(6, 4, 2); createBlock(6, 3, 3); createBlock(6, 2, 1); createBlock(6, 1, 1);


        yield return new WaitForSeconds(0.02f);
        makeConnection();

        moveCount = 0;
    }

    /// <summary>
    /// Builds the fixed 6x6 board for the Thunderstorm boost lesson, shows its hint and sets the
    /// boost price to 15 gold.
    /// </summary>
    IEnumerator ThirdBoardSetup()
    {
        foreach (Transform child in boardHolder)
        {
            Destroy(child.gameObject);
        }

        boardMatrix = new int[9, 9];
        blockObjectHolder = new GameObject[9, 9];

        // Setup tutorial board
        createBlock(1, 6, 3); createBlock(1, 5, 2); createBlock(1, 4, 3); createBlock(1, 3, 1); createBlock(1, 2, 2); createBlock(1, 1, 3);
        createBlock(2, 6, 2); createBlock(2, 5, 2); createBlock(2, 4, 2); createBlock(2, 3, 1); createBlock(2, 2, 3); createBlock(2, 1, 3);
        createBlock(3, 6, 3); createBlock(3, 5, 2); createBlock(3, 4, 3); createBlock(3, 3, 1); createBlock(3, 2, 2); createBlock(3, 1, 3);
        createBlock(4, 6, 1); createBlock(4, 5, 1); createBlock(4, 4, 1); createBlock(4, 3, 2); createBlock(4, 2, 1); createBlock(4, 1, 1);
        createBlock(5, 6, 2); createBlock(5, 5, 3); createBlock(5, 4, 2); createBlock(5, 3, 1); createBlock(5, 2, 3); createBlock(5, 1, 2);
        createBlock(6, 6, 2); createBlock(6, 5, 2); createBlock(6, 4, 3); createBlock(6, 3, 1); createBlock(6, 2, 2); createBlock(6, 1, 3);

        yield return new WaitForSeconds(0.02f);
        makeConnection();

        moveCount = 0;

        // The "all" mode passes an empty list to highlight and leaves the finger where it is.
        tutorialStep(0, 0, "all");

        GameObject.Find("Canvas/BottomGroup/endlessTutorialText").transform.DOLocalMoveX(0, .5f);

        ShowTutorialAnimation(0);

        SetTutorialText(Lang.instance.getKey("thunderstorm_tutorial1"), ThemeManager.theme.B5, ThemeManager.theme.A3, true);

        // Moves the finger by itself to a fixed spot, since the "all" step above does not move it.
        GameObject.Find("Canvas/CenterGroup/BoardHighlight/fingerGroup").transform.DOLocalMove(new Vector3(100, -170, 0), .4f);

        EndlessManager.instance.boost.setBoostGold(BoostType.Thunderstorm, 15);
    }

    /// <summary>
    /// Handles a tap on cell (x, y). Active boosts, busy state and groups that are too small are
    /// handled first. Otherwise the group scores and is cleared, the board refills, type 5 tiles
    /// are fired or created, the board is saved and game over is checked.
    /// </summary>
    public IEnumerator checkBoardClick(int x, int y)
    {
        // The first normal tap while the Thunderstorm lesson is active ends that lesson's hints
        // and stores status 3 under Game.thunderstormModeStatus.
        if (EndlessManager.thunderstormMode && !EndlessManager.tutorialMode)
        {
            deleteTutorialBoard();
            StartCoroutine(Message.instance.ShowAfter(Lang.instance.getKey("thunderstorm_message"), 1.2f));
            GameObject.Find("Canvas/BottomGroup/endlessTutorialText").transform.DOLocalMoveX(-2000, .5f);
            PlayerPrefs.SetInt("Game.thunderstormModeStatus", 3);

            GameObject.Find("Canvas/BottomGroup/BoostGroup").transform.Find("background").gameObject.SetActive(false);
        }

        // With a boost selected, the tap is used for the boost and the normal group logic does not
        // run, not even the busy check below.
        if (Boost.activeBoost != BoostType.None)
        {
            boostClicked(x, y);
            yield break;
        }

        // The busy flag is set here and not cleared on the success path, so later taps are refused
        // until the delayed activateGame calls near the end.
        if (Settings.isGameBusy)
        {
            SoundManager.instance.PlaySound("disableBlockSound");
            yield break;
        }
        else
            Settings.isGameBusy = true;

        if (EndlessManager.tutorialMode || EndlessManager.thunderstormMode)
        {
            deleteTutorialBoard();
        }

        GameObject clickedBlockObject = getBlockObject(x, y);

        // The returned list holds the connected tiles other than the clicked one; that is why the
        // group size below is Count + 1.
        List<Vector2> coordinats = getConnectionMatrix(x, y);

        // A group smaller than Settings.minimumConnectionCount, with the clicked tile counted,
        // only plays a press animation and a sound. The busy flag is cleared again because no move
        // happens.
        if (coordinats.Count < Settings.minimumConnectionCount - 1)
        {
            clickedBlockObject.GetComponent<AnimatedBlock>().Press();
            SoundManager.instance.PlaySound("disableBlockSound");
            Settings.isGameBusy = false;
            yield break;
        }

        SoundManager.instance.PlaySound("blockClickSound");

        // The score rises by the group size, tapped tile included; a group of 4 adds 4.
        EndlessManager.instance.updateScore(coordinats.Count + 1);
        moveCount++;
        int totalConnection = 0;
        int biggestConnection = 0;

        // Adds up the connection counts of the other tiles and notes the largest. The clicked
        // tile's own count is added separately below.
        foreach (Vector2 coordinat in coordinats)
        {
            GameObject temp = getBlockObject((int)coordinat.x, (int)coordinat.y);

            if (temp != null)
            {
                totalConnection += temp.GetComponent<BlockManager>().connectionCount;

                if (temp.GetComponent<BlockManager>().connectionCount > biggestConnection)
                    biggestConnection = temp.GetComponent<BlockManager>().connectionCount;
            }
        }

        // The clicked tile keeps its object and absorbs the group; only the other coordinates are
        // deleted below.
        BlockManager blockManager = clickedBlockObject.GetComponent<BlockManager>();


        if (clickedBlockObject)
        {
            clickedBlockObject.transform.SetAsLastSibling();

            if (blockManager.connectionCount > biggestConnection)
                biggestConnection = blockManager.connectionCount;

            // A normal tile whose count plus the absorbed counts reaches Settings.hideLimit is
            // marked to become type 5 later in this call.
            if (blockManager.type < 5 && blockManager.connectionCount + totalConnection >= Settings.hideLimit)
            {
                goToType5 = true;
                bonusBlockCount++;

                if (!EndlessManager.learn150Mode)
                {
                    if (bonusBlockCount == 1)
                    {
                        // Random.Range with int bounds excludes the upper bound, so the forced
                        // type 5 tile arrives 1 to 4 moves later; from move 6, for example, it is
                        // scheduled for move 7 to 10.
                        forceType5MoveCount = moveCount + UnityEngine.Random.Range(1, 5);
                        Settings.type5PercentageEndlessGame = -95;
                    }
                }

                if (EndlessManager.tutorialMode)
                {
                    GameObject.Find("Canvas/CenterGroup/Buttons/PauseButton").SetActive(true);
                }

                Settings.instance.sendAnalyticsEvent("Game", "Checkpoint", "20", 0);
            }
        }

        // Connections are removed before the tiles animate away, so links do not point at tiles
        // that are being deleted.
        removeConnection(x, y);

        // For normal tiles the animated count stops at Settings.hideLimit. With a limit of 10, a
        // tile at 3 that absorbs 6 counts up to 9, while absorbing 8 stops it at 10. Type 5 tiles
        // count up with no limit.
        if (blockManager.type < 5)
        {
            if (blockManager.connectionCount + totalConnection < Settings.hideLimit)
                StartCoroutine(incrementBlockNumber(blockManager, blockManager.connectionCount, blockManager.connectionCount + totalConnection, .3f));
            else
                StartCoroutine(incrementBlockNumber(blockManager, blockManager.connectionCount, Settings.hideLimit, .3f));
        }
        else
            StartCoroutine(incrementBlockNumber(blockManager, blockManager.connectionCount, blockManager.connectionCount + totalConnection, .3f));

        // The steps run in a set order: the tiles are hidden and animated out, then destroyed,
        // then the columns drop, then the gaps are filled. The waits keep each step from starting
        // before the one before it has visibly finished.
        DeleteBlocks(coordinats, x, y, 0.25f);
        yield return new WaitForSeconds(0.25f);
        DestroyBlocks(coordinats);
        FallBlocks();
        yield return new WaitForSeconds(.05f);


        // moveCount has already been raised for this tap, so the first tutorial tap reaches
        // PutNewBlocksTutorial with moveCount 1.
        if (EndlessManager.learn150Mode)
            PutNewBlocksTutorial(x, y);
        else
            PutNewBlocks();

        yield return new WaitForSeconds(0.25f);

        LeanTween.cancel("blink");

        // Tapping a type 5 tile fires an area bonus sized by the tapped group and ends the
        // tutorial if it is running.
        if (blockManager.type == 5)
        {
            // The group size includes the clicked tile. type4Bonus uses it minus 2 as its level,
            // so a group of 5 gives level 3, a 3x3 square.
            int groupSize = (coordinats.Count + 1);
            SoundManager.instance.PlaySound("magicSound");
            StartCoroutine(EndlessManager.instance.showMessageAndHide(groupSize));

            if (EndlessManager.tutorialMode)
            {
                EndlessManager.tutorialMode = false;
                PlayerPrefs.SetInt("TutorialMode", 4);
                GameObject.Find("Canvas/BottomGroup/endlessTutorialText").transform.DOLocalMoveX(-2000, 1);

                if (!PlayerPrefs.HasKey("Game.thunderstormModeStatus"))
                    PlayerPrefs.SetInt("Game.thunderstormModeStatus", 1);
            }

            if (PlayerPrefs.GetInt("Game.learned150Mode") != 1)
                PlayerPrefs.SetInt("Game.150done", 1);

            if (EndlessManager.learn150Mode)
                PlayerPrefs.SetInt("Game.150doneSpecial", 1);


            // After each fired bonus outside learn150Mode, a new forced type 5 tile is scheduled 1
            // to 9 moves ahead.
            this.bonusCount++;
            if (!EndlessManager.learn150Mode)
                forceType5MoveCount = moveCount + UnityEngine.Random.Range(1, 10);

            // oldAndNewCoordinats holds entries of the form [oldX, oldY, newX, newY]. This finds
            // where the clicked tile moved when the columns dropped, so the bonus is centred on
            // its current cell.
            foreach (int[] s in oldAndNewCoordinats)
            {
                if (s[0] == x && s[1] == y)
                {
                    x = s[2];
                    y = s[3];
                    break;
                }
            }

            // The bonus level is the group size minus 2; getBonusMatrixLevel turns that level into
            // the cleared area.
            StartCoroutine(type4Bonus(groupSize, x, y));
            com.adjust.sdk.Adjust.trackEvent(new com.adjust.sdk.AdjustEvent("ADJUST_EVENT_TOKEN"));
            Settings.instance.sendAnalyticsEvent("Classic", "k100", null, 0);
            yield return new WaitForSeconds(1.2f);
        }


        // The promoted tile may have dropped during FallBlocks, so its cell is looked up again
        // before it is set to type 5.
        if (goToType5)
        {

            foreach (int[] s in oldAndNewCoordinats)
            {
                if (s[0] == x && s[1] == y)
                {
                    x = s[2];
                    y = s[3];
                    break;
                }
            }

            SoundManager.instance.PlaySound("magicSound");
            EndlessManager.instance.updateScore(50);

            if (blockManager != null)
                blockManager.transType5();
            // The matrix value is changed together with the visual change so that makeConnection
            // links the tile as type 5.
            boardMatrix[x, y] = 5;
            yield return new WaitForSeconds(.3f);
            makeConnection();


            // Both branches do the same thing: the tutorial ends, TutorialMode is stored as 4, the
            // hint bar slides out and a Thunderstorm lesson status of 1 is stored if none exists
            // yet.
            if (EndlessManager.tutorialMode)
            {
                if (PlayerPrefs.GetInt("TutorialMode") == 3)
                {
                    EndlessManager.tutorialMode = false;
                    PlayerPrefs.SetInt("TutorialMode", 4);
                    GameObject.Find("Canvas/BottomGroup/endlessTutorialText").transform.DOLocalMoveX(-2000, 1);

                    if (!PlayerPrefs.HasKey("Game.thunderstormModeStatus"))
                        PlayerPrefs.SetInt("Game.thunderstormModeStatus", 1);
                }
                else
                {
                    EndlessManager.tutorialMode = false;
                    PlayerPrefs.SetInt("TutorialMode", 4);
                    GameObject.Find("Canvas/BottomGroup/endlessTutorialText").transform.DOLocalMoveX(-2000, 1);

                    if (!PlayerPrefs.HasKey("Game.thunderstormModeStatus"))
                        PlayerPrefs.SetInt("Game.thunderstormModeStatus", 1);
                }
            }
        }
        else if (blockManager.type < 5)
            makeConnection();


        // A promotion waits longer, 0.75 s instead of 0.25 s, before activateGame, which leaves
        // time for the type 5 change.
        if (!goToType5)
            StartCoroutine(Settings.instance.activateGame(0.25f));
        else
        {
            StartCoroutine(Settings.instance.activateGame(0.75f));
            goToType5 = false;
        }


        // Saving runs on its own after a 0.6 s delay, so the tap handling below does not wait for
        // it.
        StartCoroutine(saveBoardState());

        // Stages 1 and 2 of the first tutorial move on by moveCount: after the first move the hint
        // points at (5, 1), and after the second the stage is stored as 2.
        if (PlayerPrefs.GetInt("TutorialMode") < 2)
        {
            if (moveCount == 1)
            {
                tutorialStep(5, 1, "connection");
                SetTutorialText(Lang.instance.getKey("endless_tutorial_step2"), ThemeManager.theme.B3, ThemeManager.theme.A2, true);

                ShowTutorialAnimation(2);
                GameObject.Find("Canvas/BottomGroup/endlessTutorialText/Animation2").GetComponent<Animator>().SetTrigger("Start");
            }
            else if (moveCount == 2)
            {
                SetTutorialText(Lang.instance.getKey("endless_tutorial_step3"), ThemeManager.theme.B5, ThemeManager.theme.A2, true);

                ShowTutorialAnimation(3);

                PlayerPrefs.SetInt("TutorialMode", 2);
            }
        }

        // checkLightup returns a cell with x at 0 when it finds nothing, since real cells start at
        // 1.
        Vector2 lightupCoordinat = checkLightup();
        if (lightupCoordinat.x != 0)
        {
            List<Vector2> hC = getConnectionMatrix((int)lightupCoordinat.x, (int)lightupCoordinat.y);
            hC.Add(new Vector2(lightupCoordinat.x, lightupCoordinat.y));

            // Only the early tutorial, before stage 3 and outside learn150Mode, shows the
            // highlight and finger on the suggested group.
            if (EndlessManager.tutorialMode && PlayerPrefs.GetInt("TutorialMode") < 3 && !EndlessManager.learn150Mode)
            {
                highlight(hC);

                GameObject.Find("Canvas/CenterGroup/BoardHighlight/fingerGroup").transform.DOLocalMove(new Vector3(lightupCoordinat.x * blockSize, lightupCoordinat.y * blockSize, 0), .4f);
                GameObject.Find("Canvas/CenterGroup/BoardHighlight/fingerGroup").transform.SetAsLastSibling();
            }
        }

        // Game over is checked last, after the refill and the promotions, against the board the
        // player will see.
        checkGameOverAndFinishGame();
    }

    /// <summary>
    /// Ends the game when checkGameOver reports no moves. It offers a continue only if
    /// EndlessManager allows one and a rewarded ad is loaded, and otherwise runs GameOver.
    /// </summary>
    public void checkGameOverAndFinishGame()
    {
        if (checkGameOver())
        {
            // Running out of moves in learn150Mode ends that mode and stores that it was learned,
            // so it does not start again.
            if (EndlessManager.learn150Mode)
            {
                EndlessManager.learn150Mode = false;
                PlayerPrefs.SetInt("Game.learned150Mode", 1);
            }

            if (EndlessManager.instance.CheckContinueQuestion() && GameMasterAds.Instance.GetReloadedRewarded())
            {
                EndlessManager.instance.ContinueQuestion();
            }
            else
            {
                StartCoroutine(EndlessManager.instance.GameOver());
            }
        }
    }

    /// <summary>
    /// Handles a tap while the Thunderstorm boost is active. It is free during the lesson, costs
    /// gold when the player can afford it, and otherwise has an Android-activity path that works
    /// once per manager.
    /// </summary>
    public void boostClicked(int x, int y)
    {
        if (Boost.activeBoost == BoostType.Thunderstorm)
        {
            if (EndlessManager.nextMoveHideMessage)
            {
                EndlessManager.instance.hideMessage();
                EndlessManager.nextMoveHideMessage = false;
            }

            // During the lesson the boost is free whatever the gold count.
            if (GoldManager.count() >= EndlessManager.instance.boost.getBoostGold(BoostType.Thunderstorm) || EndlessManager.thunderstormMode)
            {
                if (EndlessManager.thunderstormMode)
                {
                    SoundManager.instance.PlaySound("magicSound");
                    StartCoroutine(boostThunderstorm(x, y));
                    EndlessManager.thunderstormMode = false;
                    // Game.endlessContinueQuestionGameCount is set to one less than the current
                    // game count.
                    PlayerPrefs.SetInt("Game.endlessContinueQuestionGameCount", PlayerPrefs.GetInt("Game.endlessGameCount") - 1);
                }
                else
                {
                    GoldManager.spend(EndlessManager.instance.boost.getBoostGold(BoostType.Thunderstorm));
                    EndlessManager.instance.updateGoldText();
                    SoundManager.instance.PlaySound("magicSound");
                    StartCoroutine(boostThunderstorm(x, y));
                    // Each paid use doubles the price for the next one: 15, then 30, then 60.
                    int newGold = EndlessManager.instance.boost.getBoostGold(BoostType.Thunderstorm) * 2;
                    EndlessManager.instance.boost.setBoostGold(BoostType.Thunderstorm, newGold);
                    Settings.instance.sendAnalyticsEvent("Classic", "Boost", "Thunderstorm", newGold);
                }
            }
            else if (adBoostState == 0)
            {
                // Setting the state to 1 first means this branch cannot run again while the flag
                // stays at 1.
                adBoostState = 1;
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("daojuadsOnlyOne");

                GoldManager.spend(EndlessManager.instance.boost.getBoostGold(BoostType.Thunderstorm));
                EndlessManager.instance.updateGoldText();
                SoundManager.instance.PlaySound("magicSound");
                StartCoroutine(boostThunderstorm(x, y));
                int newGold = EndlessManager.instance.boost.getBoostGold(BoostType.Thunderstorm) * 2;
                EndlessManager.instance.boost.setBoostGold(BoostType.Thunderstorm, newGold);
                Settings.instance.sendAnalyticsEvent("Classic", "Boost", "Thunderstorm", newGold);
            }
        }
    }

    /// <summary>
    /// Removes the single tapped tile using the same delete, drop and refill steps as a normal
    /// move, then ends the boost selection and counts one move.
    /// </summary>
    public IEnumerator boostThunderstorm(int x, int y)
    {
        Settings.isGameBusy = true;
        List<Vector2> coordinats = new List<Vector2>();
        coordinats.Add(new Vector2(x, y));
        // Links are cut before the tile is removed, the same order checkBoardClick uses.
        removeConnection(x, y);
        DeleteBlocks(coordinats, x, y, 0.25f);
        yield return new WaitForSeconds(0.25f);
        DestroyBlocks(coordinats);
        FallBlocks();
        yield return new WaitForSeconds(.05f);
        PutNewBlocks();
        yield return new WaitForSeconds(0.25f);
        makeConnection();
        // Deselects all boosts so the next tap is handled as a normal move.
        EndlessManager.instance.boost.SetPassiveAll();
        moveCount++;
        StartCoroutine(Settings.instance.activateGame(0.25f));

        checkGameOverAndFinishGame();
    }

    /// <summary>
    /// Shows the Thunderstorm lesson step: it clears old highlights, highlights the group at (4, 3)
    /// and turns on the boost background.
    /// </summary>
    public void thunderstormClicked()
    {
        deleteTutorialBoard();
        tutorialStep(4, 3, "connection");
        GameObject.Find("Canvas/BottomGroup/BoostGroup").transform.Find("background").gameObject.SetActive(true);
    }

    /// <summary>
    /// Counts a Text label up from 'from' to 'to', both included. The delay per step is time /
    /// (steps), so the whole count takes about 'time'. For 3 to 7 that is 5 steps, each a fifth of
    /// 'time'. If 'to' is below 'from', the loop never runs.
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

    /// <summary>
    /// Gives each tile on the board a 10 degree punch rotation over 1.5 s; empty cells are skipped.
    /// </summary>
    public void shakeBoard()
    {
        for (int i = 1; i < Settings.columns + 1; i++)
        {
            for (int j = 1; j < Settings.rows + 1; j++)
            {
                GameObject temp = getBlockObject(i, j);

                if (temp == null)
                    continue;

                temp.transform.DOPunchRotation(new Vector3(0, 0, 10), 1.5f, 7, 1f);
            }
        }
    }

    /// <summary>
    /// Removes the highlight markers but keeps the shared finger object, and moves the finger
    /// off-screen so it can be reused.
    /// </summary>
    private void deleteTutorialBoard()
    {
        foreach (Transform child in GameObject.Find("Canvas/CenterGroup/BoardHighlight").gameObject.transform)
        {
            // fingerGroup lives under the same parent and is looked up by path elsewhere, so
            // destroying it would break those lookups.
            if (child.gameObject.name != "fingerGroup")
                Destroy(child.gameObject);
        }

        GameObject.Find("Canvas/CenterGroup/BoardHighlight/fingerGroup").transform.DOLocalMove(new Vector3(-1000, -1000, 0), .4f);
    }


    /// <summary>
    /// Returns the cells of a square of radius spread around (xcoor, ycoor), cut to the board edges
    /// rather than filtered out. The centre appears first and again inside the square.
    /// </summary>
    private List<Vector2> getSquareBonusMatrix(int xcoor, int ycoor, int spread)
    {
        List<Vector2> coordinats = new List<Vector2>();

        coordinats.Add(new Vector2(xcoor, ycoor));

        // With spread 2 at (1, 5) the left edge would be -1 and is cut to 1, giving columns 1 to 3
        // and rows 3 to 7, if the board is that tall.
        int leftX = (xcoor - spread);
        int rightX = (xcoor + spread);
        int upY = (ycoor - spread);
        int bottomY = (ycoor + spread);

        if (leftX < 1)
            leftX = 1;

        if (upY < 1)
            upY = 1;

        if (rightX > Settings.columns)
            rightX = Settings.columns;

        if (bottomY > Settings.rows)
            bottomY = Settings.rows;

        for (int i = leftX; i <= rightX; i++)
        {
            for (int j = upY; j <= bottomY; j++)
            {
                coordinats.Add(new Vector2(i, j));
            }
        }

        return coordinats;
    }

    /// <summary>
    /// Returns the cells cleared by a type 5 bonus of the given level, kept inside the board.
    /// Levels 1 to 9 grow from a 3-cell line to a 7x7 square; any other level, including zero or
    /// negative, uses the 9x9 square.
    /// </summary>
    private List<Vector2> getBonusMatrixLevel(int xcoor, int ycoor, int level)
    {
        List<Vector2> coordinats = new List<Vector2>();
        coordinats.Add(new Vector2(xcoor, ycoor));

        // The levels go: 1 is a horizontal 3-cell line, 2 a plus sign, 3 a 3x3 square, 4 and 5 a
        // 3x3 with 2-cell arms, 6 a 5x5, 7 and 8 a 5x5 with 3-cell arms, and 9 a 7x7.
        if (level == 1)
        {
            coordinats.Add(new Vector2((xcoor + 1), ycoor));
            coordinats.Add(new Vector2((xcoor - 1), ycoor));
        }
        else if (level == 2)
        {
            coordinats.Add(new Vector2(xcoor, (ycoor - 1)));
            coordinats.Add(new Vector2(xcoor, (ycoor + 1)));
            coordinats.Add(new Vector2((xcoor + 1), ycoor));
            coordinats.Add(new Vector2((xcoor - 1), ycoor));
        }
        else if (level == 3)
        {
            int leftX = (xcoor - 1);
            int rightX = (xcoor + 1);
            int upY = (ycoor - 1);
            int bottomY = (ycoor + 1);

            for (int i = leftX; i <= rightX; i++)
            {
                for (int j = upY; j <= bottomY; j++)
                {
                    coordinats.Add(new Vector2(i, j));
                }
            }
        }
        else if (level == 4)
        {
            int leftX = (xcoor - 1);
            int rightX = (xcoor + 1);
            int upY = (ycoor - 1);
            int bottomY = (ycoor + 1);

            for (int i = leftX; i <= rightX; i++)
            {
                for (int j = upY; j <= bottomY; j++)
                {
                    coordinats.Add(new Vector2(i, j));
                }
            }

            coordinats.Add(new Vector2((xcoor + 2), ycoor));
            coordinats.Add(new Vector2((xcoor - 2), ycoor));
        }
        else if (level == 5)
        {
            int leftX = (xcoor - 1);
            int rightX = (xcoor + 1);
            int upY = (ycoor - 1);
            int bottomY = (ycoor + 1);

            for (int i = leftX; i <= rightX; i++)
            {
                for (int j = upY; j <= bottomY; j++)
                {
                    coordinats.Add(new Vector2(i, j));
                }
            }

            coordinats.Add(new Vector2(xcoor, (ycoor - 2)));
            coordinats.Add(new Vector2(xcoor, (ycoor + 2)));
            coordinats.Add(new Vector2((xcoor + 2), ycoor));
            coordinats.Add(new Vector2((xcoor - 2), ycoor));
        }
        else if (level == 6)
        {
            int leftX = (xcoor - 2);
            int rightX = (xcoor + 2);
            int upY = (ycoor - 2);
            int bottomY = (ycoor + 2);

            for (int i = leftX; i <= rightX; i++)
            {
                for (int j = upY; j <= bottomY; j++)
                {
                    coordinats.Add(new Vector2(i, j));
                }
            }
        }
        else if (level == 7)
        {
            int leftX = (xcoor - 2);
            int rightX = (xcoor + 2);
            int upY = (ycoor - 2);
            int bottomY = (ycoor + 2);

            for (int i = leftX; i <= rightX; i++)
            {
                for (int j = upY; j <= bottomY; j++)
                {
                    coordinats.Add(new Vector2(i, j));
                }
            }

            coordinats.Add(new Vector2((xcoor + 3), ycoor));
            coordinats.Add(new Vector2((xcoor - 3), ycoor));
        }
        else if (level == 8)
        {
            int leftX = (xcoor - 2);
            int rightX = (xcoor + 2);
            int upY = (ycoor - 2);
            int bottomY = (ycoor + 2);

            for (int i = leftX; i <= rightX; i++)
            {
                for (int j = upY; j <= bottomY; j++)
                {
                    coordinats.Add(new Vector2(i, j));
                }
            }

            coordinats.Add(new Vector2(xcoor, (ycoor - 3)));
            coordinats.Add(new Vector2(xcoor, (ycoor + 3)));
            coordinats.Add(new Vector2((xcoor + 3), ycoor));
            coordinats.Add(new Vector2((xcoor - 3), ycoor));
        }
        else if (level == 9)
        {
            int leftX = (xcoor - 3);
            int rightX = (xcoor + 3);
            int upY = (ycoor - 3);
            int bottomY = (ycoor + 3);

            for (int i = leftX; i <= rightX; i++)
            {
                for (int j = upY; j <= bottomY; j++)
                {
                    coordinats.Add(new Vector2(i, j));
                }
            }
        }
        else
        {
            // Radius 4 gives a 9x9 square; a group of 2 reaches this branch with level 0.
            int leftX = (xcoor - 4);
            int rightX = (xcoor + 4);
            int upY = (ycoor - 4);
            int bottomY = (ycoor + 4);

            for (int i = leftX; i <= rightX; i++)
            {
                for (int j = upY; j <= bottomY; j++)
                {
                    coordinats.Add(new Vector2(i, j));
                }
            }
        }

        // Cells outside 1..columns and 1..rows are dropped here, so the shapes above can run past
        // the edges. A level 3 bonus at (1, 1), for example, keeps only the cells with both
        // coordinates at 1 or more.
        List<Vector2> newCoordinats = new List<Vector2>();
        foreach (Vector2 coordinat in coordinats)
        {
            if (coordinat.x >= 1 && coordinat.y >= 1 && coordinat.x <= Settings.columns && coordinat.y <= Settings.rows)
            {
                newCoordinats.Add(new Vector2(coordinat.x, coordinat.y));
            }
        }

        return newCoordinats;
    }

    /// <summary>
    /// Returns the centre and its four direct neighbours with no check against the board edges.
    /// </summary>
    private List<Vector2> getPlusBonusMatrix(int x, int y)
    {
        List<Vector2> coordinats = new List<Vector2>();
        coordinats.Add(new Vector2(x, y));
        coordinats.Add(new Vector2((x - 1), y));
        coordinats.Add(new Vector2((x + 1), y));
        coordinats.Add(new Vector2(x, (y - 1)));
        coordinats.Add(new Vector2(x, (y + 1)));

        return coordinats;
    }

    /// <summary>
    /// Clears the area around a fired type 5 tile. Connections are cut, the other tiles change
    /// colour and lose their tag, and the centre swells and then shrinks away. Every covered cell
    /// is cleared in boardMatrix, and then the usual drop and refill run.
    /// </summary>
    public IEnumerator type4Bonus(int bonusCount, int x, int y)
    {
        Settings.isGameBusy = true;
        // bonusCount here is the tapped group size, so the level is that size minus 2.
        List<Vector2> coordinats = getBonusMatrixLevel(x, y, (bonusCount - 2));

        SoundManager.instance.PlaySound("bonusAnimation");

        // Links are cut for every covered cell before any visual change, so neighbours outside the
        // area stop pointing into it.
        foreach (Vector2 coordinat in coordinats)
        {
            removeConnection((int)coordinat.x, (int)coordinat.y);
        }

        yield return new WaitForSeconds(.1f);

        GameObject clickedObject = getBlockObject(x, y);

        if (clickedObject != null)
        {
            // The centre grows slightly before shrinking; the other tiles are handled in the loop
            // that follows.
            clickedObject.transform.DOScale(new Vector3(1.23f, 1.23f, 0), 0.1f).SetEase(Ease.InQuad);

            foreach (Vector2 coordinat in coordinats)
            {
                GameObject temp = getBlockObject((int)coordinat.x, (int)coordinat.y);

                if (temp != null)
                {
                    if (coordinat.x == x && coordinat.y == y)
                        continue;

                    // Removing the tag takes the tile out of any lookup that selects tiles by tag.
                    temp.GetComponent<BlockManager>().changeColorType5(0.2f);
                    temp.tag = "Untagged";
                }

                // Zeroed cells are what PutNewBlocks later refills.
                boardMatrix[(int)coordinat.x, (int)coordinat.y] = 0;
            }

            yield return new WaitForSeconds(.1f);

            // The centre object is destroyed only after its shrink tween finishes.
            clickedObject.transform.DOScale(new Vector3(0, 0, 0), 0.4f).SetEase(Ease.InQuad).OnComplete(() =>
            {
                Destroy(clickedObject);
            });
        }

        // The second pass shrinks the remaining tiles and zeroes the cells again, whether or not
        // the centre object was found.
        yield return new WaitForSeconds(.4f);

        foreach (Vector2 coordinat in coordinats)
        {
            GameObject temp = getBlockObject((int)coordinat.x, (int)coordinat.y);

            if (temp != null)
            {
                temp.transform.DOScale(new Vector3(0, 0, 0), 0.3f);
            }

            boardMatrix[(int)coordinat.x, (int)coordinat.y] = 0;
        }


        yield return new WaitForSeconds(.3f);

        // Same order as a normal move: destroy the objects, drop the columns, then fill the empty
        // cells.
        DestroyBlocks(coordinats);
        FallBlocks();
        yield return new WaitForSeconds(.05f);
        PutNewBlocks();
        yield return new WaitForSeconds(0.25f);
        LeanTween.cancel("blink");

        makeConnection();
        StartCoroutine(Settings.instance.activateGame(0.3f));
        checkLightup();
    }

    /// <summary>
    /// Chooses the board in a fixed order: the first tutorial (TutorialMode below 2), then
    /// learn150Mode, then the Thunderstorm lesson, then a saved board, and otherwise a random
    /// board. It then resets the bonus counters and updates the tutorial hint.
    /// </summary>
    public void setupScene()
    {
        // GetInt returns 0 when TutorialMode was never stored, so a first launch gets the first
        // tutorial board.
        if (PlayerPrefs.GetInt("TutorialMode") < 2)
        {
            StartCoroutine(FirstBoardSetup());
        }
        else if (EndlessManager.learn150Mode)
        {
            StartCoroutine(SecondBoardSetup());
        }
        else if (EndlessManager.thunderstormMode)
        {
            StartCoroutine(ThirdBoardSetup());
        }
        else if (PlayerPrefs.GetInt("Game.setupBoardFromStringForEndless") == 1)
        {
            StartCoroutine(BoardSetupFromString(PlayerPrefs.GetString("Game.boardTextForEndless")));
        }
        else
        {
            StartCoroutine(BoardSetup());
        }


        // The counters are reset after the setup coroutine starts; they are read only during taps,
        // which come later.
        bonusBlockCount = 0;
        bonusCount = 0;

        // Stage 2 shows the third hint again. Stage 3 ends the tutorial the same way a promotion
        // or a fired bonus does.
        if (EndlessManager.tutorialMode)
        {
            if (PlayerPrefs.GetInt("TutorialMode") == 2)
            {
                GameObject.Find("Canvas/BottomGroup/endlessTutorialText").transform.DOLocalMoveX(0, .5f);
                ShowTutorialAnimation(3);
                SetTutorialText(Lang.instance.getKey("endless_tutorial_step3"), ThemeManager.theme.B5, ThemeManager.theme.A2, true);
            }
            else if (PlayerPrefs.GetInt("TutorialMode") == 3)
            {
                EndlessManager.tutorialMode = false;
                PlayerPrefs.SetInt("TutorialMode", 4);
                GameObject.Find("Canvas/BottomGroup/endlessTutorialText").transform.DOLocalMoveX(-2000, 1);

                if (!PlayerPrefs.HasKey("Game.thunderstormModeStatus"))
                    PlayerPrefs.SetInt("Game.thunderstormModeStatus", 1);

                Debug.Log("aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa");
            }
        }
    }

    /// <summary>
    /// Shows only the animation whose number matches step; step 0, or any value above 4, hides all
    /// four.
    /// </summary>
    public void ShowTutorialAnimation(int step)
    {
        Transform tutorialText = GameObject.Find("Canvas/BottomGroup/endlessTutorialText").transform;
        tutorialText.Find("Animation1").gameObject.SetActive(step == 1);
        tutorialText.Find("Animation2").gameObject.SetActive(step == 2);
        tutorialText.Find("Animation3").gameObject.SetActive(step == 3);
        tutorialText.Find("Animation4").gameObject.SetActive(step == 4);
    }

    /// <summary>
    /// Saves the board in the text format BoardSetupFromString reads, together with the score, the
    /// type 4 chance and the boost price, so the game resumes on the next launch.
    /// </summary>
    public IEnumerator saveBoardState()
    {
        // The delay lets the drop and refill animations finish, so the saved values match the
        // settled board.
        yield return new WaitForSeconds(.6f);

        try
        {
            List<string> saveList = new List<string>();

            for (int i = 1; i < Settings.columns + 1; i++)
            {
                for (int j = 1; j < Settings.rows + 1; j++)
                {
                    GameObject temp = getBlockObject(i, j);

                    // An empty cell or a tile without BlockManager stops the save, and whatever
                    // was saved before is kept.
                    if (temp == null)
                        yield break;

                    if (temp.GetComponent<BlockManager>() == null)
                        yield break;

                    BlockManager tempBlock = temp.GetComponent<BlockManager>();

                    // The order x;y;connectionCount;type must match the parse order in
                    // BoardSetupFromString.
                    saveList.Add(i + ";" + j + ";" + tempBlock.connectionCount + ";" + boardMatrix[i, j]);
                }
            }

            // The save flag is set only after the string is stored, so BoardSetupFromString is
            // only chosen once there is text to read.
            string boardText = string.Join("|", saveList.ToArray());

            PlayerPrefs.SetString("Game.boardTextForEndless", boardText);
            PlayerPrefs.SetInt("Game.setupBoardFromStringForEndless", 1);
            PlayerPrefs.SetInt("Game.endless_score", EndlessManager.instance.score);
            PlayerPrefs.SetInt("Game.type4PercentageEndlessGame", Settings.type4PercentageEndlessGame);
            PlayerPrefs.SetInt("Game.LastThunderstormGold", EndlessManager.instance.boost.getBoostGold(BoostType.Thunderstorm));
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// "connection" highlights the group containing (x, y) and moves the finger to that cell. "all"
    /// highlights an empty list and leaves the finger in place. Any other string skips the
    /// highlight but still moves the finger.
    /// </summary>
    public void tutorialStep(int x, int y, string type)
    {
        if (type == "connection")
        {
            List<Vector2> board = getConnectionMatrix(x, y);
            board.Add(new Vector2(x, y));
            highlight(board);
        }
        else if (type == "all")
        {
            // Returns early, so the finger keeps its current position for this mode.
            List<Vector2> board = new List<Vector2>();
            highlight(board);
            return;
        }

        // Moving the finger to the last sibling draws it above the highlight markers just added.
        GameObject.Find("Canvas/CenterGroup/BoardHighlight/fingerGroup").transform.SetAsLastSibling();

        GameObject.Find("Canvas/CenterGroup/BoardHighlight/fingerGroup").transform.DOLocalMove(new Vector3((x * blockSize), (y * blockSize), 0), .4f);
    }

    /// <summary>
    /// Tweens the hint text and border to color and the panel to background over 0.3 s, then
    /// replaces the message.
    /// </summary>
    public void SetTutorialText(string message, Color32 color, Color32 background, bool animated = true)
    {
        GameObject.Find("Canvas/BottomGroup/endlessTutorialText/Text").GetComponent<Text>().DOColor(color, .3f);

        GameObject.Find("Canvas/BottomGroup/endlessTutorialText/border").GetComponent<Image>().DOColor(color, .3f);
        GameObject.Find("Canvas/BottomGroup/endlessTutorialText/Image").GetComponent<Image>().DOColor(background, .3f);

        // When animated, the old text slides out to the right, jumps to the left edge, takes the
        // new message and slides in to x 116. The message changes only once the slide-out
        // finishes.
        if (animated)
        {
            GameObject.Find("Canvas/BottomGroup/endlessTutorialText/Text").transform.DOLocalMoveX(1500, 0.2f).OnComplete(() =>
            {
                GameObject.Find("Canvas/BottomGroup/endlessTutorialText/Text").transform.localPosition = new Vector3(-1500, 0, 0);
                GameObject.Find("Canvas/BottomGroup/endlessTutorialText/Text").GetComponent<Text>().text = message;
                GameObject.Find("Canvas/BottomGroup/endlessTutorialText/Text").transform.DOLocalMoveX(116, 0.3f);
            });
        }
        else
            GameObject.Find("Canvas/BottomGroup/endlessTutorialText/Text").GetComponent<Text>().text = message;
    }

    /// <summary>
    /// Builds the weight table for the five tile types from the current endless percentages,
    /// including the type 5 value that a first promotion sets to -95.
    /// </summary>
    public Dictionary<int, int> newBlockWeights()
    {
        return WeightedRandomizer.weightCalculation(Settings.type1PercentageEndlessGame, Settings.type2PercentageEndlessGame, Settings.type3PercentageEndlessGame, Settings.type4PercentageEndlessGame, Settings.type5PercentageEndlessGame);
    }

    /// <summary>
    /// Fills every cell whose matrix value is 0 with a weighted random type. A type 5 tile is
    /// placed with a count of 50.
    /// </summary>
    public void PutNewBlocks()
    {
        Dictionary<int, int> weights = newBlockWeights();

        for (int i = 1; i < Settings.columns + 1; i++)
        {
            for (int j = 1; j < Settings.rows + 1; j++)
            {
                // Only cells emptied by the drop are filled; tiles that kept a value are left as
                // they are.
                if (boardMatrix[i, j] == 0)
                {
                    int type = WeightedRandomizer.From(weights).TakeOne();

                    // On the scheduled move, the first empty cell scanned, column by column,
                    // becomes type 5 and the schedule is cleared, so only one tile is forced.
                    if (moveCount == forceType5MoveCount)
                    {
                        type = 5;
                        forceType5MoveCount = -1;
                    }

                    if (type == 5)
                        createBlock(i, j, type, 50);
                    else
                        createBlock(i, j, type);
                }
            }
        }
    }

    /// <summary>
    /// Refills the learn150 board with scripted tiles. It expects moveCount to have been raised
    /// already, and _x is the column of the tapped tile.
    /// </summary>
    public void PutNewBlocksTutorial(int _x, int _y)
    {
        Dictionary<int, int> weights = newBlockWeights();


        // After the first tap, empty cells in columns 1 and 6 get type 3 and all others get type
        // 1, so the refill is the same every time.
        if (moveCount < 2)
        {
            for (int i = 1; i < Settings.columns + 1; i++)
            {
                for (int j = 1; j < Settings.rows + 1; j++)
                {
                    if (boardMatrix[i, j] == 0)
                    {
                        int type = 1;

                        // The type 5 check below cannot match in this branch, since only 1 or 3 is
                        // assigned.
                        if (i == 1)
                            type = 3;
                        else if (i == 6)
                            type = 3;

                        if (type == 5)
                            createBlock(i, j, type, 50);
                        else
                            createBlock(i, j, type);
                    }
                }
            }
        }
        else if (moveCount == 2)
        {
            weights = newBlockWeights();

            for (int i = 1; i < Settings.columns + 1; i++)
            {
                for (int j = 1; j < Settings.rows + 1; j++)
                {
                    if (boardMatrix[i, j] == 0)
                    {
                        // This draw passes -100 for the type 4 and type 5 percentages; type 5
                        // tiles come only from the fixed cells below.
                        int type = WeightedRandomizer.From(WeightedRandomizer.weightCalculation(Settings.type1PercentageEndlessGame, Settings.type2PercentageEndlessGame, Settings.type3PercentageEndlessGame, -100, -100)).TakeOne();

                        if (i == 1)
                            type = UnityEngine.Random.Range(2, 3);
                        else if (i == 6)
                            type = UnityEngine.Random.Range(2, 3);

                        // After the second tap, empty cells at rows 2 and 3 of the tapped column
                        // become type 5 with a count of 50.
                        if (i == _x && j == 2)
                            type = 5;
                        else if (i == _x && j == 3)
                            type = 5;

                        if (type == 5)
                            createBlock(i, j, type, 50);
                        else
                            createBlock(i, j, type);
                    }
                }
            }
        }
        else
        {
            weights = newBlockWeights();

            for (int i = 1; i < Settings.columns + 1; i++)
            {
                for (int j = 1; j < Settings.rows + 1; j++)
                {
                    if (boardMatrix[i, j] == 0)
                    {
                        // From the third tap on, new tiles use the same draw with -100 for types 4
                        // and 5, and every new tile is created with its default count.
                        int type = WeightedRandomizer.From(WeightedRandomizer.weightCalculation(Settings.type1PercentageEndlessGame, Settings.type2PercentageEndlessGame, Settings.type3PercentageEndlessGame, -100, -100)).TakeOne();

                        createBlock(i, j, type);
                    }
                }
            }
        }

    }
}

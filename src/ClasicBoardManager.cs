/*
 * Runs the classic mode board. It builds a random board or restores a saved one, resolves clicks
 * on connected groups, applies the type-4 bonus and refills empty cells. A click merges the group
 * into the clicked block, then deletes, drops and refills blocks with short waits between steps,
 * and finally saves the board and updates the score through ClasicManager. Settings.isGameBusy
 * blocks further clicks during this. After each move the board is stored in PlayerPrefs as text,
 * and setupScene restores it from there.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ClasicBoardManager : BoardManager {
    private bool goToType5;

    /// <summary>
    /// fillMatrix fills the matrix, and arrangeMatrix returns a count that must fall between 7 and
    /// 12 inclusive. Below 7 the matrix is refilled; above 12 it is arranged again in the same
    /// round. After 100 rounds the last matrix is used whatever its count.
    /// </summary>
    private IEnumerator BoardSetup() {
        foreach (Transform child in boardHolder) Destroy(child.gameObject);
        boardMatrix = new int[9, 9];
        blockObjectHolder = new GameObject[9, 9];

        fillMatrix();
        var tekliBagSayisi = 0;
        for (var deneme = 0; deneme < 100; deneme++) {
            tekliBagSayisi = arrangeMatrix();
            if (tekliBagSayisi < 7) {
                fillMatrix();
            } else if (tekliBagSayisi > 12) {
                tekliBagSayisi = arrangeMatrix();
            }

            if (tekliBagSayisi >= 7 && tekliBagSayisi <= 12)
                break;
        }

        // Coordinates run from 1 to columns and rows, so these loops never fill index 0 of the 9
        // by 9 arrays.
        for (var i = 1; i < Settings.columns + 1; i++)
        for (var j = 1; j < Settings.rows + 1; j++)
            createBlock(i, j, boardMatrix[i, j]);
        yield return new WaitForSeconds(0.02f);
        makeConnection();
        moveCount = 0;
    }

    /// <summary>
    /// Expects the format written by saveBoardState: entries joined by '|', each of the form
    /// 'x;y;connectionCount;type'. Example: '1;1;2;3' puts a type-3 block with count 2 at column 1,
    /// row 1.
    /// </summary>
    private IEnumerator BoardSetupFromString(string boardText) {
        foreach (Transform child in boardHolder) Destroy(child.gameObject);
        boardMatrix = new int[9, 9];
        blockObjectHolder = new GameObject[9, 9];
        var blocks = boardText.Split(new[] {"|"[0]});
        foreach (var block in blocks) {
            var blockDetails = block.Split(new[] {";"[0]});
            var x = int.Parse(blockDetails[0]);
            var y = int.Parse(blockDetails[1]);
            var connectionCount = int.Parse(blockDetails[2]);
            var type = int.Parse(blockDetails[3]);
            createBlock(x, y, type, connectionCount);
        }

        yield return new WaitForSeconds(0.02f);
        // A restored board that is already over is thrown away and a new one is generated;
        // otherwise the saved score is passed to updateScore.
        if (!checkGameOver()) {
            makeConnection();
            moveCount = 0;
            ClasicManager.instance.updateScore(PlayerPrefs.GetInt("Game.clasic_score"));
        } else {
            StartCoroutine(BoardSetup());
        }
    }

    public IEnumerator checkBoardClick(int x, int y) {
        // Once the score passes 100, the fourth type's weight is set to zero for the new blocks
        // created from then on.
        if (ClasicManager.instance.score > 100) Settings.type4PercentageClasicGame = 0;

        if (Settings.isGameBusy) {
            SoundManager.instance.PlaySound("disableBlockSound");
            yield break;
        }

        Settings.isGameBusy = true;
        var clickedBlockObject = getBlockObject(x, y);
        var coordinats = getConnectionMatrix(x, y);

        // The returned cells leave out the clicked block, so one is subtracted from the minimum.
        // Example: with a minimum of 3, two connected cells are enough; with fewer, the block only
        // gets a press animation and the disabled sound.
        if (coordinats.Count < Settings.minimumConnectionCount - 1) {
            clickedBlockObject.GetComponent<AnimatedBlock>().Press();
            SoundManager.instance.PlaySound("disableBlockSound");
            Settings.isGameBusy = false;
            yield break;
        }

        SoundManager.instance.PlaySound("blockClickSound");
        moveCount++;

        var totalConnection = 0;
        var biggestConnection = 0;
        // Sums the group's numbers. Example: a clicked block of 2 with neighbours of 2 and 3 gives
        // a total of 5, and the clicked block then counts up from 2 to 7 over 0.3 seconds.
        foreach (var coordinat in coordinats) {
            var currentBlockObject = getBlockObject((int) coordinat.x, (int) coordinat.y);
            if (currentBlockObject != null) {
                totalConnection += currentBlockObject.GetComponent<BlockManager>().connectionCount;
                if (currentBlockObject.GetComponent<BlockManager>().connectionCount > biggestConnection)
                    biggestConnection = currentBlockObject.GetComponent<BlockManager>().connectionCount;
            }
        }

        if (clickedBlockObject == null) yield return new WaitForSeconds(1);
        var blockManager = clickedBlockObject.GetComponent<BlockManager>();
        if (clickedBlockObject) {
            // Moves the clicked block to the end of its parent's children, so it draws above the
            // blocks merging into it.
            clickedBlockObject.transform.SetAsLastSibling();
            if (blockManager.connectionCount > biggestConnection) biggestConnection = blockManager.connectionCount;
        }

        removeConnection(x, y);
        StartCoroutine(incrementBlockNumber(blockManager, blockManager.connectionCount,
            blockManager.connectionCount + totalConnection, .3f));
        // Blocks are destroyed 0.25 s after their delete animation starts. The rest then fall, new
        // blocks are created 0.05 s later, and a further 0.25 s passes before connections are
        // rebuilt.
        DeleteBlocks(coordinats, x, y);
        yield return new WaitForSeconds(0.25f);
        DestroyBlocks(coordinats);
        FallBlocks();
        yield return new WaitForSeconds(0.05f);
        PutNewBlocks();
        yield return new WaitForSeconds(0.25f);

        LeanTween.cancel("blink");
        makeConnection();
        StartCoroutine(Settings.instance.activateGame(0.25f));

        StartCoroutine(saveBoardState());

        if (blockManager.connectionCount > PlayerPrefs.GetInt("Game.classicGameMaxNumber"))
            PlayerPrefs.SetInt("Game.classicGameMaxNumber", blockManager.connectionCount);
        ClasicManager.instance.updateScore(blockManager.connectionCount);
        if (checkGameOver()) ClasicManager.instance.GameOver();
    }


    /// <summary>
    /// Collects the clicked cell plus a 3 by 3 window around it, shifted inward at board edges so
    /// it stays three cells wide. Example: x = 1 gives columns 1 to 3 instead of 0 to 2. Cells with
    /// matrix value 5 are left out; the clicked cell is listed first and, unless it holds 5, again
    /// inside the window.
    /// </summary>
    private List<Vector2> getType4BonusMatrix(int xcoor, int ycoor) {
        var coordinats = new List<Vector2>();
        coordinats.Add(new Vector2(xcoor, ycoor));
        int minx = xcoor - 1, maxx = xcoor + 1, miny = ycoor - 1, maxy = ycoor + 1;
        if (maxx == Settings.columns + 1) {
            maxx = Settings.columns;
            minx = Settings.columns - 2;
        }

        if (minx == 0) {
            minx = 1;
            maxx = 3;
        }

        if (maxy == Settings.columns + 1) {
            maxy = Settings.columns;
            miny = Settings.columns - 2;
        }

        if (miny == 0) {
            miny = 1;
            maxy = 3;
        }

        for (var i = minx; i <= maxx; i++)
        for (var j = miny; j <= maxy; j++)
            if (boardMatrix[i, j] != 5) coordinats.Add(new Vector2(i, j));
        return coordinats;
    }

    /// <summary>
    /// Turns each collected cell into type 4, one every 0.03 seconds, and resets the clicked
    /// block's number to 1. It then lets blocks fall and rebuilds connections.
    /// </summary>
    public IEnumerator type4Bonus(int x, int y) {
        var coordinats = getType4BonusMatrix(x, y);
        SoundManager.instance.PlaySound("bonusAnimation");
        foreach (var coordinat in coordinats) {
            removeConnection((int) coordinat.x, (int) coordinat.y);
        }

        yield return new WaitForSeconds(0.1f);
        foreach (var coordinat in coordinats) {
            var blockObject = getBlockObject((int) coordinat.x, (int) coordinat.y);
            yield return new WaitForSeconds(0.03f);
            blockObject.GetComponent<BlockManager>().transType4();
            if ((int) coordinat.x == x && (int) coordinat.y == y)
                blockObject.GetComponent<BlockManager>().setNumber(1);
            boardMatrix[(int) coordinat.x, (int) coordinat.y] = 4;
        }

        yield return new WaitForSeconds(0.35f);
        FallBlocks();
        LeanTween.cancel("blink");
        yield return new WaitForSeconds(0.4f);
        makeConnection();
    }

    public void setupScene() {
        // saveBoardState sets this flag to 1 once a board has been stored.
        if (PlayerPrefs.GetInt("Game.setupBoardFromStringForClasic") == 1) {
            StartCoroutine(BoardSetupFromString(PlayerPrefs.GetString("Game.boardTextForClasic")));
        } else {
            StartCoroutine(BoardSetup());
        }
    }

    /// <summary>
    /// Waits 0.6 s so that falling and new blocks have settled before the board is read. If any
    /// cell has no block or no BlockManager, the save is abandoned and the earlier stored board
    /// stays. Exceptions are caught and ignored.
    /// </summary>
    public IEnumerator saveBoardState() {
        yield return new WaitForSeconds(0.6f);
        try {
            var boardBlocks = new List<string>();
            for (var i = 1; i < Settings.columns + 1; i++)
            for (var j = 1; j < Settings.rows + 1; j++) {
                var blockObject = getBlockObject(i, j);
                if (blockObject == null) yield break;
                if (blockObject.GetComponent<BlockManager>() == null) yield break;
                var blockManager = blockObject.GetComponent<BlockManager>();
                boardBlocks.Add(i + ";" + j + ";" + blockManager.connectionCount + ";" + blockManager.type);
            }

            var blockText = string.Join("|", boardBlocks.ToArray());
            PlayerPrefs.SetString("Game.boardTextForClasic", blockText);
            PlayerPrefs.SetInt("Game.setupBoardFromStringForClasic", 1);
            PlayerPrefs.SetInt("Game.clasic_score", ClasicManager.instance.score);
        } catch (System.Exception) {
        }
    }

    /// <summary>
    /// The type 'connection' highlights the group together with the clicked cell. For any type, the
    /// message is shown and the finger pointer slides to x and y times blockSize.
    /// </summary>
    public void tutorialStep(int x, int y, string type, string message) {
        if (type == "connection") {
            var connectionMatrix = getConnectionMatrix(x, y);
            connectionMatrix.Add(new Vector2(x, y));
            highlight(connectionMatrix);
        }

        GameObject.Find("Canvas/focusGroup/classicTutorialText/Text").GetComponent<Text>().text = message;
        GameObject.Find("Canvas/CenterGroup/BoardHighlight/fingerGroup").transform
            .DOLocalMove(new Vector3(x * blockSize, y * blockSize, 0f), 0.4f);
    }

    /// <summary>
    /// Weights for new blocks come from the four classic percentages in Settings, plus a fixed
    /// fifth argument.
    /// </summary>
    public Dictionary<int, int> newBlockWeights() {
        return WeightedRandomizer.weightCalculation(Settings.type1PercentageClasicGame,
            Settings.type2PercentageClasicGame, Settings.type3PercentageClasicGame,
            Settings.type4PercentageClasicGame, -100);
    }

    /// <summary>
    /// Fills every cell whose matrix value is 0 with a block of a weighted random type. The weights
    /// are computed once per call.
    /// </summary>
    public void PutNewBlocks() {
        var randomizerDic = newBlockWeights();
        for (var j = 1; j < Settings.columns + 1; j++)
        for (var i = 1; i < Settings.rows + 1; i++)
            if (boardMatrix[j, i] == 0) {
                var block = WeightedRandomizer.From(randomizerDic).TakeOne();
                createBlock(j, i, block);
            }
    }
}

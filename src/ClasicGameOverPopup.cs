/*
 * Rebuilds the finished classic board inside the game-over popup and handles its retry, share and
 * rewarded-video buttons. On Start, createBoardImage waits for the saved board string, parses it
 * into boardMatrix, and recolours, numbers and spins each matching block under BoardImage.
 * makeConnection then reads boardMatrix and uses a recursive flood fill (getConnectionMatrix,
 * checkNeighbour, checkExist) to show links between equal-coloured neighbours, so it needs
 * createBoardImage to have allocated and filled the matrix first. Retry restarts the game through
 * ClasicManager, and the other buttons send analytics events.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class ClasicGameOverPopup : MonoBehaviour {

    /// <summary>
    /// Colour index per cell, indexed [x, y] from 1; the 9x9 size leaves room for 1..8 on the 8x8
    /// board, and cells absent from the saved string stay 0.
    /// </summary>
    private int[,] boardMatrix;
    private string fileName = "screenshot.png";

    public void retryGame()
    {
        PlayerPrefs.SetInt("Game.setupBoardFromStringForClasic", 0);
        ClasicManager.instance.InitGame();
        Settings.instance.sendAnalyticsEvent("Endless", "Restart", "score", ClasicManager.instance.score);
    }

    public void Start()
    {
        StartCoroutine(createBoardImage());
    }

    public void clickedYes()
    {
        Settings.instance.sendAnalyticsEvent("Endless", "Rewarded", "clicked", 0);
    }

    public void shareImage()
    {
        string boardString = PlayerPrefs.GetString("Game.boardTextForClasic");

        Settings.instance.sendAnalyticsEvent("Endless", "ShareImage", "score", ClasicManager.instance.score);
    }

    /// <summary>
    /// Waits the given delay, then passes NativeShare the file at persistentDataPath joined with
    /// fileName, the text "#lologame" and two empty strings.
    /// </summary>
    public IEnumerator shareAfter(float second)
    {
        yield return new WaitForSeconds(second);
        NativeShare.Share("#lologame", Application.persistentDataPath + "/" + fileName, String.Empty, String.Empty);
    }

    public IEnumerator createBoardImage()
    {
        boardMatrix = new int[9, 9];

        // saveBoardState writes the final board 0.6 s after the last move, so it is read after
        // that.
        yield return new WaitForSeconds(0.7f);
        string boardString = PlayerPrefs.GetString("Game.boardTextForClasic");
        // Entries are separated by '|' and fields by ';' as x;y;number;color, so "3;5;2;1" gives
        // block_35 the number 2 and theme colour 1. An empty saved string still yields one empty
        // entry, on which int.Parse throws.
        string[] blockEntries = boardString.Split('|');

        foreach (string blockEntry in blockEntries)
        {

            string[] blockDetails = blockEntry.Split(';');
            int x            = int.Parse(blockDetails[0]),
                y            = int.Parse(blockDetails[1]),
                number       = int.Parse(blockDetails[2]),
                color        = int.Parse(blockDetails[3]);

            boardMatrix[x, y] = color;
            Color32 blockColor = ThemeManager.GetThemeColor("B", color);

            // The name joins the two coordinates without a separator (x=3, y=5 gives "block_35"),
            // which only stays unique while both are single digits.
            GameObject block = gameObject.transform.Find("BoardImage/block_" + x.ToString() + y.ToString()).gameObject;
            block.GetComponent<BlockManager>().setNumber(number, false);
            block.transform.Find("upBlock").GetComponent<Image>().DOColor(blockColor, 0.3f);
            block.transform.Find("downBlock").GetComponent<Image>().DOColor(blockColor, 0.3f);
            block.transform.Find("leftBlock").GetComponent<Image>().DOColor(blockColor, 0.3f);
            block.transform.Find("rightBlock").GetComponent<Image>().DOColor(blockColor, 0.3f);

            // FastBeyond360 makes the 360-degree target a full spin rather than no rotation.
            block.transform.DORotate(new Vector3(0, 0, 360), 0.6f, RotateMode.FastBeyond360);

            // The short pause per block staggers the animations into a ripple across the board.
            yield return new WaitForSeconds(0.005f);
        }

    }

    /// <summary>
    /// Returns the other cells in the same-colour group as (x, y). The recursion can re-add the
    /// start cell from a neighbour, so it is removed once afterwards.
    /// </summary>
    private List<Vector2> getConnectionMatrix(int x, int y)
    {
        List<Vector2> allCoordinats = new List<Vector2>();
        checkNeighbour(ref allCoordinats, x, y);
        allCoordinats.Remove(new Vector2(x, y));
        return allCoordinats;
    }

    public void makeConnection()
    {
        for (int x = 1; x < (Settings.columns + 1); x++)
        {
            for (int y = 1; y < (Settings.rows + 1); y++)
            {
                List<Vector2> connList = getConnectionMatrix(x, y);
                // The list excludes the cell itself, hence the minus one: with
                // minimumConnectionCount 3, a cell with two linked partners qualifies.
                if (connList.Count >= Settings.minimumConnectionCount - 1)
                {

                    bool up = false, right = false, down = false, left = false;

                    // Each flag marks an adjacent same-colour cell; the bounds checks keep indexes
                    // within 1..rows and 1..columns.
                    if (y < Settings.rows && boardMatrix[x, y + 1] == boardMatrix[x, y])
                        up = true;
                    
                    if (x < Settings.columns && boardMatrix[x + 1, y] == boardMatrix[x, y])
                        right = true;

                    if (y > 1 && boardMatrix[x, y - 1] == boardMatrix[x, y])
                        down = true;

                    if (x > 1 && boardMatrix[x - 1, y] == boardMatrix[x, y])
                        left = true;

                    gameObject.transform.Find("BoardImage/block_" + x.ToString() + y.ToString()).GetComponent<BlockManager>().makeConnection(up, right, down, left);
                }
                else
                {
                    gameObject.transform.Find("BoardImage/block_" + x.ToString() + y.ToString()).GetComponent<BlockManager>().removeConnection();
                }
            }
        }
    }

    /// <summary>
    /// Depth-first fill that adds each unvisited equal-colour neighbour and recurses from it, so
    /// recursion depth can reach the group size.
    /// </summary>
    private void checkNeighbour(ref List<Vector2> allCoordinats, int x, int y, int[,] matrix = null)
    {
        int number = boardMatrix[x, y];
        
        // up
        if (y < Settings.rows && boardMatrix[x, y + 1] == number && !checkExist(allCoordinats, x, y + 1))
        {
            allCoordinats.Add(new Vector2(x, y + 1));
            checkNeighbour(ref allCoordinats, x, y + 1);
        }
        // down
        if (y > 1 && boardMatrix[x, y - 1] == number && !checkExist(allCoordinats, x, y - 1))
        {
			allCoordinats.Add(new Vector2(x, y - 1));
			checkNeighbour(ref allCoordinats, x, y - 1);
        }
        // left
        if (x > 1 && boardMatrix[x - 1, y] == number && !checkExist(allCoordinats, x - 1, y))
        {
            allCoordinats.Add(new Vector2(x - 1, y));
            checkNeighbour(ref allCoordinats, x - 1, y);
        }
        // right
        if (x < Settings.columns && boardMatrix[x + 1, y] == number && !checkExist(allCoordinats, x + 1, y))
        {
            allCoordinats.Add(new Vector2(x + 1, y));
            checkNeighbour(ref allCoordinats, x + 1, y);
        }
    }

    /// <summary>
    /// Linear scan, so a fill over n cells costs about n squared comparisons; the exact float
    /// comparison holds because every stored coordinate is a whole number.
    /// </summary>
    private bool checkExist(List<Vector2> coordinats, int x, int y)
    {
        foreach (Vector2 v in coordinats)
        {
            if (v.x == x && v.y == y)
                return true;
        }
        return false;
    }
}

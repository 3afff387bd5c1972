/*
 * Keeps the board as a grid of integer block types in boardMatrix, with a matching grid of spawned
 * GameObjects in blockObjectHolder. fillMatrix fills the grid with random types weighted by game
 * mode, arrangeMatrix reworks isolated cells, and createBlock spawns the matching prefab and
 * tweens it into its cell. A flood fill (checkNeighbour through getConnectionMatrix) finds
 * same-type groups, and these groups drive the connection visuals, the game-over check and the
 * hideLimit check in checkLightup. removeBlocks runs a timed sequence: clear the visuals, shrink
 * and remove the group, drop the blocks above, then rebuild the connections. Both grids must be
 * changed together, because every lookup by coordinate reads blockObjectHolder while every rule
 * reads boardMatrix.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using DG.Tweening;

public class BoardManager : MonoBehaviour
{
    /// <summary>
    /// Spacing between neighbouring cells in local position units. Cell (x, y) sits at (x *
    /// blockSize, y * blockSize), so higher row numbers are drawn higher up.
    /// </summary>
    public static int blockSize = 156;

    /// <summary>
    /// createBlock picks these prefabs by reflection, using "block" followed by the type number.
    /// The field names must match the type values stored in boardMatrix, and a type value without a
    /// matching field cannot be spawned.
    /// </summary>
    public GameObject block1;
    public GameObject block2;
    public GameObject block3;
    public GameObject block4;
    public GameObject block5;
    public GameObject block7;
    public GameObject block8;
    public GameObject block11;
    public GameObject block12;
    public GameObject block13;

    public Transform boardHolder;

    public int moveCount;
    /// <summary>
    /// Cell types are indexed [column, row] from 1 up to Settings.columns and Settings.rows, so
    /// index 0 is never used as a cell. With a size of 10, both settings must stay at most 9. A
    /// value of 0 marks an empty cell.
    /// </summary>
    public int[,] boardMatrix = new int[10, 10];
    public int[,] tempMatrix = new int[10, 10];

    //list of block objects for fall nagegate
    public GameObject[,] blockObjectHolder = new GameObject[10, 10]; 

    /// <summary>
    /// The tween callbacks in DeleteBlocks2 fill this list with hidden, retagged objects. Nothing
    /// in this class removes or destroys them.
    /// </summary>
    public List<GameObject> willDeleteObjects = new List<GameObject>();//id kaldırılır
    /// <summary>
    /// Each entry is {oldColumn, oldRow, newColumn, newRow} for one block moved by the latest
    /// FallBlocks or FallBlocks_old call. Both methods replace the list when they start.
    /// </summary>
    public List<int[]> oldAndNewCoordinats = new List<int[]>();

    private void Awake()
    {
        // The scene must contain an object named "Board", because createBlock parents every
        // spawned block to it.
        boardHolder = GameObject.Find("Board").transform;
    }

    /// <summary>
    /// Coroutine that counts a block's shown number up to `to`, spread over `time`. Counting starts
    /// at the block's connectionCount, while `from` only sets the step size.
    /// </summary>
    public System.Collections.IEnumerator incrementBlockNumber(BlockManager blockManager, int from, int to, float time)
    {
        if(blockManager == null) yield break;
        int increment     = to - from;
        // The step is a tenth of the distance, rounded up. From 3 to 27: increment 24, step 3,
        // length 8, so each wait lasts time / 9.
        int step   = Mathf.CeilToInt(increment / 10f);
        int length = Mathf.CeilToInt((to - (float)from) / step);
        if(blockManager != null)
        {
            for (int i = blockManager.connectionCount; i <= to; i += step)
            {
                // The null checks repeat after every yield because a destroyed Unity object
                // compares equal to null.
                if(blockManager != null) blockManager.setNumber(i, false);
                yield return new WaitForSeconds(time / (length+1));
            }

            // This last call lands exactly on `to`, since counting by step can jump past it.
            if(blockManager != null) blockManager.setNumber(to, false);
        }
        
    }

    public void fillMatrix()
    {
        Dictionary<int,int> matrix = null;

        if(Settings.gameMode == GameModes.Endless)
        matrix = WeightedRandomizer.weightCalculation(Settings.type1PercentageEndlessGame,
                                                      Settings.type2PercentageEndlessGame,
                                                      Settings.type3PercentageEndlessGame,
                                                      Settings.type4PercentageEndlessGame,
                                                      -100);
        else if(Settings.gameMode == GameModes.Clasic)
        matrix = WeightedRandomizer.weightCalculation(Settings.type1PercentageClasicGame,
                                                      Settings.type2PercentageClasicGame,
                                                      Settings.type3PercentageClasicGame,
                                                      Settings.type4PercentageClasicGame,
                                                      -100);
        else if(Settings.gameMode == GameModes.Level)
        matrix = WeightedRandomizer.weightCalculation(Settings.type1PercentageLevelGame,
                                                      Settings.type2PercentageLevelGame,
                                                      Settings.type3PercentageLevelGame,
                                                      Settings.type4PercentageLevelGame,
                                                      Settings.type5PercentageLevelGame);

        else if(Settings.gameMode == GameModes.BonusFifteen)
        matrix = WeightedRandomizer.weightCalculation(Settings.type1PercentageBonusFifteenGame,
                                                      Settings.type2PercentageBonusFifteenGame,
                                                      Settings.type3PercentageBonusFifteenGame,
                                                      Settings.type4PercentageBonusFifteenGame,
                                                      Settings.type5PercentageBonusFifteenGame);

        else if(Settings.gameMode == GameModes.BonusFifteenLevel)
        matrix = WeightedRandomizer.weightCalculationMore(Settings.type1PercentageBonusFifteenGame,
                                                          Settings.type2PercentageBonusFifteenGame,
                                                          Settings.type3PercentageBonusFifteenGame);
        else if(Settings.gameMode == GameModes.MakeFifteen)
        matrix = WeightedRandomizer.weightCalculation(Settings.type1PercentageMakeFifteenGame,
                                                      Settings.type2PercentageMakeFifteenGame,
                                                      Settings.type3PercentageMakeFifteenGame,
                                                      Settings.type4PercentageMakeFifteenGame,
                                                      Settings.type5PercentageMakeFifteenGame);
        else if(Settings.gameMode == GameModes.MakeFifteenLevel)
        matrix = WeightedRandomizer.weightCalculationMore(Settings.type1PercentageMakeFifteenGame,
                                                          Settings.type2PercentageMakeFifteenGame,
                                                          Settings.type3PercentageMakeFifteenGame
                                                          );

        // Each playable cell gets its own weighted random type. The row-0 and column-0 entries are
        // left untouched.
        for (int i = 1; i < Settings.columns + 1; i++)
        {
            for (int j = 1; j < Settings.rows + 1; j++)
            {
                
                boardMatrix[i , j] = WeightedRandomizer.From(matrix).TakeOne();
            }
        }

    }

    public int arrangeMatrix()
    {
        // First pass: a cell whose group has fewer than three cells (fewer than two others) takes
        // a neighbour's type, preferring the cell above. Changes apply at once, so later cells see
        // the new types, and a cell already changed can end up isolated again. Example: (2,2) of
        // type 3 alone under (2,3) of type 1 becomes type 1 and joins that group.
        for (int i = 1; i < Settings.columns + 1; i++)
        {
            for (int j = 1; j < Settings.rows + 1; j++)
            {
                List<Vector2> connections = getConnectionMatrix(i, j);

                //bağlantı yoksa
                if (connections.Count < 2) 
                {
                    int neighbour = findNeighbour(i, j);
                    boardMatrix[i,j] = neighbour;
                }
                    
            }
        }
        
        // The second pass counts cells still in groups of fewer than three. A result of 0 means
        // every cell belongs to a group of three or more.
        int hideCount = 0;

        for (int i = 1; i < Settings.columns + 1; i++)
        {
            for (int j = 1; j < Settings.rows + 1; j++)
            {
                List<Vector2> connections = getConnectionMatrix(i, j);

                if (connections.Count < 2)
                {
                    hideCount++;
                }
            }
        }

        return hideCount;
    }


    /// <summary>
    /// Starts the blink on each listed cell that has an object; empty holder slots are skipped.
    /// </summary>
    public void lightup(List<Vector2> coordinats)
    {
        foreach (Vector2 location in coordinats)
        {
            GameObject blockObject = getBlockObject((int)location.x, (int)location.y);
            if(blockObject != null) 
            {
                blockObject.GetComponent<BlockManager>().blinkColor();
            }
        }
    }

    public void highlight(List<Vector2> coordinats)
    {
        // This exact path must exist under the Canvas for the panel to be found.
        GameObject highlightPanel = GameObject.Find("Canvas/CenterGroup/BoardHighlight").gameObject;

        var heightOffset = 800 ;
        for (int i = 1; i < Settings.columns + 1; i++)
        {
            for (int j = 1; j < Settings.rows + 1; j++)
            {
                bool isCointains = false;
                foreach (Vector2 vector in coordinats) 
                {
                    if(vector.x == i && vector.y == j)
                    {
                        isCointains = true;
                        break;
                    }
                }

                // Each cell not in coordinats gets a blank block, so only the listed cells stay
                // uncovered on the highlight panel.
                if(!isCointains)
                {
                    float spawnX = (float)i * blockSize;
                    float spawnY = (float)j * blockSize;

                    GameObject block = Instantiate(Settings.instance.block_blank, 
                                                        new Vector3(spawnX, heightOffset , 0f), 
                                                        Quaternion.identity);

                    block.name = "block_" + i + j;

                    block.transform.position = new Vector3(spawnX, spawnY , 0f);

                    // SetParent is called with worldPositionStays false, so the position set just
                    // above becomes the local position under the panel and matches the grid. This
                    // also replaces the 800 height given at Instantiate.
                    block.transform.SetParent(highlightPanel.transform, false);
                }
            }
        }
    }

    /// <summary>
    /// Looks for cells of type 1 to 4 whose group is large enough and whose summed connectionCount
    /// values reach Settings.hideLimit, and blinks every such group. Returns the last matching cell
    /// in scan order (column by column, each bottom to top), or (0,0) when nothing matches.
    /// </summary>
    public Vector2 checkLightup() 
    {
        Vector2 result = new Vector2(0 , 0);
        for (int x = 1; x < Settings.columns + 1; x++)
        {
            for (int y = 1; y < Settings.rows + 1; y++)
            {
                //ısık bombaları hariç
                if(boardMatrix[x,y] > 0 && boardMatrix[x,y] <= 4) 
                {
                    List<Vector2> connections = getConnectionMatrix(x, y);

                    //bağlantı varsa
                    if (connections.Count >= Settings.minimumConnectionCount - 1) 
                    {
                        int totalConnection = 0;
                        int maxConnection = 0;

                        //tüm bağlantılar için
                        foreach (Vector2 location in connections)
                        {
                            GameObject blockObject = getBlockObject((int)location.x, (int)location.y);
                            if(blockObject != null) 
                            {
                                // This sums the other group members only; the cell's own count is
                                // added in the check below. Example: own count 5 plus neighbours
                                // holding 4 and 6 gives 15, which fires when hideLimit is 15 or
                                // less.
                                totalConnection += blockObject.GetComponent<BlockManager>().connectionCount;
                                if(blockObject.GetComponent<BlockManager>().connectionCount > maxConnection)
                                {
                                    maxConnection = blockObject.GetComponent<BlockManager>().connectionCount;
                                }
                            }
                        }

                        GameObject lockObject = getBlockObject(x , y);
                        // If the scanned cell has no object, the scan stops early and returns
                        // whatever match it found so far.
                        if(lockObject == null) return result;
                        BlockManager blockManager = lockObject.GetComponent<BlockManager>();

                        if(blockManager.connectionCount > maxConnection)
                        {
                            maxConnection = blockManager.connectionCount;
                        }

                        if(blockManager.connectionCount + totalConnection >= Settings.hideLimit)
                        {
                            result.x = x;
                            result.y = y;
                            lightup(connections);
                        }
                    }
                }
            }
        }

        return result;
    }

    //ışık / yok etme animasyonu, blokları yok et ve bloklara düşdür
    public System.Collections.IEnumerator removeBlocks(List<Vector2> coordinats, int x, int y) 
    {
        int totalConnection = 0;
        foreach (Vector2 location in coordinats)
        {
            GameObject blockObject = getBlockObject((int)location.x, (int)location.y);
            if(blockObject != null) 
            {
                totalConnection += blockObject.GetComponent<BlockManager>().connectionCount;
            }
        }

        // The waits give each tween time to play. 0.2 s passes after the visuals are cleared, then
        // the group is removed. 0.75 s covers the 0.25 s shrink before blocks fall. The next 0.2 s
        // matches the fall tween, and connections are rebuilt from the updated matrix only after
        // that.
        SoundManager.instance.PlaySound("bonusAnimation");

        removeConnection();
        yield return new WaitForSeconds(0.2f);
        DeleteBlocks2(coordinats, x, y);
        
        yield return new WaitForSeconds(0.75f);
        FallBlocks();
        yield return new WaitForSeconds(0.2f);
        LeanTween.cancel("blink");
        yield return new WaitForSeconds(0.4f);

        // makeConnection and checkLightup both read the compacted matrix, so any new group that
        // reaches hideLimit starts blinking. The returned coordinate is discarded here.
        makeConnection();
        checkLightup();
    }

    public void DeleteBlocks2(List<Vector2> coordinats, int x, int y)
    {
        foreach (Vector2 location in coordinats)
        {
            // The cell counts as empty at once, so FallBlocks can fill it. blockObjectHolder still
            // points at the old object until a falling block overwrites that slot.
            boardMatrix[(int)location.x, (int)location.y] = 0;
            GameObject blockObject = getBlockObject((int)location.x, (int)location.y);
            if(blockObject == null) continue;
            blockObject.transform.DORotate(new Vector3(0,0,360), 0.6f, RotateMode.FastBeyond360);
            // The 0.25 s shrink ends before the 0.6 s spin. Its callback renames and tags the
            // object, moves it far off the board to local (2000, 2000) and queues it in
            // willDeleteObjects instead of destroying it.
            blockObject.transform.DOScale(new Vector3(0, 0, 0), 0.25f).OnComplete(() => {
                blockObject.name = "<delete>";
                blockObject.tag = "delete";
                blockObject.GetComponent<RectTransform>().localPosition = new Vector3(2000 , 2000 ,0);
                willDeleteObjects.Add(blockObject);
            });
        }
    }


    public void removeConnection()
    {
        // Clears connection visuals on every block that has a BlockManager, whatever its type.
        for (int i = 1; i < Settings.columns + 1; i++)
        {
            for (int j = 1; j < Settings.rows + 1; j++)
            {
                GameObject blockObject = getBlockObject(i, j);
                if(blockObject == null) continue;
                if(blockObject.GetComponent<BlockManager>() == null) continue;
                 

                BlockManager blockManager = blockObject.GetComponent<BlockManager>();
                
                 blockManager.removeConnection();
            }
        }
    }

    public void removeConnection(int x , int y)
    {
        // Clears connections around the group at (x, y). For each row the group touches, each of
        // its columns is cleared from the top row down to that row. The columns just left and
        // right of that row's span lose only the side that faces the span.
        List<Vector2> connections = getConnectionMatrix(x, y);
        connections.Add(new Vector2(x,y));

        var deleteColumns = new List<Vector2>();
        var deleteColumnsLeft = new List<Vector2>();
        var deleteColumnsRight = new List<Vector2>();

        int maxRow = 0;
        int minRow = Settings.rows;
        // Marks group cells by [column, row]. Its size of 9 by 9 means it accepts coordinates up
        // to 8 only.
        int[,] multiColumn = new int[9,9];

        foreach (Vector2 location in connections)
        {
            if(location.y > maxRow) maxRow = (int)location.y;
            if(location.y < minRow) minRow = (int)location.y;
            
            multiColumn[(int)location.x,(int)location.y] = 1;

        }

        // Example: group (2,3), (3,3), (3,4). Row 3 spans columns 2 to 3, so both are cleared from
        // the top down to row 3, and columns 1 and 4 go to the side lists. Row 4 spans only column
        // 3, which adds columns 2 and 4 from the top down to row 4.
        for (int i = minRow; i <= maxRow; i++)
        {
            int minColumn = Settings.columns;
            int maxColumn = 0;
            for (int j = 1; j <= Settings.columns; j++)
            {
                if(multiColumn[j,i] == 1)
                {
                    if(j > maxColumn) maxColumn = j;
                    if(j < minColumn) minColumn = j;
                }
            }

            for (int j = minColumn; j <= maxColumn; j++)
            {
                if(multiColumn[j,i] == 1)
                {
                    for (int k = Settings.rows; k >= i; k--)
                    {
                        // The Contains check keeps this list free of repeats. The side lists can
                        // hold the same cell more than once.
                        if(!deleteColumns.Contains(new Vector2(j,k)))
                        deleteColumns.Add(new Vector2(j,k));
                    }
                }
            }

            if(minColumn > 1)
            {
                for (int k = Settings.rows; k >= i; k--)
                {
                    deleteColumnsLeft.Add(new Vector2(minColumn-1,k));
                }
            }

            if(maxColumn < Settings.columns)
            {
                for (int k = Settings.rows; k >= i; k--)
                {
                    deleteColumnsRight.Add(new Vector2(maxColumn+1,k));
                }
            }
        }

        foreach (Vector2 location in deleteColumns)
        {
            GameObject blockObject = getBlockObject((int)location.x, (int)location.y);
            if(blockObject == null) continue;

            blockObject.GetComponent<BlockManager>().removeConnection();
        }

        foreach (Vector2 location in deleteColumnsLeft)
        {
            GameObject blockObject = getBlockObject((int)location.x, (int)location.y);
            if(blockObject == null) continue;

            // Only the second flag is set, the slot where makeConnection passes the right-side
            // flag, because this column lies left of the span.
            blockObject.GetComponent<BlockManager>().removeConnection(false,true,false,false);
        }

        foreach (Vector2 location in deleteColumnsRight)
        {
            GameObject blockObject = getBlockObject((int)location.x, (int)location.y);
            if(blockObject == null) continue;

            // Only the fourth flag is set, the slot makeConnection uses for the left side, because
            // this column lies right of the span.
            blockObject.GetComponent<BlockManager>().removeConnection(false,false,false,true);
        }
    }

    public virtual void makeConnection()
    {
        for (int i = 1; i < Settings.columns + 1; i++)
        {
            for (int j = 1; j < Settings.rows + 1; j++)
            {
                // Types 7, 8, 11, 12, 13 and empty cells never get connection visuals. Any other
                // cell gets flags toward same-type neighbours when its group has at least
                // Settings.minimumConnectionCount cells, and has its flags cleared otherwise.
                if(boardMatrix[i , j] == 7 || boardMatrix[i , j] == 8 || boardMatrix[i , j] == 11 || boardMatrix[i , j] == 12 || boardMatrix[i , j] == 13 || boardMatrix[i , j] == 0) continue;
                                
                List<Vector2> connections = getConnectionMatrix(i, j);
                if (connections.Count >= Settings.minimumConnectionCount - 1) {

                    bool up = false;
                    bool right = false;
                    bool bottom = false;
                    bool left = false;

                    // "Up" is the next row index, since rows are laid out upward. The bounds
                    // checks keep every lookup inside 1..rows and 1..columns.
                    if (j < Settings.rows && boardMatrix[i , j + 1] == boardMatrix[i , j]) up = true;
                    if (i < Settings.columns && boardMatrix[i + 1 , j] == boardMatrix[i , j]) right = true;
                    if (j > 1 && boardMatrix[i , j - 1] == boardMatrix[i , j]) bottom = true;
                    if (i > 1 && boardMatrix[i - 1 , j] == boardMatrix[i , j]) left = true;

                    GameObject blockObject =  getBlockObject(i , j);
                    if(blockObject != null) 
                    {
                        blockObject.GetComponent<BlockManager>().makeConnection(up,right,bottom,left);
                    }
                }
                else
                {
                    GameObject blockObject = getBlockObject(i , j);
                    if(blockObject != null) 
                    {
                        blockObject.GetComponent<BlockManager>().removeConnection();
                    }
                }
            }
        }
    }

    public virtual bool checkGameOver()
    {
        var connectionCount = 0;
        
        for (int i = 1; i < Settings.columns + 1; i++)
        {
            for (int j = 1; j < Settings.rows + 1; j++)
            {
                if(boardMatrix[i , j] == 7 || boardMatrix[i , j] == 8 || boardMatrix[i , j] == 11 || boardMatrix[i , j] == 12 || boardMatrix[i , j] == 13 || boardMatrix[i , j] == 0) continue;
                                
                List<Vector2> connections = getConnectionMatrix(i, j);
                if (connections.Count >= Settings.minimumConnectionCount - 1) {

                    connectionCount++;

                }
            }
        }
        // It is game over when no eligible cell is in a group of at least minimumConnectionCount
        // cells. The same types that makeConnection skips are ignored here.
        return connectionCount == 0;
    }
    


    public virtual void FallBlocks()
    {
        oldAndNewCoordinats = new List<int[]>();
       
        // Each column is scanned bottom to top, so the cells below are already compacted and the
        // first empty cell found is where the block lands. Example: rows 1 and 2 empty, A at 3, B
        // at 4. A moves to row 1, which empties row 3, and B then finds row 2.
        for (int i = 1; i < Settings.columns + 1; i++)
        {
            for (int j = 1; j < Settings.rows + 1; j++)
            {
                if (boardMatrix[i , j] != 0)
                {
                    int emptyBlocksCurrentY = j;

                    // The search covers only the rows below the block. When no gap is found,
                    // emptyBlocksCurrentY stays j and minusStep is 0, so the block stays put.
                    for(int k = 1; k < j; k++)
                    {
                        if(boardMatrix [i , k] == 0)
                        {
                            emptyBlocksCurrentY = k;
                            break;
                        }
                    }

                    int minusStep = j - emptyBlocksCurrentY;
                    
                    if(minusStep > 0)
                    {
                        boardMatrix[i , j - minusStep] = boardMatrix[i , j];
                        // The source slot in blockObjectHolder is not cleared, so
                        // getBlockObject(i, j) below still returns the moving block for the tween.
                        blockObjectHolder[i , j - minusStep] = blockObjectHolder[i , j];
                        boardMatrix[i , j] = 0;

                        GameObject blockObject = getBlockObject(i , j);
                        float spawnX = i * blockSize;

                        oldAndNewCoordinats.Add(new int[]{i,j,i,j-minusStep});
                        
                        // Every fall takes 0.2 s whatever its distance, which matches the wait
                        // after FallBlocks in removeBlocks.
                        if(blockObject != null) 
                        blockObject.transform.DOLocalMove(new Vector3(spawnX, (j-minusStep) * blockSize , 0f), 0.2f).SetEase(Ease.Linear);
                    }

                     
                }
            }
        }
    }

    public virtual void FallBlocks_old()//old
    {
        oldAndNewCoordinats = new List<int[]>();

        for (int i = 1; i < Settings.columns + 1; i++)
        {
            for (int j = 1; j < Settings.rows + 1; j++)
            {
                if (boardMatrix[i , j] != 0)
                {
                    // The drop distance is the number of empty cells below, read by findEmptyBlock
                    // from the unchanged matrix. Example: rows 1 and 3 empty, A at 2, B at 4. A
                    // drops by 1 to row 1 and B by 2 to row 2.
                    int emptyBlock = findEmptyBlock(i , j);

                    if(emptyBlock > 0)
                    {
                        GameObject blockObject = getBlockObject(i , j);
                        float spawnX = i * blockSize;
                        
                        oldAndNewCoordinats.Add(new int[]{i,j,i,j-emptyBlock});
                        
                        if(blockObject != null) 
                        blockObject.transform.DOLocalMove(new Vector3(spawnX, (j-emptyBlock) * blockSize , 0f), 0.2f).SetEase(Ease.Linear);
                    }
                }
            }
        }

        // The matrix and holder change only after all moves are planned. List order works because
        // each move clears its source, and that source lies above every earlier destination in the
        // same column.
        foreach (int[] item in oldAndNewCoordinats)
        {
            boardMatrix[item[2] , item[3]] = boardMatrix[item[0] , item[1]];
            boardMatrix[item[0] , item[1]] = 0;
            blockObjectHolder[item[2] , item[3]] = blockObjectHolder[item[0] , item[1]];
        }
    }

    

    public void DeleteBlocks(List<Vector2> coordinats , int x , int y, float deleteTime = 0.2f)
    {
        // The listed cells are cleared and their objects slide toward cell (x, y) over 0.3 s.
        // SetAsFirstSibling draws them behind the other children. The objects stay in
        // blockObjectHolder so that DestroyBlocks can find them by the same coordinates.
        float xTo = x * blockSize;
        float yTo = y * blockSize;

        foreach (Vector2 location in coordinats)
        {
            boardMatrix[(int)location.x, (int)location.y] = 0;
            GameObject blockObject = getBlockObject((int)location.x, (int)location.y);
            if(blockObject == null) continue;
            blockObject.transform.SetAsFirstSibling();
            blockObject.transform.DOLocalMove(new Vector3(xTo , yTo , 0) , 0.3f);
        }
    }
    
    public void DestroyBlocks(List<Vector2> coordinats)
    {
        // Objects are found by coordinate through blockObjectHolder, so this must run before a
        // fall overwrites those slots. The slots keep the destroyed references, which then compare
        // equal to null.
        foreach (Vector2 location in coordinats)
        {
            GameObject blockObject = getBlockObject((int)location.x, (int)location.y);
            if(blockObject == null) continue;
            Destroy(blockObject);
        }
    }


    public int findEmptyBlock(int currentX , int currentY)
    {
        int emptyCount = 0;

        // Counts empty cells in the column from currentY down to row 1. The start cell is included
        // in the count, but it is filled when called from FallBlocks_old.
        for (int y = currentY; y > 0 ; y--)
        {
            if(boardMatrix [currentX , y] == 0)
            {
                emptyCount++;
            }
        }
        return emptyCount;
    }

    //blok oluştur
    public virtual void createBlock(int x, int y, int type, int number = 1)
    {
        // Random.Range with int bounds excludes the upper bound, so type 0 becomes 1 or 2.
        if(type == 0)  type = Random.Range(1,3); 

        boardMatrix [x , y] = type;
        // GetField finds the public prefab field by name. For a type with no matching field,
        // GetField returns null and GetValue then throws.
        GameObject typeBlock = (GameObject)GetType().GetField("block"+type).GetValue(this);

        float xTo = x * blockSize;
        float yTo = y * blockSize;

        // The block is spawned two rows above its cell and tweened down over 0.25 s.
        GameObject block      = Instantiate(typeBlock, new Vector3(   xTo , blockSize * (y + 2) , 0f), Quaternion.identity);
        block.name = "block_" + x + y;
        block.transform.position = new Vector3(xTo , blockSize * (y + 2) , 0f);
        block.transform.SetParent(boardHolder, false);

        block.GetComponent<BlockManager>().setNumber(number, false);

        // The holder slot is overwritten without destroying any object that was already there.
        blockObjectHolder [x , y] = block;

        block.transform.DOLocalMove(new Vector3(xTo , yTo , 0) , 0.25f).SetEase(Ease.Linear);
    }

    public List<Vector2> getConnectionMatrix(int x , int y)
    {
        List<Vector2> allCoordinats = new List<Vector2>();
    
        checkNeighbour(ref allCoordinats , x , y, null);
        // checkNeighbour adds the start cell back when a neighbour reaches it, so it is removed
        // here. The result lists the other cells of the same-type group, and its count is the
        // group size minus one; a lone cell gives an empty list. Empty cells group with other
        // empty cells the same way.
        allCoordinats.Remove(new Vector2(x,y));

        return allCoordinats;
    }

    /// <summary>
    /// Unlike getConnectionMatrix, this lists every cell of the same type on the board, connected
    /// or not, except the start.
    /// </summary>
    public List<Vector2> getSameMatrix(int x , int y)
    {
        List<Vector2> allCoordinats = new List<Vector2>();
    
        checkSame(ref allCoordinats , x , y);
        allCoordinats.Remove(new Vector2(x,y));

        return allCoordinats;
    }

    /// <summary>
    /// Every cell of the given type is included; nothing is removed.
    /// </summary>
    public List<Vector2> getTypeMatrix(int type)
    {
        List<Vector2> allCoordinats = new List<Vector2>();
    
        checkType(ref allCoordinats , type);

        return allCoordinats;
    }
    
    public List<Vector2> getOneConnectionMatrix()
    {
        List<Vector2> oneConnectionLocations = new List<Vector2>();

        for (int x = 1; x < Settings.columns + 1; x++)
        {
            for (int y = 1; y < Settings.rows + 1; y++)
            {
                List<Vector2> connections = getConnectionMatrix(x, y);
                // Matches cells in groups of fewer than three with a type below 5, which includes
                // empty cells.
                if (connections.Count < 2 && boardMatrix[x, y] < 5) 
                {
                    oneConnectionLocations.Add(new Vector2(x, y));
                }
            }
        }
        return oneConnectionLocations;
    } 

    /// <summary>
    /// Linear search. It runs at every flood-fill step, so the fill's cost grows with group size.
    /// </summary>
    private bool checkExist(List<Vector2> coordinats, int x , int y)
    {
        foreach (Vector2 vector in coordinats) 
        {
            if(vector.x == x && vector.y == y)
            {
                return true;
            }
        }

        return false;
    }

    private void checkSame(ref List <Vector2> allCoordinats , int xx ,int yy) 
    {
        int color = boardMatrix[xx , yy];


        for (int x = 1; x < Settings.columns + 1; x++)
        {
            for (int y = 1; y < Settings.rows + 1; y++)
            {
                if(boardMatrix[x,y] == color)
                {
                    allCoordinats.Add(new Vector2(x,y));
                }
            }
        }
    }

    private void checkType(ref List <Vector2> allCoordinats , int type) 
    {
        for (int x = 1; x < Settings.columns + 1; x++)
        {
            for (int y = 1; y < Settings.rows + 1; y++)
            {
                if(boardMatrix[x,y] == type)
                {
                    allCoordinats.Add(new Vector2(x,y));
                }
            }
        }
    }

    /// <summary>
    /// Depth-first flood fill over the four neighbours of the same type. It recurses once per newly
    /// added cell, so the recursion can go as deep as the group is large.
    /// </summary>
    private void checkNeighbour(ref List <Vector2> allCoordinats, int x , int y , int[ , ] matrix = null)
    {
        int color = boardMatrix[x,y];

        if(y < Settings.rows && boardMatrix[x , y + 1] == color && !checkExist(allCoordinats , x , y+1))  {
            allCoordinats.Add(new Vector2(x , y + 1));
            checkNeighbour(ref allCoordinats , x , y + 1); 
        }
        if(y > 1 && boardMatrix[x , y - 1] == color && !checkExist(allCoordinats , x , y-1)) {
            allCoordinats.Add(new Vector2(x , y - 1));
            checkNeighbour(ref allCoordinats , x , y - 1); 
        }
        if(x > 1 && boardMatrix[x - 1 , y] == color && !checkExist(allCoordinats , x-1, y)) {
            allCoordinats.Add(new Vector2(x - 1 , y));
            checkNeighbour(ref allCoordinats , x - 1 , y); 
        }
        if(x < Settings.columns && boardMatrix[x + 1 , y] == color && !checkExist(allCoordinats , x+1, y)) {
            allCoordinats.Add(new Vector2(x + 1 , y));
            checkNeighbour(ref allCoordinats , x + 1 , y); 
        }
    }

    private int findNeighbour(int x , int y)
    {
        int anaRenk = 1;

        // Prefers the cell above, then the one below. Left and right are used only on a one-row
        // board, and 1 is returned only on a one-cell board.
        if (y < Settings.rows) anaRenk = boardMatrix[x , y + 1];
        else if(y > 1) anaRenk = boardMatrix[x , y - 1];
        else if(x > 1) anaRenk = boardMatrix[x-1 , y];
        else if(x < Settings.columns) anaRenk = boardMatrix[x+1 , y];

        return anaRenk;
    }

    public GameObject getBlockObject(int x , int y)
    {
        // There is no bounds check, so coordinates outside the array throw. An empty slot or a
        // destroyed object yields null.
        return blockObjectHolder [x , y];
    }
}

/*
 * Runs a bonus board on a 1-based grid held in boardMatrix, where 0 means a cell waiting for a new
 * block, 70 a wall, 80 a permanent empty cell and any other value a block type. setupScene resets
 * the goal flags and builds the board. Each click through checkBoardClick either rejects the cell
 * or merges its group: the clicked block is upgraded to the next type, then the shared
 * DeleteBlocks, DestroyBlocks, FallBlocks, PutNewBlocks and makeConnection steps run in that
 * order. After a merge the level is checked for passed goals, then for the move limit, then for a
 * stuck board, which is shuffled. The Thunderstorm boost and type4Bonus reuse the same remove,
 * fall and refill order, and Settings.isGameBusy refuses normal clicks while a move runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
public class BonusFifteenLevelBoardManager : BoardManager {

    public int timeLeft;
    public GameObject mblock1;//köşesiz-çiçeksiz normal
    public GameObject mblock2;//köşesiz-çiçeksiz normal
    public GameObject mblock3;//köşesiz-çiçeksiz normal
    public GameObject mblock4;//köşesiz-çiçeksiz normal
    public GameObject mblock5;
    public GameObject mblock6;
    public GameObject mblock7;
    public GameObject mblock8;
    public GameObject mblock9;
    public GameObject mblock10;
    public GameObject mblock11;
    public GameObject mblock12;
    public GameObject mblock70; //wall
    public GameObject mblock80; // empty
    /// <summary>
    /// Each flag is set once its goal's block type is reached, so a goal counts only once;
    /// setupScene clears them and checkLevelPassed marks goals whose level value is 0 as passed.
    /// </summary>
    bool goal1Passed=false;
    bool goal2Passed=false;
    bool goal3Passed=false;
    bool goal4Passed=false;
    bool goal5Passed=false;
    /// <summary>
    /// Move count at which PutNewBlocks forces its next new block to type 5; -1 matches no move
    /// count, and the value goes back to -1 after one use.
    /// </summary>
    int forceType5MoveCount = -1;

    /// <summary>
    /// Old child objects are destroyed and both matrices are rebuilt at 9×9, so indices 1..columns
    /// and 1..rows are used directly. fillMatrix fills the types, applyBoardElements then writes
    /// walls and empty cells, and every cell, walls included, gets an object from createBlock.
    /// After a 0.02 s wait the connections are drawn, the move count starts at 0 and the
    /// Thunderstorm price is reset to 15 gold, which boostClicked doubles on each use.
    /// </summary>
    IEnumerator BoardSetup () {
        foreach (Transform child in boardHolder) {
            Destroy (child.gameObject);
        }        
        boardMatrix = new int[9,9];
        blockObjectHolder = new GameObject[9,9];
        fillMatrix();
		
		 applyBoardElements();
        
        for (int x = 1; x < Settings.columns+1; x++){
            for (int y = 1; y <Settings.rows+1;y++){
                createBlock(x,y,boardMatrix[x,y],1);
            }	 
        }
        yield return new WaitForSeconds(0.02f);
        makeConnection();
        moveCount=0;
        checkLightup();
        BonusFifteenLevelManager.instance.boost.setBoostGold(BoostType.Thunderstorm,15);
        setMoveCountColor(Settings.gameColor1);
    }

    /// <summary>
    /// Looks up the move counter text by its full scene path on every call and fades it to the
    /// given color over half a second.
    /// </summary>
    public void setMoveCountColor(Color32 color){
        DG.Tweening.DOTweenModuleUI.DOColor(GameObject.Find("Canvas/CenterGroup/levelBar/moveGroup/moveCount").GetComponent<Text>(),color,0.5f);
    }

    
    /// <summary>
    /// Each level entry is an [x, y] pair. Walls are written after empty cells, so a cell listed in
    /// both ends up as 70. BoardSetup calls this after fillMatrix and before the blocks are
    /// created, so createBlock builds wall and empty-cell objects for these cells.
    /// </summary>
    public void applyBoardElements(){
        foreach (var empty in BonusFifteenLevelsManager.activeLevel.empty)
        {
            boardMatrix[empty[0], empty[1]]=80;
        }
        foreach (var wall in BonusFifteenLevelsManager.activeLevel.wall)
        {
            boardMatrix[wall[0], wall[1]]=70;
        }
    }

    /// <summary>
    /// Returns the direct neighbours of (x, y) whose value is 7, in the order up, down, right,
    /// left. There is no bounds check, so x±1 and y±1 must be valid indices of the 9×9 matrix.
    /// </summary>
    public List<Vector2> checkWallBlocks(int x, int y){
        var results=new List<Vector2>();
        if(boardMatrix[x,y+1]==7){
            results.Add(new Vector2(x, y+1));
        }
        if(boardMatrix[x,y-1]==7){
            results.Add(new Vector2(x, y-1));
        }
        if(boardMatrix[x+1,y]==7){
            results.Add(new Vector2(x+1, y));
        }
        if(boardMatrix[x-1,y]==7){
            results.Add(new Vector2(x-1, y));
        }
        return results;
    }

    /// <summary>
    /// Goals are tried in order 1 to 5. Only the first unpassed goal equal to type is marked, and
    /// its number is returned; 0 means no goal matched. Example: with goal1 = 5 and goal2 = 5, the
    /// first block of type 5 returns 1 and a second one returns 2.
    /// </summary>
    public int checkGoalCompleted(int type){
        if(!goal1Passed && BonusFifteenLevelsManager.activeLevel.goal1==type){
            goal1Passed=true;
            return 1;
        }
        if(!goal2Passed && BonusFifteenLevelsManager.activeLevel.goal2==type){
            goal2Passed=true;
            return 2;
        }
        if(!goal3Passed && BonusFifteenLevelsManager.activeLevel.goal3==type){
            goal3Passed=true;
            return 3;
        }
        if(!goal4Passed && BonusFifteenLevelsManager.activeLevel.goal4==type){
            goal4Passed=true;;
            return 4;
        }
        if(!goal5Passed && BonusFifteenLevelsManager.activeLevel.goal5==type){
            goal5Passed=true;
            return 5;
        }
        return 0;
        
        
    }

    /// <summary>
    /// Walls and empty cells are rejected first. An active boost then takes the click before the
    /// busy check, so a boost can start while a move is still animating.
    /// </summary>
    public IEnumerator checkBoardClick (int x, int y) {

        if(boardMatrix[x,y]==70||boardMatrix[x,y]==80){
            SoundManager.instance.PlaySound("disableBlockSound");
            yield break;
        }
        if(Boost.activeBoost != BoostType.None){
            boostClicked(x,y);
            yield break;
        }

        if(Settings.isGameBusy){
            SoundManager.instance.PlaySound("disableBlockSound");
            yield break;
        }
        // The busy flag is set before the first wait so that a second click during the animation
        // is refused; the too-small branch below clears it again.
        Settings.isGameBusy = true;

        GameObject clickedBlockObject = getBlockObject(x,y);
        List<Vector2> coordinats = getConnectionMatrix (x, y);
        // The group is accepted when the returned list holds at least minimumConnectionCount-1
        // entries. With a minimum of 3, two entries are enough, and a single entry only plays the
        // press animation.
        if(coordinats.Count < Settings.minimumConnectionCount-1){
            clickedBlockObject.GetComponent<AnimatedBlock>().Press();
            SoundManager.instance.PlaySound("disableBlockSound");
            Settings.isGameBusy = false;
            yield break;
        }
        
        SoundManager.instance.PlaySound("blockClickSound");
        moveCount++;
        BonusFifteenLevelManager.instance.updateMoveCount();

        BlockManager blockManager = clickedBlockObject.GetComponent<BlockManager>();
        if (clickedBlockObject) {
            clickedBlockObject.transform.SetAsLastSibling ();
        }

        // The clicked block turns into the next type. Goals are checked against the new type, but
        // the score uses the old one: merging type 3 blocks reaches type 4 and adds scoreMap(3) =
        // 20.
        int nextType = blockManager.type + 1;
        var completedGoal=checkGoalCompleted(nextType);
        if(completedGoal>0){
            //show goal completed animation
            BonusFifteenLevelManager.instance.blockReachAnimation(completedGoal);
        }
        BonusFifteenLevelManager.instance.updateScore(scoreMap(blockManager.type));
        removeConnection (x, y);
        blockManager.setNumber(nextType, false);
        // The deletion runs 0.25 s, matching the wait after it. The fall tweens last 0.2 s, but
        // PutNewBlocks starts after 0.05 s, so new blocks drop in while old ones are still
        // sliding.
        DeleteBlocks (coordinats, x, y,0.25f);
        yield return new WaitForSeconds (0.25f);
        DestroyBlocks (coordinats);
        FallBlocks ();
        yield return new WaitForSeconds (0.05f);
        PutNewBlocks ();
        yield return new WaitForSeconds (0.25f);

        // FallBlocks records {oldX, oldY, newX, newY} for each block it moves; this finds where
        // the clicked block landed so the new type is written to that cell. Example: a block
        // clicked at (3,5) with two cleared cells below it gives {3,5,3,3}, and nextType is stored
        // at (3,3).
        foreach (var e in oldAndNewCoordinats) {
            if (e[0] == x && e[1] == y) {
                x = e[2];
                y = e[3];
                break;
            }
        }
        updateProbability(nextType);
        if(blockManager!=null){
            blockManager.makeFiftenTransTo(nextType);
        }
        boardMatrix [x, y] = nextType;

        yield return new WaitForSeconds (0.3f);
        makeConnection();
        StartCoroutine (Settings.instance.activateGame (0.2f));
        // This first checkGameOver only writes a log line; the check that acts on a stuck board
        // comes below.
        if (checkGameOver()) {
            Debug.Log ("Game Over");
        }
        else {
            Debug.Log ("Not Game Over");
        }

        // Level success is tested before the move limit, so reaching the last goal on the final
        // allowed move still counts as a pass. A stuck board is shuffled only when neither of
        // those applies.
        if(checkLevelPassed()){
            BonusFifteenLevelManager.instance.LevelSuccess();
            Settings.instance.sendAnalyticsEvent("Levels","BonusFifteenLevel_"+BonusFifteenLevelsManager.activeLevel.level,"Success");
        }
        else if(checkMoveCountReached()){
            BonusFifteenLevelManager.instance.GameOver();
            Settings.instance.sendAnalyticsEvent("Levels","BonusFifteenLevel_"+BonusFifteenLevelsManager.activeLevel.level,"GameOver");
        }
        else if(checkGameOver()){//sözle shuffle
            shakeBoard();
            yield return new WaitForSeconds (0.1f);
            StartCoroutine (shuffleBoard());
            Settings.instance.sendAnalyticsEvent("Levels","BonusFifteenLevel_"+BonusFifteenLevelsManager.activeLevel.level,"Shuffle");
        }
        
    }

    /// <summary>
    /// A moveLimit of 0 or less means no limit. With a limit of 20, this turns true once the 20th
    /// move has been counted.
    /// </summary>
    public bool checkMoveCountReached(){
        var result=false;
        if(BonusFifteenLevelsManager.activeLevel.moveLimit>0 && moveCount>=BonusFifteenLevelsManager.activeLevel.moveLimit){
            result=true;
        }
        return result;
    }

    /// <summary>
    /// Goals whose level value is 0 are treated as passed, so a level that sets only goal1 and
    /// goal2 passes once those two types have been reached.
    /// </summary>
    public bool checkLevelPassed(){
        if(BonusFifteenLevelsManager.activeLevel.goal1==0){
            goal1Passed=true;
        }
        if(BonusFifteenLevelsManager.activeLevel.goal2==0){
            goal2Passed=true;
        }
        if(BonusFifteenLevelsManager.activeLevel.goal3==0){
            goal3Passed=true;
        }
        if(BonusFifteenLevelsManager.activeLevel.goal4==0){
            goal4Passed=true;
        }
        if(BonusFifteenLevelsManager.activeLevel.goal5==0){
            goal5Passed=true;
        }
        return goal1Passed && goal2Passed && goal3Passed && goal4Passed && goal5Passed;
    }

    
    //=============================================

    public override void FallBlocks () {
        // Each block moves down to the lowest cell below it in its column that holds 0. Walls (70)
        // and empty cells (80) are never 0, so a block can pass over them. Columns are scanned
        // bottom-up with the matrix changed in place, so lower blocks settle first and higher ones
        // land above them. Example: a column with 0 at y=1, a wall at y=2 and type 4 at y=3 gets
        // fall = 2, moving the 4 to y=1.
        oldAndNewCoordinats = new List<int[]> ();
        //create temp matrix for base matrix
        for (int x = 1; x < Settings.columns+1; x++){
            for (int y = 1; y <Settings.rows+1;y++){
                tempMatrix[x,y] = boardMatrix[x,y];
            }
        }        
        //=================================
        for (int x = 1; x < Settings.columns+1; x++){
            for (int y = 1; y <Settings.rows+1;y++){
                if(boardMatrix[x,y] != 0 && boardMatrix[x,y] != 70 && boardMatrix[x,y] != 80){
                    int dif = 1;
                    for (dif = 1; dif < y; dif++) {
                        if (boardMatrix [x, dif] != 80 && boardMatrix [x, dif] != 70 && boardMatrix [x, dif] == 0) {
                            break;
                        }
                    }
                    int fall = (y-dif);
                    if (fall > 0){
                        boardMatrix [x, y-fall] = boardMatrix [x, y];
                        blockObjectHolder[x,y-fall] = blockObjectHolder[x,y];
                        boardMatrix [x, y] = 0;
                        GameObject goTemp = getBlockObject (x, y);
                        if (goTemp != null) {
                            getBlockObject (x, y).name = "block_" + x + (y - fall);
                            float coorX = x * blockSize;
                            // checkBoardClick reads these entries to follow the clicked block to
                            // its new cell; the list is rebuilt on each call.
                            oldAndNewCoordinats.Add(new int[]{x, y, x, (y - fall)});
                            goTemp.transform.DOLocalMove (new Vector3 (coorX, (y - fall) * blockSize),0.2f).SetEase(Ease.Linear);
                        }                    
                    }
                }
            }	 
        }
        
    }
    
    
    /// <summary>
    /// Points for merging a group of the given type. Types 1 to 7 rise from 5 to 500, and any other
    /// type scores 0.
    /// </summary>
    public int scoreMap(int type){
        if(type==1){
            return 5;
        }else if(type==2){
            return 10;
        }else if(type==3){
            return 20;
        }else if(type==4){
            return 30;
        }else if(type==5){
            return 50;
        }else if(type==6){
            return 100;
        }else if(type==7){
            return 500;
        }
        return 0;
    }


    /// <summary>
    /// When a merge creates a type from 4 to 8, the weight of the type just below it is set to a
    /// fixed value, from 512 for type 3 down to 32 for type 7. newBlockWeights then passes these
    /// weights on. They are static Settings values, so the change outlasts this call.
    /// </summary>
    public void updateProbability(int type){
        if(type==4){
            Settings.type3PercentageBonusFifteenGame=512;
        }
        if(type==5){
            Settings.type4PercentageBonusFifteenGame=256;
        }
        if(type==6){
            Settings.type5PercentageBonusFifteenGame=128;
        }
        if(type==7){
            Settings.type6PercentageBonusFifteenGame=64;
        }
        if(type==8){
            Settings.type7PercentageBonusFifteenGame=32;
        }

    }

    
    /// <summary>
    /// Only Thunderstorm is handled. When gold covers the price, it is spent, the boost runs and
    /// the price doubles for the next use (15, 30, 60); the analytics event logs the new doubled
    /// price. Without enough gold, a popup is shown and all boosts are set passive.
    /// </summary>
    public void boostClicked(int x,int y){
        if(Boost.activeBoost==BoostType.Thunderstorm){
            if(BonusFifteenLevelManager.nextMoveHideMessage){
                BonusFifteenLevelManager.instance.hideMessage();
                BonusFifteenLevelManager.nextMoveHideMessage=false;
            }
            
            if(GoldManager.count() >= BonusFifteenLevelManager.instance.boost.getBoostGold(BoostType.Thunderstorm)){
                GoldManager.spend(BonusFifteenLevelManager.instance.boost.getBoostGold(BoostType.Thunderstorm));
                BonusFifteenLevelManager.instance.updateGoldText();
                SoundManager.instance.PlaySound("magicSound");
                
                
                StartCoroutine(boostThunderstorm(x,y));//x y koordinatları boost sayesinde blok var mı kontrol ederken kullanılıyor
                
                
                var boostCost=BonusFifteenLevelManager.instance.boost.getBoostGold(BoostType.Thunderstorm)*2;
                BonusFifteenLevelManager.instance.boost.setBoostGold(BoostType.Thunderstorm,boostCost);
                Settings.instance.sendAnalyticsEvent("BonusFifteenLevel","Boost","Thunderstorm",boostCost);
            }
            else{
                Settings.instance.showInAppPopup(Lang.instance.getKey("boost_no_enough_gold"));
                BonusFifteenLevelManager.instance.boost.SetPassiveAll();
            }
        }

    }

    /// <summary>
    /// Clears the single tapped cell with the same delete, fall and refill order as a normal merge,
    /// but with no upgrade and no score.
    /// </summary>
    public IEnumerator boostThunderstorm(int x,int y){
        Settings.isGameBusy=true;
        List<Vector2> coordinats=new List<Vector2>();
        coordinats.Add(new Vector2(x, y));
        removeConnection (x, y);
        DeleteBlocks (coordinats, x, y,0.25f);
        yield return new WaitForSeconds (0.25f);
        DestroyBlocks (coordinats);
        FallBlocks ();
        yield return new WaitForSeconds (0.05f);
        PutNewBlocks ();
        yield return new WaitForSeconds (0.25f);
        makeConnection();
        BonusFifteenLevelManager.instance.boost.SetPassiveAll();
        // A boost use counts as a move; it meets no goal, so only the move limit and a stuck
        // board are checked.
        moveCount++;
        BonusFifteenLevelManager.instance.updateMoveCount();
        StartCoroutine(Settings.instance.activateGame(0.25f));
        if(checkMoveCountReached()){
            BonusFifteenLevelManager.instance.GameOver();
        }
        else if(checkGameOver()){
            shakeBoard();
            StartCoroutine (shuffleBoard());
        }
    }

    public void thunderstormClicked(){

    }
    /// <summary>
    /// Shows each whole number from from to to, waiting time/(to-from+1) between steps. Counting 0
    /// to 9 over 1 s shows ten values 0.1 s apart; nothing is shown when to is below from.
    /// </summary>
    public IEnumerator incrementText(Text text, int from, int to, float time) {

         int increment = to - from;
         int length = Mathf.CeilToInt(to - from);
         for (int i = from; i <= to; i++)
         {
             text.text = i.ToString();
             yield return new WaitForSeconds(time / (length+1));
         }
     }
    //==============================================================
    
    //====

    private List<Vector2> getSquareBonusMatrix(int xcoor,int ycoor,int spread){
        // Returns the centre followed by every cell of the square within spread of it, clipped to
        // the board, so the centre appears twice. Example: (1,1) with spread 1 clips to x and y in
        // 1..2 and returns 5 entries.
        var resultCoordinats=new List<Vector2>();
        resultCoordinats.Add(new Vector2(xcoor, ycoor));
        var x0 = xcoor-spread;
        var x1 = xcoor+spread;
        var y0 = ycoor-spread;
        var y1 = ycoor+spread;
        if(x0<1){
            x0=1;
        }
        if(y0<1){
            y0=1;
        }
        if(x1>Settings.columns){
            x1=Settings.columns;
        }
        if(y1>Settings.rows){
            y1=Settings.rows;
        }
        for (var x = x0; x <= x1; x++){
            for (var y = y0; y <= y1;y++){
                resultCoordinats.Add(new Vector2(x, y));
            }	 
        }
        return resultCoordinats;

    }

    /// <summary>
    /// No clipping is done, so for a cell on the board edge the list holds index 0 or columns+1 and
    /// rows+1, which must still be valid indices of the 9×9 matrices.
    /// </summary>
    private List<Vector2> getPlusBonusMatrix(int x,int y){
        var resultCoordinats=new List<Vector2>();
        resultCoordinats.Add(new Vector2(x, y));
        resultCoordinats.Add(new Vector2(x-1, y));
        resultCoordinats.Add(new Vector2(x+1, y));
        resultCoordinats.Add(new Vector2(x, y-1));
        resultCoordinats.Add(new Vector2(x, y+1));
        return resultCoordinats;
    }

    /// <summary>
    /// Clears the 3×3 square around (x, y). The clicked block grows and then shrinks away, while
    /// the other blocks play bonusFifteenTrans, lose their tag and are set to 0 in the matrix; the
    /// shared destroy, fall and refill steps follow.
    /// </summary>
    public IEnumerator type4Bonus (int bonusCount,int x, int y) {
        Settings.isGameBusy=true;
        List<Vector2> coordinats = getSquareBonusMatrix(x, y, 1);
        // Walls and empty cells stay as they are.
        coordinats.RemoveAll(c => boardMatrix[(int)c.x, (int)c.y] == 70 || boardMatrix[(int)c.x, (int)c.y] == 80);
        SoundManager.instance.PlaySound("magicSound");
        foreach(var item in coordinats){
                removeConnection ((int)item.x, (int)item.y);
        }
        yield return new WaitForSeconds(0.1f);
        var clickedObject=getBlockObject(x, y);
        if(clickedObject!=null){
            clickedObject.transform.DOScale(new Vector3(1.23f, 1.23f, 0), 0.1f).SetEase(Ease.InQuad);
            foreach(var item in coordinats){
                var obj=getBlockObject((int)item.x, (int)item.y);
                if(obj!=null){
                    if(item.x==x && item.y==y){
                        continue;
                    }
                    obj.GetComponent<BlockManager>().bonusFifteenTrans(0.2f);
                    obj.tag="Untagged";

                }       
                boardMatrix[(int)item.x, (int)item.y]=0;
                
            }
            yield return new WaitForSeconds(0.1f);
            clickedObject.transform.DOScale(new Vector3(0,0, 0), 0.4f).SetEase(Ease.InQuad).OnComplete(()=>{Destroy(clickedObject);});
        }
        
        yield return new WaitForSeconds(0.4f);
        // This loop zeroes the cells again, which also covers the case where the clicked object
        // was missing and the first loop did not run.
        foreach(var item in coordinats){
            var obj=getBlockObject((int)item.x, (int)item.y);
            if(obj!=null){
                obj.transform.DOScale(new Vector3(0,0, 0), 0.3f);
                
            }       
            boardMatrix[(int)item.x, (int)item.y]=0;
        }

        yield return new WaitForSeconds (0.3f);
        DestroyBlocks (coordinats);
        FallBlocks ();
        yield return new WaitForSeconds (0.05f);
        PutNewBlocks ();
        yield return new WaitForSeconds (0.25f);
        //============
        
        LeanTween.cancel("blink");
        makeConnection ();
        StartCoroutine (Settings.instance.activateGame (0.3f));
        checkLightup ();

    }
    //====
    public bool checkGameOver () {
		// True when no block has a group large enough to click, using the same threshold as
		// checkBoardClick; walls, empty cells and 0 cells are skipped.
		int gameOverInt = 0;
        for (int x = 1; x < Settings.columns+1; x++){
            for (int y = 1; y <Settings.rows+1;y++){
                if (boardMatrix [x, y] != 0 && boardMatrix[x,y]!=70 && boardMatrix[x,y]!= 80) {
					List<Vector2> coordinats = getConnectionMatrix (x, y);//Store cooridnats in this list, if there is not connection, it should request "getNeighborMatrix" method. But that is not important now.
					if (coordinats.Count >= Settings.minimumConnectionCount-1) {
						gameOverInt++;
					}
                }
            }	 
        }
        return gameOverInt == 0;//Returns false when connection is found
    }

    /// <summary>
    /// Gives every block object a short rotation punch before a shuffle; cells without an object
    /// are skipped.
    /// </summary>
    public void shakeBoard () {
        //shake all of them
        for (int x = 1; x < Settings.columns+1; x++){
            for (int y = 1; y <Settings.rows+1;y++){
                GameObject goTemp = getBlockObject (x, y);
                if (!goTemp) {
                    continue;
                }
                goTemp.transform.DOPunchRotation (new Vector3 (0, 0, 10), 0.1f, 7, 1);
            }	 
        }
	}

    public IEnumerator shuffleBoard () {
        // Every cell that is not a wall or empty cell takes part. newList keeps the original order
        // as destinations, and for each destination a random unused source is drawn, so the result
        // is a permutation. Each moved object keeps its own type, is renamed to its destination
        // cell and slides there; boardFix then rebuilds the matrices from those names.
        removeConnection ();//In case of there is some leds, first we should kill them.
        yield return new WaitForSeconds (0.1f);

        //----
        List<Vector2> shuffleList = new List<Vector2> ();
        // tempBoardMatrix holds each source's type as it was before any move, since the loop
        // changes objects while it still reads other sources.
        int[,] tempBoardMatrix = new int[10,10];
        GameObject[,] tempBlockObjectHolder = new GameObject[10,10];
        for (int x = 1; x < Settings.columns+1; x++){
            for (int y = 1; y <Settings.rows+1;y++){
                tempBoardMatrix[x,y] = boardMatrix[x,y];
                tempBlockObjectHolder[x,y] = blockObjectHolder[x,y];
                //don't shuffle walls and empty cells
                if(boardMatrix[x,y]!=70 && boardMatrix[x,y]!=80){
                    shuffleList.Add(new Vector2 (x, y));
                }
            }	 
        }
        List<Vector2> newList = new List<Vector2>(shuffleList);
        
        //randomize the position
        int count = newList.Count;
        for (int i = 0; i < count; i++) {
            Vector2 r = shuffleList[Random.Range(0,shuffleList.Count)];
            shuffleList.Remove(r);
            int currentX = (int)r.x;
            int currentY = (int)r.y;
            int nextNewX = (int)newList[i].x;
            int nextNewY = (int)newList[i].y;
            //*************************************
            GameObject goTemp = getBlockObject(currentX,currentY);
            if (goTemp != null) {

                goTemp.GetComponent<BlockManager> ().type = tempBoardMatrix[currentX, currentY];
                // Two objects can share a name until the loop ends. The names are unique again
                // only once every object has its destination name, so boardFix must run after the
                // loop.
                goTemp.name = "block_" + nextNewX + nextNewY;
                goTemp.transform.DOLocalMove (new Vector3 (nextNewX*blockSize, nextNewY*blockSize),0.25f).SetEase(Ease.OutQuad);
            }

        }
        boardFix();
        yield return new WaitForSeconds (0.25f);
        // Each retry is a nested shuffle that this loop waits for, so one shuffle runs at a time.
        while (checkShuffle ()) {
            yield return StartCoroutine (shuffleBoard ());
            yield return new WaitForSeconds (0.35f);
        }
        makeConnection ();
    }
    
    /// <summary>
    /// Uses the same test as checkGameOver; shuffleBoard repeats while this returns true.
    /// </summary>
    public bool checkShuffle () {
		int gameOverInt = 0;
        for (int x = 1; x < Settings.columns+1; x++){
            for (int y = 1; y <Settings.rows+1;y++){
                if(boardMatrix[x,y] != 70 && boardMatrix[x,y] !=80 &&boardMatrix[x,y]!=0){
                    List<Vector2> coordinats = getConnectionMatrix (x, y);//Store cooridnats in this list, if there is not connection, it should request "getNeighborMatrix" method. But that is not important now.
                    if (coordinats.Count >= Settings.minimumConnectionCount-1) {
                        gameOverInt++;
                    }
                }
            }	 
        }
        return gameOverInt == 0;//Returns false when connection is found
    }

    /// <summary>
    /// Finds every block by its name "block_" + x + y and copies its BlockManager type and object
    /// into the matrices; cells with no such object or no BlockManager keep their old values. Walls
    /// and empty cells are then written again from the level, so they hold 70 and 80 whatever the
    /// found objects report.
    /// </summary>
    public void boardFix () {
		for (int x = 1; x < Settings.columns+1; x++){
            for (int y = 1; y <Settings.rows+1;y++){
                GameObject goTemp = GameObject.Find ("block_" + x + y);       //First, we should fix all the dictionary back to normal.          
                if (!goTemp) {
                    continue;
                }
                BlockManager tempBM =  goTemp.GetComponent<BlockManager> ();
                if (!tempBM) {
                    continue;
                }
                boardMatrix[x,y] = tempBM.type;
                blockObjectHolder [x, y] = goTemp;
            }	 
        }
         foreach (var empty in BonusFifteenLevelsManager.activeLevel.empty)
        {
            boardMatrix[empty[0], empty[1]]=80;
        }
        foreach (var wall in BonusFifteenLevelsManager.activeLevel.wall)
        {
            boardMatrix[wall[0], wall[1]]=70;
        }

	}
    public void setupScene(){
        // The goal flags are cleared before BoardSetup, since checkGoalCompleted skips goals
        // already marked.
        goal1Passed=false;
        goal2Passed=false;
        goal3Passed=false;
        goal4Passed=false;
       goal5Passed=false;
		StartCoroutine (BoardSetup());
	}
//===============================
    public Dictionary<int,int> newBlockWeights(){
        
        // Passes the current weights for types 1 to 8 in order, and 0 for four further slots.
        return WeightedRandomizer.weightCalculationMore(Settings.type1PercentageBonusFifteenGame, Settings.type2PercentageBonusFifteenGame, Settings.type3PercentageBonusFifteenGame, Settings.type4PercentageBonusFifteenGame, Settings.type5PercentageBonusFifteenGame, Settings.type6PercentageBonusFifteenGame, Settings.type7PercentageBonusFifteenGame, Settings.type8PercentageBonusFifteenGame,0,0,0,0);
       
    }

    //============
    public void PutNewBlocks (){
        // Weights are read once per refill, so a change made by updateProbability applies from the
        // next call. Every cell still 0 gets a new block; type 5 blocks get 50 as the last
        // createBlock argument, and all others get 1.
        var tempDictionary=newBlockWeights();
        for (int x = 1; x < Settings.columns+1; x++){

            for (int y = 1; y <Settings.rows+1;y++){
                if(boardMatrix [x, y] == 0){
                    int newBlockType = WeightedRandomizer.From(tempDictionary).TakeOne();
                    if(moveCount==forceType5MoveCount){
                        newBlockType=5;
                        forceType5MoveCount=-1;
                    }
                    if(newBlockType==5){//wait for create new type4blocks,need trans
                        createBlock (x, y, newBlockType,50);

                    }else{
                        createBlock (x, y, newBlockType,1);
                    }
                }
            }	 

        }
    }

    
    //==============================================================
    public void makeConnection () {
		// For each block in a clickable group, tells its BlockManager which of its four neighbours
		// share its type; blocks outside such groups have their connection removed. The bounds
		// tests keep neighbour reads inside 1..columns and 1..rows, and walls or empty cells never
		// equal a block type.
		for (int x = 1; x < Settings.columns+1; x++){
            for (int y = 1; y <Settings.rows+1;y++){//checks only if box is existing and is not a wall or empty cell
				if (boardMatrix[x,y] != 0 && boardMatrix[x,y]!=70 && boardMatrix[x,y] != 80) {
					List<Vector2> coordinates = getConnectionMatrix (x, y);
					if (coordinates.Count >= Settings.minimumConnectionCount-1) {
                        //Check for the same blocks next to this block.
						bool isUpExist = false;
						bool isRightExist = false;
						bool isDownExist = false;
						bool isLeftExist = false;
						if ( y < Settings.rows && boardMatrix[x, y + 1] == boardMatrix[x, y]) {
							isUpExist = true;
						}
						if (x < Settings.columns && boardMatrix[x + 1, y] == boardMatrix[x, y]) {
							isRightExist = true;
						}
						if (y > 1 && boardMatrix[x, y - 1] == boardMatrix[x, y]) {
							isDownExist = true;
						}
						if (x > 1 && boardMatrix[x - 1, y] == boardMatrix[x, y]) {
							isLeftExist = true;
						}
						
						var blockObject = getBlockObject (x, y);
						if (blockObject != null) {
							blockObject.GetComponent<BlockManager> ().makeConnection(isUpExist, isRightExist, isDownExist, isLeftExist);
						}

					}
                    else{
                        var blockObject = getBlockObject (x, y);
                        if (blockObject != null) {
                            blockObject.GetComponent<BlockManager> ().removeConnection();
                        }

                    }
                }
            }	 
        }
	}

    //==============================================================
    //============
    public void createBlock (int x, int y,  int type,int number=1) {
        // Type 0 becomes a random 1 or 2, since the integer Random.Range excludes its upper bound.
        if(type == 0){
            type = Random.Range(1,3);    
        }
        boardMatrix[x,y] = type;
        // The prefab is found by reflection on the public field "mblock" + type, so type must have
        // such a field (1 to 12, 70 or 80). For any other value, GetField returns null and the
        // call fails.
        GameObject goTemp = (GameObject) this.GetType().GetField("mblock" + type.ToString()).GetValue(this);
        float kX = x * blockSize;
        float kY = y * blockSize;
        // The block starts two cells above its target. SetParent with worldPositionStays false
        // keeps these numbers as local coordinates, and the tween then slides the block down to
        // (kX, kY) in 0.25 s.
        GameObject gO = Instantiate (goTemp, new Vector3 (kX, blockSize * (y + 2), 0), Quaternion.identity);
        gO.name = "block_" + x + y;
        gO.transform.position = new Vector3(kX,blockSize * (y + 2));
        gO.transform.SetParent (boardHolder, false);
        // Walls (70) and empty cells (80) skip setNumber.
        if(type<=15){
            gO.GetComponent<BlockManager> ().setNumber(type,true);    
        }
        blockObjectHolder[x,y] = gO;
     gO.transform.DOLocalMove (new Vector3 (kX, kY),0.25f).SetEase(Ease.Linear);
    }
    //============
    
}

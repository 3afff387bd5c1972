/*
 * Game-over popup for the MakeFifteen mode. On Start it points the back button at the Home scene
 * and replays the finished board, read from PlayerPrefs, block by block with color and spin
 * tweens. The parsed numbers are kept in boardMatrix, which the flood-fill pair checkNeighbour and
 * getConnectionMatrix read so makeConnection can link equal neighbours in groups that reach
 * Settings.minimumConnectionCount. The other public methods serve popup buttons and rewarded-ad
 * callbacks: retry, gold reward, sharing and the in-app popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MakeFifteenGameOverPopup : MonoBehaviour
{
    int[,] boardMatrix;
    void Start()
    {
        var popup=this.GetComponent<Popup>();
        // Back on this popup loads the Home scene.
        popup.onBackButtonCallback+= delegate(){
            Transition.LoadLevel("Home", 1.0f, ThemeManager.theme.A1);
        };
        // The board replay runs as a coroutine so blocks can appear one after another across
        // frames.
        StartCoroutine(createBoardImage());
    }
    public void retryGame(){
        MakeFifteenManager.instance.InitGame();
        Settings.instance.sendAnalyticsEvent("MakeFifteen", "Restart","score", MakeFifteenManager.instance.score);
    }
    string fileName="screenshot.png";
    public void clicked2x()
    {
        // Hides the 2xStar child so the offer is no longer shown on this popup.
        this.gameObject.transform.Find("2xStar").gameObject.SetActive(false);
        Settings.instance.sendAnalyticsEvent("MakeFifteen", "GameOverRewarded", "clicked", 0L);
    }
    public void rewardedDisplayed ()
    {
        int incrementCount=15;
        GoldManager.increment(incrementCount);
        this.gameObject.transform.Find("goldGroup/gold").GetComponent<Text>().text=GoldManager.count().ToString();
        // The goldGroup label shows the new stored total, while the earned label adds 15 to
        // whatever number it already shows, e.g. "30" becomes "45"; a non-numeric earned label
        // makes int.Parse throw.
        this.gameObject.transform.Find("BoardGroup/earned/gold").GetComponent<Text>().text=(int.Parse(this.gameObject.transform.Find("BoardGroup/earned/gold").GetComponent<Text>().text)+incrementCount).ToString();
    }
    public void rewardedClosed ()
    {
    }
    public void shareImage()
    {
        string boardText=PlayerPrefs.GetString("Game.boardTextForEndless");
    }
    public System.Collections.IEnumerator shareAfter(float second) {
        // Waits the given number of seconds, then hands screenshot.png from the persistent data
        // folder to NativeShare with the hashtag as text.
        yield return new WaitForSeconds(second);
        NativeShare.Share("#galdador",Application.persistentDataPath+"/"+fileName,string.Empty,string.Empty);
    }
    public void openInAppPopup(){
        Settings.instance.showInAppPopup(string.Empty);
    }
    private static OnBackButton backButtonCallback;
    public System.Collections.IEnumerator createBoardImage() {
        // One extra row and column on each side stay zero; real cells use indices 1..columns and
        // 1..rows, matching the bounds checks in checkNeighbour and makeConnection.
        boardMatrix=new int[Settings.columns+2,Settings.rows+2];
        yield return new WaitForSeconds(0.5f);
        // Each block entry is "x;y;connectionCount;number", with entries separated by '|'. An empty or
        // malformed string makes int.Parse throw and ends the coroutine partway through.
        var boardText=PlayerPrefs.GetString("Game.boardTextForMakeFifteen");
        var boardBlocks=boardText.Split('|');
        foreach (var item in boardBlocks)
        {
            var block=item.Split(';');
            int x=int.Parse(block[0]);int y=int.Parse(block[1]);
            int connectionCount=int.Parse(block[2]);
            int number=int.Parse(block[3]);
            boardMatrix[x,y]=number;
            var color=ThemeManager.GetThemeColor("M",number);
            // Block objects are named by joining x and y, e.g. x=2, y=3 gives block_23.
            var blockGO=this.gameObject.transform.Find("BoardGroup/BoardImage/block_"+x.ToString()+y.ToString()).gameObject;
            blockGO.GetComponent<BlockManager>().setNumber(connectionCount,true);
            blockGO.transform.Find("upBlock").GetComponent<Image>().DOColor(color,0.3f);
            blockGO.transform.Find("downBlock").GetComponent<Image>().DOColor(color,0.3f);
            blockGO.transform.Find("leftBlock").GetComponent<Image>().DOColor(color,0.3f);
            blockGO.transform.Find("rightBlock").GetComponent<Image>().DOColor(color,0.3f);
            // Each block spins a full turn in 0.6 s while its four sides fade to its number's
            // color; the 0.005 s wait staggers the start of each block's animation.
            blockGO.transform.DORotate(new Vector3(0,0,360),0.6f,RotateMode.LocalAxisAdd);
            yield return new WaitForSeconds(0.005f);
        }
    }
    /// <summary>
    /// Returns the other cells in the same-number group of (x,y). The flood fill re-adds the start
    /// cell whenever a neighbour matches, so it is removed here; e.g. (1,1) and (1,2) both holding
    /// 5 yield [(1,2)], count 1, and an isolated cell yields an empty list.
    /// </summary>
    List<Vector2> getConnectionMatrix(int x,int y){
        List<Vector2> allCoordinats=new List<Vector2>();
        checkNeighbour(ref allCoordinats,x,y);
        allCoordinats.Remove(new Vector2(x,y));
        
        return allCoordinats;
    }
    public void makeConnection(){
        for(int i=1;i<Settings.columns+1;i++){
            for(int j=1;j<Settings.rows+1;j++){
                 var connections=getConnectionMatrix(i,j);
                // The count excludes the cell itself, so this tests whether the whole group has at
                // least minimumConnectionCount cells; with a minimum of 3, a group of three equal
                // cells qualifies.
                if(connections.Count>=Settings.minimumConnectionCount-1){
                    bool up=false;bool right=false;bool down=false;bool left=false;
                    // Each side links only to an equal orthogonal neighbour inside the playing
                    // area; the index checks keep the zero border out of the comparison.
                    if(j!=Settings.rows&&boardMatrix[i, j+1]==boardMatrix[i,j]){
                        up=true;
                    }
                    if(i!=Settings.columns&&boardMatrix[i+1, j]==boardMatrix[i,j]){
                        right=true;
                    }
                    if(j!=1&&boardMatrix[i, j-1]==boardMatrix[i,j]){
                        down=true;
                    }
                    if(i!=1&&boardMatrix[i-1, j]==boardMatrix[i,j]){
                        left=true;
                    }
                    this.gameObject.transform.Find("BoardGroup/BoardImage/block_"+(i)+(j)).GetComponent<BlockManager>().makeConnection(up,right,down,left);
                }else{
                    this.gameObject.transform.Find("BoardGroup/BoardImage/block_"+(i)+(j)).GetComponent<BlockManager>().removeConnection();
                }
            }
        }
    }
    /// <summary>
    /// Depth-first flood fill: it adds each orthogonal neighbour within 1..columns and 1..rows that
    /// holds the same number as (x,y) and is not yet listed, then recurses from it, so the list
    /// ends up holding the whole connected group. Recursion depth can reach the group size.
    /// </summary>
    void checkNeighbour(ref List<Vector2> allCoordinats,int x,int y,int[,] matrix=null){
        int value=boardMatrix[x,y];
        if(y<Settings.rows){
            if (boardMatrix[x, y + 1] == value) {
                if(!checkExist(allCoordinats,x, y+1)){
                    allCoordinats.Add(new Vector2(x,y+1));
                    checkNeighbour(ref allCoordinats,x,y+1);
                }
            }
        }
        if(y>1){
            if (  boardMatrix[x, y - 1] == value) {
                if(!checkExist(allCoordinats,x, y-1)){
                    allCoordinats.Add(new Vector2(x,y-1));
                    checkNeighbour(ref allCoordinats,x,y-1); 
                }
            }
        }
        if(x>1){
            if ( boardMatrix[x-1, y] == value) {
                if(!checkExist(allCoordinats,x-1, y)){
                    allCoordinats.Add(new Vector2(x-1,y));
                    checkNeighbour(ref allCoordinats,x-1,y);
                }
            }
        }
        if(x<Settings.columns){
            if ( boardMatrix[x+1, y] == value) {
                if(!checkExist(allCoordinats,x+1, y)){
                    allCoordinats.Add(new Vector2(x+1,y));
                    checkNeighbour(ref allCoordinats,x+1,y);
                }
            }
        }
    }
    /// <summary>
    /// Linear scan by coordinates; the flood fill uses it to avoid revisiting cells.
    /// </summary>
    bool checkExist(List<Vector2> coordinats,int x,int y){
        foreach(var item in coordinats){
            if(item.x==x&&item.y==y){
                return true;
            }
        }
        return false;
    }
}

/*
 * Runs one attempt at a level in level mode. It reads the chosen level and the mode flags, then
 * sets up the goal bar, the board scale and position, the boosts and the score display before
 * LevelBoardManager builds the board. Its public methods for moves, score and goal animations keep
 * the level bar current. GameOver and LevelSuccess open the result popups, and LevelSuccess also
 * records progress and stars through LevelsManager and pays gold. Retry and next level both go
 * back through InitGame, which rebuilds everything from tableLevel, so every attempt starts from a
 * fresh copy of the table level.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using com.adjust.sdk;
using Lolo;

public class LevelManager : MonoBehaviour {

    #region Public Variables
    /// <summary>
    /// Singleton set in Awake. The popup controllers reach the manager through it.
    /// </summary>
    public static LevelManager instance;
    public LevelBoardManager boardScript;
    public GameObject levelPassedPrefab;
    public GameObject dailyPassedPrefab;
    public GameObject gameOverPrefab;
    public GameObject dailyGameOverPrefab;
    public static bool reachedFirstCheckpoint = true;
    public GameObject levelBlockGrid;
    /// <summary>
    /// levelBlock1 to levelBlock5 are read by name through reflection in putLevelBlock, so goal
    /// type n needs a field named levelBlockn. Renaming these fields breaks the level bar.
    /// </summary>
    public GameObject levelBlock1;
    public GameObject levelBlock2;
    public GameObject levelBlock3;
    public GameObject levelBlock4;
    public GameObject levelBlock5;
    /// <summary>
    /// Reset on each InitGame. The move figures shown come from boardScript.moveCount instead.
    /// </summary>
    public int moveCount;
    public int bonusCount;
    /// <summary>
    /// The copy of tableLevel being played. addMove raises its moveLimit during the attempt.
    /// </summary>
    public Level currentLevel;
    public int level;
    /// <summary>
    /// Static, so it keeps counting across scene reloads in one run of the app. InitGame adds one
    /// per attempt.
    /// </summary>
    public static int sessionCount;
    public int score;
    public int bestScore;
    /// <summary>
    /// Cleared by InitGame and set when a rewarded ad is shown, so it only reflects the current
    /// attempt.
    /// </summary>
    public bool videoAdClicked;
    public Boost boost;
    public static bool tutorialMode;
    #endregion

    private Text bestScoreTM;
    private Text scoreTM;
    private Text goldText;
    // The level as the level table holds it; each attempt plays a copy of it (currentLevel).
    private Level tableLevel;

    void Awake()
    {
        #region singleton
        // Keeps the first instance. A second manager destroys its own GameObject, though Destroy
        // is deferred, so the rest of Awake still runs for it.
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
        #endregion
        // Makes sure the game-count key exists. InitGame adds one to it per attempt, and
        // checkInterstitialStatus reads it.
        if (!PlayerPrefs.HasKey("Game.levelGameCount")|| PlayerPrefs.GetInt("Game.levelGameCount")==0)
            PlayerPrefs.SetInt("Game.levelGameCount", 0);
        
        ThemeManager.instance.ApplyActiveTheme();
        boost = gameObject.GetComponent<Boost>();
        // UI is found by fixed scene paths. If any of these objects is renamed, Find returns null
        // and the GetComponent calls throw.
        levelBlockGrid = GameObject.Find("Canvas/CenterGroup/levelBar/blockGrid");
        bestScoreTM = GameObject.Find("Canvas/CenterGroup/ScoreGroup/bestScore").GetComponent<Text>();
        scoreTM = GameObject.Find("Canvas/CenterGroup/ScoreGroup/score").GetComponent<Text>();
        goldText = GameObject.Find("Canvas/CenterGroup/ScoreGroup/gold").GetComponent<Text>();
    }

    public void OnApplicationPause(bool isPause)
    {
        if (isPause == false)
        {
            StartCoroutine(StartBannerAfter(10f));
        }
    }
    
    public IEnumerator StartBannerAfter(float seconds){

        yield return new WaitForSeconds(seconds);
        yield break;
    }
    
    // Use this for initialization
    void Start()
    {
        // Captures the level chosen before the scene loaded as tableLevel, then derives the mode
        // flags from selectedLevelMode: 2 is spin, 3 is timed, 4 is two-connection and 5 is daily.
        // Any other value leaves all four false.
        boardScript = GetComponent<LevelBoardManager>();
        Settings.gameMode = GameModes.Level;
        tableLevel = LevelsManager.activeLevel;
        LevelsManager.isSpinMode = false;
        LevelsManager.is2ConnectionMode = false;
        LevelsManager.isTimeMod = false;
        LevelsManager.isDailyMode = false;

        LevelsManager.isSpinMode = LevelsManager.selectedLevelMode == 2;
        LevelsManager.isTimeMod = LevelsManager.selectedLevelMode == 3;
        LevelsManager.is2ConnectionMode = LevelsManager.selectedLevelMode == 4;
        LevelsManager.isDailyMode = LevelsManager.selectedLevelMode == 5;
       
        InitGame();
    }

    public void updateGoldText()
    {
        if (goldText != null) {
            goldText.text = GoldManager.count().ToString ();
        }
    }

    /// <summary>
    /// Runs at scene start and again for retry and next level, so it must reset every per-attempt
    /// value. The level bar, the board layout and Settings.minimumConnectionCount are all set
    /// before boardScript.setupScene builds the board.
    /// </summary>
    public void InitGame()
    {
        // The attempt plays a copy, so the move boost and the spins leave the level table as it is.
        currentLevel = LevelsManager.activeLevel = tableLevel.Copy();
        Adjust.trackEvent(new AdjustEvent ("YOUR_ADJUST_EVENT_TOKEN_1"));
        videoAdClicked = false;
        // The count lives in PlayerPrefs and persists between sessions. While it reads 1,
        // checkInterstitialStatus reports no ad time, so the very first recorded attempt never
        // raises the ad flag.
        PlayerPrefs.SetInt("Game.levelGameCount", PlayerPrefs.GetInt("Game.levelGameCount")+1);

        Settings.instance.sendAnalyticsEvent("Mod" + LevelsManager.activeLevel.mod.ToString(), "Level" + LevelsManager.activeLevel.level.ToString(), "GameStarted");
        if (Settings.isMusicActive)
            SoundManager.instance.PlayBackgroundMusic ();
        
        updateGoldText();
        requestInterstitials();
        // Shows the stored best score and copies it into bestScore, which updateScore compares
        // against.
        GameObject.Find("Canvas/CenterGroup/ScoreGroup/bestScore").GetComponent<Text>().text = PlayerPrefs.GetInt("Game.bestScoreLevel").ToString();
        bestScore = PlayerPrefs.GetInt("Game.bestScoreLevel");
        GameObject.Find("Canvas/CenterGroup/ScoreGroup/score").GetComponent<Text>().text = "0";
        Settings.isGameBusy = false;
        score = 0;
        moveCount = 0;
        sessionCount += 1;
        // Clears any boost chosen in the last attempt before prepareBoosts sets the prices.
        Boost.activeBoost = BoostType.None;
        instance.boost.SetPassiveAll();

        // A daily level is marked played as soon as the attempt starts, not when it ends.
        if (LevelsManager.isDailyMode) {
            GameObject.Find ("Canvas/CenterGroup/levelBar/levelText").GetComponent<Text> ().text = Lang.instance.getKey ("daily_level");
            LevelsManager.setDailyLevelPlayed ();
        } else {
            GameObject.Find ("Canvas/CenterGroup/levelBar/levelText").GetComponent<Text> ().text = string.Format(Lang.instance.getKey ("level_current_level"), currentLevel.level);
        }
        GameObject.Find("Canvas/CenterGroup/Buttons").transform.Find("RetryButton").gameObject.SetActive(false);
        // In timed mode the move label reads as time, and the same counter later shows timeLeft
        // from addMove.
        GameObject.Find("Canvas/CenterGroup/levelBar/moveGroup/Text").GetComponent<Text>().text = (LevelsManager.isTimeMod) == false ? Lang.instance.getKey("level_move") : Lang.instance.getKey("level_time");

        AdjustEvent adjustEvent = new AdjustEvent ("YOUR_ADJUST_EVENT_TOKEN_2");
        Adjust.trackEvent (adjustEvent);
        prepareLevelBar();
        prepareLevelBoard();
        prepareBoosts();
        // Two-connection mode lowers the smallest match to 2. Every other mode uses 3.
        Settings.minimumConnectionCount = LevelsManager.is2ConnectionMode == false ? 3 : 2;
        boardScript.setupScene();
        Settings.instance.sendAnalyticsScreen("mod" + LevelsManager.activeLevel.mod.ToString() + "_level" + LevelsManager.activeLevel.level.ToString());

    }

    /// <summary>
    /// Picks the board scale from the larger of rows and columns, and the position from the exact
    /// rows-by-columns pair, for sizes 6 to 8. Example: 7 rows by 8 columns gives a max of 8, so
    /// scale 0.87 and position (-630, -530). Any size outside 6 to 8 keeps the defaults of 1.13 and
    /// (-630, -610).
    /// </summary>
    public void prepareLevelBoard()
    {
        float boardScaleRatioCol = 1.13f;
        float boardScaleRatioRow = 1.13f;
        float boardPosX = -630;
        float boardPosY = -610;
        
        int row_col_count = Mathf.Max(currentLevel.columns, currentLevel.rows);
        Settings.columns = currentLevel.columns;
        Settings.rows = currentLevel.rows;
        
        if (row_col_count == 6)
        {
            boardScaleRatioCol = 1.13f;
            boardScaleRatioRow = boardScaleRatioCol;
        }
        else if (row_col_count == 7)
        {
            boardScaleRatioCol = 1.0f;
            boardScaleRatioRow = boardScaleRatioCol;
        }
        else if (row_col_count == 8)
        {
            boardScaleRatioCol = 0.87f;
            boardScaleRatioRow = boardScaleRatioCol;
        }
        //6-7-8
        //-630x-520, -630x-450
        if (currentLevel.rows == 6 && currentLevel.columns == 6)
        {
            boardPosX = -630;
            boardPosY = -610;
        }
        if (currentLevel.rows == 6 && currentLevel.columns == 7)
        {
            boardPosX = -630;
            boardPosY = -520;
        }
        if (currentLevel.rows == 6 && currentLevel.columns == 8)
        {
            boardPosX = -630;
            boardPosY = -450;
        }


        //-550x-610, -630x-610, -630x-530, -500x-610, -570x-610, -630x-610
        if (currentLevel.rows==7 && currentLevel.columns==6) {
            boardPosX= -550;
            boardPosY= -610;
        }
        if (currentLevel.rows==7 && currentLevel.columns==7) {
            boardPosX= -630;
            boardPosY= -610;
        }
        if (currentLevel.rows==7 && currentLevel.columns==8) {
            boardPosX= -630;
            boardPosY= -530;
        }

        if (currentLevel.rows==8 && currentLevel.columns==6) {
            boardPosX= -500;
            boardPosY= -610;
        }
        if (currentLevel.rows==8 && currentLevel.columns==7) {
            boardPosX= -570;
            boardPosY= -610;
        }
        if (currentLevel.rows==8 && currentLevel.columns==8) {
            boardPosX= -630;
            boardPosY= -610;
        }

        // The colour count switches the type 3 and type 4 percentages. With 2 colours both are
        // -100, with 3 type 3 is 0 and type 4 is -100, and with 4 both are 0. These Settings
        // values are static, so any other count leaves whatever the last level set.
        if (currentLevel.color == 2) {
            Settings.type3PercentageLevelGame = -100;
            Settings.type4PercentageLevelGame = -100;
        }
        else if (currentLevel.color == 3) {
            Settings.type3PercentageLevelGame = 0;
            Settings.type4PercentageLevelGame = -100;
        }
        else if (currentLevel.color == 4) {
            Settings.type3PercentageLevelGame = 0;
            Settings.type4PercentageLevelGame = 0;
        }

        // Both tweens take 0.1 seconds, so the board settles at its scale and position just after
        // setup.
        GameObject.Find("Canvas/CenterGroup/Board").transform.DOScale(new Vector3(boardScaleRatioCol,boardScaleRatioRow,1), 0.1f);
        GameObject.Find("Canvas/CenterGroup/Board").transform.DOLocalMove(new Vector3(boardPosX,boardPosY,0), 0.1f);
    }

    /// <summary>
    /// Rebuilds the goal blocks from scratch. Each goal array holds a block type at index 0 and a
    /// target count at index 1. The move group is switched on only when the level has a positive
    /// move limit.
    /// </summary>
    public void prepareLevelBar()
    {
        clearLevelBar();

        putLevelBlock(1,currentLevel.goal1[0],currentLevel.goal1[1]);
        putLevelBlock(2,currentLevel.goal2[0],currentLevel.goal2[1]);
        putLevelBlock(3,currentLevel.goal3[0],currentLevel.goal3[1]);
        putLevelBlock(4,currentLevel.goal4[0],currentLevel.goal4[1]);
        putLevelBlock(5,currentLevel.goal5[0],currentLevel.goal5[1]);
        
        if (currentLevel.moveLimit > 0)
        {
            GameObject.Find("Canvas/CenterGroup/levelBar/moveGroup").gameObject.SetActive(true);
            GameObject.Find("Canvas/CenterGroup/levelBar/moveGroup/moveCount").GetComponent<Text>().text = currentLevel.moveLimit.ToString();
        }
    }

    /// <summary>
    /// Sets the boost prices in gold and the move boost label. The label reads +5 in timed mode,
    /// matching the five seconds addMove gives there, and +3 otherwise.
    /// </summary>
    public void prepareBoosts() {
        boost.setBoostGold (BoostType.Thunderstorm, 15);
        boost.setBoostGold (BoostType.Move, 15);
        boost.setBoostGold (BoostType.Magnet, 30);

        if (LevelsManager.isTimeMod) {
            boost.setMoveBoostText ("+5");
        } else {
            boost.setMoveBoostText ("+3");
        }
    }

    /// <summary>
    /// Shows the moves left as moveLimit minus boardScript.moveCount, for example 20 - 7 = 13.
    /// Levels without a move limit show nothing.
    /// </summary>
    public void updateMoveCount()
    {
        if (currentLevel.moveLimit > 0)
        {
            setMoveCount(currentLevel.moveLimit - boardScript.moveCount);
        }
    }

    /// <summary>
    /// Negative values are ignored, so the counter keeps its last value instead of going below
    /// zero.
    /// </summary>
    public void setMoveCount(int moveCount)
    {
        if(moveCount >= 0)
            GameObject.Find("Canvas/CenterGroup/levelBar/moveGroup/moveCount").GetComponent<Text>().text = moveCount.ToString();
    }

    /// <summary>
    /// Takes the prefab from the field named levelBlock plus the type, so type must be 1 to 5. For
    /// any other type GetField returns null and GetValue throws. Goals with a target of 0 or less
    /// get no block. Each block is named goal plus its slot, which blockReachAnimation uses to find
    /// it.
    /// </summary>
    public void putLevelBlock(int goal, int type, int value)
    {
        if (value>0)
        {
            GameObject sourceObject = (GameObject)GetType().GetField("levelBlock"+type).GetValue(this);
            GameObject levelBlock = Instantiate(sourceObject, new Vector3(0, 0, 0), Quaternion.identity);
            levelBlock.transform.Find("Text").GetComponent<Text>().text = value.ToString();
            levelBlock.name = "goal"+goal.ToString();
            // Passing false to SetParent keeps the prefab's local layout so the grid can place the
            // block.
            levelBlock.transform.SetParent(levelBlockGrid.transform, false);
        }
        
    }

    public void clearLevelBar()
    {
        foreach (Transform childTrans in levelBlockGrid.transform) {
            Destroy(childTrans.gameObject);
        }
    }

    /// <summary>
    /// Expects a child named goal plus the slot in the grid. putLevelBlock creates one only for
    /// goals with a positive target.
    /// </summary>
    public void blockReachAnimation(int goal)
    {
        GameObject obj = levelBlockGrid.transform.Find("goal" + goal.ToString()).gameObject;
        
        SoundManager.instance.PlaySound("magicSound");
        obj.transform.DORotate(new Vector3(0, 0, 360), 0.6f, RotateMode.FastBeyond360);
        obj.GetComponentInChildren<Text>().DOColor(new Color32(50, 50, 50, 152), 0.6f);
        obj.GetComponent<Image>().DOColor(ThemeManager.theme.A1, 0.6f);
    }

    /// <summary>
    /// Board clicks run as coroutines on this manager, so deactivating or destroying its GameObject
    /// stops the click handling.
    /// </summary>
    public void gridClicked(int x, int y)
    {
        StartCoroutine(boardScript.checkBoardClick(x, y));
    }

    /// <summary>
    /// Fills the popup's level text before Settings.instance.OpenPrefab opens it, and hides
    /// videoAds on the non-daily popup. Background music stops only when checkInterstitialStatus
    /// reports ad time.
    /// </summary>
    public void GameOver() {
        SoundManager.instance.PlaySound("gameOverSound");
        if (LevelsManager.isDailyMode) {
            dailyGameOverPrefab.transform.Find ("levelText").GetComponent<Text> ().text = Lang.instance.getKey ("daily_level");
            Settings.instance.OpenPrefab (dailyGameOverPrefab);
        } else {
            gameOverPrefab.transform.Find ("levelText").GetComponent<Text> ().text = string.Format(Lang.instance.getKey ("level_current_level"), currentLevel.level);
            gameOverPrefab.transform.Find ("videoAds").gameObject.SetActive (false);
            Settings.instance.OpenPrefab (gameOverPrefab);
        }

        if (checkInterstitialStatus())
            SoundManager.instance.StopBackgroundMusic();
    }

    public void LevelSuccess() {
        SoundManager.instance.PlaySound("bonusAnimation");

        if (LevelsManager.isDailyMode) {
            // A daily level pays 50 gold the first time and 1 gold once it has already been
            // passed. It is marked passed only after the payout, so the check sees the earlier
            // state.
            int goldAmount;
            if (LevelsManager.isDailyLevelPassed ()) {
                goldAmount = 1;
            } else {
                goldAmount = 50;
            }
            dailyPassedPrefab.transform.Find ("gold_row/gold").GetComponent<Text> ().text = goldAmount.ToString ();
            GoldManager.increment (goldAmount);
            updateGoldText ();
            Settings.instance.OpenPrefab (dailyPassedPrefab);
            LevelsManager.setDailyLevelPassed ();
        } else {
            // This code only ever raises the finished-level count and the star record per mod and
            // group. The gold paid equals this run's stars, from 1 to 3.
            int finishedLevelCount = LevelsManager.getFinishedLevel (currentLevel.mod, currentLevel.group);
            if (currentLevel.level > finishedLevelCount) {
                LevelsManager.setFinishedLevel (currentLevel.mod, currentLevel.group, currentLevel.level);
            }
            int levelStarCount = calculateLevelStar ();
            int previousLevelStarCount = LevelsManager.getFinishedLevelStar (currentLevel.mod, currentLevel.group, currentLevel.level);
            if (levelStarCount > previousLevelStarCount) {
                LevelsManager.setFinishedLevelStar (currentLevel.mod, currentLevel.group, currentLevel.level, levelStarCount);
            }
            GoldManager.increment (levelStarCount);
            updateGoldText ();
            levelPassedPrefab.GetComponent<LevelPassedController> ().SetStar (levelStarCount);
            levelPassedPrefab.transform.Find ("Text").GetComponent<Text> ().text = string.Format(Lang.instance.getKey ("level_current_level"), currentLevel.level);
            levelPassedPrefab.transform.Find ("gold_row/gold").GetComponent<Text> ().text = levelStarCount.ToString ();
            Settings.instance.OpenPrefab (levelPassedPrefab);
            if (checkInterstitialStatus ()) {
                SoundManager.instance.StopBackgroundMusic ();
            }
        }
    }
    
    /// <summary>
    /// Stars come from the share of the move limit left unused: one minus moves over limit. A
    /// result of 10% or less gives 1 star, up to 20% gives 2, and more gives 3. Example: 17 moves
    /// of 20 leaves 0.15, so 2 stars. The limit includes moves added by addMove, because
    /// activeLevel is the same copy as currentLevel.
    /// </summary>
    public int calculateLevelStar() {
        float finishRatio = 1f - ((float)boardScript.moveCount / LevelsManager.activeLevel.moveLimit);
        int star = 0;
        if (finishRatio <= 10f / 100f) {
            star = 1;
        } else if (finishRatio <= 20f / 100f) {
            star = 2;
        } else {
            star = 3;
        }
        return star;
    }

    /// <summary>
    /// Once the next number passes the group's Count, the player is told all levels are done and
    /// sent to the Mods scene after 2 seconds. Otherwise tableLevel is replaced before InitGame, so
    /// the new attempt copies the next level.
    /// </summary>
    public void nextLevelClicked() {
        int newLevelNumber = currentLevel.level + 1;
        if (newLevelNumber > LevelsManager.levels [currentLevel.mod] [currentLevel.group].Count) {
            Message.instance.Show (Lang.instance.getKey ("finished_all_level"), MessageType.Info);
            StartCoroutine(Settings.instance.TransitionAfter (2f, "Mods"));
        } else {
            tableLevel = getLevel (currentLevel.mod, currentLevel.group, newLevelNumber);
            LevelsManager.activeLevel = tableLevel;
            InitGame ();
        }
    }
    
    public void retryLevelClicked()
    {
        InitGame();
    }

    /// <summary>
    /// Returns null when level is above the group's Count. nextLevelClicked checks that bound
    /// itself before calling.
    /// </summary>
    public Level getLevel(int mod, string group, int level) {
        if (level <= LevelsManager.levels [mod] [group].Count) {
            return LevelsManager.levels [mod] [group] [level];
        }
        return null;
    }
    
    /// <summary>
    /// The best score follows the score whenever the score reaches it, and both texts count up from
    /// their old values through incrementText. The best is saved to PlayerPrefs on every call, so
    /// it survives an attempt left midway.
    /// </summary>
    public void updateScore(int points)
    {
        int oldScore = score;
        int prevBest = bestScore;
        score += points;
        if (score >= bestScore)
        {
            bestScore = score;
        }
        StartCoroutine(Settings.instance.incrementText(scoreTM, oldScore, score, 0));
        StartCoroutine(Settings.instance.incrementText(bestScoreTM, prevBest, bestScore, 0));
        PlayerPrefs.SetInt("Game.bestScoreLevel", bestScore);
    }

    /// <summary>
    /// In move mode, move raises the attempt's moveLimit and the counter is redrawn: a limit of 20
    /// with 18 used, plus 3, shows 5. In timed mode, timeLeft rises by 5 whatever move is, and the
    /// counter shows the new time.
    /// </summary>
    public void addMove (int move) {
        if(LevelsManager.isTimeMod == false) {
            currentLevel.moveLimit += move;
            updateMoveCount ();
        } else {
            boardScript.timeLeft += 5;
            setMoveCount (boardScript.timeLeft);
        }
    }
    
    /// <summary>
    /// Gives the same reward as the game-over popup: marks the ad as used for this attempt and adds
    /// 15 gold.
    /// </summary>
    public void rewardedDisplayed () {
        videoAdClicked = true;
        GoldManager.increment (15);
    }
    
    /// <summary>
    /// Reports ad time only when the stored game count is not 1 and checkAdSeconds returns true.
    /// Callers stop the background music when it returns true.
    /// </summary>
    public bool checkInterstitialStatus()
    {
        bool isAdsTime = false;
        if (PlayerPrefs.GetInt("Game.levelGameCount") == 1)
            return isAdsTime;
        if (Settings.instance.checkAdSeconds())
        {
            isAdsTime = true;
        }
        return isAdsTime;
    }

    public void requestInterstitials()
    {
    }
}

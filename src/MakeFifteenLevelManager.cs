/*
 * Runs one attempt of the levelled fifteen mode. It builds the board and goal bar from the active
 * level, tracks score, moves and gold, and opens the success, game-over and rewarded-video popups.
 * Start calls InitGame, which copies the level, resets the shared Settings values and counters,
 * and then asks the board component to set up the scene. Retry and next-level run InitGame again.
 * Public methods such as addMove, blockReachAnimation, updateScore, LevelSuccess and GameOver
 * update the bar, the labels and the end state, and gridClicked forwards taps to the board. State
 * is shared through static fields, PlayerPrefs keys and the Settings singleton.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MakeFifteenLevelManager : MonoBehaviour {
	/// <summary>
	/// Set in Awake; a second manager destroys its own GameObject. The passed-level popup reaches
	/// the manager through this field.
	/// </summary>
	public static MakeFifteenLevelManager instance;

	public MakeFifteenLevelBoardManager boardScript;
	public GameObject levelPassedPrefab;
	public GameObject levelBlockGrid;
	public GameObject levelBlock;
	public GameObject gameOverPrefab;
	public GameObject rewardedVideoPopup;
    public GameObject bonusMessageObject;
    public GameObject rewardedContinuePopup;

	/// <summary>
	/// InitGame resets this to zero, but the move counter and star grade read the board's own
	/// moveCount instead.
	/// </summary>
	public int moveCount;

	public int bonusCount;

	public MakeFifteenLevel currentLevel;
	public int level;

	/// <summary>
	/// Static, so it counts InitGame calls across scene loads for as long as the process runs.
	/// </summary>
	public static int sessionCount;
	/// <summary>
	/// When set, ShowGameOverPopup doubles the earned gold, as the noAds preference also does.
	/// </summary>
	public static bool rewardedWatched = false;
	public static bool nextMoveHideMessage = false;

	private Text bestScoreTM;
	private Text scoreTM;
	private Text goldText;
	public int score;
	public int bestScore;
	public bool videoAdClicked = false;

	public Boost boost;

    /// <summary>
    /// Lets hideMessage skip the slide-out when nothing is on screen. It is cleared only once the
    /// slide-out tween completes.
    /// </summary>
    private static bool messageShown = false;

	/// <summary>
	/// Escape, which is also the Android back button, opens the pause popup through the pause
	/// button's opener, unless a settings popup clone already exists.
	/// </summary>
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape)){
			GameObject clone = GameObject.Find("SettingsPopup(Clone)");
			if(clone == null){
				GameObject.Find("Canvas/CenterGroup/Buttons/PauseButton").GetComponent<PopupOpener>().OpenPopup();
			}
		}

	}

	void Awake () {
		if (instance == null) {
			instance = this;
		} else if (instance != this) {
			Destroy (gameObject);
		}
		// Makes sure the game-count key exists, starting at zero.
		if(!PlayerPrefs.HasKey("Game.makeFifteenLevelGameCount") || PlayerPrefs.GetInt("Game.makeFifteenLevelGameCount") == 0){
			PlayerPrefs.SetInt("Game.makeFifteenLevelGameCount",0);
		}
        
		// The lookups below depend on the exact Canvas hierarchy paths, so renaming a node breaks
		// them.
		ThemeManager.instance.ApplyActiveTheme();

		levelBlockGrid = GameObject.Find("Canvas/CenterGroup/levelBar/blockGrid");
		bestScoreTM = GameObject.Find("Canvas/CenterGroup/ScoreGroup/bestScore").GetComponent<Text>();
		scoreTM = GameObject.Find("Canvas/CenterGroup/ScoreGroup/score").GetComponent<Text>();
		goldText = GameObject.Find("Canvas/CenterGroup/ScoreGroup/gold").GetComponent<Text>();
		boost = gameObject.GetComponent<Boost>();

	}

	void Start(){
		// A count of zero means InitGame has never run, because InitGame raises the counter before
		// each game.
		if(PlayerPrefs.GetInt("Game.makeFifteenLevelGameCount") == 0){
			Settings.instance.sendAnalyticsEvent("MakeFifteenLevel","FirstGameStarted",null,0);	
		}

		boardScript = GetComponent<MakeFifteenLevelBoardManager>();
		Settings.gameMode = GameModes.MakeFifteenLevel;
		// currentLevel must be set before InitGame, which looks the level up again by its number.
		currentLevel = MakeFifteenLevelsManager.activeLevel;
		// These are 5x5 defaults; prepareLevelBoard replaces columns and rows with the level's own
		// size.
		Settings.columns = 5;
		Settings.rows = 5;
		Settings.minimumConnectionCount = 2;
		InitGame();

		Settings.instance.sendAnalyticsScreen("MakeFifteenLevel");
	}


	public void OnApplicationPause(bool isPause){
		if(isPause){

		}else{
			StartCoroutine (StartBannerAfter(6f));
		}
	}

    public IEnumerator StartBannerAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);
	}

	public void updateGoldText(){
		// Does nothing when the gold label was not found in Awake.
		if(goldText != null){
			goldText.text = GoldManager.count().ToString();
		}
		
	}

	public void InitGame()
	{
		// Each attempt plays on its own copy of the level, which addMove may raise.
		currentLevel = MakeFifteenLevelsManager.activeLevel = MakeFifteenLevelsManager.getLevel(currentLevel.level).Copy();
		updateGoldText();
		// The counter rises at the start of each game, so throughout the first game it reads 1.
		// checkInterstitialStatus and the first-game gold floor in ShowGameOverPopup both test for
		// that 1.
		PlayerPrefs.SetInt ("Game.makeFifteenLevelGameCount", PlayerPrefs.GetInt ("Game.makeFifteenLevelGameCount") + 1);
		Settings.instance.sendAnalyticsEvent("MakeFifteenLevel","GameStarted",null,0);
		if (Settings.isMusicActive) {
			SoundManager.instance.PlayBackgroundMusic ();
		}



		// Only the first three types get non-zero values, halving from one to the next. The rest
		// are zeroed so static values left by another mode do not carry over.
		Settings.type1PercentageMakeFifteenGame = 2048;
		Settings.type2PercentageMakeFifteenGame = 1024;
		Settings.type3PercentageMakeFifteenGame = 512;
		Settings.type4PercentageMakeFifteenGame = 0;
		Settings.type5PercentageMakeFifteenGame = 0;
		Settings.type6PercentageMakeFifteenGame = 0;
		Settings.type7PercentageMakeFifteenGame = 0;

		Settings.type8PercentageMakeFifteenGame = 0;
		Settings.type9PercentageMakeFifteenGame = 0;
		Settings.type10PercentageMakeFifteenGame = 0;
		Settings.type11PercentageMakeFifteenGame = 0;
		Settings.type12PercentageMakeFifteenGame = 0;

		// Clears any boost chosen during the previous attempt.
		Boost.activeBoost = BoostType.None;
		instance.boost.SetPassiveAll();

		GameObject.Find("Canvas/CenterGroup/levelBar/levelText").GetComponent<Text>().text = string.Format(Lang.instance.getKey("level_current_level"),currentLevel.level);
		GameObject.Find("Canvas/CenterGroup/ScoreGroup/bestScore").GetComponent<Text>().text =  PlayerPrefs.GetInt("Game.bestScoreMakeFifteenLevel").ToString();
		bestScore = PlayerPrefs.GetInt("Game.bestScoreMakeFifteenLevel");
		GameObject.Find("Canvas/CenterGroup/ScoreGroup/score").GetComponent<Text>().text =  "0";

		Settings.isGameBusy = false;
		score = 0;
		moveCount = 0;
		sessionCount++;
		// prepareLevelBoard copies the level's columns and rows into Settings before the board's
		// setupScene runs.
		prepareLevelBar ();
		prepareLevelBoard();
		prepareBoosts();
		boardScript.setupScene();
		requestInterstitials();
	}

	/// <summary>
	/// Scale comes from the larger side: 5 gives 1.35, 6 gives 1.13, 7 gives 1.0 and 8 gives 0.87,
	/// and other sizes keep 1.13. Position is chosen per rows-by-columns pair from 5 to 8, and any
	/// other pair keeps (-630, -610). For example, 6 rows by 8 columns gives scale 0.87 at (-630,
	/// -450).
	/// </summary>
	public void prepareLevelBoard(){

		float boardSizeX = 1.13f;
		float boardSizeY = 1.13f;
    	float boardPosX = -630f;
		float boardPosY = -610f;
		int maxCoordinate = Mathf.Max(currentLevel.columns, currentLevel.rows);

		Settings.columns = currentLevel.columns;
		Settings.rows = currentLevel.rows;

		if(maxCoordinate == 5){
			boardSizeX = 1.35f;
			boardSizeY = boardSizeX;
		}

		if(maxCoordinate == 6){
			boardSizeX = 1.13f;
			boardSizeY = boardSizeX;
		}

		if(maxCoordinate == 7){
			boardSizeX = 1.0f;
			boardSizeY = boardSizeX;
		}

		if(maxCoordinate == 8){
			boardSizeX = 0.87f;
			boardSizeY = boardSizeX;
		}

		if(currentLevel.rows == 5 && currentLevel.columns == 5){
			boardPosX = -630;
			boardPosY = -610;
		}

		if(currentLevel.rows == 5 && currentLevel.columns == 6){
			boardPosX = -630;
			boardPosY = -500;
		}

		if(currentLevel.rows == 5 && currentLevel.columns == 7){
			boardPosX = -630;
			boardPosY = -440;
		}

		if(currentLevel.rows == 5 && currentLevel.columns == 8){
			boardPosX = -615;
			boardPosY = -390;
		}

		if(currentLevel.rows == 6 && currentLevel.columns == 5){
			boardPosX = -530;
			boardPosY = -610;
		}

		if(currentLevel.rows == 6 && currentLevel.columns == 6){
			boardPosX = -630;
			boardPosY = -610;
		}

		if(currentLevel.rows == 6 && currentLevel.columns == 7){
			boardPosX = -630;
			boardPosY = -520;
		}

		if(currentLevel.rows == 6 && currentLevel.columns == 8){
			boardPosX = -630;
			boardPosY = -450;
		}

		if(currentLevel.rows == 7 && currentLevel.columns == 5){
			boardPosX = -490;
			boardPosY = -610;
		}

		if(currentLevel.rows == 7 && currentLevel.columns == 6){
			boardPosX = -550;
			boardPosY = -610;
		}

		if(currentLevel.rows == 7 && currentLevel.columns == 7){
			boardPosX = -630;
			boardPosY = -610;
		}

		if(currentLevel.rows == 7 && currentLevel.columns == 8){
			boardPosX = -630;
			boardPosY = -530;
		}

		if(currentLevel.rows == 8 && currentLevel.columns == 5){
			boardPosX = -410;
			boardPosY = -610;
		}

		if(currentLevel.rows == 8 && currentLevel.columns == 6){
			boardPosX = -500;
			boardPosY = -610;
		}

		if(currentLevel.rows == 8 && currentLevel.columns == 7){
			boardPosX = -570;
			boardPosY = -610;
		}

		if(currentLevel.rows == 8 && currentLevel.columns == 8){
			boardPosX = -630;
			boardPosY = -610;
		}


		// Both tweens take 0.1 seconds, so the board settles almost at once.
		GameObject.Find("Canvas/CenterGroup/Board").transform.DOScale(new Vector3(boardSizeX,boardSizeY, 1f), 0.1f); 
		GameObject.Find("Canvas/CenterGroup/Board").transform.DOLocalMove(new Vector3(boardPosX,boardPosY, 0f), 0.1f); 

	}

	/// <summary>
	/// Destroy is deferred to the end of the frame, so the old goal blocks still exist while the
	/// new ones are added.
	/// </summary>
	public void prepareLevelBar(){
		clearLevelBar();
		putLevelBlock(1 , currentLevel.goal1);
		putLevelBlock(2 , currentLevel.goal2);
		putLevelBlock(3 , currentLevel.goal3);
		putLevelBlock(4 , currentLevel.goal4);
		putLevelBlock(5 , currentLevel.goal5);
		// The move group is only switched on here, for levels whose moveLimit is above zero.
		if(currentLevel.moveLimit > 0){
			GameObject.Find("Canvas/CenterGroup/levelBar/moveGroup").gameObject.SetActive(true);
			GameObject.Find("Canvas/CenterGroup/levelBar/moveGroup/moveCount").GetComponent<Text>().text = currentLevel.moveLimit.ToString();
		}
	}

	public void prepareBoosts(){
		boost.setBoostGold(BoostType.Thunderstorm,15);
		boost.setBoostGold(BoostType.Move,15);
		boost.setMoveBoostText("+3");
		
	}

	/// <summary>
	/// Outside time mode, the amount raises moveLimit on this attempt's level copy, and the counter
	/// shows limit minus moves used. For example, limit 20 with 18 used, then addMove(3), shows 5.
	/// In time mode the argument is ignored: five is added to the board's timeLeft and shown
	/// directly.
	/// </summary>
	public void addMove(int move){
		if(!LevelsManager.isTimeMod){
			currentLevel.moveLimit += move;
			updateMoveCount();
		}else{
			boardScript.timeLeft+=5;
			setMoveCount(boardScript.timeLeft);
		}
	}

	public void updateMoveCount(){

		// Levels with no move limit, 0 or less, leave the counter label untouched.
		if(currentLevel.moveLimit > 0){
			setMoveCount(currentLevel.moveLimit - boardScript.moveCount);
		}

	}

	public void setMoveCount(int moveCount){
		// Negative values are not shown, so once moves pass the limit the label keeps its last
		// value.
		if(moveCount >= 0){
			GameObject.Find("Canvas/CenterGroup/levelBar/moveGroup/moveCount").GetComponent<Text>().text = moveCount.ToString();
		}
	}

	public static int limit = 13;

	/// <summary>
	/// Values of 0 or less create no block. The name "goal" plus the index lets blockReachAnimation
	/// find the block later, and the tag "M" plus the value must exist in the project's tag list or
	/// Unity reports an error.
	/// </summary>
	public void putLevelBlock(int goal, int type){
		if(type > 0){
			GameObject block = Instantiate(levelBlock, new Vector3(0, 0, 0), Quaternion.identity);
			block.transform.Find("Text").GetComponent<Text>().text = type.ToString();
			block.tag = "M" + type;
			ThemeManager.instance.ApplyTheme(block, ThemeManager.instance.GetTheme(ThemeManager.instance.getActiveTheme()), false);
			block.gameObject.name = "goal" + goal.ToString();
			block.transform.SetParent(levelBlockGrid.transform, false);
		}
		
	}

	public void clearLevelBar(){
		foreach (Transform child in levelBlockGrid.transform) {
			Destroy(child.gameObject);
		}
	}
	
	/// <summary>
	/// Expects a goal index that putLevelBlock created a block for. It spins that block one full
	/// turn and fades its text and background to the theme's A1 colour over 0.6 seconds.
	/// </summary>
	public void blockReachAnimation(int goal){
		GameObject block = levelBlockGrid.transform.Find("goal" + goal.ToString()).gameObject;
		SoundManager.instance.PlaySound("magicSound");
		block.transform.DORotate(new Vector3(0f,0f,360f),0.6f,RotateMode.LocalAxisAdd);
		block.GetComponentInChildren<Text>().DOColor(new Color32(50, 50, 50, 152),0.6f);
		block.GetComponent<Image>().DOColor(ThemeManager.theme.A1, 0.6f);
	}

	public void showMessage(string text){
		messageShown = true;
	    bonusMessageObject.transform.Find("Text").GetComponent<Text>().text = text;
		// Slides in from wherever the object sits to x = 0. hideMessage parks it back at -2000 so
		// the next message enters from the left.
		bonusMessageObject.transform.DOLocalMoveX(0f,0.5f).SetEase(Ease.OutBounce);
	}

    public void hideMessage(){
        if(!messageShown){
            return;
        }
        bonusMessageObject.transform.DOLocalMoveX(2000f,0.5f).SetEase(Ease.InBounce).OnComplete(()=>{
			bonusMessageObject.transform.localPosition = new Vector3(-2000f, bonusMessageObject.transform.localPosition.y, 0f);
            messageShown = false;
        });
    }

	public void gridClicked(int x,int y){
		// The board's click handler runs as a coroutine owned by this component, so it stops if
		// this object is destroyed or deactivated.
		StartCoroutine(boardScript.checkBoardClick(x,y));
	}

	public void GameOver(){
        SoundManager.instance.PlaySound("gameOverSound");

		// Sets the next gift time five minutes ahead and hides the video-ads button before the
		// popup opens.
		Settings.nextGiftDate = System.DateTime.Now.AddMinutes(5);
		gameOverPrefab.transform.Find("levelText").GetComponent<Text>().text = string.Format(Lang.instance.getKey("level_current_level"),currentLevel.level);
		gameOverPrefab.transform.Find("videoAds").gameObject.SetActive(false);


        Settings.instance.OpenPrefab(gameOverPrefab);
		// Music stops only when checkInterstitialStatus allows an ad.
		if(checkInterstitialStatus()){
			SoundManager.instance.StopBackgroundMusic();
		}
	}

	public void LevelSuccess()
	{
		SoundManager.instance.PlaySound("bonusAnimation");
		// Progress and stars are saved only when they beat the stored values, but gold is always
		// added at one per star. For example, replaying level 3 for 2 stars after an earlier 3
		// keeps 3 saved and still pays 2 gold.
		int finishedLevel = MakeFifteenLevelsManager.getFinishedLevel();
		if(currentLevel.level > finishedLevel){
			MakeFifteenLevelsManager.setFinishedLevel(currentLevel.level);
		}

		int currentLevelStar = calculateLevelStar();
		int previousLevelStar = MakeFifteenLevelsManager.getFinishedLevelStar(currentLevel.level);
		if(currentLevelStar > previousLevelStar){
			MakeFifteenLevelsManager.setFinishedLevelStar(currentLevel.level,currentLevelStar);
		}
		GoldManager.increment(currentLevelStar);
		updateGoldText();
		levelPassedPrefab.GetComponent<MakeFifteenLevelPassedController>().SetStar(currentLevelStar);
		levelPassedPrefab.transform.Find("Text").GetComponent<Text>().text = string.Format(Lang.instance.getKey("level_current_level"),currentLevel.level);
		levelPassedPrefab.transform.Find("gold_row/gold").GetComponent<Text>().text = currentLevelStar.ToString();
		Settings.instance.OpenPrefab(levelPassedPrefab);
		if(checkInterstitialStatus()){
			SoundManager.instance.StopBackgroundMusic();
		}
	}

	public int calculateLevelStar(){
		// Share of the move limit left unused; for example 17 of 20 moves leaves 0.15 and gives 2
		// stars. A level with no move limit gets 3 stars.
		if(MakeFifteenLevelsManager.activeLevel.moveLimit <= 0){
			return 3;
		}
		float percentage = 1f - ((float)boardScript.moveCount / (float)MakeFifteenLevelsManager.activeLevel.moveLimit);

		// Boundaries fall to the lower grade: exactly 0.1 left gives 1 star, and exactly 0.2 gives
		// 2. Using more moves than the limit makes the share negative, which still gives 1.
		if(percentage <= 0.1f){
			return 1;
		}else if(percentage <= 0.2f){
			return 2;
		}else{
			return 3;
		}
	}

	public void nextLevelClicked()
	{
		int nextLevel = currentLevel.level + 1;

		// Compares against levels.Count, so level numbers are taken to run from 1 to Count. Past
		// the last level it shows a message and moves to the Mods scene after two seconds.
		if(nextLevel > MakeFifteenLevelsManager.levels.Count){
			Message.instance.Show(Lang.instance.getKey("finished_all_level"),Lolo.MessageType.Info);
			StartCoroutine(Settings.instance.TransitionAfter(2f,"Mods"));
		}else{
			// InitGame then swaps this level for a fresh copy.
			currentLevel = MakeFifteenLevelsManager.getLevel(nextLevel);
			MakeFifteenLevelsManager.activeLevel = currentLevel;
			InitGame();
		}
		
	}

	public void retryLevelClicked()
	{
		InitGame();
	}

	public void DisplayRewardedVideoPopup() {
		// When an ad may show, music stops and the popup opens after one second; otherwise it
		// opens at once.
		if(checkInterstitialStatus()){
			SoundManager.instance.StopBackgroundMusic();
            StartCoroutine(showRewardedPopupAfter(1f));
		}else{
			Settings.instance.OpenPrefab(rewardedVideoPopup);
		}
    }
    public IEnumerator showRewardedPopupAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        Settings.instance.OpenPrefab(rewardedVideoPopup);
    }


	

	
	//GameplayLogic

	public void ShowGameOverPopup() {
		Settings.instance.sendAnalyticsEvent("MakeFifteen","GameOver","score",score);
		Settings.instance.sendAnalyticsEvent("MakeFifteen","GameOver","moveCount",boardScript.moveCount);
			
        int earnedGold = calculateGold();

		// The first game of the first session earns at least 10 gold. Doubling comes after that
		// floor, so a rewarded or no-ads player gets at least 20.
		if(PlayerPrefs.GetInt("Game.gameSession") == 1 && PlayerPrefs.GetInt("Game.makeFifteenLevelGameCount") == 1 && earnedGold < 10){
			earnedGold = 10;
		} 
		if(rewardedWatched || PlayerPrefs.GetInt("Game.noAds") == 1){
			earnedGold *= 2;
		}
        GoldManager.increment(earnedGold);
		updateGoldText();

        gameOverPrefab.transform.Find("BoardGroup/earned/gold").GetComponent<Text>().text =  earnedGold.ToString() ;
        gameOverPrefab.transform.Find("BoardGroup/score").GetComponent<Text>().text =  score.ToString() ;
        gameOverPrefab.transform.Find("goldGroup/gold").GetComponent<Text>().text =  GoldManager.count().ToString() ;
		int percetageBetter = getBetterThanPercetage(score);
		if(Settings.settings_betterThan == 1){
			gameOverPrefab.transform.Find("BetterThan").gameObject.SetActive(true);
			if(Lang.instance.getKey("better_than") != null){
				gameOverPrefab.transform.Find("BetterThan/Text").GetComponent<Text>().text =  string.Format(Lang.instance.getKey("better_than"),(percetageBetter.ToString() + "%")) ;
			}
		}else{
			 gameOverPrefab.transform.Find("BetterThan").gameObject.SetActive(false);
		}

		// The badge appears only when the daily level is unplayed and more than four games have
		// started.
		if(!LevelsManager.isDailyLevelPlayed() && PlayerPrefs.GetInt("Game.makeFifteenLevelGameCount") > 4){
			gameOverPrefab.transform.Find("ModesScene/badge").gameObject.SetActive(true);
		}else{
			gameOverPrefab.transform.Find("ModesScene/badge").gameObject.SetActive(false);
		}

        Settings.instance.OpenPrefab(gameOverPrefab);
    }

	/// <summary>
	/// Maps the score onto 26.53·ln(score) − 114.7, clamped to 1..99. For example, 1000 gives about
	/// 68.6, which rounds to 69. A score of 0 gives negative infinity, which clamps to 1.
	/// </summary>
	public int getBetterThanPercetage(int score){
		float percetage = 26.53f * Mathf.Log(score) - 114.7f;
		if(percetage > 99){
			percetage = 99;
		}
		if(percetage < 1){
			percetage = 1;
		}
		return Mathf.RoundToInt(percetage);
    }

    /// <summary>
    /// Up to 1000 points pays 1 gold per 100. From 1000 to 5000 it adds 1 per 500, going from 10 to
    /// 18. Above 5000 it adds 0.75 per 1000. The result rounds up, so 3000 gives 14 and 7000 gives
    /// 19.5, which becomes 20.
    /// </summary>
    public int calculateGold() {
        float earnedAmount;
        if (score > 5000) {
            earnedAmount = 18 + (((float)score - 5000f) / 1000f * 0.75f);
        } else if (score > 1000){
            earnedAmount = 10 + (((float)score - 1000f) / 500f * 1f);
        } else {
            earnedAmount = ((float)score / 1000f * 10f);
        }

        return Mathf.CeilToInt(earnedAmount);
    }

	/// <summary>
	/// After the given delay in seconds, writes value to the PlayerPrefs key and does nothing else.
	/// </summary>
	public IEnumerator setupBoardFromString(int value,float second) {
		yield return new WaitForSeconds(second);
		PlayerPrefs.SetInt("Game.setupBoardFromStringForMakeFifteen", value);
	}

	public IEnumerator showMessageAndHide(int bonusCount){
		// The combo bonus is 500·1.2^(bonusCount − 3), truncated: 3 gives 500, 4 gives 600 and 2
		// gives 416. This local score hides the field of the same name.
		int score = (int)(500 * Mathf.Pow(1.2f,bonusCount - 3));
		GameObject scoreText = GameObject.Find("Canvas/CenterGroup/ScoreGroup/scoreAnimation");
		scoreText.GetComponent<Text>().text = "+" + score.ToString();
		bonusMessageObject.transform.Find("Text").GetComponent<Text>().text = "Combo " + bonusCount.ToString();
		// The steps in order: the message slides in after 0.7 s, stays for 1 s and slides out. The
		// bonus text rises and turns opaque, the score is added 0.3 s later and the text fades.
		// After 1 s the message snaps to -2000 and the text drops back to -165.
		yield return new WaitForSeconds(0.7f);
		bonusMessageObject.transform.DOLocalMoveX(0f,0.5f).SetEase(Ease.OutBounce);
		yield return new WaitForSeconds(1f);
		bonusMessageObject.transform.DOLocalMoveX(2000f,0.5f).SetEase(Ease.InBounce);
		yield return new WaitForSeconds(0.45f);
		scoreText.transform.DOLocalMoveY(-65f,0.3f);
		scoreText.GetComponent<Text>().DOColor(new Color32(118,173,175,255),0.3f);
		yield return new WaitForSeconds(0.3f);
		updateScore(score);
		scoreText.GetComponent<Text>().DOColor(new Color32(118,173,175,0),0.3f);
		yield return new WaitForSeconds(1f);
		bonusMessageObject.transform.localPosition = new Vector3(-2000f, bonusMessageObject.transform.localPosition.y, 0f);
		scoreText.transform.DOLocalMoveY(-165f,0.3f);
	}

	/// <summary>
	/// Animates the shared scoreAnimation label in gold colour, adds the score after 0.7 s and
	/// lowers the label again. It does not set the label's text.
	/// </summary>
	public IEnumerator showBonusScore(int score){
		yield return new WaitForSeconds(0.1f);
		GameObject text = GameObject.Find("Canvas/CenterGroup/ScoreGroup/scoreAnimation");
		
		text.transform.DOLocalMoveY(-65f,0.3f);
		text.GetComponent<Text>().DOColor(new Color32(254,206,108,255),0.3f);

		yield return new WaitForSeconds(0.6f);
		updateScore(score);
		text.GetComponent<Text>().DOColor(new Color32(254,206,108,0),0.6f);

		yield return new WaitForSeconds(0.6f);
		text.transform.DOLocalMoveY(-165f,0.6f);
	}

	public void updateScore(int points){

		int prevScore = score;
		int prevBestScore = bestScore;
		
		score+=points;
		// The best score follows the score once it is equalled or passed. It is written to
		// PlayerPrefs on every call, even when unchanged.
		if(score >= bestScore){
			bestScore = score;
		}

		// Both labels count up from their old values to the new ones.
		StartCoroutine(Settings.instance.incrementText(scoreTM,prevScore,score,0));
		StartCoroutine(Settings.instance.incrementText(bestScoreTM,prevBestScore,bestScore,0));
		PlayerPrefs.SetInt("Game.bestScoreMakeFifteenLevel", bestScore);
	}

	public bool checkInterstitialStatus(){
		bool okToShowAdd = false;

		// Returns false throughout the first game, when the counter is 1; otherwise
		// Settings.checkAdSeconds decides.
		if(PlayerPrefs.GetInt("Game.makeFifteenLevelGameCount") == 1){
			return false;
		}
		
		if(Settings.instance.checkAdSeconds()){
			okToShowAdd = true;
		}
		return okToShowAdd;
	}

	public void requestInterstitials(){
		int nextInterstitialShowMoveCount = UnityEngine.Random.Range(5,10);
	
	}
}

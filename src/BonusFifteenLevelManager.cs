/*
 * Runs one level of the bonus fifteen mode. InitGame copies the active level definition, resets
 * score, move and boost state, rebuilds the goal bar, sizes the board to the level's grid and then
 * calls the board script's setupScene. Board taps go through gridClicked into the board script's
 * coroutine. The public helpers (addMove, updateScore, blockReachAnimation and the message and
 * bonus-score coroutines) are open to callers outside this class. A level ends through
 * LevelSuccess, which records progress and stars and opens the passed popup, or through GameOver
 * and ShowGameOverPopup, which award gold from the score; best score and game count persist in
 * PlayerPrefs.
 */
using DG.Tweening;
using Lolo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BonusFifteenLevelManager : MonoBehaviour
{

	/// <summary>
	/// Popups reach the running manager through this static reference; it is set in Awake.
	/// </summary>
	public static BonusFifteenLevelManager instance = null;
	public BonusFifteenLevelBoardManager boardScript;
	public GameObject levelPassedPrefab;
	public GameObject levelBlockGrid;
	public GameObject levelBlock;
	public GameObject gameOverPrefab;
	public GameObject rewardedVideoPopup;
	public GameObject bonusMessageObject;
	public GameObject rewardedContinuePopup;
	public int moveCount;
	public int bonusCount;
	public BonusFifteenLevel currentLevel;
	public int level;
	/// <summary>
	/// Static, so it survives scene reloads and counts every InitGame call made in this process.
	/// </summary>
	public static int sessionCount = 0;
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
	/// Static and shared by showMessage and hideMessage; it is cleared only when the slide-out
	/// tween completes.
	/// </summary>
	private static bool messageShown = false;

	void Update()
	{
        if (Input.GetKeyDown(KeyCode.Escape))
        {
			// Instantiated popups carry Unity's "(Clone)" suffix, so while settings is open Escape
			// does nothing; otherwise it opens the pause popup.
			GameObject temp = GameObject.Find("SettingsPopup(Clone)");
			if(temp == null)
            {
				var button = GameObject.Find("Canvas/CenterGroup/Buttons/PauseButton").GetComponent<PopupOpener>();
				button.OpenPopup();
			}
        }
	}
	void Awake()
	{
		// singleton
		if (instance == null)
		{
			instance = this;
		}
		else if (instance != this)
		{
			Destroy(gameObject);
		}
		// Makes sure the game-count key exists, so the zero check in Start and the increment in
		// InitGame start from 0.
		if (!PlayerPrefs.HasKey("Game.bonusFifteenLevelGameCount") || PlayerPrefs.GetInt("Game.bonusFifteenLevelGameCount") == 0)
		{
			PlayerPrefs.SetInt("Game.bonusFifteenLevelGameCount", 0);
		}
		ThemeManager.instance.ApplyActiveTheme();
		levelBlockGrid = GameObject.Find("Canvas/CenterGroup/levelBar/blockGrid");
		bestScoreTM = GameObject.Find("Canvas/CenterGroup/ScoreGroup/bestScore").GetComponent<Text>();
		scoreTM = GameObject.Find("Canvas/CenterGroup/ScoreGroup/score").GetComponent<Text>();
		goldText = GameObject.Find("Canvas/CenterGroup/ScoreGroup/gold").GetComponent<Text>();
		boost = gameObject.GetComponent<Boost>();
	}
	
	void Start()
	{
		// The count is still zero only before InitGame has ever incremented it, so the first-game
		// event fires once for each fresh prefs store.
		if (PlayerPrefs.GetInt("Game.bonusFifteenLevelGameCount") == 0)
		{
			Settings.instance.sendAnalyticsEvent("BonusFifteenLevel", "FirstGameStarted");
		}
		boardScript = GetComponent<BonusFifteenLevelBoardManager>();
		Settings.gameMode = GameModes.BonusFifteenLevel;
		currentLevel = BonusFifteenLevelsManager.activeLevel;
		Settings.minimumConnectionCount = 3;
		InitGame();
		Settings.instance.sendAnalyticsScreen("BonusFifteenLevel");
	}

	public void OnApplicationPause(bool isPause)
	{
		if (isPause == false)
		{
			StartCoroutine(StartBannerAfter(6f));
		}
	}

	public IEnumerator StartBannerAfter(float seconds)
	{
		yield return new WaitForSeconds(seconds);
	}

	public void updateGoldText()
	{
		if (goldText != null)
		{
			goldText.text = GoldManager.count().ToString();
		}
	}

	public void InitGame()
	{
		// Each attempt plays on its own copy of the level, which addMove may raise.
		currentLevel = BonusFifteenLevelsManager.activeLevel = BonusFifteenLevelsManager.getLevel(currentLevel.level).Copy();
		updateGoldText();
		// InitGame raises this count on every attempt. checkInterstitialStatus, the gold floor and
		// the badge in ShowGameOverPopup all read it.
		PlayerPrefs.SetInt("Game.bonusFifteenLevelGameCount", PlayerPrefs.GetInt("Game.bonusFifteenLevelGameCount") + 1);
		Settings.instance.sendAnalyticsEvent("BonusFifteenLevel", "GameStarted");
		// if the music is on, start playing background music
		if (Settings.isMusicActive)
		{
			SoundManager.instance.PlayBackgroundMusic();
		}

		Settings.type1PercentageBonusFifteenGame = 2048; //2048
		Settings.type2PercentageBonusFifteenGame = 1024; //1024
		Settings.type3PercentageBonusFifteenGame = 512; //512
		Settings.type4PercentageBonusFifteenGame = 0;
		Settings.type5PercentageBonusFifteenGame = 0;
		Settings.type6PercentageBonusFifteenGame = 2048;
		Settings.type7PercentageBonusFifteenGame = 0;
		// Every attempt starts with no boost selected and every boost shown as passive.
		Boost.activeBoost = BoostType.None;
		instance.boost.SetPassiveAll();

		GameObject.Find("Canvas/CenterGroup/levelBar/levelText").GetComponent<Text>().text = string.Format(Lang.instance.getKey("level_current_level"), currentLevel.level);
		GameObject.Find("Canvas/CenterGroup/ScoreGroup/bestScore").GetComponent<Text>().text = PlayerPrefs.GetInt("Game.bestScoreBonusFifteenLevel").ToString();
		// Loaded from prefs here; updateScore writes it back on every score change.
		bestScore = PlayerPrefs.GetInt("Game.bestScoreBonusFifteenLevel");
		GameObject.Find("Canvas/CenterGroup/ScoreGroup/score").GetComponent<Text>().text = "0";
		Settings.isGameBusy = false;
		score = 0;
		moveCount = 0;
		sessionCount++;

		// prepareLevelBoard writes Settings.columns and Settings.rows, and this call order puts
		// them in place before boardScript.setupScene runs.
		prepareLevelBar();
		prepareLevelBoard();
		prepareBoosts();
		boardScript.setupScene();

		requestInterstitials();
	}

	public void prepareLevelBoard()
	{
		int maxCell;
		float scaleX = 1.13f;
		float scaleY = 1.13f;
		float posX = -630f;
		float posY = -610f;
		// Scale depends only on the larger dimension: 5 gives 1.35, 6 gives 1.13, 7 gives 1 and 8
		// gives 0.87, and any other size keeps 1.13. Position is chosen per rows-by-columns pair,
		// and pairs outside 5 to 8 keep (-630, -610). For example, 8 rows by 5 columns gives scale
		// 0.87 at (-410, -610).
		maxCell = Mathf.Max(currentLevel.columns, currentLevel.rows);
		Settings.columns = currentLevel.columns;
		Settings.rows = currentLevel.rows;
		if (maxCell == 5)
		{
			scaleX = 1.35f;
			scaleY = scaleX;
		}
		if (maxCell == 6)
		{
			scaleX = 1.13f;
			scaleY = scaleX;
		}
		if (maxCell == 7)
		{
			scaleX = 1f;
			scaleY = scaleX;
		}
		if (maxCell == 8)
		{
			scaleX = 0.87f;
			scaleY = scaleX;
		}
		if (currentLevel.rows == 5 && currentLevel.columns == 5)
		{
			posX = -630f;
			posY = -610f;
		}
		if (currentLevel.rows == 5 && currentLevel.columns == 6)
		{
			posX = -630f;
			posY = -500f;
		}
		if (currentLevel.rows == 5 && currentLevel.columns == 7)
		{
			posX = -630f;
			posY = -440f;
		}
		if (currentLevel.rows == 5 && currentLevel.columns == 8)
		{
			posX = -615f;
			posY = -390f;
		}
		if (currentLevel.rows == 6 && currentLevel.columns == 5)
		{
			posX = -530f;
			posY = -610f;
		}
		if (currentLevel.rows == 6 && currentLevel.columns == 6)
		{
			posX = -630f;
			posY = -610f;
		}
		if (currentLevel.rows == 6 && currentLevel.columns == 7)
		{
			posX = -630f;
			posY = -520f;
		}
		if (currentLevel.rows == 6 && currentLevel.columns == 8)
		{
			posX = -630f;
			posY = -450f;
		}
		if (currentLevel.rows == 7 && currentLevel.columns == 5)
		{
			posX = -490f;
			posY = -610f;
		}
		if (currentLevel.rows == 7 && currentLevel.columns == 6)
		{
			posX = -550f;
			posY = -610f;
		}
		if (currentLevel.rows == 7 && currentLevel.columns == 7)
		{
			posX = -630f;
			posY = -610f;
		}
		if (currentLevel.rows == 7 && currentLevel.columns == 8)
		{
			posX = -630f;
			posY = -530f;
		}
		if (currentLevel.rows == 8 && currentLevel.columns == 5)
		{
			posX = -410f;
			posY = -610f;
		}
		if (currentLevel.rows == 8 && currentLevel.columns == 6)
		{
			posX = -500f;
			posY = -610f;
		}
		if (currentLevel.rows == 8 && currentLevel.columns == 7)
		{
			posX = -570f;
			posY = -610f;
		}
		if (currentLevel.rows == 8 && currentLevel.columns == 8)
		{
			posX = -630f;
			posY = -610f;
		}
		// Both tweens run over 0.1 seconds, so the board settles on its new size and place almost
		// at once.
		GameObject.Find("Canvas/CenterGroup/Board").transform.DOScale(new Vector3(scaleX, scaleY, 1f), 0.1f);
		GameObject.Find("Canvas/CenterGroup/Board").transform.DOLocalMove(new Vector3(posX, posY, 0), 0.1f);
	}

	public void prepareLevelBar()
	{
		clearLevelBar();
		// One slot per goal; putLevelBlock skips any goal whose type is 0 or below, so a level can
		// show fewer than five blocks.
		putLevelBlock(1, currentLevel.goal1);
		putLevelBlock(2, currentLevel.goal2);
		putLevelBlock(3, currentLevel.goal3);
		putLevelBlock(4, currentLevel.goal4);
		putLevelBlock(5, currentLevel.goal5);
		// With no positive move limit the move group is left in whatever state the scene has.
		if (currentLevel.moveLimit > 0)
		{
			GameObject.Find("Canvas/CenterGroup/levelBar/moveGroup").gameObject.SetActive(true);
			GameObject.Find("Canvas/CenterGroup/levelBar/moveGroup/moveCount").GetComponent<Text>().text = currentLevel.moveLimit.ToString();
		}
	}

	public void prepareBoosts()
	{
		boost.setBoostGold(BoostType.Thunderstorm, 15);
		boost.setBoostGold(BoostType.Move, 15);
		boost.setMoveBoostText("+3");
	}

	public void addMove(int move)
	{
		// In move mode this raises the limit on the per-attempt copy made in InitGame and
		// refreshes the remaining count. For example, limit 20 with 18 moves made, then
		// addMove(3), shows 5. In time mode it adds 5 seconds whatever the argument is.
		if(!LevelsManager.isTimeMod)
        {
			currentLevel.moveLimit += move;
			updateMoveCount();
		} else
        {
			boardScript.timeLeft += 5;
			setMoveCount(boardScript.timeLeft);
		}
	}

	public void updateMoveCount()
	{
		if (currentLevel.moveLimit > 0)
		{
			// Remaining moves are the level limit minus the board script's move count, not this
			// class's moveCount field.
			setMoveCount(currentLevel.moveLimit - boardScript.moveCount);
		}
	}

	public void setMoveCount(int moveCount)
	{
		// Negative values are ignored, so the label stays at its last non-negative number instead
		// of going below zero.
		if(moveCount >= 0)
        {
			GameObject.Find("Canvas/CenterGroup/levelBar/moveGroup/moveCount").GetComponent<Text>().text = moveCount.ToString();
		}
	}

	public void putLevelBlock(int goal, int type)
	{
		if (type > 0)
		{
			GameObject block = Instantiate(levelBlock, new Vector3(0, 0, 0), Quaternion.identity);
			// The tag is built from the goal type, so a tag named "M" plus that type must be
			// defined in the project or Unity throws when it is assigned.
			block.tag = "M" + type;
			ThemeManager.instance.ApplyTheme(block, ThemeManager.instance.GetTheme(ThemeManager.instance.getActiveTheme()));
			block.transform.Find("Text").GetComponent<Text>().text = type.ToString();
			// blockReachAnimation finds this block by the name "goal" plus its number.
			block.name = "goal" + goal.ToString();
			block.transform.SetParent(levelBlockGrid.transform, false);
		}
	}

	public void clearLevelBar()
	{
		foreach (Transform child in levelBlockGrid.transform)
		{
			Destroy(child.gameObject);
		}
	}

	public void blockReachAnimation(int goal)
	{
		// Only goals that got a block in prepareLevelBar can be animated; for any other goal
		// number Find returns null and this line throws.
		GameObject levelBlock = levelBlockGrid.transform.Find("goal" + goal.ToString()).gameObject;
		SoundManager.instance.PlaySound("magicSound");
		levelBlock.transform.DORotate(new Vector3(0, 0, 360), 0.6f, RotateMode.FastBeyond360);
		levelBlock.GetComponentInChildren<Text>().DOColor(new Color32(50, 50, 50, 152), 0.6f);
		levelBlock.GetComponent<Image>().DOColor(ThemeManager.theme.A1, 0.6f);
	}

	public void showMessage(string text)
	{
		messageShown = true;
		bonusMessageObject.transform.Find("Text").GetComponent<Text>().text = text;
		bonusMessageObject.transform.DOLocalMoveX(0, 0.5f).SetEase(Ease.OutCubic);
	}

	public void hideMessage()
	{
		if (!messageShown) return;
		// After sliding out to the right, the message is snapped back to x -2000 so the next
		// showMessage slides in from the left.
		bonusMessageObject.transform.DOLocalMoveX(2000, 0.5f).SetEase(Ease.InCubic).OnComplete(() =>
		{
			bonusMessageObject.transform.localPosition = new Vector3(-2000, bonusMessageObject.transform.localPosition.y, 0);
			messageShown = false;
		});
	}

	public void gridClicked(int x, int y)
	{
		StartCoroutine(boardScript.checkBoardClick(x, y));
	}

	public void GameOver()
	{
		SoundManager.instance.PlaySound("gameOverSound");
		// A game over pushes the next gift time five minutes ahead.
		Settings.nextGiftDate = DateTime.Now.AddMinutes(5);
		gameOverPrefab.transform.Find("levelText").GetComponent<Text>().text = string.Format(Lang.instance.getKey("level_current_level"), currentLevel.level);
		gameOverPrefab.transform.Find("videoAds").gameObject.SetActive(false);
		Settings.instance.OpenPrefab(gameOverPrefab);
	}

	public void LevelSuccess()
	{
		SoundManager.instance.PlaySound("bonusAnimation");
		int finishedLevel = BonusFifteenLevelsManager.getFinishedLevel();
		// Progress and stars are kept only when they improve on the stored values, so replaying an
		// earlier level never lowers them.
		if (currentLevel.level > finishedLevel)
		{
			BonusFifteenLevelsManager.setFinishedLevel(currentLevel.level);
		}

		int starCount = calculateLevelStar();
		int finishedLevelStar = BonusFifteenLevelsManager.getFinishedLevelStar(currentLevel.level);
		if(starCount > finishedLevelStar)
        {
			BonusFifteenLevelsManager.setFinishedLevelStar(currentLevel.level, starCount);
		}

		// Gold equal to the star count is paid on every success, even when the stars are not a new
		// best.
		GoldManager.increment(starCount);
		updateGoldText();

		levelPassedPrefab.GetComponent<BonusFifteenLevelPassedController>().SetStar(starCount);
		levelPassedPrefab.transform.Find("Text").GetComponent<Text>().text = string.Format(Lang.instance.getKey("level_current_level"), currentLevel.level);
		levelPassedPrefab.transform.Find("gold_row/gold").GetComponent<Text>().text = starCount.ToString();
		Settings.instance.OpenPrefab(levelPassedPrefab);
	}

	public int calculateLevelStar()
    {
		// Divides by the active level's limit, which addMove raises; a level with no move limit
		// gets 3 stars.
		if (BonusFifteenLevelsManager.activeLevel.moveLimit <= 0)
		{
			return 3;
		}
		// For example, with limit 20, 10 moves gives a ratio of 0.5 and 3 stars, 17 moves gives
		// 0.15 and 2 stars, and 19 moves gives 0.05 and 1 star.
		float moveRatio = 1 - ((float) boardScript.moveCount / (float) BonusFifteenLevelsManager.activeLevel.moveLimit);
		int starCount;
		if (moveRatio <= 0.1f)
        {
			starCount = 1;
        } else if (moveRatio <= 0.2f)
        {
			starCount = 2;
		}
        else
        {
			starCount = 3;
		}
		return starCount;
    }

	public void nextLevelClicked()
	{
		int nextLevelNumber = currentLevel.level + 1;
		// Level numbers run from 1, so the last level's number equals the list count. Going past
		// it shows a message and moves to the "Mods" scene after 2 seconds.
		if (nextLevelNumber > BonusFifteenLevelsManager.levels.Count)
		{
			Message.instance.Show(Lang.instance.getKey("finished_all_level"), MessageType.Info);
			StartCoroutine(Settings.instance.TransitionAfter(2f, "Mods"));
		}
		else
		{
			// This is the stored definition; InitGame then replaces it with a fresh copy of the
			// same level number.
			currentLevel = BonusFifteenLevelsManager.getLevel(nextLevelNumber);
			BonusFifteenLevelsManager.activeLevel = currentLevel;
			InitGame();
		}
	}

	public void retryLevelClicked()
	{
		// InitGame copies the stored level again, so moves added by addMove during the failed
		// attempt are dropped.
		InitGame();
	}

	public void DisplayRewardedVideoPopup()
	{
		Settings.instance.OpenPrefab(rewardedVideoPopup);
	}

	public IEnumerator showRewardedPopupAfter(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		Settings.instance.OpenPrefab(rewardedVideoPopup);
	}

	public void ShowGameOverPopup()
	{
		Settings.instance.sendAnalyticsEvent("BonusFifteen", "GameOver", "score", score);
		Settings.instance.sendAnalyticsEvent("BonusFifteen", "GameOver", "moveCount", boardScript.moveCount);
		int earnedGold = calculateGold();
		// Only the very first game of the very first session gets a floor of 10 gold. A rewarded
		// view or the no-ads flag then doubles the amount. For example, score 3000 earns 14 gold,
		// or 28 when doubled.
		if (PlayerPrefs.GetInt("Game.gameSession") == 1 && PlayerPrefs.GetInt("Game.bonusFifteenLevelGameCount") == 1 && earnedGold < 10)
		{
			earnedGold = 10;
		}
		if (rewardedWatched || PlayerPrefs.GetInt("Game.noAds") == 1)
		{
			earnedGold *= 2;
		}
		GoldManager.increment(earnedGold);
		updateGoldText();
		gameOverPrefab.transform.Find("BoardGroup/earned/gold").GetComponent<Text>().text = earnedGold.ToString();
		gameOverPrefab.transform.Find("BoardGroup/score").GetComponent<Text>().text = score.ToString();
		gameOverPrefab.transform.Find("goldGroup/gold").GetComponent<Text>().text = GoldManager.count().ToString();
		int betterThanPercentage = getBetterThanPercetage(score);
		if (Settings.settings_betterThan == 1)
		{
			gameOverPrefab.transform.Find("BetterThan").gameObject.SetActive(true);
			// The text is filled only when the localisation key exists; otherwise the panel shows
			// its default text.
			if (Lang.instance.getKey("better_than") != null)
				gameOverPrefab.transform.Find("BetterThan/Text").GetComponent<Text>().text = string.Format(Lang.instance.getKey("better_than"), betterThanPercentage.ToString() + "%");
		}
		else
		{
			gameOverPrefab.transform.Find("BetterThan").gameObject.SetActive(false);
		}
		// The badge appears once more than four bonus games have started and the daily level has
		// not been played.
		if(!LevelsManager.isDailyLevelPlayed() && PlayerPrefs.GetInt("Game.bonusFifteenLevelGameCount") > 4)
        {
			gameOverPrefab.transform.Find("ModesScene/badge").gameObject.SetActive(true);
		} else
        {
			gameOverPrefab.transform.Find("ModesScene/badge").gameObject.SetActive(false);
		}

		Settings.instance.OpenPrefab(gameOverPrefab);
	}

	public int getBetterThanPercetage(int score)
	{

		// Uses a natural log. For example, score 1000 gives 26.53 × 6.908 − 114.7 ≈ 68.6, which
		// rounds to 69. A score of 0 gives negative infinity, which the clamp raises to 1.
		float percentage = (26.53f * Mathf.Log(score)) - 114.7f;
		if (percentage > 99f)
		{
			percentage = 99f;
		}
		if (percentage < 1f)
		{
			percentage = 1f;
		}
		return Mathf.RoundToInt(percentage);

	}

	public int calculateGold()
	{
		float gold;
		// The curve is piecewise linear and meets itself at 1000 (10 gold) and at 5000 (18 gold).
		// For example, 800 gives 8, 1250 gives 10.5 and rounds up to 11, and 9000 gives 18 + 4 ×
		// 0.75 = 21.
		if (score > 5000)
		{
			gold = 18 + ((score - 5000f) / 1000f) * 0.75f;
		}
		else if (score > 1000)
		{
			gold = 10 + ((score - 1000f) / 500f) * 1;
		}
		else
		{
			gold = (float)score / 1000 * 10;
		}
		return Mathf.CeilToInt(gold);
	}

	public IEnumerator setupBoardFromString(int value, float second)
	{
		yield return new WaitForSeconds(second);
		PlayerPrefs.SetInt("Game.setupBoardFromStringForBonusFifteen", value);
	}

	public IEnumerator showMessageAndHide(int bonusCount)
	{
		// This local score and parameter hide the fields of the same names. The combo bonus grows
		// 20% per step from 500 at a combo of 3; for example, 4 gives 600 and 5 gives 720,
		// truncated to whole points.
		int score = (int)(500 * Mathf.Pow(1.2f, bonusCount - 3));
		GameObject scoreText = GameObject.Find("Canvas/CenterGroup/ScoreGroup/scoreAnimation");
		scoreText.GetComponent<Text>().text = "+" + score.ToString();
		bonusMessageObject.transform.Find("Text").GetComponent<Text>().text = "Combo " + bonusCount.ToString();
		// The message slides in, holds, then slides out. The score label then rises and the points
		// are added. At the end both are put back at their start positions (message at x -2000,
		// label at y -165).
		yield return new WaitForSeconds(0.7f);
		bonusMessageObject.transform.DOLocalMoveX(0, 0.5f).SetEase(Ease.OutCubic);
		yield return new WaitForSeconds(1f);
		bonusMessageObject.transform.DOLocalMoveX(2000, 0.5f).SetEase(Ease.InCubic);
		yield return new WaitForSeconds(0.45f);
		scoreText.transform.DOLocalMoveY(-65, 0.3f);
		scoreText.GetComponent<Text>().DOColor(new Color32(118, 173, 175, 255), 0.3f);
		yield return new WaitForSeconds(0.3f);
		updateScore(score);
		scoreText.GetComponent<Text>().DOColor(new Color32(118, 173, 175, 0), 0.3f);
		yield return new WaitForSeconds(1f);
		bonusMessageObject.transform.localPosition = new Vector3(-2000, bonusMessageObject.transform.localPosition.y, 0);
		scoreText.transform.DOLocalMoveY(-165, 0.3f);
	}

	public IEnumerator showBonusScore(int score)
	{
		yield return new WaitForSeconds(0.1f);
		// The label's text is not set here, so whatever the caller last wrote into scoreAnimation
		// is what floats up.
		GameObject text = GameObject.Find("Canvas/CenterGroup/ScoreGroup/scoreAnimation");
		text.transform.DOLocalMoveY(-65, 0.3f);
		text.GetComponent<Text>().DOColor(new Color32(254, 206, 108, 255), 0.3f);
		yield return new WaitForSeconds(0.6f);
		updateScore(score);
		text.GetComponent<Text>().DOColor(new Color32(254, 206, 108, 0), 0.6f);
		yield return new WaitForSeconds(0.6f);
		text.transform.DOLocalMoveY(-165, 0.6f);
	}

	public void updateScore(int points)
	{
		int oldScore = score;
		int oldBestScore = bestScore;
		score += points;
		// The best score follows the score once it is reached, and it is saved to prefs on every
		// call, not only at game end.
		if (score >= bestScore)
		{
			bestScore = score;
		}
		// Both labels count up from their old values to the new ones instead of jumping.
		StartCoroutine(Settings.instance.incrementText(scoreTM, oldScore, score, 0));
		StartCoroutine(Settings.instance.incrementText(bestScoreTM, oldBestScore, bestScore, 0));
		PlayerPrefs.SetInt("Game.bestScoreBonusFifteenLevel", bestScore);
	}

	public bool checkInterstitialStatus()
	{
		bool willDisplay = false;
		// The first bonus game ever played never shows an interstitial; after that it depends only
		// on the ad timer check.
		if(PlayerPrefs.GetInt("Game.bonusFifteenLevelGameCount") == 1)
        {
			return false;
        }
		if (Settings.instance.checkAdSeconds())
		{
			willDisplay = true;
		}
		return willDisplay;
	}

	public void requestInterstitials()
	{
		int minRand = UnityEngine.Random.Range(5, 10);
	}

}

/*
 * Runs a classic-mode session as a singleton that other scripts reach through instance. Start
 * fixes the board at 8x8 with a minimum connection of 3, then InitGame resets score, moves,
 * buttons and tile percentages and has ClasicBoardManager build the scene. Board clicks pass
 * through gridClicked into a board coroutine. updateScore only raises the score and saves the
 * best. GameOver swaps the buttons and opens the popup. A rewarded video either continues the
 * board with a bonus or, when closed, starts a new game.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using GoogleMobileAds.Api;
using UnityEngine.Purchasing;

public class ClasicManager : MonoBehaviour {

    /// <summary>
    /// The first Awake claims this; any later copy destroys its own GameObject.
    /// </summary>
    public static ClasicManager instance;
    public static bool reachedFirstCheckpoint = true;

    public ClasicBoardManager boardScript;
    public GameObject gameOverPrefab;


    public int moveCount;
    public int bonusCount;

    /// <summary>
    /// Static, so it keeps counting InitGame calls across scene reloads within one run.
    /// </summary>
    public static int sessionCount = 0;
    public static bool tutorialMode = false;

    /// <summary>
    /// Set when a rewarded video continues the game and cleared by InitGame; while set, GameOver
    /// hides the videoAds option, allowing one continue per game.
    /// </summary>
    private bool videoAdClicked = false;

    private Text bestScoreTM, scoreTM;

    public int score;
    public int bestScore;

    void Awake()
    {
        if (instance == null)
            instance = this;
        else if (instance != this)
            Destroy(gameObject);

        // game count
        if (!PlayerPrefs.HasKey("Game.clasicGameCount") || PlayerPrefs.GetInt("Game.clasicGameCount") == 0)
            PlayerPrefs.SetInt("Game.clasicGameCount", 0);

        ThemeManager.instance.ApplyActiveTheme();

        bestScoreTM = GameObject.Find("Canvas/CenterGroup/ScoreGroup/bestScore").GetComponent<Text>();
        scoreTM = GameObject.Find("Canvas/CenterGroup/ScoreGroup/score").GetComponent<Text>();

        GameObject.Find("Canvas/focusGroup/classicTutorialText/Text").GetComponent<Text>().text = Lang.instance.getKey("classic_game_message");

    }

    void Start()
    {
        // InitGame uses boardScript, so it must be assigned before the first InitGame call; the
        // Settings values are also set before that call.
        boardScript = GetComponent<ClasicBoardManager>();

        Settings.gameMode = GameModes.Clasic;
        Settings.columns = 8;
        Settings.rows = 8;
        Settings.minimumConnectionCount = 3;

        InitGame();
    }

    public void InitGame()
    {

        videoAdClicked = false;

        // checkInterstitialStatus reads this count and skips the interstitial when it is 1, the
        // first game.
        PlayerPrefs.SetInt("Game.clasicGameCount", PlayerPrefs.GetInt("Game.clasicGameCount") + 1);

        Settings.instance.sendAnalyticsEvent("Endless", "GameStarted", null, 0);

        if (Settings.isMusicActive){
            SoundManager.instance.PlayBackgroundMusic();
        }

        requestInterstitials();

        GameObject.Find("Canvas/CenterGroup/Buttons").transform.Find("RetryButton").gameObject.SetActive(false);
        GameObject.Find("Canvas/CenterGroup/Buttons").transform.Find("PauseButton").gameObject.SetActive(true);


        Settings.type1PercentageClasicGame = 0;
        Settings.type2PercentageClasicGame = 0;
        Settings.type3PercentageClasicGame = 0;
        Settings.type4PercentageClasicGame = 0;


        // score
        GameObject.Find("Canvas/CenterGroup/ScoreGroup/bestScore").GetComponent<Text>().text = PlayerPrefs.GetInt("Game.bestScoreClassic").ToString();
        bestScore = PlayerPrefs.GetInt("Game.bestScoreClassic");
        GameObject.Find("Canvas/CenterGroup/ScoreGroup/score").GetComponent<Text>().text = "0";

        Settings.isGameBusy = false;

        score = 0;
        moveCount = 0;
        sessionCount += 1;
        boardScript.setupScene();
    }

    public void gridClicked(int x, int y)
    {
        // Run as a coroutine on this object so the board's click handling can span several frames.
        StartCoroutine(boardScript.checkBoardClick(x, y));
    }

    public void GameOver()
    {

        GameObject.Find("Canvas/CenterGroup/Buttons").transform.Find("RetryButton").gameObject.SetActive(true);
        GameObject.Find("Canvas/CenterGroup/Buttons").transform.Find("PauseButton").gameObject.SetActive(false);

        PlayerPrefs.SetInt("Game.setupBoardFromStringForClasic", 0);
        // The flag is zeroed immediately and again after 0.6 s.
        StartCoroutine(setupBoardFromString(0, 0.6f));

        Settings.nextGiftDate = DateTime.Now.AddMinutes(5);

        // updateScore lifts bestScore together with score, so this is true whenever the game ended
        // at or tied the best.
        if (score >= bestScore)
            SoundManager.instance.PlaySound("congratulationSound");
        else
            SoundManager.instance.PlaySound("gameOverSound");

        if (!videoAdClicked)
            gameOverPrefab.transform.Find("videoAds").gameObject.SetActive(true);
        else
            gameOverPrefab.transform.Find("videoAds").gameObject.SetActive(false);

        gameOverPrefab.transform.Find("score").GetComponent<Text>().text = score.ToString();
		Settings.instance.OpenPrefab(gameOverPrefab);
        // Music stops only when checkInterstitialStatus reports that an interstitial is due.
        if (checkInterstitialStatus())
        {
            SoundManager.instance.StopBackgroundMusic();
        }

    }

    public IEnumerator setupBoardFromString(int value , float second)
    {
        yield return new WaitForSeconds(second);
        PlayerPrefs.SetInt("Game.setupBoardFromStringForClasic", value);
    }

    public void rewardedDisplayed()
    {

        GameObject.Find("Canvas/CenterGroup/Buttons").transform.Find("RetryButton").gameObject.SetActive(false);
        GameObject.Find("Canvas/CenterGroup/Buttons").transform.Find("PauseButton").gameObject.SetActive(true);

        if (Settings.isMusicActive)
        {
            SoundManager.instance.PlayBackgroundMusic();
        }
        videoAdClicked = true;

        // Integer Random.Range excludes its upper bound, so the arguments fall in 1..5 and 4..5.
        StartCoroutine(boardScript.type4Bonus(UnityEngine.Random.Range(1, 6), UnityEngine.Random.Range(4, 6)));

    }

    public void rewardedClosed()
    {
        InitGame();
    }

    /// <summary>
    /// Ignores scores that do not increase. For example, with score 10, best 12 and newScore 15,
    /// both texts animate up to 15 and 15 is saved as the best.
    /// </summary>
    public void updateScore(int newScore)
    {
        if (newScore <= score)
            return;

        int oldScore = score;
        int oldBestScore = bestScore;

        score = newScore;
        if (score >= bestScore)
            bestScore = score;

        StartCoroutine(Settings.instance.incrementText(scoreTM,oldScore,score));
        StartCoroutine(Settings.instance.incrementText(bestScoreTM,oldBestScore,bestScore));

        PlayerPrefs.SetInt("Game.bestScoreClassic", bestScore);
    }

    public bool checkInterstitialStatus()
    {

        bool ans = false;

        if (PlayerPrefs.GetInt("Game.clasicGameCount") == 1)
            return false;

        if (Settings.instance.checkAdSeconds())
        {
            ans = true;
        }


        return ans;
    }

    public void requestInterstitials()
    {


    }

}

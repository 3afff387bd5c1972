/*
 * Runs one bonus fifteen game on a 6 by 6 board. Start sets the board settings and calls InitGame,
 * which resets score and boosts, counts the game in PlayerPrefs and has the board manager set up
 * the scene. Board clicks go to the board manager's coroutine, and score changes go through
 * updateScore, which also saves the best score. ContinueQuestion offers a thunderstorm boost for
 * gold; ContinueGame resumes, while ContinueCanceled leads to GameOver, which pays gold based on
 * the score and opens the game-over popup. The static instance and static flags such as
 * rewardedWatched and isGameContinued carry state between this manager and its popups.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using com.adjust.sdk;

public class BonusFifteenManager : MonoBehaviour {
    /// <summary>
    /// Set by the first Awake; a second manager in the same scene destroys its own GameObject.
    /// After a scene reload the destroyed old manager compares equal to null in Unity, so the new
    /// one takes over.
    /// </summary>
    public static BonusFifteenManager instance;

    [HideInInspector]
    public BonusFifteenBoardManager boardScript;
    public GameObject gameOverPrefab;
    public GameObject rewardedVideoPopup;
    public GameObject bonusMessageObject;
    public GameObject rewardedContinuePopup;

    private Text bestScoreTM;
    private Text scoreTM;
    private Text goldText;

    public int score = 0; //total count in this game.
    public int bestScore = 0;
    public int moveCount = 0;
    public int bonusCount = 0;

    public static int sessionCount = 0;
    public Boost boost;

    public static bool tutorialMode = false;
    public static bool thunderstormMode = false;
    public static bool rewardedWatched = false;
    public static bool nextMoveHideMessage = false;

    public static bool isGameContinued;
    /// <summary>
    /// Lets hideMessage animate only after showMessage; being static, it keeps its value across
    /// scene loads.
    /// </summary>
    private static bool messageShown = false;

    void Update () {
        // Escape, which is also the Android back key, opens the pause popup only when no settings
        // popup is already open, found by Unity's "(Clone)" name suffix.
        if (Input.GetKeyDown (KeyCode.Escape)) {
            GameObject settingsPopup = GameObject.Find ("SettingsPopup(Clone)");
            if (settingsPopup == null) {
                GameObject.Find ("Canvas/CenterGroup/Buttons/PauseButton").GetComponent<PopupOpener> ().OpenPopup ();
            }
        }

    }

    void Awake () {
        if (instance == null) {
            instance = this;
        } else if (instance != this) {
            Destroy (gameObject);
        }
        // Makes sure the game counter exists, so Start can treat 0 as the first game ever.
        if (!PlayerPrefs.HasKey ("Game.bonusFifteenGameCount")) {
            PlayerPrefs.SetInt ("Game.bonusFifteenGameCount", 0);
        } else {
            if (PlayerPrefs.GetInt ("Game.bonusFifteenGameCount") == 0) {
                PlayerPrefs.SetInt ("Game.bonusFifteenGameCount", 0);
            }
        }
        ThemeManager.instance.ApplyActiveTheme ();
        this.bestScoreTM = GameObject.Find ("Canvas/CenterGroup/ScoreGroup/bestScore").GetComponent<Text> ();
        this.scoreTM = GameObject.Find ("Canvas/CenterGroup/ScoreGroup/score").GetComponent<Text> ();
        this.goldText = GameObject.Find ("Canvas/CenterGroup/ScoreGroup/gold").GetComponent<Text> ();
        this.boost = this.gameObject.GetComponent<Boost>();
    }

    void Start () {
        // Start runs before InitGame increments the counter, so 0 here means no game has been
        // started yet. A stored tutorial flag of 1 keeps tutorial mode on in later games until
        // ContinueGame sets it to 2.
        if (PlayerPrefs.GetInt ("Game.bonusFifteenGameCount") == 0) {
            tutorialMode = true;
            PlayerPrefs.SetInt ("BonusFifteenTutorialMode", 1);
            Settings.instance.sendAnalyticsEvent ("BonusFifteen", "FirstGameStarted");
        }
        if (PlayerPrefs.GetInt ("BonusFifteenTutorialMode") == 1) {
            tutorialMode = true;
        }
        this.boardScript = this.GetComponent<BonusFifteenBoardManager> ();
        Settings.gameMode = GameModes.BonusFifteen;

        // Set before InitGame, which ends by calling boardScript.setupScene.
        Settings.columns = 6;
        Settings.rows = 6;

        Settings.minimumConnectionCount = 3;

        InitGame ();
        Settings.instance.sendAnalyticsScreen ("BonusFifteen");

    }

    /// <summary>
    /// Unity calls this with false when the application resumes.
    /// </summary>
    public void OnApplicationPause (bool isPause) {
        if (!isPause) {
            StartCoroutine (StartBannerAfter (6));
        }
    }

    public IEnumerator StartBannerAfter (float seconds) {
        yield return new WaitForSeconds (seconds);

        yield break;
    }

    public void updateGoldText () {
        if (this.goldText != null) {
            goldText.text = GoldManager.count ().ToString ();
        }
    }

    public void InitGame () {
        updateGoldText ();

        // Incremented at every game start, so the count is 1 during the first game;
        // checkInterstitialStatus and the first-game gold minimum rely on that value.
        PlayerPrefs.SetInt ("Game.bonusFifteenGameCount", PlayerPrefs.GetInt ("Game.bonusFifteenGameCount") + 1);
        Settings.instance.sendAnalyticsEvent ("BonusFifteen", "GameStarted");
        // Records a game start with the Adjust SDK in addition to the analytics event.
        AdjustEvent adjustEvent = new AdjustEvent ("ADJUST_EVENT_TOKEN");
        Adjust.trackEvent (adjustEvent);
        if (Settings.isMusicActive) {
            SoundManager.instance.PlayBackgroundMusic ();
        }
        Settings.type1PercentageBonusFifteenGame = 2048;
        Settings.type2PercentageBonusFifteenGame = 1024;
        Settings.type3PercentageBonusFifteenGame = 512;
        Settings.type4PercentageBonusFifteenGame = 256;
        Settings.type5PercentageBonusFifteenGame = 0;
        Settings.type6PercentageBonusFifteenGame = 0;
        Settings.type7PercentageBonusFifteenGame = 0;

        // Every new game starts with no active boost and all boost buttons set passive.
        Boost.activeBoost = BoostType.None;
        BonusFifteenManager.instance.boost.SetPassiveAll();

        GameObject.Find ("Canvas/CenterGroup/ScoreGroup/bestScore").GetComponent<Text> ().text = PlayerPrefs.GetInt ("Game.bestScoreBonusFifteen").ToString ();
        bestScore = PlayerPrefs.GetInt ("Game.bestScoreBonusFifteen");
        GameObject.Find ("Canvas/CenterGroup/ScoreGroup/score").GetComponent<Text> ().text = "0";
        Settings.isGameBusy = false;
        this.score = 0;
        this.moveCount = 0;

        sessionCount++;
        isGameContinued = false;
        // The board is set up last, after score, move count and flags have been reset.
        boardScript.setupScene ();

        requestInterstitials ();
    }

    public void showMessage (string text) {
        messageShown = true;
        bonusMessageObject.transform.Find ("Text").GetComponent<Text> ().text = text;
        // Slides the panel to x = 0 over 0.5 s; hideMessage moves it to 2000 and then snaps it to
        // -2000, so the next show enters from the left.
        bonusMessageObject.transform.DOLocalMoveX (0.0f, 0.5f).SetEase (Ease.OutCubic);
    }

    public void hideMessage () {
        if (!messageShown) {
            return;
        }
        bonusMessageObject.transform.DOLocalMoveX (2000.0f, 0.5f).SetEase (Ease.InCubic).OnComplete (() => {
            bonusMessageObject.transform.localPosition = new Vector3 (-2000.0f, bonusMessageObject.transform.localPosition.y, 0);
            messageShown = false;
        });
    }

    public void gridClicked (int x, int y) {
        StartCoroutine (this.boardScript.checkBoardClick (x, y));
    }
    public void ContinueGame () {
        // Ends the tutorial for good, because flag value 2 is not the value 1 that Start checks.
        // The thunderstorm boost is then fired through its button as if pressed, and
        // nextMoveHideMessage is set for the following move.
        if (tutorialMode) {
            tutorialMode = false;
            PlayerPrefs.SetInt ("BonusFifteenTutorialMode", 2);
            GameObject.Find ("Canvas/BottomGroup/bonusFifteenTutorialText").transform.DOLocalMoveX (-2000, 1.0f);
        }
        boost.getBoostButton(BoostType.Thunderstorm).OnMouseDown();
        showMessage (Lang.instance.getKey ("click_to_remove"));
        nextMoveHideMessage = true;

    }

    public void ContinueCanceled () {
        StartCoroutine (GameOver ());
    }

    /// <summary>
    /// True when the player's gold covers the current thunderstorm price.
    /// </summary>
    public bool CheckContinueQuestion () {
        return GoldManager.count () >= BonusFifteenManager.instance.boost.getBoostGold(BoostType.Thunderstorm);
    }

    public void ContinueQuestion () {
        SoundManager.instance.PlaySound ("gameOverSound");
        this.rewardedContinuePopup.GetComponent<BonusFifteenRewardedContinuePopup> ().StarText.text = BonusFifteenManager.instance.boost.getBoostGold(BoostType.Thunderstorm).ToString ();
        Settings.instance.OpenPrefab (this.rewardedContinuePopup);
    }

    public IEnumerator GameOver () {
        // Calls a method by that name on the current Android activity through Unity's Java bridge.
        AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject> ("currentActivity");
        currentActivity.Call ("m50GameOver");
        SoundManager.instance.PlaySound ("congratulationSound");
        boardScript.shakeBoard ();
        yield return new WaitForSeconds (1.5f);
        // After the shake and a 1.5 s wait, the next gift time is set five minutes ahead, the
        // popup is shown and the saved-board, thunderstorm-gold and score keys are cleared;
        // setupBoardFromString writes 0 to the board key again after 0.6 s.
        Settings.nextGiftDate = System.DateTime.Now.AddMinutes (5);
        // Both branches below call the same method.
        if (PlayerPrefs.GetInt ("Game.gameSession") == 1 && PlayerPrefs.GetInt ("Game.bonusFifteenGameCount") == 1) {
            ShowGameOverPopup ();
        } else {
            ShowGameOverPopup ();
        }
        PlayerPrefs.SetInt ("Game.setupBoardFromStringForBonusFifteen", 0);
        PlayerPrefs.SetInt ("Game.BonusFifteenLastThunderstormGold", 0);
        PlayerPrefs.SetInt("Game.bonusFifteen_score",0);
        StartCoroutine (setupBoardFromString (0, 0.6f));
    }

    public void DisplayRewardedVideoPopup () {
        if (checkInterstitialStatus ()) {
            SoundManager.instance.StopBackgroundMusic ();
            StartCoroutine (showRewardedPopupAfter (1.0f));
        } else {
            Settings.instance.OpenPrefab (this.rewardedVideoPopup);
        }
    }

    public IEnumerator showRewardedPopupAfter (float seconds) {
        yield return new WaitForSeconds (seconds);
        Settings.instance.OpenPrefab (this.rewardedVideoPopup);
        yield break;
    }

    /// <summary>
    /// Gold is computed from the score, raised to at least 10 in the first bonus fifteen game of
    /// the first session, then doubled after a rewarded video or with no-ads. Example: score 800
    /// gives 8, becomes 10 in that first game, and 20 if doubled.
    /// </summary>
    public void ShowGameOverPopup () {
        Settings.instance.sendAnalyticsEvent ("BonusFifteen", "GameOver", "score", score);
        Settings.instance.sendAnalyticsEvent ("BonusFifteen", "GameOver", "moveCount", boardScript.moveCount);
        int gold = calculateGold ();
        if (PlayerPrefs.GetInt ("Game.gameSession") == 1 && PlayerPrefs.GetInt ("Game.bonusFifteenGameCount") == 1) {
            if (gold < 10) {
                gold = 10;
            }
        }
        if (rewardedWatched || PlayerPrefs.GetInt ("Game.noAds") == 1) {
            gold *= 2;
        }
        GoldManager.increment (gold);
        updateGoldText ();
        gameOverPrefab.transform.Find ("BoardGroup/earned/gold").GetComponent<Text> ().text = gold.ToString ();
        gameOverPrefab.transform.Find ("BoardGroup/score").GetComponent<Text> ().text = score.ToString ();
        gameOverPrefab.transform.Find ("goldGroup/gold").GetComponent<Text> ().text = GoldManager.count ().ToString ();

        // Computed even when the BetterThan panel is turned off.
        int percentage = getBetterThanPercetage (score);
        if (Settings.settings_betterThan == 1) {
            gameOverPrefab.transform.Find ("BetterThan").gameObject.SetActive (true);
            if (Lang.instance.getKey ("better_than") != null) {
                gameOverPrefab.transform.Find ("BetterThan/Text").GetComponent<Text> ().text = string.Format (Lang.instance.getKey ("better_than"), percentage.ToString () + "%");
            }

        } else {
            gameOverPrefab.transform.Find ("BetterThan").gameObject.SetActive (false);
        }

        // The badge shows only when the daily level has not been played and more than four bonus
        // fifteen games have been counted.
        if (!LevelsManager.isDailyLevelPlayed () && PlayerPrefs.GetInt ("Game.bonusFifteenGameCount") > 4) {
            gameOverPrefab.transform.Find ("ModesScene/badge").gameObject.SetActive (true);
        } else {
            gameOverPrefab.transform.Find ("ModesScene/badge").gameObject.SetActive (false);
        }

        Settings.instance.OpenPrefab (gameOverPrefab);
    }

    /// <summary>
    /// Uses 26.53 times ln(score) minus 114.7, clamped to 1 to 99. Score 1000 gives 26.53 × 6.908 −
    /// 114.7 ≈ 68.6, returned as 69; score 0 gives ln(0) = negative infinity, clamped to 1.
    /// </summary>
    public int getBetterThanPercetage (int score) {
        float percentage = ((26.53f * Mathf.Log (score)) - 114.7f);
        if (percentage > 99) {
            percentage = 99;
        }
        if (percentage < 1) {
            percentage = 1;
        }
        return Mathf.RoundToInt (percentage);
    }

    /// <summary>
    /// Piecewise: up to 1000 points earns one gold per 100 (1000 gives 10); up to 5000 adds one per
    /// 500 (3000 gives 14, 5000 gives 18); above that adds 0.75 per 1000 (9000 gives 21). The
    /// result is rounded up, so a score of 1 still earns 1.
    /// </summary>
    public int calculateGold () {
        float gold;

        if (score > 5000) {
            gold = 18 + (score - 5000f) / 1000 * (0.75f);
        } else if (score > 1000) {
            gold = 10 + (score - 1000f) / 500 * (1f);
        } else {
            gold = ((float) score) / 1000 * 10;
        }
        return Mathf.CeilToInt (gold);
    }

    /// <summary>
    /// Writes the value only after the delay, so the write lands after anything that runs during
    /// the wait.
    /// </summary>
    public IEnumerator setupBoardFromString (int value, float second) {
        yield return new WaitForSeconds (second);
        PlayerPrefs.SetInt ("Game.setupBoardFromStringForBonusFifteen", value);
        yield break;
    }

    /// <summary>
    /// Combo points are 500 × 1.2^(count − 3), truncated: combo 3 gives 500, combo 4 gives 600,
    /// combo 5 gives 720. The local score hides the field. Timeline: message in at 0.7 s, out at
    /// 1.7 s, points text rises at about 2.15 s, added to the score at about 2.45 s, and reset at
    /// about 3.45 s.
    /// </summary>
    public IEnumerator showMessageAndHide (int bonusCount) {

        int score = (int) (500 * Mathf.Pow (1.2f, (bonusCount - 3)));
        GameObject scoreText = GameObject.Find ("Canvas/CenterGroup/ScoreGroup/scoreAnimation");

        scoreText.GetComponent<Text> ().text = "+" + score.ToString ();
        bonusMessageObject.transform.Find ("Text").GetComponent<Text> ().text = "Combo " + bonusCount.ToString ();

        yield return new WaitForSeconds (0.7f);
        bonusMessageObject.transform.DOLocalMoveX (0.0f, 0.5f).SetEase (Ease.OutCubic);
        yield return new WaitForSeconds (1f);
        bonusMessageObject.transform.DOLocalMoveX (2000, 0.5f).SetEase (Ease.InCubic);
        yield return new WaitForSeconds (0.45f);
        scoreText.transform.DOLocalMoveY (-65f, 0.3f);
        scoreText.GetComponent<Text> ().DOColor (new Color32 (118, 173, 175, 255), 0.3f);
        yield return new WaitForSeconds (0.3f);
        updateScore (score);
        scoreText.GetComponent<Text> ().DOColor (new Color32 (118, 173, 175, 0), 0.3f);
        yield return new WaitForSeconds (1f);
        bonusMessageObject.transform.localPosition = new Vector3 (-2000, bonusMessageObject.transform.localPosition.y, 0);
        scoreText.transform.DOLocalMoveY (-165f, 0.3f);

        yield break;
    }

    /// <summary>
    /// Uses whatever text the score animation object already holds; the points are added 0.7 s
    /// after the call, once the text has risen and turned opaque.
    /// </summary>
    public IEnumerator showBonusScore (int score) {
        yield return new WaitForSeconds (0.1f);
        GameObject text = GameObject.Find ("Canvas/CenterGroup/ScoreGroup/scoreAnimation");
        text.transform.DOLocalMoveY (-65f, 0.3f);
        text.GetComponent<Text> ().DOColor (new Color32 (254, 206, 108, 255), 0.3f);
        yield return new WaitForSeconds (0.3f + 0.3f);
        updateScore (score);
        text.GetComponent<Text> ().DOColor (new Color32 (254, 206, 108, 0), 0.6f);
        yield return new WaitForSeconds (0.6f);
        text.transform.DOLocalMoveY (-165f, 0.6f);
    }

    /// <summary>
    /// Best score follows the score upward and is saved on every call. Example: score 900 and best
    /// 1000, plus 200, gives both 1100, with the texts counting up from 900 and 1000.
    /// </summary>
    public void updateScore (int points) {
        int lastScore = this.score;
        int lastBestScore = this.bestScore;
        this.score += points;

        if (this.score >= this.bestScore) {
            this.bestScore = this.score;
        }
        StartCoroutine (Settings.instance.incrementText (this.scoreTM, lastScore, this.score, 0));
        StartCoroutine (Settings.instance.incrementText (this.bestScoreTM, lastBestScore, this.bestScore, 0));
        PlayerPrefs.SetInt ("Game.bestScoreBonusFifteen", bestScore);
    }

    /// <summary>
    /// Always false while the game counter is 1, that is in the first game; otherwise it follows
    /// Settings.checkAdSeconds. When true, DisplayRewardedVideoPopup stops the music and opens the
    /// popup after one second instead of at once.
    /// </summary>
    public bool checkInterstitialStatus () {
        bool showad = false;

        if (PlayerPrefs.GetInt ("Game.bonusFifteenGameCount") == 1)
            return false;

        if (Settings.instance.checkAdSeconds ()) {
            showad = true;
        }

        return showad;
    }

    public void requestInterstitials () {
        int num = UnityEngine.Random.Range(5,10);
        
    }
}

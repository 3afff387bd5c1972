using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs one endless game of Make Fifteen: the score is the highest tile reached, reaching limit
/// completes the game, and a board with no move offers a continue or ends the game.
/// </summary>
public class MakeFifteenManager : MonoBehaviour {
    public static MakeFifteenManager instance;

    [HideInInspector]
    public MakeFifteenBoardManager boardScript;
    public GameObject gameOverPrefab;
    public GameObject bonusMessageObject;
    public GameObject rewardedContinuePopup;
    public GameObject makeFifteenCompletedPopup;

    private Text bestScoreTM;
    private Text scoreTM;
    private Text goldText;

    public int score = 0; //highest tile reached in this game.
    public int bestScore = 0;
    public Boost boost;

    /// <summary>
    /// A merge that would make this number completes the game; the board's tiles go up to limit - 1
    /// (mblock12).
    /// </summary>
    public static int limit = 13;
    public static bool tutorialMode = false;
    public static bool thunderstormMode = false;
    public static bool nextMoveHideMessage = false;

    private static bool messageShown = false;

    void Update () {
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
        if (!PlayerPrefs.HasKey ("Game.makeFifteenGameCount")) {
            PlayerPrefs.SetInt ("Game.makeFifteenGameCount", 0);
        }
        ThemeManager.instance.ApplyActiveTheme ();
        this.bestScoreTM = GameObject.Find ("Canvas/CenterGroup/ScoreGroup/bestScore").GetComponent<Text> ();
        this.scoreTM = GameObject.Find ("Canvas/CenterGroup/ScoreGroup/score").GetComponent<Text> ();
        this.goldText = GameObject.Find ("Canvas/CenterGroup/ScoreGroup/gold").GetComponent<Text> ();
        this.boost = this.gameObject.GetComponent<Boost> ();
    }

    void Start () {
        // The count is still 0 only before the first InitGame, so the very first game is the
        // tutorial; the board ends it after the fourth move.
        if (PlayerPrefs.GetInt ("Game.makeFifteenGameCount") == 0) {
            tutorialMode = true;
            PlayerPrefs.SetInt ("MakeFifteenTutorialMode", 1);
            Settings.instance.sendAnalyticsEvent ("MakeFifteen", "FirstGameStarted");
        }
        if (PlayerPrefs.GetInt ("MakeFifteenTutorialMode") == 1) {
            tutorialMode = true;
        }
        this.boardScript = this.GetComponent<MakeFifteenBoardManager> ();
        InitGame ();
        Settings.instance.sendAnalyticsScreen ("MakeFifteen");
    }

    public void updateGoldText () {
        if (this.goldText != null) {
            goldText.text = GoldManager.count ().ToString ();
        }
    }

    public void InitGame () {
        Settings.gameMode = GameModes.MakeFifteen;
        // Board size and the minimum group size must be set before setupScene builds the board; a
        // saved board is restored as a square of Settings.columns.
        Settings.columns = 5;
        Settings.rows = 5;
        Settings.minimumConnectionCount = 2;
        updateGoldText ();

        // Incremented at every start, so after the first game it is 1; checkInterstitialStatus,
        // the first-game gold floor and the level list's lock depend on that value.
        PlayerPrefs.SetInt ("Game.makeFifteenGameCount", PlayerPrefs.GetInt ("Game.makeFifteenGameCount") + 1);
        Settings.instance.sendAnalyticsEvent ("MakeFifteen", "GameStarted");
        if (Settings.isMusicActive) {
            SoundManager.instance.PlayBackgroundMusic ();
        }
        // New tiles start as 1 to 4; the board's updateProbability lets higher ones in as they are
        // reached.
        Settings.type1PercentageMakeFifteenGame = 2048;
        Settings.type2PercentageMakeFifteenGame = 1024;
        Settings.type3PercentageMakeFifteenGame = 512;
        Settings.type4PercentageMakeFifteenGame = 256;
        Settings.type5PercentageMakeFifteenGame = 0;
        Settings.type6PercentageMakeFifteenGame = 0;
        Settings.type7PercentageMakeFifteenGame = 0;
        Settings.type8PercentageMakeFifteenGame = 0;
        Settings.type9PercentageMakeFifteenGame = 0;
        Settings.type10PercentageMakeFifteenGame = 0;
        Settings.type11PercentageMakeFifteenGame = 0;
        Settings.type12PercentageMakeFifteenGame = 0;

        // Reset any boost left active from a previous game before the board is built.
        Boost.activeBoost = BoostType.None;
        MakeFifteenManager.instance.boost.SetPassiveAll ();

        GameObject.Find ("Canvas/CenterGroup/ScoreGroup/bestScore").GetComponent<Text> ().text = PlayerPrefs.GetInt ("Game.bestScoreMakeFifteen").ToString ();
        bestScore = PlayerPrefs.GetInt ("Game.bestScoreMakeFifteen");
        GameObject.Find ("Canvas/CenterGroup/ScoreGroup/score").GetComponent<Text> ().text = "0";
        Settings.isGameBusy = false;
        this.score = 0;
        boardScript.setupScene ();
    }

    public void showMessage (string text) {
        messageShown = true;
        bonusMessageObject.transform.Find ("Text").GetComponent<Text> ().text = text;
        bonusMessageObject.transform.DOLocalMoveX (0.0f, 0.5f).SetEase (Ease.OutCubic);
    }

    public void hideMessage () {
        if (!messageShown) {
            return;
        }
        // Slide off to the right, then jump to the left edge so the next showMessage slides in
        // from the left.
        bonusMessageObject.transform.DOLocalMoveX (2000.0f, 0.5f).SetEase (Ease.InCubic).OnComplete (() => {
            bonusMessageObject.transform.localPosition = new Vector3 (-2000.0f, bonusMessageObject.transform.localPosition.y, 0);
            messageShown = false;
        });
    }

    public void gridClicked (int x, int y) {
        StartCoroutine (this.boardScript.checkBoardClick (x, y));
    }

    /// <summary>
    /// Arms the Thunderstorm boost; the next tap removes a block for its price in gold.
    /// </summary>
    public void ContinueGame () {
        if (tutorialMode) {
            tutorialMode = false;
            PlayerPrefs.SetInt ("MakeFifteenTutorialMode", 2);
            GameObject.Find ("Canvas/BottomGroup/makeFifteenTutorialText").transform.DOLocalMoveX (-2000, 1.0f);
        }
        boost.getBoostButton (BoostType.Thunderstorm).OnMouseDown ();
        showMessage (Lang.instance.getKey ("click_to_remove"));
        nextMoveHideMessage = true;
    }

    public void ContinueCanceled () {
        StartCoroutine (GameOver ());
    }

    public bool CheckContinueQuestion () {
        // A continue is only offered when the player holds at least the thunderstorm boost price
        // in gold.
        return GoldManager.count () >= MakeFifteenManager.instance.boost.getBoostGold (BoostType.Thunderstorm);
    }

    public void ContinueQuestion () {
        SoundManager.instance.PlaySound ("gameOverSound");
        Settings.instance.OpenPrefab (this.rewardedContinuePopup);
    }

    public IEnumerator GameOver () {
        SoundManager.instance.PlaySound ("congratulationSound");
        boardScript.shakeBoard ();
        yield return new WaitForSeconds (1.5f);
        Settings.nextGiftDate = System.DateTime.Now.AddMinutes (5);
        ShowGameOverPopup ();
        // Saved-board and continue state are cleared so the next game starts a fresh board; the
        // delayed clear also covers a board save still waiting to be written.
        PlayerPrefs.SetInt ("Game.setupBoardFromStringForMakeFifteen", 0);
        PlayerPrefs.SetInt ("Game.MakeFifteenLastThunderstormGold", 0);
        PlayerPrefs.SetInt ("Game.makeFifteen_score", 0);
        StartCoroutine (setupBoardFromString (0, 0.6f));
    }

    public void ShowGameOverPopup () {
        Settings.instance.sendAnalyticsEvent ("MakeFifteen", "GameOver", "score", score);
        Settings.instance.sendAnalyticsEvent ("MakeFifteen", "GameOver", "moveCount", boardScript.moveCount);
        int gold = calculateGold ();
        // First game of the first session pays at least 10 gold, applied before doubling.
        if (PlayerPrefs.GetInt ("Game.gameSession") == 1 && PlayerPrefs.GetInt ("Game.makeFifteenGameCount") == 1) {
            if (gold < 10) {
                gold = 10;
            }
        }
        // Players without ads get double.
        if (PlayerPrefs.GetInt ("Game.noAds") == 1) {
            gold *= 2;
        }
        GoldManager.increment (gold);
        updateGoldText ();
        gameOverPrefab.transform.Find ("BoardGroup/earned/gold").GetComponent<Text> ().text = gold.ToString ();
        gameOverPrefab.transform.Find ("BoardGroup/score").GetComponent<Text> ().text = score.ToString ();
        gameOverPrefab.transform.Find ("goldGroup/gold").GetComponent<Text> ().text = GoldManager.count ().ToString ();

        int percentage = getBetterThanPercetage (score);
        if (Settings.settings_betterThan == 1) {
            gameOverPrefab.transform.Find ("BetterThan").gameObject.SetActive (true);
            if (Lang.instance.getKey ("better_than") != null) {
                gameOverPrefab.transform.Find ("BetterThan/Text").GetComponent<Text> ().text = string.Format (Lang.instance.getKey ("better_than"), percentage.ToString () + "%");
            }
        } else {
            gameOverPrefab.transform.Find ("BetterThan").gameObject.SetActive (false);
        }

        if (!LevelsManager.isDailyLevelPlayed () && PlayerPrefs.GetInt ("Game.makeFifteenGameCount") > 4) {
            gameOverPrefab.transform.Find ("ModesScene/badge").gameObject.SetActive (true);
        } else {
            gameOverPrefab.transform.Find ("ModesScene/badge").gameObject.SetActive (false);
        }

        Settings.instance.OpenPrefab (gameOverPrefab);
    }

    /// <summary>
    /// Logarithmic fit of score to a "better than" percentage, clamped to 1..99.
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
    /// Piecewise gold curve, rounded up: 1 gold per 100 points up to 1000, then 1 per 500 up to
    /// 5000, then 0.75 per 1000. A tile score (at most limit) gives 1.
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

    public IEnumerator setupBoardFromString (int value, float second) {
        yield return new WaitForSeconds (second);
        PlayerPrefs.SetInt ("Game.setupBoardFromStringForMakeFifteen", value);
    }

    public void updateScore (int newScore) {
        int lastScore = this.score;
        int lastBestScore = this.bestScore;
        // The score is the highest tile reached, so a lower tile leaves it as it is.
        if (newScore > this.score) {
            this.score = newScore;
        }
        if (this.score >= this.bestScore) {
            this.bestScore = this.score;
        }
        StartCoroutine (Settings.instance.incrementText (this.scoreTM, lastScore, this.score, 0));
        StartCoroutine (Settings.instance.incrementText (this.bestScoreTM, lastBestScore, this.bestScore, 0));
        PlayerPrefs.SetInt ("Game.bestScoreMakeFifteen", bestScore);
    }

    public bool checkInterstitialStatus () {
        // No interstitial in the player's first game of this mode.
        if (PlayerPrefs.GetInt ("Game.makeFifteenGameCount") == 1)
            return false;

        return Settings.instance.checkAdSeconds ();
    }
}

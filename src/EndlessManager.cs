/*
 * Drives an endless-mode session: singleton setup, tutorial and mode flags, per-game reset,
 * scoring, the game-over flow, and animated messages. Awake caches the score texts and the Boost
 * component. Start then chooses tutorial state, sets the 6x6 board rules in Settings and calls
 * InitGame. InitGame reads PlayerPrefs counters, resets score, boosts and goals, and asks the
 * board script to build the scene. At game over, GameOver offers a paid thunderstorm continue or
 * the rewarded-video popup. ShowGameOverPopup pays out gold and opens the results popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class EndlessManager : MonoBehaviour {
	public static EndlessManager instance;
	public EndlessBoardManager boardScript;
	public GoalManager goalManager;
	public GameObject gameOverPrefab;
	public GameObject rewardedVideoPopup;
	public GameObject rewardedContinuePopup;
	public GameObject bonusMessageObject;
	public int moveCount;

	public int bonusCount;
	/// <summary>
	/// Static, so it keeps counting InitGame calls across scene reloads within one run.
	/// </summary>
	public static int sessionCount;
	
	public static bool tutorialMode ;
	public static bool thunderstormMode;
	public static bool learn150Mode ;
	public static bool rewardedWatched;
  public static bool nextMoveHideMessage;
	public static bool isGameContinued;
	
	Text bestScoreTM;
	Text scoreTM;
	Text goldText;						
	public int score;
	public int bestScore;

  public Boost boost;
	
	private static bool messageShown;

	void Awake() {                
		// Only the first instance is kept. A later duplicate destroys its own GameObject, so
		// EndlessManager.instance keeps pointing at the first.
		if (instance == null) {
			instance = this;
		}
		else if (instance != this) {
			Destroy (gameObject);
		}
	    // Creates the game counter at 0 if it is missing; an existing non-zero count is left
	    // alone.
	    if ((!PlayerPrefs.HasKey ("Game.endlessGameCount")) || (PlayerPrefs.GetInt ("Game.endlessGameCount") == 0)) {
				    PlayerPrefs.SetInt ("Game.endlessGameCount", 0);
		}

		ThemeManager.instance.ApplyActiveTheme ();

		GameObject.Find ("Canvas/BottomGroup/endlessTutorialText/Animation1").SetActive(false);
		GameObject.Find ("Canvas/BottomGroup/endlessTutorialText/Animation2").SetActive(false);
		GameObject.Find ("Canvas/BottomGroup/endlessTutorialText/Animation3").SetActive(false);
		GameObject.Find ("Canvas/BottomGroup/endlessTutorialText/Animation4").SetActive(false);

		bestScoreTM = GameObject.Find ("Canvas/CenterGroup/ScoreGroup/bestScore").GetComponent<Text> ();
		scoreTM = GameObject.Find ("Canvas/CenterGroup/ScoreGroup/score").GetComponent<Text> ();
		goldText = GameObject.Find ("Canvas/CenterGroup/ScoreGroup/gold").GetComponent<Text> ();		

    boost = this.gameObject.GetComponent<Boost>();
	}

	void Start() {
		// The counter is still 0 here because InitGame increments it only afterwards, so this
		// branch marks the very first endless game.
		if (PlayerPrefs.GetInt ("Game.endlessGameCount") == 0) {
			tutorialMode = true;

			PlayerPrefs.SetInt ("TutorialMode", 1);
			Settings.instance.sendAnalyticsEvent ("Classic", "FirstGameStarted", null, 0);
		}

		if (PlayerPrefs.GetInt("TutorialMode") > 0 && PlayerPrefs.GetInt("TutorialMode") <= 3) {
			tutorialMode = true;
		}

		// A thunderstorm status above 2 moves TutorialMode to 4 and overrides the tutorial flags
		// set above.
		if (PlayerPrefs.GetInt("Game.thunderstormModeStatus") > 2) {
			PlayerPrefs.SetInt("TutorialMode", 4);						
			tutorialMode = false;
		}

		boardScript = GetComponent<EndlessBoardManager> ();

		Settings.gameMode = GameModes.Endless;

		// These rules must be set before InitGame, because setupScene and the popup's
		// makeConnection read them.
		Settings.columns = 6;
		Settings.rows = 6;
		Settings.minimumConnectionCount = 3;
        
    InitGame();
	}	

	void Update(){
		if (Input.GetKeyDown(KeyCode.Escape)){
			// Escape opens the pause popup only while no settings popup clone is open.
			GameObject tempPopup = GameObject.Find("SettingsPopup(Clone)");
					if(tempPopup == null){
			GameObject.Find("Canvas/CenterGroup/Buttons/PauseButton").GetComponent<PopupOpener>().OpenPopup();
			}
		}
	}

	public void updateGoldText() {
		if (goldText != null) {
			goldText.text = GoldManager.count () + "";
		}
	}
                
    public void InitGame() {
		hideMessage ();
		updateGoldText();
		// Counts every started game, including retries; Start, checkInterstitialStatus and the
		// continue check all read this counter.
		PlayerPrefs.SetInt ("Game.endlessGameCount", PlayerPrefs.GetInt ("Game.endlessGameCount") + 1);
		
		if(Settings.isMusicActive) {
		     SoundManager.instance.PlayBackgroundMusic();
    }
		
		if (PlayerPrefs.GetInt ("Game.thunderstormModeStatus") == 1) {
			    thunderstormMode = true;
		}
        
		if (PlayerPrefs.GetInt ("Game.thunderstormModeStatus") >= 1) {
			boost.boostGroup.SetActive(true);
		} else {
			boost.boostGroup.SetActive(false);
		}
		
		// Only the fourth endless game turns learn150Mode on, and only while neither the 150 flag
		// nor the learned flag is set.
		if(PlayerPrefs.GetInt ("Game.150done") != 1 && PlayerPrefs.GetInt ("Game.learned150Mode") != 1 && PlayerPrefs.GetInt ("Game.endlessGameCount") == 4)
		{
			learn150Mode = true;
		}else{
			learn150Mode = false;
		}
		
	    if (PlayerPrefs.GetInt("Game.learned150Mode") == 1 || PlayerPrefs.GetInt("Game.150done") == 1 || PlayerPrefs.GetInt("Game.150doneSpecial") == 1){
            goalManager.StartGoal();
        }
				
		Settings.type1PercentageEndlessGame = 0;
		Settings.type2PercentageEndlessGame = 0;
		Settings.type3PercentageEndlessGame = 0;
		Settings.type4PercentageEndlessGame = -100;
		Settings.type5PercentageEndlessGame = -100;
		
    Boost.activeBoost = BoostType.None;
    // Clears any armed boost so a retry does not carry one over from the last game.
    instance.boost.SetPassiveAll();

		isGameContinued = false;
		GameObject.Find ("Canvas/CenterGroup/ScoreGroup/bestScore").GetComponent<Text> ().text = PlayerPrefs.GetInt("Game.bestScoreEndless").ToString();
		bestScore = PlayerPrefs.GetInt ("Game.bestScoreEndless");
		GameObject.Find ("Canvas/CenterGroup/ScoreGroup/score").GetComponent<Text> ().text = "0";
		Settings.isGameBusy = false;
    score = 0;
    moveCount=0;
		sessionCount ++;
        // Goals are cleared before setupScene rebuilds the board.
        goalManager.Clear ();        
		boardScript.setupScene();                
		requestInterstitials ();        
    }

		
	public void gridClicked(int x, int y) {
		
        StartCoroutine (boardScript.checkBoardClick (x, y));
	}

	public void ContinueGame() {                
		// Buys the continue by acting as if the thunderstorm boost button were pressed, then shows
		// the hint message. nextMoveHideMessage marks that message to be hidden on the next move.
		boost.getBoostButton (BoostType.Thunderstorm).OnMouseDown ();
		showMessage (Lang.instance.getKey("click_to_remove"));		                
		nextMoveHideMessage = true;                
	}

	public void ContinueCanceled() {
    DisplayRewardedVideoPopup();
	}
        
  public bool CheckContinueQuestion () {
    // True only when gold covers the thunderstorm cost, a non-zero question game count is stored,
    // and the current game count is past it. For example, stored 3 and current 4 passes if gold
    // suffices.
    return GoldManager.count () >= instance.boost.getBoostGold (BoostType.Thunderstorm) && PlayerPrefs.GetInt ("Game.endlessContinueQuestionGameCount") != 0 && PlayerPrefs.GetInt ("Game.endlessGameCount") > PlayerPrefs.GetInt ("Game.endlessContinueQuestionGameCount");
  }
  
	public void ContinueQuestion () {
	  SoundManager.instance.PlaySound("gameOverSound");
    rewardedContinuePopup.GetComponent<EndlessRewardedContinuePopup> ().StarText.text = instance.boost.getBoostGold (BoostType.Thunderstorm).ToString();
		Settings.instance.OpenPrefab (rewardedContinuePopup);		
	}
	
	public IEnumerator GameOver() {
    // With enough gold for a thunderstorm, and its button shown, the player is offered a paid
    // continue; otherwise the rewarded-video popup is shown.
    if (boost.boostGroup.activeInHierarchy && GoldManager.count() >= instance.boost.getBoostGold(BoostType.Thunderstorm)) {
        Debug.Log("xingxingzongshu:" + GoldManager.count());
        Debug.Log("daojusuoxuxingxingzongshu:" + instance.boost.getBoostGold(BoostType.Thunderstorm));
        Debug.Log("gou!gou!gou!gou!gou!gou!");
            ContinueQuestion();            
    }
    else {
		    Debug.Log("bugou!bugou!bugou!bugou!bugou!bugou!");
        DisplayRewardedVideoPopup();
    }		
        // All work happens in the first step, so the coroutine finishes the moment it is started.
        yield break;
	}	        
        
    public void DisplayRewardedVideoPopup() {
		    // When the ad timing check passes, music stops and the popup opens after 0.5 s;
		    // otherwise it opens at once.
		    if (this.checkInterstitialStatus()) {
		            SoundManager.instance.StopBackgroundMusic();
			            StartCoroutine(showRewardedPopupAfter(0.5f));
		    } else {
			        Settings.instance.OpenPrefab(this.rewardedVideoPopup);		                
		    }              
    }              

	public IEnumerator showRewardedPopupAfter(float seconds) {
		yield return new WaitForSeconds (seconds);
		Settings.instance.OpenPrefab(this.rewardedVideoPopup);
	}
		
	public void ShowGameOverPopup() {
		Settings.instance.sendAnalyticsEvent ("Classic", "GameOver", "score", score);		
		Settings.instance.sendAnalyticsEvent ("Classic", "GameOver", "moveCount", boardScript.moveCount);
		
		int gold = calculateGold ();
		// In the first session's first endless game, the payout is raised to at least 10.
		if (PlayerPrefs.GetInt ("Game.gameSession") == 1 && PlayerPrefs.GetInt ("Game.endlessGameCount") == 1 && gold < 10) {
			gold = 10;
		}
		com.adjust.sdk.Adjust.trackEvent(new com.adjust.sdk.AdjustEvent("ADJUST_EVENT_TOKEN"));
		// Watching the rewarded video, or owning no-ads, doubles the payout after that minimum is
		// applied, e.g. 10 becomes 20.
		if (rewardedWatched || PlayerPrefs.GetInt ("Game.noAds") == 1) {
			gold *= 2;
		}		
		
		GoldManager.increment (gold);
		updateGoldText();
		// The result texts are written onto gameOverPrefab before it is opened.
		gameOverPrefab.transform.Find ("BoardGroup/earned/gold").gameObject.GetComponent<Text>().text= gold.ToString();                
		gameOverPrefab.transform.Find ("BoardGroup/score").gameObject.GetComponent<Text>().text= score.ToString();                
		gameOverPrefab.transform.Find ("goldGroup/gold").gameObject.GetComponent<Text>().text= GoldManager.count().ToString();
		Settings.instance.OpenPrefab(gameOverPrefab);
	}
	
	public int getBetterThanPercetage(int score) {
		// Natural-log curve clamped to 1..99. Example: score 1000 gives 15.32*6.908-58.932 ≈ 46.9,
		// rounded to 47. Score 0 gives negative infinity, clamped to 1.
		float percentage = (float)15.32 * Mathf.Log(score) - (float)58.932;
		if (percentage > 99) {
			percentage = 99;
		}
	
		if (percentage < 1) {
			percentage = 1;
		}
		return Mathf.RoundToInt(percentage);
	}	

	public int calculateGold() {
        float calculatedGold;
		// The three tiers meet at 10 gold for score 1000 and 18 gold for score 5000. Examples: 450
		// gives 4.5, rounded up to 5; 3000 gives 14; 7000 gives 19.5, rounded up to 20.
		if (score > 5000) {
        	calculatedGold = 18  + ((float)(score - 5000) / (float)1000.0 * (float)0.75);
    	} else if (score > 1000) {
        	calculatedGold = 10  + ((float)(score - 1000) / (float)500.0 * 1);
    	} else {
        	calculatedGold = ((float)score / (float)1000.0) * 10;
    	}
			
		return Mathf.CeilToInt (calculatedGold);
	}        
	
	public IEnumerator setupBoardFromString(int value, float second) {
        yield return new WaitForSeconds (second);
        // Stores the value only after the delay, so readers of this key see the old value until
        // then.
        PlayerPrefs.SetInt ("Game.setupBoardFromStringForEndless", value);
    }

  /// <summary>
  /// Tells the open rewarded popup that the video was watched; ShowGameOverPopup then pays the
  /// doubled amount.
  /// </summary>
  public void rewardedDisplayed() {
	GameObject rewardedVideoPopup = GameObject.Find ("RewardedVideoPopup(Clone)");
	// Does nothing when no rewarded popup is open.
	if (rewardedVideoPopup != null) {
		 rewardedVideoPopup.GetComponent<rewardedVideoPopup>().rewardedDisplayed();
	}
  }
        
  public IEnumerator showMessageAndHide2 (string text, float time) {                
	Image comboImage = bonusMessageObject.transform.Find ("combo_text/text").GetComponent<Image> ();
	Image blockImage = bonusMessageObject.transform.Find ("block/background").GetComponent<Image> ();

	// Both sequences wait 0.5 s, then step through four block colours at 0.3 s each, taking 1.7 s
	// in total.
	Sequence comboSequence = DOTween.Sequence ();
	comboSequence.PrependInterval (0.5f);
	comboSequence.Append (comboImage.DOColor (Settings.block1Color, 0.3f));
	comboSequence.Append (comboImage.DOColor (Settings.block2Color, 0.3f));
	comboSequence.Append (comboImage.DOColor (Settings.block3Color, 0.3f));
	comboSequence.Append (comboImage.DOColor (Settings.block5Color, 0.3f));
				
	Sequence blockSequence = DOTween.Sequence ();
	blockSequence.PrependInterval (0.5f);
	blockSequence.Append (blockImage.DOColor (Settings.block1Color, 0.3f));
	blockSequence.Append (blockImage.DOColor (Settings.block2Color, 0.3f));
	blockSequence.Append (blockImage.DOColor (Settings.block3Color, 0.3f));
	blockSequence.Append (blockImage.DOColor (Settings.block5Color, 0.3f));
                
	bonusMessageObject.transform.Find ("block/text").GetComponent<Text>().text=text;
	// The panel rises to y=30, stays for the given time, then drops to y=-530.
	bonusMessageObject.transform.DOLocalMoveY (30, 0.5f).SetEase(Ease.OutQuint);
	yield return new WaitForSeconds (time);
	bonusMessageObject.transform.DOLocalMoveY (-530, 0.5f).SetEase(Ease.InQuint);            
	yield return new WaitForSeconds (0.5f);                
  }
                
  public void showMessage (string text) {
	// messageShown lets hideMessage skip its animation when nothing is on screen.
	messageShown = true;	
	bonusMessageObject.transform.Find ("Text").GetComponent<Text>().text=text;
    bonusMessageObject.transform.DOLocalMoveX (0, 0.5f).SetEase(Ease.OutCubic);
  }

  public void hideMessage () {
      if (messageShown) {
            bonusMessageObject.transform.DOLocalMoveX (2000, 0.5f).SetEase(Ease.InCubic).OnComplete(delegate() {
		            // After sliding out to the right, the panel jumps to x=-2000, so the next
		            // showMessage slides it in from the left.
		            bonusMessageObject.transform.localPosition = new Vector3(-2000, bonusMessageObject.transform.localPosition.y,0);
		            messageShown = false;
            });
      }
  }                
                
  public IEnumerator showMessageAndHide (int bonusCount) {                
    // Combo points grow 20% per block above 3, truncated to an int: 3 gives 500, 4 gives 600, 5
    // gives 720.
    int score = (int)(500 * Mathf.Pow (1.2f, (bonusCount - 3)));                
    GameObject scoreText = GameObject.Find ("Canvas/CenterGroup/ScoreGroup/scoreAnimation");
    scoreText.GetComponent<Text> ().text = "+" + score;
    bonusMessageObject.transform.Find ("Text").GetComponent<Text>().text="Combo " + bonusCount.ToString();
    yield return new WaitForSeconds (0.7f);
    bonusMessageObject.transform.DOLocalMoveX (0, 0.5f).SetEase(Ease.OutCubic);
	yield return new WaitForSeconds (1.5f);
    bonusMessageObject.transform.DOLocalMoveX (2000, 0.5f).SetEase(Ease.InCubic);
	yield return new WaitForSeconds (0.45f);
	scoreText.transform.DOLocalMoveY (-65, 0.3f);
	scoreText.GetComponent<Text> ().DOColor (new Color32 (118, 173, 175, 255), 0.3f);
	yield return new WaitForSeconds (0.3f);
    // Points are added only after the panel has left and the "+N" text has moved, about 2.95 s
    // into the coroutine.
    updateScore(score);
	scoreText.GetComponent<Text> ().DOColor (new Color32 (118, 173, 175, 0), 0.3f);
	yield return new WaitForSeconds (1);
    bonusMessageObject.transform.localPosition = new Vector3(-2000, bonusMessageObject.transform.localPosition.y,0);
	scoreText.transform.DOLocalMoveY (-165, 0.3f);                
  }

  public IEnumerator showBonusScore(int score) {
    yield return new WaitForSeconds (0.1f);
    GameObject text = GameObject.Find ("Canvas/CenterGroup/ScoreGroup/scoreAnimation");    
	text.transform.DOLocalMoveY (-65, 0.3f);
	// Floats the bonus text up in gold, applies the points at about 0.7 s, then fades the text and
	// moves it back down.
	text.GetComponent<Text> ().DOColor (new Color32 (254, 206, 108, 255), 0.3f);
    yield return new WaitForSeconds (0.6f);
    updateScore(score);
	text.GetComponent<Text> ().DOColor (new Color32 (254, 206, 108, 0), 0.6f);
    yield return new WaitForSeconds (0.6f);
	text.transform.DOLocalMoveY (-165, 0.6f);
  }
                
    public void updateScore(int points) {
    int oldScore = this.score;
    int oldBestScore = this.bestScore;
    this.score += points;		
    // Only the best-score assignment depends on this test. The count-up animations, the goal
    // update and saving the best score run on every call.
    if (this.score >= this.bestScore)
        this.bestScore = this.score;                
        StartCoroutine (Settings.instance.incrementText (scoreTM, oldScore, this.score, 0));
        StartCoroutine (Settings.instance.incrementText (bestScoreTM, oldBestScore, this.bestScore, 0));                
        goalManager.updateGoal(this.score);
        PlayerPrefs.SetInt("Game.bestScoreEndless", this.bestScore);                
  }
  
  public bool checkInterstitialStatus() {
	bool shouldDisplayAd = false;
	
	// The first endless game never shows an ad; after that, the Settings ad timer decides.
	if (PlayerPrefs.GetInt ("Game.endlessGameCount") == 1) {
		return false;
	}
	if (Settings.instance.checkAdSeconds()) {
		shouldDisplayAd = true;
	}
	return shouldDisplayAd;
  }


  public void requestInterstitials() {
	  int specificNumber = Random.Range (5, 10);
}

	public void resetLogoColor() {
		// Fades the four logo letters back to light grey (230) over 0.6 s.
		Color32 logoNormalColor = new Color32 (230, 230, 230, 255);
		GameObject.Find ("Canvas/CenterGroup/Logo/letters/l1").GetComponent<Image>().DOColor(logoNormalColor, 0.6f);
		GameObject.Find ("Canvas/CenterGroup/Logo/letters/l2").GetComponent<Image>().DOColor(logoNormalColor, 0.6f);
		GameObject.Find ("Canvas/CenterGroup/Logo/letters/l3").GetComponent<Image>().DOColor(logoNormalColor, 0.6f);
		GameObject.Find ("Canvas/CenterGroup/Logo/letters/l4").GetComponent<Image>().DOColor(logoNormalColor, 0.6f);
	}
}

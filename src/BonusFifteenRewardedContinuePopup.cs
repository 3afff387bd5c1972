/*
 * Continue popup for a bonus fifteen game that has run out of moves: the player can continue by
 * spending gold on a thunderstorm boost or by a rewarded path, while a shrinking bar counts down.
 * Awake picks a one- or two-button layout, marks the game as continued and counts how often the
 * popup has appeared. If the bar empties with no continue chosen, the popup closes and the game
 * ends. Every choice reports to BonusFifteenManager.instance, where ContinueGame resumes play and
 * ContinueCanceled leads to game over.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class BonusFifteenRewardedContinuePopup : MonoBehaviour {
    public Text StarText;
    public GameObject loadingBar;
    int countDownSecond;
    public Text countDownText;
    float time = 5f;
    string popupType = "0";

    bool continueClicked = false;

    void Awake () {
        continueClicked = false;
        set2Button();
        // One enlarged gold button is shown when this game was already continued or the
        // thunderstorm costs at least 30. Setting isGameContinued afterwards makes a second popup
        // in the same game single-button; InitGame clears it.
        if (BonusFifteenManager.isGameContinued || BonusFifteenManager.instance.boost.getBoostGold(BoostType.Thunderstorm) >= 30)
        {
            set1Button();
            Settings.instance.sendAnalyticsEvent ("BonusFifteen", "ContinuePopup1");
            popupType = "1";
        }
        else
        {
            Settings.instance.sendAnalyticsEvent ("BonusFifteen", "ContinuePopup2");
            popupType = "2";
        }
        BonusFifteenManager.isGameContinued = true;
        // The counter persists across games, so only the first three popups ever shown get a 10 s
        // bar instead of 5 s.
        PlayerPrefs.SetInt ("Game.ContinueQuestionCount", PlayerPrefs.GetInt ("Game.ContinueQuestionCount") + 1);
        if (PlayerPrefs.GetInt ("Game.ContinueQuestionCount") <= 3) {
            time = 10f;
        }
        StartCoroutine (StartBar ());
    }

    public IEnumerator StartBar () {
        yield return new WaitForSeconds (0.1f);
        // Finishing the bar cancels the continue unless a continue button was pressed.
        loadingBar.transform.DOScaleX (0, time).SetEase (Ease.Linear).OnComplete (() => {
            if (continueClicked) {
                return;
            }
            GameObject rewardedContinuePopup = GameObject.Find ("RewardedContinuePopup(Clone)");
            if (rewardedContinuePopup != null) {
                rewardedContinuePopup.GetComponent<Popup> ().Close ();
            }
            BonusFifteenManager.instance.ContinueCanceled ();
        });
    }

    public void countDown () {
        countDownText.text = countDownSecond.ToString ();
        countDownSecond--;
    }

    public void set2Button () {
        this.transform.Find ("ButtonsYesNo/ContinueWithStar").localPosition = new Vector3 (0, 0, 0);
        this.transform.Find ("ButtonsYesNo/ContinueWithStar").localScale = new Vector3 (1, 1, 1);
        this.transform.Find ("ButtonsYesNo/ContinueWithRewarded").gameObject.SetActive (true);
    }

    public void set1Button () {
        this.transform.Find ("ButtonsYesNo/ContinueWithStar").localPosition = new Vector3 (140, 0, 0);
        this.transform.Find ("ButtonsYesNo/ContinueWithStar").localScale = new Vector3 (1.2f, 1.2f, 1.2f);
        this.transform.Find ("ButtonsYesNo/ContinueWithRewarded").gameObject.SetActive (false);
    }

    /// <summary>
    /// The flag stops the bar's completion from cancelling the game after this choice.
    /// </summary>
    public void ContinueWithStar () {
        continueClicked = true;
        BonusFifteenManager.instance.ContinueGame ();
        Settings.instance.sendAnalyticsEvent ("BonusFifteen", "ContinuePopup" + popupType, "star");
    }
    /// <summary>
    /// Credits the thunderstorm price in gold but does not resume by itself; rewardedDisplayed
    /// closes the popup and continues, and rewardedClosed cancels.
    /// </summary>
    public void ContinueWithRewarded () {
        continueClicked = true;
        GoldManager.increment (BonusFifteenManager.instance.boost.getBoostGold(BoostType.Thunderstorm));
        Settings.instance.sendAnalyticsEvent ("BonusFifteen", "ContinuePopup" + popupType, "rewarded");
    }
    public void CloseClicked () {
        BonusFifteenManager.instance.ContinueCanceled ();
    }
    public void rewardedDisplayed () {
        GetComponent<Popup> ().Close ();
        BonusFifteenManager.instance.ContinueGame ();
    }
    public void rewardedClosed () {
        BonusFifteenManager.instance.ContinueCanceled ();
    }
}

/*
 * Shows a timed offer to continue an endless run and passes the player's choice to EndlessManager.
 * Awake picks a one- or two-button layout, logs which one was shown, raises a stored counter that
 * sets the timer length, and starts a shrinking bar. When the bar runs out, the popup closes and
 * the continue is declined. The button handlers resume through ContinueGame or decline through
 * ContinueCanceled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class EndlessRewardedContinuePopup : MonoBehaviour {

    public Text StarText;
    public GameObject loadingBar;
    int countDownSecond;
    public Text countDownText;

    public static EndlessRewardedContinuePopup Instance;

    float time = 5;
    string popupType = "0";

    void Awake() {
        set2Button();
            // Once a continue has been used, or the Thunderstorm cost is 30 gold or more, the
            // rewarded button is hidden. set2Button runs first, so the layout is reset on either
            // path.
            if (EndlessManager.isGameContinued || EndlessManager.instance.boost.getBoostGold(BoostType.Thunderstorm) >= 30) {
            set1Button();
            Settings.instance.sendAnalyticsEvent("Classic", "ContinuePopup1");
            popupType = "1";
        } else {
            Settings.instance.sendAnalyticsEvent("Classic", "ContinuePopup2");
            popupType = "2";
        }
        // This is set after the check, so while it stays set the next popup takes the one-button
        // branch.
        EndlessManager.isGameContinued = true;

        PlayerPrefs.SetInt("Game.ContinueQuestionCount", PlayerPrefs.GetInt("Game.ContinueQuestionCount") + 1);

        // The first three popups ever shown get 10 seconds. The fourth raises the count to 4 and
        // keeps the default of 5.
        if(PlayerPrefs.GetInt("Game.ContinueQuestionCount") <= 3) {
            time = 10;
        }
        StartCoroutine(StartBar());
        Instance = this;
    }

    public IEnumerator StartBar() {
        yield return new WaitForSeconds(0.1f);
        // A linear shrink of the bar's x scale to 0 over time seconds is the countdown. When it
        // completes, the clone is found by name and closed, then the continue is declined.
        loadingBar.transform.DOScaleX(0, time).SetEase(Ease.Linear).OnComplete(() => {
            GameObject popup = GameObject.Find("RewardedContinuePopup(Clone)");
            if (popup != null) {
                popup.GetComponent<Popup>().Close();
            }
            EndlessManager.instance.ContinueCanceled();
        });
    }

    public void countDown() {
        countDownText.text = countDownSecond.ToString();
        countDownSecond--;
    }

    public void set2Button() {
        transform.Find("ButtonsYesNo/ContinueWithStar").localPosition = new Vector3(0, 0, 0);
        transform.Find("ButtonsYesNo/ContinueWithStar").localScale = new Vector3(1, 1, 1);
        transform.Find("ButtonsYesNo/ContinueWithRewarded").gameObject.SetActive(true);
    }

    public void set1Button() {
        transform.Find("ButtonsYesNo/ContinueWithStar").localPosition = new Vector3(140, 0, 0);
        transform.Find("ButtonsYesNo/ContinueWithStar").localScale = new Vector3(1.2f, 1.2f, 1.2f);
        transform.Find("ButtonsYesNo/ContinueWithRewarded").gameObject.SetActive(false);
    }

    public void ContinueWithStar() {
        EndlessManager.instance.ContinueGame();
    }
    public void ContinueWithRewarded() {
        // Grants the Thunderstorm cost, so the charge at the tap makes the continue free.
        GoldManager.increment(EndlessManager.instance.boost.getBoostGold(BoostType.Thunderstorm));
        EndlessManager.instance.ContinueGame();
    }

    public void CloseClicked() {
        EndlessManager.instance.ContinueCanceled();
    }
    public void Continue() {
        GoldManager.increment(EndlessManager.instance.boost.getBoostGold(BoostType.Thunderstorm));


        EndlessManager.instance.ContinueGame();
    }
    public void CancelContinue() {
        EndlessManager.instance.ContinueCanceled();
    }

}

/*
 * Drives one boost button. A click toggles its selected state, which recolours its border, records
 * the type in Boost.activeBoost and tells its Boost manager through boostActivated. Only one
 * button is selected at a time, because activation first deactivates all buttons through the
 * manager. The Boost manager sets and reads the price held in gold, and setEnable greys the button
 * out and blocks clicks.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BoostButton : MonoBehaviour {
    private UnityEngine.UI.Text goldText;
    private bool isActive;
    private bool isEnable = true;
    public BoostType type;
    public Boost boostManager;
    private int gold;

    private GameObject activeBackgrounds;
    private GameObject icon;
    private GameObject star;

    /// <summary>
    /// Child objects named goldText, activeBackgrounds/border, icon and star must exist. If one is
    /// missing, Find returns null and this line throws.
    /// </summary>
    private void Awake() {
        goldText = gameObject.transform.Find("goldText").gameObject.GetComponent<Text>();
        activeBackgrounds = gameObject.transform.Find("activeBackgrounds/border").gameObject;
        icon = gameObject.transform.Find("icon").gameObject;
        star = gameObject.transform.Find("star").gameObject;
    }

    /// <summary>
    /// Ignored while the game is busy or the button is disabled; otherwise it flips between
    /// selected and not selected.
    /// </summary>
    public void OnMouseDown() {
        if (Settings.isGameBusy)
            return;
        if (isEnable) {
            if (!this.isActive) {
                StartCoroutine(setActive(true));
            } else {
                StartCoroutine(setActive(false));
            }
        }
    }

    public void setGold(int gold) {
        this.gold = gold;
        goldText.text = gold.ToString();
    }

    public int getGold() {
        return gold;
    }

    public void setMoveIconText(string text) {
        if (gameObject.transform.Find("iconText") != null) {
            gameObject.transform.Find("iconText").GetComponent<Text>().text = text;
        }
    }

    /// <summary>
    /// Returns without effect when the state already matches, so SetPassiveAll leaves unselected
    /// buttons unchanged.
    /// </summary>
    public IEnumerator setActive(bool status) {
        if (status == isActive)
            yield break;
        SoundManager.instance.PlaySound("bubbleSound");
        if (status) {
            // Clears any other selected boost first. This button is still inactive at this point,
            // so the call leaves it alone.
            if (boostManager != null)
                boostManager.SetPassiveAll();
            yield return new WaitForSeconds(0.1F);
            if (Settings.gameMode == GameModes.Level || Settings.gameMode == GameModes.BonusFifteenLevel ||
                Settings.gameMode == GameModes.MakeFifteenLevel)
                activeBackgrounds.gameObject.GetComponent<Image>().DOColor(ThemeManager.theme.A5, 0.6F);
            else
                activeBackgrounds.gameObject.GetComponent<Image>().DOColor(ThemeManager.theme.C1, 0.6F);
            // State is updated before notifying, so boostActivated can start setActive(false) on
            // this same button and have it proceed.
            Boost.activeBoost = type;
            isActive = true;
            boostManager.boostActivated(type, true);
        } else {
            if (Settings.gameMode == GameModes.Level || Settings.gameMode == GameModes.BonusFifteenLevel ||
                Settings.gameMode == GameModes.MakeFifteenLevel)
                activeBackgrounds.gameObject.GetComponent<Image>().DOColor(ThemeManager.theme.A2, 0.6F);
            else
                activeBackgrounds.gameObject.GetComponent<Image>().DOColor(ThemeManager.theme.A5, 0.6F);
            Boost.activeBoost = BoostType.None;
            isActive = false;
            boostManager.boostActivated(type, false);
        }
    }

    /// <summary>
    /// Changes only the isEnable flag and the colours. A button that is currently selected stays
    /// selected.
    /// </summary>
    public void setEnable(bool status) {
        if (status) {
            isEnable = true;
            star.GetComponent<Image>().color = new Color32(254, 206, 108, 255);
            goldText.color = new Color32(118, 173, 175, 255);
            icon.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
        } else {
            isEnable = false;
            star.GetComponent<Image>().color = new Color32(208, 208, 208, 255);
            goldText.color = new Color32(208, 208, 208, 255);
            icon.GetComponent<Image>().color = new Color32(0, 0, 0, 39);
        }
    }
}

/*
 * Closes any open language popup, then switches the game language to lang.
 */
using UnityEngine;

public class ChangeLangController : MonoBehaviour {
    public string lang = "en";

    public void ChangeLang() {
        var langPopup = GameObject.Find("Canvas/LangPopup(Clone)");
        if (langPopup) {
            langPopup.GetComponent<Popup>().Close();
        }

        Lang.instance.changeLang(lang);
    }
}

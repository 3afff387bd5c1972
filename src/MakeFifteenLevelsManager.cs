/*
 * Fills the static Make Fifteen table once from make_fifteen_levels, then on scene start creates
 * one block per level under the scroll content and records it in levelsObject by level number.
 * Awake must run before Start, since Start adds to the dictionary Awake creates. After a 0.2
 * second wait, InitLevels labels the finished levels with their stars and marks the next one.
 * Progress lives in PlayerPrefs keys that only the static getters and setters here read and write.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Level-select screen for Make Fifteen; reads progress and stars from PlayerPrefs and builds one
/// block per entry in the static levels map.
/// </summary>
public class MakeFifteenLevelsManager : MonoBehaviour {
    public static Dictionary<int, MakeFifteenLevel> levels = new Dictionary<int, MakeFifteenLevel> ();
    public static MakeFifteenLevel activeLevel = null;
    private GameObject levelContent;
    public GameObject levelsBlock;
    Dictionary<int, GameObject> levelsObject;
    public GameObject lockedGroup;

    static MakeFifteenLevelsManager () {
        // Runs before the first use of the class, so levels is full before Awake, Start or
        // getLevel reads it.
        LevelsLoader.LoadFifteenLevels ("make_fifteen_levels", levels);
    }

    private void Awake () {
        ThemeManager.instance.ApplyActiveTheme ();
        levelsObject = new Dictionary<int, GameObject> ();
        levelContent = GameObject.Find ("Canvas/CenterGroup/Mask/Scroll/Content").gameObject;
        lockedGroup.transform.Find ("Text").GetComponent<Text> ().text = Lang.instance.getKey ("unlock_level_mode");
        // Levels stay locked until one endless game of this mode has been started; InitGame
        // increments this count.
        lockedGroup.SetActive (PlayerPrefs.GetInt ("Game.makeFifteenGameCount") == 0);
        GameObject.Find ("Canvas/PlayModeGroup/textGroup/bestText").GetComponent<Text> ().text = Lang.instance.getKey ("best") + " : " + PlayerPrefs.GetInt ("Game.bestScoreMakeFifteen").ToString ();
    }

    void Start () {
        // Numbers and stars are filled in later by InitLevels.
        foreach (KeyValuePair<int, MakeFifteenLevel> kvp in levels) {
            GameObject levelsBlockObject = Instantiate (levelsBlock, new Vector3 (0f, 0f, 0f), Quaternion.identity);
            levelsBlockObject.name = "level_" + kvp.Key.ToString ();
            levelsBlockObject.transform.SetParent (levelContent.transform, false);
            levelsObject.Add (kvp.Key, levelsBlockObject);
        }
        StartCoroutine (InitLevels ());
        // With 30 of 40 levels finished this gives 75, shown as "75" with the bar scaled to 0.75;
        // a stored count beyond the table is capped at 100.
        float percentage = ((float) getFinishedLevel () / (float) levels.Count) * 100;
        if (percentage >= 100) {
            percentage = 100;
        }
        GameObject.Find ("Canvas/TopGroup/levels_head").GetComponent<Text> ().text = string.Format (Lang.instance.getKey ("level_percentage"), percentage.ToString ("f0"));
        GameObject.Find ("Canvas/TopGroup/levelsBar/Bar/fillBackground").transform.DOScaleX (percentage / 100, 0.6f);

        GameObject.Find ("Canvas/CenterGroup/goldText").GetComponent<Text> ().text = GoldManager.count ().ToString ();

        GameObject.Find ("Canvas/CenterGroup/Mask/Scroll").GetComponent<ScrollSnapRect> ().SetTotal (levels.Count);
    }

    public void gotoPage (int page) {
        GameObject.Find ("Canvas/CenterGroup/Mask/Scroll").GetComponent<ScrollSnapRect> ().setPage (page);
    }

    public IEnumerator InitLevels () {
        yield return new WaitForSeconds (0.2f);
        // The next playable level is one past the last finished level.
        int reachedLevel = (getFinishedLevel () + 1);
        // With 3 levels finished, reachedLevel is 4 and page 5 is requested.
        gotoPage (reachedLevel + 1);
        for (int i = 1; i <= reachedLevel - 1; i++) {
            // Blocks exist only for numbers in levels, so this check skips a finished count larger
            // than the table.
            if (levelsObject.ContainsKey (i)) {
                levelsObject[i].GetComponent<MakeFifteenLevelBlockController> ().setNumberAndStar (i, getFinishedLevelStar (i));
            }
        }
        // When every level is finished, reachedLevel has no block and no level is marked current.
        if (levelsObject.ContainsKey (reachedLevel)) {
            levelsObject[reachedLevel].GetComponent<MakeFifteenLevelBlockController> ().setCurrentLevel (reachedLevel);
        }
    }

    /// <summary>
    /// PlayerPrefs.GetInt gives 0 for an unset key, so a new player's reachedLevel is 1.
    /// </summary>
    public static int getFinishedLevel () {
        return PlayerPrefs.GetInt ("MakeFifteenLevel.finishedLevel");
    }

    public static void setFinishedLevel (int level) {
        PlayerPrefs.SetInt ("MakeFifteenLevel.finishedLevel", level);
    }

    /// <summary>
    /// One key per level, for example "MakeFifteenLevel.finishedLevelStar7"; an unset key reads
    /// back as 0 stars.
    /// </summary>
    public static void setFinishedLevelStar (int level, int star) {
        PlayerPrefs.SetInt ("MakeFifteenLevel.finishedLevelStar" + level.ToString (), star);
    }

    public static int getFinishedLevelStar (int level) {
        return PlayerPrefs.GetInt ("MakeFifteenLevel.finishedLevelStar" + level.ToString ());
    }

    public void PlayEndlessMode () {
        Transition.LoadLevel ("MakeFifteen", 1.0f, ThemeManager.theme.A1);
    }

    public void BackButton () {
        Transition.LoadLevel ("Mods", 1.0f, ThemeManager.theme.A1);
    }

    /// <summary>
    /// A number missing from the table throws KeyNotFoundException.
    /// </summary>
    public static MakeFifteenLevel getLevel (int level) {
        return levels[level];
    }
}

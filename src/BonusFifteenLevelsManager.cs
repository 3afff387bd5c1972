/*
 * Builds the level-selection screen for the bonus fifteen level mode. The static constructor loads
 * the levels once into the shared static levels dictionary, keyed by level number. Start then
 * creates one block per entry under the scroll content, and after a short delay InitLevels gives
 * finished levels their stars and marks the next one as current. Progress lives in PlayerPrefs:
 * one key holds the highest finished level number and one key per level holds its stars, read and
 * written through the static helpers. The header shows finished levels as a percentage of all
 * levels.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BonusFifteenLevelsManager : MonoBehaviour {
    public static int selectedLevelMode = 0;
    public static string selectedLevelModeGroup = null;
    /// <summary>
    /// Shared by every instance and by the static helpers; filled only by the static constructor,
    /// so getLevelCount and getLevel read whatever it loaded.
    /// </summary>
    public static Dictionary<int, BonusFifteenLevel> levels = new Dictionary<int, BonusFifteenLevel> ();
    public static BonusFifteenLevel activeLevel = null;
    private GameObject levelContent;
    public GameObject levelsBlock;
    /// <summary>
    /// Maps level number to its instantiated block; filled in Start and read by InitLevels.
    /// </summary>
    Dictionary<int, GameObject> levelsObject;
    public GameObject lockedGroup;

    /// <summary>
    /// A static constructor runs before the first instance is created or any static member is used,
    /// so levels is filled before Start or any helper reads it.
    /// </summary>
    static BonusFifteenLevelsManager () {
        LevelsLoader.LoadFifteenLevels ("bonus_fifteen_levels", levels);
    }

    private void Awake () {
        ThemeManager.instance.ApplyActiveTheme ();
        levelsObject = new Dictionary<int, GameObject> ();
        levelContent = GameObject.Find ("Canvas/CenterGroup/Mask/Scroll/Content").gameObject;
        lockedGroup.transform.Find ("Text").GetComponent<Text> ().text = Lang.instance.getKey ("unlock_level_mode");
        // A missing key reads as 0, so the mode stays locked until the bonus fifteen game count
        // has gone above zero.
        if (PlayerPrefs.GetInt ("Game.bonusFifteenGameCount") == 0) {
            lockedGroup.transform.Find ("Text").GetComponent<Text> ().text = Lang.instance.getKey ("unlock_level_mode");
            lockedGroup.SetActive (true);
        } else {
            lockedGroup.SetActive (false);
        }
        GameObject.Find ("Canvas/PlayModeGroup/textGroup/bestText").GetComponent<Text> ().text = Lang.instance.getKey ("best") + " : " + PlayerPrefs.GetInt ("Game.bestScoreBonusFifteen").ToString ();

    }

    void Start () {
        foreach (KeyValuePair<int, BonusFifteenLevel> kvp in levels) {
            int levelNumber = kvp.Key;
            BonusFifteenLevel level = kvp.Value;

            GameObject levelsBlockObject = Instantiate (levelsBlock, new Vector3 (0f, 0f, 0f), Quaternion.identity);
            levelsBlockObject.name = "level_" + levelNumber.ToString ();
            levelsBlockObject.transform.SetParent (levelContent.transform, false);

            levelsObject.Add (levelNumber, levelsBlockObject);
        }
        // InitLevels waits 0.2 s, so the blocks created above are given their state only after
        // Start has returned.
        StartCoroutine (InitLevels ());
        // For example, 3 finished of 15 levels gives 20; the clamp keeps a finished number above
        // the level count from overfilling the bar.
        float percentage = ((float) getFinishedLevel () / (float) levels.Count) * 100;
        if (percentage >= 100) {
            percentage = 100;
        }
        GameObject.Find ("Canvas/TopGroup/levels_head").GetComponent<Text> ().text = string.Format (Lang.instance.getKey ("level_percentage"), percentage.ToString ("f0"));
        // The fill is scaled to a 0 to 1 fraction over 0.6 s.
        GameObject.Find ("Canvas/TopGroup/levelsBar/Bar/fillBackground").transform.DOScaleX (percentage / 100, 0.6f);

        GameObject.Find ("Canvas/CenterGroup/goldText").GetComponent<Text> ().text = GoldManager.count ().ToString ();

        GameObject.Find ("Canvas/CenterGroup/Mask/Scroll").GetComponent<ScrollSnapRect> ().SetTotal (levels.Count);

    }

    public void gotoPage (int page) {
        GameObject.Find ("Canvas/CenterGroup/Mask/Scroll").GetComponent<ScrollSnapRect> ().setPage (page);
    }

    /// <summary>
    /// Example: with 4 levels finished, reachedLevel is 5, page 6 is requested, levels 1 to 4 get
    /// their saved stars and level 5 is marked current. The ContainsKey checks skip numbers with no
    /// block, such as a reached level past the last loaded level.
    /// </summary>
    public IEnumerator InitLevels () {
        yield return new WaitForSeconds (0.2f);
        int reachedLevel = (getFinishedLevel () + 1);
        gotoPage (reachedLevel + 1);
        for (int i = 1; i <= reachedLevel - 1; i++) {
            if (levelsObject.ContainsKey (i)) {
                int star = getFinishedLevelStar (i);
                levelsObject[i].GetComponent<BonusFifteenLevelBlockController> ().setNumberAndStar (i, star);
            }
        }
        if (levelsObject.ContainsKey (reachedLevel)) {
            levelsObject[reachedLevel].GetComponent<BonusFifteenLevelBlockController> ().setCurrentLevel (reachedLevel);
        }

    }

    public static int getFinishedLevel () {
        return PlayerPrefs.GetInt ("BonusFifteenLevel.finishedLevel");
    }

    /// <summary>
    /// Overwrites the stored value, so the caller must pass the new highest finished level.
    /// </summary>
    public static void setFinishedLevel (int level) {
        PlayerPrefs.SetInt ("BonusFifteenLevel.finishedLevel", level);
    }

    public static void setFinishedLevelStar (int level, int star) {
        // The key ends in the level number, so level 7 uses a key ending in "finishedLevelStar7";
        // an unset key reads as 0 stars.
        PlayerPrefs.SetInt ("BonusFifteenLevel.finishedLevelStar" + level.ToString (), star);
    }
    public static int getFinishedLevelStar (int level) {
        return PlayerPrefs.GetInt ("BonusFifteenLevel.finishedLevelStar" + level.ToString ());

    }

    /// <summary>
    /// Floors the result, so 2 of 3 levels gives 66, while the header in Start formats the same
    /// ratio with "f0" and shows 67.
    /// </summary>
    public static int getAllLevelsPercentage () {
        int levelCount = getLevelCount ();
        int finishedLevel = getFinishedLevel ();

        return Mathf.FloorToInt (((float) finishedLevel / (float) levelCount) * 100);

    }

    public void PlayEndlessMode () {
        Transition.LoadLevel ("BonusFifteen", 1.0f, ThemeManager.theme.A1);
    }

    public void BackButton () {
        Transition.LoadLevel ("Mods", 1.0f, ThemeManager.theme.A1);
    }

    public static int getLevelCount () {
        return levels.Count;
    }

    /// <summary>
    /// The dictionary indexer throws KeyNotFoundException for a number that was not loaded.
    /// </summary>
    public static BonusFifteenLevel getLevel (int level) {
        return levels[level];
    }
}

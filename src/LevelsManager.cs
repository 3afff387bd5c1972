/*
 * Loads the level catalog once into a static table keyed by mode, then difficulty group, then
 * level number, and keeps the selected mode and group in static fields so they carry across
 * scenes. On the level screen, Start builds one block per level of the selected group and fills in
 * the progress text, bar, gold count and page total. A coroutine then marks the finished levels
 * with their stars, flags the next level as current and scrolls to it. Progress lives in
 * PlayerPrefs under keys built from mode, group and level. Mode 1 totals also include group E of
 * modes 2 and 3.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;
using UnityEngine.UI;

public class LevelsManager : MonoBehaviour
{
    public static int selectedLevelMode = 0;
    public static string selectedLevelModeGroup = null; //E,M,H,I
    public static bool isTimeMod = false;
    public static bool isSpinMode = false;
    public static bool is2ConnectionMode = false;

    public static bool isDailyMode = false;

    //1:mod1, 2:mod2, ...
    //"E":easy, "M":medium, "H":hard, 'I':imposible
    public static Dictionary<int,Dictionary<string, Dictionary<int, Level>>> levels = new Dictionary<int, Dictionary<string, Dictionary<int, Level>>>();
    public static Level activeLevel = null;
    private GameObject levelContent;
    public GameObject levelsBlock;
    /// <summary>
    /// Maps level number to its instantiated block; Start fills it and InitLevels reads it.
    /// </summary>
    private Dictionary<int,GameObject> levelsObject;
    /// <summary>
    /// A static constructor runs before any static member is first used, so levels is filled before
    /// Start reads it.
    /// </summary>
    static LevelsManager()
    {
        LevelsLoader.LoadLevels(levels);
    }
    /// <summary>
    /// A mod outside 1–4 returns the default Color32, with all channels zero.
    /// </summary>
    public static Color32 getModColor(int mod)
    {
        Color32 modColor = new Color32();
        if (mod == 1)
        {
            modColor = ThemeManager.theme.F1;
        }
        else if (mod == 2)
        {
            modColor = ThemeManager.theme.F2;
        }
        else if (mod == 3)
        {
            modColor = ThemeManager.theme.F3;
        }
        else if(mod==4)
        {
            modColor = ThemeManager.theme.F4;
        }
        return modColor;
    }
    void Awake()
    {
        ThemeManager.instance.ApplyActiveTheme();
        levelsObject = new Dictionary<int, GameObject>();
        levelContent = GameObject.Find("Canvas/CenterGroup/Mask/Scroll/Content").gameObject;
        // Lerp at 0.4 gives 60% mode color and 40% A1.
        GameObject.Find("MainCamera").GetComponent<Camera>().backgroundColor = Color.Lerp(getModColor(selectedLevelMode),ThemeManager.theme.A1,0.4f);
    }
    void Start()
    {
        
        // selectedLevelModeGroup must be set to a loaded group before this scene starts; a null
        // key makes the dictionary throw, and an unknown mode or group throws
        // KeyNotFoundException.
        foreach (KeyValuePair<int, Level> level in levels[selectedLevelMode][selectedLevelModeGroup])
        {
            int key = level.Key;
            Level value = level.Value;
            GameObject lvlb = Instantiate(levelsBlock, new Vector3(0, 0, 0), Quaternion.identity);
            lvlb.name = "level_" + key;
            lvlb.transform.SetParent(levelContent.transform,false);
            levelsObject.Add(key, lvlb);
        }
        // The coroutine waits before doing its work, so the rest of Start, including SetTotal,
        // runs first.
        StartCoroutine(InitLevels());

        // The stored value is a count of finished levels, e.g. 15 of 60 gives 25; it is capped
        // because the stored count can exceed the group size.
        float percentage = (((float)getFinishedLevel(LevelsManager.selectedLevelMode,LevelsManager.selectedLevelModeGroup) / (float)levels[selectedLevelMode][selectedLevelModeGroup].Count) * 100);
        if (percentage >= 100)
        {
            percentage = 100;
        }
        GameObject.Find("Canvas/TopGroup/levels_head").GetComponent<Text>().text=string.Format(Lang.instance.getKey("level_percentage"),percentage.ToString("f0"));
        // The fill is scaled from 0 to 1 over 0.6 seconds.
        GameObject.Find("Canvas/TopGroup/levelsBar/Bar/fillBackground").transform.DOScaleX(percentage / 100, 0.6f);

        GameObject.Find("Canvas/CenterGroup/goldText").GetComponent<Text>().text = GoldManager.count().ToString();
        GameObject.Find("Canvas/CenterGroup/Mask/Scroll").GetComponent<ScrollSnapRect>().SetTotal(levels[selectedLevelMode][selectedLevelModeGroup].Count);
    }
    public void gotoPage(int page)
    {
        GameObject.Find("Canvas/CenterGroup/Mask/Scroll").GetComponent<ScrollSnapRect>().setPage(page);
    }
    public IEnumerator InitLevels()
    {
        yield return new WaitForSeconds(0.2f);
        int reachedLevel = getFinishedLevel(selectedLevelMode, selectedLevelModeGroup);
        // The next playable level is one past the finished count: with 3 finished, levels 1–3 get
        // stars, block 4 is marked current, and page 5 is requested.
        reachedLevel++;
        gotoPage(reachedLevel+1);
        for (int i = 1; i <= reachedLevel-1; i++)
        {
            // Level numbers without a block are skipped.
            if (levelsObject.TryGetValue(i, out GameObject value))
            {
                int star = getFinishedLevelStar(selectedLevelMode,selectedLevelModeGroup,i);
                value.GetComponent<LevelsBlockController>().setNumberAndStar(i,star);
            }
        }
        // When every level is finished, reachedLevel can be past the last block, and then no block
        // is marked current.
        if(levelsObject.TryGetValue(reachedLevel,out GameObject currentLevelBlock))
        {
            currentLevelBlock.GetComponent<LevelsBlockController>().setCurrentLevel(reachedLevel);
        }

    }
    /// <summary>
    /// Reads a key without the group suffix, separate from the keys that getFinishedLevel uses.
    /// </summary>
    public static int getFinishedLevel_forFix(int mod)
    {
        return PlayerPrefs.GetInt("Level.finishedLevel_mod" + mod);
    }
    public static int getFinishedLevel(int mod,string group)
    {
        // The key is e.g. "Level.finishedLevel_mod1_E", and a key that was never stored reads as
        // 0.
        return PlayerPrefs.GetInt("Level.finishedLevel_mod" + mod + "_" + group);
    }
    /// <summary>
    /// Mode 1 sums the same six groups that getModLevelCount(1) counts, so the two stay comparable.
    /// </summary>
    public static int getFinishedLevel(int mod)
    {
        if(mod==1)
        {
            return getFinishedLevel(1, "E") + getFinishedLevel(1, "M") + getFinishedLevel(1, "H") + getFinishedLevel(1, "I")+getFinishedLevel(2,"E")+getFinishedLevel(3,"E");
        }
        return getFinishedLevel(mod, "E") + getFinishedLevel(mod, "M") + getFinishedLevel(mod, "H") + getFinishedLevel(mod, "I");
    }
    public static void setFinishedLevel(int mod,string group, int level)
    {
        PlayerPrefs.SetInt("Level.finishedLevel_mod" + mod + "_" + group, level);
    }
    public static void setFinishedLevelStar(int mod, string group, int level, int star)
    {
        // The level number is appended, e.g. "Level.finishedLevel_mod1_E_5".
        PlayerPrefs.SetInt("Level.finishedLevel_mod" + mod + "_" + group + "_"+level, star);
    }
    public static int getFinishedLevelStar(int mod, string group, int level)
    {
        return PlayerPrefs.GetInt("Level.finishedLevel_mod" + mod + "_" + group + "_" + level);
    }
    public static bool isModActive(int mod)
    {
        // A mode is active only when the stored value is exactly 1.
        return PlayerPrefs.GetInt("Level.mod" + mod) == 1;
    }
    public static void setModActive(int mod)
    {
        PlayerPrefs.SetInt("Level.mod"+ mod, 1);
    }
    public static int getAllLevelsPercentage()
    {
        // Mode 1 already includes modes 2 and 3, so modes 1 and 4 cover every counted group; 37 of
        // 120 floors 30.8 to 30.
        int allLevelsCount = getModLevelCount(1)+ getModLevelCount(4);
        int allFinishedLevelsCount = getFinishedLevel(1)+ getFinishedLevel(4);
        return Mathf.FloorToInt(((float)allFinishedLevelsCount) / (float)allLevelsCount * 100);
    }

    public void BackButton()
    {
        if(selectedLevelMode==4)
        {
            // Mode 4 keeps its selected mode when going back.
            Transition.LoadLevel("Mod4Groups",1,ThemeManager.theme.A1);
        }
        else
        {
            // Mod1Groups also lists the mod 2 and 3 groups, and counts them under mode 1.
            selectedLevelMode = 1;
            Transition.LoadLevel("Mod1Groups",1,ThemeManager.theme.A1);
        }
    }

    public static int getModLevelCount(int mod)
    {
        // Throws KeyNotFoundException if any listed mode or group is absent from levels.
        if (mod == 1)
        {
            return LevelsManager.levels[1]["E"].Count + LevelsManager.levels[1]["M"].Count + LevelsManager.levels[1]["H"].Count + LevelsManager.levels[1]["I"].Count + LevelsManager.levels[2]["E"].Count + LevelsManager.levels[3]["E"].Count;
        }
        return LevelsManager.levels[mod]["E"].Count + LevelsManager.levels[mod]["M"].Count + LevelsManager.levels[mod]["H"].Count + LevelsManager.levels[mod]["I"].Count;
    }

    public static void setDailyLevelPassed()
    {
        // A stored day tag counts only while Helper.daysSinceFirstSession() returns the same value; once it
        // changes, the check reads false.
        PlayerPrefs.SetString("DailyLevelPassedDay","Day"+Helper.daysSinceFirstSession());
    }
    public static void setDailyLevelPlayed()
    {
        // Uses the same day-tag scheme as setDailyLevelPassed.
        PlayerPrefs.SetString("DailyLevelPlayedDay", "Day" + Helper.daysSinceFirstSession());
    }

    public static bool isDailyLevelPassed()
    {
        // True only when the stored tag matches today's, e.g. "Day3" while daysSinceFirstSession
        // returns 3.
        return PlayerPrefs.GetString("DailyLevelPassedDay") == "Day"+Helper.daysSinceFirstSession();
    }
    public static bool isDailyLevelPlayed()
    {
        return PlayerPrefs.GetString("DailyLevelPlayedDay") == "Day" + Helper.daysSinceFirstSession();
    }
}

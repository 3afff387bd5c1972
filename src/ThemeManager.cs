using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Keeps the active theme (Classic or Dark, remembered in PlayerPrefs Game.isDarkThemeActive) and
/// recolours the scene: every Image and Text under Canvas whose tag names a theme colour ("A1",
/// "B5", "M6" ...) takes that colour.
/// </summary>
public class ThemeManager : MonoBehaviour {

	private static readonly Theme classic = new Theme(@"
		A1 F4F1EA A2 FFFFFF A3 E8EEF2 A4 D0D4D9 A5 ECECEC
		B1 F1737C B2 78AECC B3 FECE6C B4 78CCC8 B5 39718E
		C1 FECE6C C2 5A5A5A C3 9A9A9A C4 FFFFFF C5 DCDCDC C6 FFC83D
		E1 F7A058
		F1 9B7FD4 F2 F29E4C F3 4CB8A4 F4 E86A92
		M1 F8C471 M2 F5B041 M3 EB984E M4 DC7633 M5 E74C3C M6 C0392B M7 AF7AC5 M8 8E44AD
		M9 5DADE2 M10 2E86C1 M11 48C9B0 M12 17A589 M13 58D68D M14 28B463 M15 F4D03F");

	private static readonly Theme dark = new Theme(@"
		A1 1E2228 A2 2A2F37 A3 343A44 A4 4A515C A5 2F353E
		B1 D9606A B2 5F97B8 B3 E3B456 B4 5FB5B0 B5 4F8DAD
		C1 E3B456 C2 E6E6E6 C3 9099A3 C4 FFFFFF C5 454C57 C6 FFC83D
		E1 E08A45
		F1 8A6EC2 F2 DB8A3C F3 3FA390 F4 D25A80
		M1 D4A55A M2 D69436 M3 CC7F40 M4 BF652B M5 C94235 M6 A83226 M7 9868AD M8 7A3C96
		M9 4F95C4 M10 2874A8 M11 3EAE98 M12 148F76 M13 4CBA7A M14 229A55 M15 D6B736");

	public static ThemeManager instance = null;
	public static Theme theme = classic;

	private ThemeName activeTheme = ThemeName.Classic;

	void Awake() {
		if (instance == null) {
			instance = this;
		} else if (instance != this) {
			Destroy(gameObject);
		}
		DontDestroyOnLoad(gameObject);

		// A missing key counts as dark, the value Settings.Awake stores on the first launch.
		activeTheme = PlayerPrefs.GetInt("Game.isDarkThemeActive", 1) == 1 ? ThemeName.Dark : ThemeName.Classic;
		theme = GetTheme(activeTheme);
	}

	public ThemeName getActiveTheme() {
		return activeTheme;
	}

	public Theme GetTheme(ThemeName name) {
		return name == ThemeName.Dark ? dark : classic;
	}

	/// <summary>
	/// Makes the theme active, remembers it and fades the scene's colours to it.
	/// </summary>
	public void ChangeTheme(ThemeName name) {
		activeTheme = name;
		theme = GetTheme(name);
		Settings.isDarkThemeActive = name == ThemeName.Dark;
		PlayerPrefs.SetInt("Game.isDarkThemeActive", Settings.isDarkThemeActive ? 1 : 0);
		ApplyTheme(GameObject.Find("Canvas"), theme);
	}

	/// <summary>
	/// Colours a scene that has just loaded, at once.
	/// </summary>
	public void ApplyActiveTheme() {
		ApplyTheme(GameObject.Find("Canvas"), theme, false);
	}

	/// <summary>
	/// Gives each Image and Text of root and its children, inactive ones too, the colour its tag
	/// names; animated fades over 0.3 s.
	/// </summary>
	public void ApplyTheme(GameObject root, Theme theme, bool animated = true) {
		Color32 color;
		foreach (Image image in root.GetComponentsInChildren<Image>(true)) {
			if (!theme.TryGetColor(image.tag, out color)) continue;
			if (animated) image.DOColor(color, 0.3f);
			else image.color = color;
		}
		foreach (Text text in root.GetComponentsInChildren<Text>(true)) {
			if (!theme.TryGetColor(text.tag, out color)) continue;
			if (animated) text.DOColor(color, 0.3f);
			else text.color = color;
		}
	}

	/// <summary>
	/// The active theme's colour named group + index, e.g. ("M", 6) is M6.
	/// </summary>
	public static Color32 GetThemeColor(string group, int index) {
		Color32 color;
		theme.TryGetColor(group + index, out color);
		return color;
	}
}

using System;
using System.Reflection;
using UnityEngine;

public enum ThemeName {
	Classic,
	Dark
}

/// <summary>
/// The colours of one theme. The field names are the groups and numbers the game asks for
/// (ThemeManager.GetThemeColor("M", 6) is M6) and the tags of the UI parts they colour:
/// A backgrounds and panels, B the blocks of Endless, Classic and the levels (B5 the bonus block),
/// C buttons and stars (C5 an empty star, C6 an earned one), E the Fifteen level buttons,
/// F the level mods 1 to 4, M the Fifteen tiles by number.
/// </summary>
public class Theme {

	public Color32 A1, A2, A3, A4, A5;
	public Color32 B1, B2, B3, B4, B5;
	public Color32 C1, C2, C3, C4, C5, C6;
	public Color32 E1;
	public Color32 F1, F2, F3, F4;
	public Color32 M1, M2, M3, M4, M5, M6, M7, M8, M9, M10, M11, M12, M13, M14, M15;

	/// <summary>
	/// Takes "name RRGGBB" pairs, e.g. "A1 F4F1EA A2 FFFFFF".
	/// </summary>
	public Theme(string colours) {
		string[] words = colours.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < words.Length; i += 2) {
			int rgb = Convert.ToInt32(words[i + 1], 16);
			GetType().GetField(words[i]).SetValue(this, new Color32((byte)(rgb >> 16), (byte)(rgb >> 8), (byte)rgb, 255));
		}
	}

	/// <summary>
	/// The colour named by a tag, false when the tag names no colour of the theme.
	/// </summary>
	public bool TryGetColor(string name, out Color32 color) {
		FieldInfo field = GetType().GetField(name);
		color = field != null ? (Color32)field.GetValue(this) : new Color32();
		return field != null;
	}
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's strings in the active language, read from Resources/Lang_XX.txt (XX the two-letter
/// code, one "key=value" a line). A language without a file falls back to English, and so does a
/// key the language lacks. The choice is remembered in PlayerPrefs Game.lang.
/// </summary>
public class Lang : MonoBehaviour {

	public static Lang instance = null;

	private Dictionary<string, string> english;
	private Dictionary<string, string> strings;

	void Awake() {
		if (instance == null) {
			instance = this;
		} else if (instance != this) {
			Destroy(gameObject);
		}
		DontDestroyOnLoad(gameObject);

		english = load("EN");
		changeLang(PlayerPrefs.GetString("Game.lang", "EN"));
	}

	/// <summary>
	/// Takes "TR" (Helper) as well as "tr" (ChangeLangController).
	/// </summary>
	public void changeLang(string code) {
		code = code.ToUpperInvariant();
		strings = load(code);
		if (strings == null) {
			code = "EN";
			strings = english;
		}
		PlayerPrefs.SetString("Game.lang", code);
		PlayerPrefs.SetInt("lang_loaded", 1);
	}

	/// <summary>
	/// A key found in no table comes back as itself.
	/// </summary>
	public string getKey(string key) {
		string value;
		if (strings.TryGetValue(key, out value) || english.TryGetValue(key, out value)) {
			return value;
		}
		return key;
	}

	private static Dictionary<string, string> load(string code) {
		TextAsset file = Resources.Load<TextAsset>("Lang_" + code);
		if (file == null) {
			return null;
		}
		var table = new Dictionary<string, string>();
		foreach (string line in file.text.Split('\n')) {
			int separator = line.IndexOf('=');
			if (separator > 0) {
				table[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).TrimEnd('\r');
			}
		}
		return table;
	}
}

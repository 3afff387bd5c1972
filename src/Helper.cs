/*
 * Static utilities that map the device language to a two-letter code, check network reachability
 * and write access to the persistent data folder, and track daily timing from a first-session
 * timestamp kept in PlayerPrefs. The three date methods all build on getFirstSession, so the first
 * call to any of them fixes the anchor time.
 */
using UnityEngine;
using System;
using System.IO;
using System.Globalization;

public class Helper : MonoBehaviour
{
	public static string Get2LetterISOCodeFromSystemLanguage() {
		SystemLanguage systemLanguage = Application.systemLanguage;
		// Languages without a case below, and Unknown, fall back to EN.
		string language = "EN";
		switch (systemLanguage) {
			case SystemLanguage.Afrikaans: language = "AF";
				break;
			case SystemLanguage.Arabic: language = "AR";
				break;
			case SystemLanguage.Basque: language = "EU";
				break;
			case SystemLanguage.Belarusian: language = "BY";
				break;
			case SystemLanguage.Bulgarian: language = "BG";
				break;
			case SystemLanguage.Catalan: language = "CA";
				break;
			case SystemLanguage.Chinese: language = "ZH";
				break;
			case SystemLanguage.Czech: language = "CS";
				break;
			case SystemLanguage.Danish: language = "DA";
				break;
			case SystemLanguage.Dutch: language = "NL";
				break;
			case SystemLanguage.English: language = "EN";
				break;
			case SystemLanguage.Estonian: language = "ET";
				break;
			case SystemLanguage.Faroese: language = "FO";
				break;
			case SystemLanguage.Finnish: language = "FI";
				break;
			case SystemLanguage.French: language = "FR";
				break;
			case SystemLanguage.German: language = "DE";
				break;
			case SystemLanguage.Greek: language = "EL";
				break;
			case SystemLanguage.Hebrew: language = "IW";
				break;
			case SystemLanguage.Hungarian: language = "HU";
				break;
			case SystemLanguage.Icelandic: language = "IS";
				break;
			case SystemLanguage.Indonesian: language = "IN";
				break;
			case SystemLanguage.Italian: language = "IT";
				break;
			case SystemLanguage.Japanese: language = "JA";
				break;
			case SystemLanguage.Korean: language = "KO";
				break;
			case SystemLanguage.Latvian: language = "LV";
				break;
			case SystemLanguage.Lithuanian: language = "LT";
				break;
			case SystemLanguage.Norwegian: language = "NO";
				break;
			case SystemLanguage.Polish: language = "PL";
				break;
			case SystemLanguage.Portuguese: language = "PT";
				break;
			case SystemLanguage.Romanian: language = "RO";
				break;
			case SystemLanguage.Russian: language = "RU";
				break;
			case SystemLanguage.SerboCroatian: language = "SH";
				break;
			case SystemLanguage.Slovak: language = "SK";
				break;
			case SystemLanguage.Slovenian: language = "SL";
				break;
			case SystemLanguage.Spanish: language = "ES";
				break;
			case SystemLanguage.Swedish: language = "SV";
				break;
			case SystemLanguage.Thai: language = "TH";
				break;
			case SystemLanguage.Turkish: language = "TR";
				break;
			case SystemLanguage.Ukrainian: language = "UK";
				break;
			case SystemLanguage.Vietnamese: language = "VI";
				break;
			case SystemLanguage.Unknown: language = "EN";
				break;
		}

		return language;
	}

	public static bool isInternetAvailable() {
		// Only reads Unity's reachability flag, so it reports whether a network route exists, not
		// that any server answers.
		return Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork;
	}

	public static bool HasWriteExternalStorage() {
		try {
			if (!Directory.Exists(Application.persistentDataPath))
				return false;

			// A random file name keeps the probe from clashing with real save files.
			var path = Path.Combine(Application.persistentDataPath, Path.GetRandomFileName());

			// Creating and closing an empty file, then deleting it, shows the folder is writable.
			// Any exception along the way, such as a permission error, makes the method return
			// false.
			using (File.Create(path, 1)) { }
			File.Delete(path);
			return true;
		} catch {
			return false;
		}
	}

	public static DateTime getFirstSession() {
		DateTime firstSession;
		if(PlayerPrefs.HasKey("DailyReward_firstSession")) {
			// Invariant culture on both write and parse keeps the stored string readable even if
			// the device locale changes between sessions.
			firstSession = DateTime.Parse(PlayerPrefs.GetString("DailyReward_firstSession"), CultureInfo.InvariantCulture);
		} else {
			// With no stored value, the current local time becomes the first session and is saved,
			// so later calls return this same moment.
			firstSession = DateTime.Now;
			PlayerPrefs.SetString("DailyReward_firstSession", firstSession.ToString(CultureInfo.InvariantCulture));
		}

		return firstSession;
	}

	public static int daysSinceFirstSession() {
		// Days truncates: a first session at 10:00 on day 1 and now 09:00 on day 3 is 1 day 23
		// hours, giving 1.
		return DateTime.Now.Subtract(getFirstSession()).Days;
	}

	public static TimeSpan timeLeftForNextDailyLevel() {
		// Daily boundaries fall at the first session's time of day, not at midnight. In the
		// example above, first session plus 2 days is 10:00 on day 3, so 1 hour is left.
		return getFirstSession().AddDays(daysSinceFirstSession()+1).Subtract(DateTime.Now);
	}
}

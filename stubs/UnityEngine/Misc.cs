// Stands in for the Unity engine: Debug, Application, PlayerPrefs, Time, Input, SystemInfo, Resources and
// the plain assets and components (TextAsset, Sprite, Texture, Font, Camera, Animator, AudioSource, AudioClip).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, IPhonePlayer = 8, Android = 11 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}
	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32 }

	// Every line goes to Host.Log and to Application.logMessageReceived; exceptions also to Host.Exceptions and stderr.
	public static class Debug
	{
		public static void Log(object message) => Host.Write(LogType.Log, Text(message), "");
		public static void LogWarning(object message) => Host.Write(LogType.Warning, Text(message), "");
		public static void LogError(object message) => Host.Write(LogType.Error, Text(message), "");
		public static void LogException(Exception exception)
		{
			Host.Exceptions.Add(exception);
			Console.Error.WriteLine(exception);
			Host.Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
		}
		static string Text(object m) => m?.ToString() ?? "Null";
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		internal static void Raise(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);

		// GAME_DATA_PATH, else ~/.local/share/merge-blocks
		public static string persistentDataPath
		{
			get
			{
				var p = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "merge-blocks");
				Directory.CreateDirectory(p);
				return p;
			}
		}
		// GAME_SYSTEM_LANGUAGE (a SystemLanguage name), else English
		public static SystemLanguage systemLanguage =>
			Enum.TryParse(Environment.GetEnvironmentVariable("GAME_SYSTEM_LANGUAGE"), true, out SystemLanguage l) ? l : SystemLanguage.English;
		/// <summary>
		/// Always reports Android, whatever machine runs the host, unlike Unity, which reports the
		/// platform the player actually runs on.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		/// <summary>
		/// Always reports a local-area connection, unlike Unity, which reports the device's current
		/// network state.
		/// </summary>
		public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
		/// <summary>
		/// The value is only stored: Host steps frames by FrameTime, while Unity throttles
		/// rendering to this rate.
		/// </summary>
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>
		/// Only writes a line to Host.Log, whereas Unity hands the URL to the system to open.
		/// </summary>
		public static void OpenURL(string url) => Host.Log.Add("Application.OpenURL " + url);
		/// <summary>
		/// Only writes a line to Host.Log and the host keeps stepping, whereas a Unity player shuts
		/// down.
		/// </summary>
		public static void Quit() => Host.Log.Add("Application.Quit");
	}

	public static class SystemInfo
	{
		/// <summary>
		/// Fixed strings, whereas Unity reports the real device and operating system.
		/// </summary>
		public static string deviceModel => "Android Phone";
		public static string operatingSystem => "Android OS 10 / API-29";
	}

	public static class Time
	{
		public static float deltaTime => Host.deltaTime;
		public static float time => Host.time;
	}

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) => Host.PressedKeys.Contains(key);
	}

	// One JSON file under Application.persistentDataPath, written on every change.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> data;
		static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");
		static Dictionary<string, object> D
		{
			get
			{
				if (data != null) return data;
				data = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (var kv in JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)))
						data[kv.Key] = kv.Value[0] == "int" ? int.Parse(kv.Value[1], CultureInfo.InvariantCulture)
							: kv.Value[0] == "float" ? float.Parse(kv.Value[1], CultureInfo.InvariantCulture) : (object)kv.Value[1];
				return data;
			}
		}
		internal static void Drop() => data = null;

		public static int GetInt(string key, int defaultValue = 0) => D.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => D.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => D.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		public static void SetInt(string key, int value) { D[key] = value; Save(); }
		public static void SetFloat(string key, float value) { D[key] = value; Save(); }
		public static void SetString(string key, string value) { D[key] = value ?? ""; Save(); }
		public static bool HasKey(string key) => D.ContainsKey(key);
		public static void DeleteKey(string key) { D.Remove(key); Save(); }
		public static void DeleteAll() { D.Clear(); Save(); }
		public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(D.ToDictionary(kv => kv.Key, kv => kv.Value switch
		{
			int i => new[] { "int", i.ToString(CultureInfo.InvariantCulture) },
			float f => new[] { "float", f.ToString("R", CultureInfo.InvariantCulture) },
			_ => new[] { "string", (string)kv.Value },
		}), new JsonSerializerOptions { WriteIndented = true }));
	}

	public class TextAsset : Object
	{
		public byte[] bytes { get; }
		public TextAsset(string text) { bytes = System.Text.Encoding.UTF8.GetBytes(text); }
		internal TextAsset(byte[] bytes) { this.bytes = bytes; }
		public string text => new StreamReader(new MemoryStream(bytes), true).ReadToEnd();
		public override string ToString() => text;
	}

	// Reads text assets from Resources/ beside the game's assembly: <path>.txt/.json/.csv/.bytes/.xml
	public static class Resources
	{
		static readonly string[] textExtensions = { ".txt", ".json", ".csv", ".bytes", ".xml" };
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path) => Load(path, typeof(Object));
		public static Object Load(string path, Type systemTypeInstance)
		{
			// Only TextAsset can be loaded here, so any other requested type gives null, unlike
			// Unity, which loads sprites, textures, prefabs and other asset types from Resources.
			if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
			var full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			foreach (var ext in textExtensions)
				if (File.Exists(full + ext)) return new TextAsset(File.ReadAllBytes(full + ext)) { name = Path.GetFileName(path) };
			return null;
		}
	}

	public class Texture : Object { }
	public class Sprite : Object { }
	public class Font : Object { }
	public class Camera : Behaviour { public Color backgroundColor; }

	// Records what it was asked.
	public class Animator : Behaviour
	{
		public readonly List<string> triggers = new List<string>();
		public void SetTrigger(string name) => triggers.Add(name);
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	// Play state only: playing from Play until Stop/Pause or the clip's end (unless loop).
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		/// <summary>
		/// Nothing reads playOnAwake here, so a source never starts by itself, unlike Unity, which
		/// plays the clip when the component awakes with the flag set.
		/// </summary>
		public bool loop, playOnAwake = true;
		bool playing;
		float startedAt;
		public bool isPlaying => playing && clip is not null && (loop || Time.time - startedAt < clip.length);
		public void Play() { playing = true; startedAt = Time.time; }
		public void Stop() => playing = false;
		public void Pause() => playing = false;
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool blocksRaycasts = true;
	}
}

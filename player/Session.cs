// The host's part (what the Unity player does on a phone): boots Home, runs the engine loop,
// turns typed commands into taps, clicks, keys and waits, and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Session
{
	static int seenExceptions;

	// Starts the game as the phone does: every scene layout registered, then the first scene.
	public static void Start()
	{
		// GetCountryCode asks a fixed address: WWW (HttpClient) goes through the http_proxy setting, which must
		// point at this machine (a local answer, or port 9 where nothing answers: a failure), never out.
		if (!Uri.TryCreate(Environment.GetEnvironmentVariable("http_proxy"), UriKind.Absolute, out Uri proxy) || !proxy.IsLoopback)
			Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:9");
		Host.Reset();
		seenExceptions = 0;
		Scenes.RegisterAll();
		SceneManager.LoadScene("Home");
		Host.Settle();
	}

	public static string Do(string line)
	{
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return "";
		var output = new StringBuilder();
		switch (words[0])
		{
			case "tap":
				Tap(int.Parse(words[1]), int.Parse(words[2]), output);
				break;
			case "click":
				Click(words[1], words[2], words.Length > 3 ? string.Join(" ", words.Skip(3)) : null, output);
				break;
			case "key":
				Host.PressedKeys.Add((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
				break;
			case "pause":
				// Android's order: the focus goes, then the app pauses; on resume, the reverse.
				Host.SendApplicationFocus(false);
				Host.SendApplicationPause(true);
				break;
			case "resume":
				Host.SendApplicationPause(false);
				Host.SendApplicationFocus(true);
				break;
			case "wait":
				Host.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
				break;
			case "board":
				return Board();
			case "texts":
				return Texts();
			case "scene":
				return SceneManager.GetActiveScene().name;
			default:
				return "unknown command: " + words[0];
		}
		Host.Settle();
		for (; seenExceptions < Host.Exceptions.Count; seenExceptions++)
			output.AppendLine("exception: " + Host.Exceptions[seenExceptions]);
		return output.ToString().TrimEnd();
	}

	static IEnumerable<GameObject> All()
	{
		foreach (var root in Host.Roots())
			foreach (var t in Walk(root.transform))
				yield return t.gameObject;
	}

	static IEnumerable<Transform> Walk(Transform t)
	{
		if (!t.gameObject.activeSelf) yield break;
		yield return t;
		for (int i = 0; i < t.childCount; i++)
			foreach (var c in Walk(t.GetChild(i))) yield return c;
	}

	static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

	static List<BlockManager> Blocks() => All().Select(g => g.GetComponent<BlockManager>()).Where(b => b != null).ToList();

	static (int, int) Cell(BlockManager b)
	{
		Vector2 p = b.GetComponent<RectTransform>().anchoredPosition;
		return (Mathf.RoundToInt(p.x / BoardManager.blockSize), Mathf.RoundToInt(p.y / BoardManager.blockSize));
	}

	static void Tap(int x, int y, StringBuilder output)
	{
		// An open popup covers the board, as its full-screen panel takes the touch on a phone.
		var popup = All().FirstOrDefault(g => g.GetComponent<Popup>() != null);
		if (popup != null) { output.AppendLine(popup.name + " covers the board"); return; }
		var block = Blocks().LastOrDefault(b => Cell(b) == (x, y));
		if (block == null) { output.AppendLine("no block at " + x + " " + y); return; }
		Call(block, "OnMouseDown", null);
	}

	// What a button's OnClick or the Android side does: a message to the object at the path.
	static void Click(string path, string method, string arg, StringBuilder output)
	{
		GameObject target = GameObject.Find(path);
		if (target == null) { output.AppendLine("not found: " + path); return; }
		// A button's OnClick may list several calls on the object: METHOD1+METHOD2.
		foreach (string m in method.Split('+'))
			if (!target.GetComponents<MonoBehaviour>().Any(c => Call(c, m, arg)))
				output.AppendLine("no method " + m + " on " + path);
	}

	static bool Call(MonoBehaviour target, string method, string arg)
	{
		var m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
			.FirstOrDefault(x => x.Name == method && (x.GetParameters().Length == (arg == null ? 0 : 1)
				|| (arg == null && x.GetParameters().Length == 1 && x.GetParameters()[0].IsOptional)));
		if (m == null) return false;
		var ps = m.GetParameters();
		object[] args = ps.Length == 0 ? new object[0]
			: new[] { arg == null ? ps[0].DefaultValue : Convert.ChangeType(arg, ps[0].ParameterType, CultureInfo.InvariantCulture) };
		try
		{
			var r = m.Invoke(target, args);
			if (r is System.Collections.IEnumerator e) target.StartCoroutine(e);
		}
		catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
		return true;
	}

	public static string Board()
	{
		var cells = new Dictionary<(int, int), BlockManager>();
		foreach (var b in Blocks()) cells[Cell(b)] = b;
		if (cells.Count == 0) return "no board";
		int maxX = cells.Keys.Max(c => c.Item1), maxY = cells.Keys.Max(c => c.Item2);
		var sb = new StringBuilder();
		for (int y = maxY; y >= 1; y--)
		{
			sb.Append(y).Append(" |");
			for (int x = 1; x <= maxX; x++)
			{
				string cell = ".";
				if (cells.TryGetValue((x, y), out var b))
				{
					var text = b.GetComponentInChildren<Text>();
					cell = b.type + (text != null && text.text != "" ? ":" + text.text : "");
				}
				sb.Append(cell.PadLeft(6));
			}
			sb.AppendLine();
		}
		sb.Append("   ");
		for (int x = 1; x <= maxX; x++) sb.Append(x.ToString().PadLeft(6));
		return sb.ToString();
	}

	public static string Texts()
	{
		var sb = new StringBuilder();
		foreach (var g in All())
		{
			var t = g.GetComponent<Text>();
			if (t != null && !string.IsNullOrEmpty(t.text) && g.GetComponentInParent<BlockManager>() == null)
				sb.AppendLine(PathOf(g.transform) + ": " + t.text.Replace("\n", " / "));
		}
		return sb.ToString().TrimEnd();
	}
}

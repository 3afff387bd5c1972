// Stands in for the Unity engine's player loop: frames on a simulated clock, script messages, coroutines,
// Invoke, end-of-frame destroy and scene loads. The host (player program or a test) drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Host
	{
		public static float FrameTime = 1 / 30f;
		public static readonly List<Exception> Exceptions = new List<Exception>();
		public static readonly List<string> Log = new List<string>();
		public static readonly HashSet<KeyCode> PressedKeys = new HashSet<KeyCode>();
		public static event Action<float> OnFrame;          // per frame, with deltaTime (tween stand-ins)
		public static event Action OnReset;                  // after Reset (stand-ins drop their state)
		public static readonly List<Func<bool>> Busy = new List<Func<bool>>(); // stand-ins report running work to Settle
		public static float Now => time;

		internal static readonly List<GameObject> roots = new List<GameObject>(); // scene and DontDestroyOnLoad roots
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<(float due, Object obj)> laterDestroys = new List<(float, Object)>();
		internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<string> sceneNames = new List<string>();
		internal static string pendingScene;
		internal static Scene activeScene;
		internal static float time, deltaTime;
		static double clock;
		internal static int frame;
		static bool building;

		internal sealed class Invocation { internal MonoBehaviour owner; internal string method; internal float due, rate; }

		public static void RegisterScene(string name, Action layout) { if (!scenes.ContainsKey(name)) sceneNames.Add(name); scenes[name] = layout; }
		public static GameObject NewPrefab(string name) => new GameObject(name, false) { prefab = true };
		public static IEnumerable<GameObject> Roots() => roots.Where(r => !r.destroyed).ToList();

		public static void Step()
		{
			frame++;
			// Every frame advances the simulated clock by exactly FrameTime, however long the
			// frame takes on the wall clock, whereas Unity's deltaTime follows the real time
			// between frames.
			deltaTime = FrameTime;
			time = (float)(clock += FrameTime);
			behaviours.RemoveAll(b => b.destroyed);
			var live = behaviours.Where(b => !IsPrefab(b.go)).ToArray();
			foreach (var b in live)
				if (!b.destroyed && b.isOn && !b.started)
				{
					b.started = true;
					if (Message(b, "Start") is IEnumerator e) b.StartCoroutine(e);
				}
			foreach (var b in live) if (!b.destroyed && b.isOn && b.started) Message(b, "Update");
			foreach (var i in invokes.ToArray())
			{
				if (!invokes.Contains(i) || time + 1e-5f < i.due) continue;
				if (i.rate > 0f) i.due += i.rate; else invokes.Remove(i);
				var m = FindMethod(i.owner.GetType(), i.method, null, true);
				if (m == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
				else Call(i.owner, m, null);
			}
			StepRoutines(false);
			if (OnFrame != null)
				foreach (Action<float> h in OnFrame.GetInvocationList())
					try { h(deltaTime); } catch (Exception e) { Debug.LogException(e); }
			foreach (var b in live) if (!b.destroyed && b.isOn && b.started) Message(b, "LateUpdate");
			StepRoutines(true);
			foreach (var d in laterDestroys.ToArray()) if (time + 1e-5f >= d.due) { laterDestroys.Remove(d); destroyQueue.Add(d.obj); }
			for (int n = 0; destroyQueue.Count > 0 && n < 100; n++)
			{
				var q = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (var o in q) DestroyNow(o);
			}
			foreach (var op in loads.ToArray())
			{
				// No real loading work happens here: progress jumps to 0.9 on the first frame a
				// load is seen, while Unity's progress climbs as the scene data actually loads.
				if (op.progress < 0.9f) op.progress = 0.9f;
				else if (op.allowSceneActivation && frame > op.allowFrame) { loads.Remove(op); LoadNow(op.scene); op.progress = 1f; op.isDone = true; }
			}
			if (pendingScene != null) { var s = pendingScene; pendingScene = null; LoadNow(s); }
			routines.RemoveAll(c => c.done);
			PressedKeys.Clear();
		}

		public static void Run(float seconds) { for (int n = (int)Math.Ceiling(seconds / FrameTime - 1e-3); n > 0; n--) Step(); }

		// Frames until nothing has been pending for a short while, at most maxSeconds of simulated time.
		// A coroutine running for 3 s or more (a timer, a countdown) waits for the player, not for the frames.
		public static void Settle(float maxSeconds = 10f)
		{
			float spent = 0f, quiet = 0f;
			while (spent < maxSeconds - 1e-4f)
			{
				Step();
				spent += FrameTime;
				if (Pending()) quiet = 0f;
				else if ((quiet += FrameTime) >= 0.25f) break;
			}
		}

		static bool Pending() => pendingScene != null || loads.Count > 0 || destroyQueue.Count > 0 || laterDestroys.Count > 0
			|| routines.Exists(c => !c.done && time - c.started < 3f) || invokes.Exists(i => i.rate == 0f) || Busy.Exists(f => f());

		public static void Reset()
		{
			foreach (var r in roots.ToArray()) DestroyNow(r);
			roots.Clear(); behaviours.Clear(); routines.Clear(); invokes.Clear();
			destroyQueue.Clear(); laterDestroys.Clear(); loads.Clear(); PressedKeys.Clear();
			pendingScene = null;
			activeScene = default;
			time = deltaTime = 0f;
			clock = 0;
			frame = 0;
			PlayerPrefs.Drop();
			OnReset?.Invoke();
			Exceptions.Clear();
			Log.Clear();
		}

		// Runs a once on the next frame, unless Reset comes first (the ad stand-ins' answers).
		public static void NextFrame(Action a)
		{
			Action<float> h = null;
			Action r = null;
			h = dt => { r(); a(); };
			r = () => { OnFrame -= h; OnReset -= r; };
			OnFrame += h;
			OnReset += r;
		}

		public static void SendApplicationPause(bool paused) => Broadcast("OnApplicationPause", paused);
		public static void SendApplicationFocus(bool focus) => Broadcast("OnApplicationFocus", focus);
		static void Broadcast(string name, bool value)
		{
			foreach (var b in behaviours.ToArray())
			{
				if (b.destroyed || !b.isOn || IsPrefab(b.go)) continue;
				var m = FindMethod(b.GetType(), name, value);
				if (m != null) Call(b, m, m.GetParameters().Length == 1 ? new object[] { value } : null);
			}
		}

		// ---- scenes

		internal static bool CanLoad(string name)
		{
			if (name != null && scenes.ContainsKey(name)) return true;
			Debug.LogException(new InvalidOperationException("Scene '" + name + "' couldn't be loaded because it has not been registered (Host.RegisterScene)."));
			return false;
		}
		internal static string SceneName(int buildIndex) => buildIndex >= 0 && buildIndex < sceneNames.Count ? sceneNames[buildIndex] : "#" + buildIndex;

		// Every root that is not DontDestroyOnLoad goes, the layout builds the new scene, then its objects wake.
		static void LoadNow(string name)
		{
			foreach (var r in roots.ToArray()) if (!r.ddol) DestroyNow(r);
			activeScene = new Scene(name, sceneNames.IndexOf(name));
			building = true;
			try { scenes[name](); }
			catch (Exception e) { Debug.LogException(e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e); }
			finally { building = false; }
			foreach (var r in roots.ToArray()) Refresh(r);
		}

		// ---- objects

		internal static bool IsPrefab(GameObject g)
		{
			var t = g.tr;
			while (t.parentT is not null) t = t.parentT;
			return t.go.prefab;
		}

		// Brings Awake/OnEnable/OnDisable of every behaviour under g in line with its active and enabled state.
		internal static void Refresh(GameObject g)
		{
			if (building || g.destroyed || IsPrefab(g)) return;
			Walk(g);
		}
		static void Walk(GameObject g)
		{
			foreach (var c in g.comps.ToArray()) if (c is MonoBehaviour mb && !mb.destroyed) Sync(mb);
			foreach (var k in g.tr.kids.ToArray()) if (!k.go.destroyed) Walk(k.go);
		}
		static void Sync(MonoBehaviour mb)
		{
			if (!mb.awoken && mb.go.activeInHierarchy) { mb.awoken = true; Message(mb, "Awake"); }
			bool want = !mb.destroyed && mb.enabledField && mb.go.activeInHierarchy;
			if (want && !mb.isOn) { mb.isOn = true; Message(mb, "OnEnable"); }
			else if (!want && mb.isOn) { mb.isOn = false; Message(mb, "OnDisable"); }
			if (!mb.go.activeInHierarchy) StopRoutines(mb);
		}

		internal static void DestroyNow(Object obj)
		{
			if (!Object.Alive(obj)) return;
			if (obj is GameObject g)
			{
				var all = new List<GameObject>();
				Collect(g, all);
				var mbs = all.SelectMany(x => x.comps.OfType<MonoBehaviour>()).ToArray();
				foreach (var mb in mbs) if (mb.isOn) { mb.isOn = false; Message(mb, "OnDisable"); }
				foreach (var mb in mbs) if (mb.awoken) Message(mb, "OnDestroy");
				var t = g.tr;
				if (t.parentT is not null) t.parentT.kids.Remove(t); else roots.Remove(g);
				foreach (var x in all)
				{
					x.destroyed = true;
					foreach (var c in x.comps) c.destroyed = true;
				}
				foreach (var mb in mbs) Forget(mb);
			}
			else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb)
				{
					if (mb.isOn) { mb.isOn = false; Message(mb, "OnDisable"); }
					if (mb.awoken) Message(mb, "OnDestroy");
					Forget(mb);
				}
				c.go.comps.Remove(c);
				c.destroyed = true;
			}
			else obj.destroyed = true;
		}
		static void Collect(GameObject g, List<GameObject> all) { all.Add(g); foreach (var k in g.tr.kids) Collect(k.go, all); }
		static void Forget(MonoBehaviour mb) { StopRoutines(mb); invokes.RemoveAll(i => ReferenceEquals(i.owner, mb)); }
		static void StopRoutines(MonoBehaviour mb) { foreach (var c in routines) if (ReferenceEquals(c.owner, mb)) c.done = true; }

		// ---- coroutines

		static void StepRoutines(bool endOfFrame)
		{
			foreach (var c in routines.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed) { c.done = true; continue; }
				bool ready;
				if (c.wait is WaitForEndOfFrame) ready = endOfFrame;
				else if (endOfFrame) ready = false;
				else if (c.wait is WaitForSeconds) ready = time + 1e-5f >= c.until;
				else if (c.wait is Coroutine child) ready = child.done;
				else if (c.wait is AsyncOperation op) ready = op.isDone;
				else if (c.wait is WWW www) { ready = frame > c.frame; if (ready) www.WaitDone(); }
				else ready = frame > c.frame;
				if (ready) Advance(c);
			}
		}

		// Runs the routine to its next yield; an exception is logged and ends it.
		internal static void Advance(Coroutine c)
		{
			try
			{
				if (!c.routine.MoveNext()) { c.done = true; return; }
			}
			catch (Exception e) { c.done = true; Debug.LogException(e); return; }
			var y = c.routine.Current;
			c.frame = frame;
			if (y is WaitForSeconds w) c.until = time + w.seconds;
			else if (y is IEnumerator nested)
			{
				var child = new Coroutine { owner = c.owner, routine = nested };
				routines.Add(child);
				Advance(child);
				y = child;
			}
			c.wait = y;
		}

		// ---- messages by reflection (public or not, declared on the script or a base script)

		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

		internal static MethodInfo FindMethod(Type type, string name, object value, bool noArgs = false)
		{
			if (!methods.TryGetValue((type, name), out var found))
			{
				var list = new List<MethodInfo>();
				for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
					list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition));
				methods[(type, name)] = found = list.ToArray();
			}
			foreach (var m in found)
			{
				var ps = m.GetParameters();
				if (ps.Length == 1 && !noArgs && (value != null ? ps[0].ParameterType.IsInstanceOfType(value) : !ps[0].ParameterType.IsValueType)) return m;
				if (ps.Length == 0 && (value == null || noArgs)) return m;
			}
			if (value != null && !noArgs) foreach (var m in found) if (m.GetParameters().Length == 0) return m;
			return null;
		}

		static object Message(MonoBehaviour mb, string name)
		{
			var m = FindMethod(mb.GetType(), name, null, true);
			return m == null ? null : Call(mb, m, null);
		}

		internal static object Call(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (Exception e) { Debug.LogException(e); }
			return null;
		}

		// ---- log (Debug and Application.logMessageReceived)

		internal static void Write(LogType type, string message, string stackTrace)
		{
			Log.Add("[" + type + "] " + message);
			try { Application.Raise(message, stackTrace, type); }
			catch (Exception e) { Exceptions.Add(e); Log.Add("[Exception] " + e.GetType().Name + ": " + e.Message); }
		}
	}
}

// Stands in for the Unity engine: UnityEngine.Object (Unity's null, Destroy, Instantiate, DontDestroyOnLoad).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		static int lastId;
		readonly int id = ++lastId;
		internal bool destroyed;
		string objName = "";

		public virtual string name { get => objName; set => objName = value; }
		public int GetInstanceID() => id;

		internal static bool Alive(Object o) => o is not null && !o.destroyed;
		public static bool operator ==(Object a, Object b) => a is null ? !Alive(b) : b is null ? !Alive(a) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => Alive(o);
		public override bool Equals(object o) => o is Object x ? this == x : o is null && !Alive(this);
		public override int GetHashCode() => id;
		public override string ToString() => destroyed ? "null" : name + " (" + GetType().FullName + ")";

		// Takes effect at the end of the frame (or after t seconds).
		public static void Destroy(Object obj, float t = 0f)
		{
			if (!Alive(obj)) return;
			if (t > 0f) Host.laterDestroys.Add((Host.time + t, obj));
			else Host.destroyQueue.Add(obj);
		}

		public static void DestroyImmediate(Object obj) => Host.DestroyNow(obj);

		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.go;
			if (go is null) return;
			if (go.tr.parentT is not null) { Debug.LogWarning("DontDestroyOnLoad only work for root GameObjects or components on root GameObjects."); return; }
			go.ddol = true;
		}

		public static T Instantiate<T>(T original) where T : Object => Cloner.Clone(original, null, null, null);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => Cloner.Clone(original, parent, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Cloner.Clone(original, null, position, rotation);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => Cloner.Clone(original, parent, position, rotation);
	}

	public class UnityException : Exception { public UnityException(string message) : base(message) { } }
	public class MissingReferenceException : Exception { public MissingReferenceException(string message) : base(message) { } }

	// Instantiate: copies a whole object tree; references into the tree point at the copies.
	static class Cloner
	{
		static readonly object NoCopy = new object();

		internal static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
		{
			if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var src = original as GameObject ?? (original as Component)?.go;
			// Only GameObjects and components can be cloned in this stub. Anything else, such as a
			// ScriptableObject, throws NotSupportedException, whereas Unity's Instantiate copies
			// those objects too.
			if (src is null) throw new NotSupportedException("Instantiate of " + original.GetType().Name);
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var copy = CopyTree(src, map);
			foreach (var pair in map)
				if (pair.Key is Component c && c is not Transform) CopyComponent(c, (Component)pair.Value, map);
			copy.name = src.name + "(Clone)";
			var t = copy.transform;
			if (parent is not null) { t.parentT = parent; parent.kids.Add(t); }
			else Host.roots.Add(copy);
			if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
			foreach (var v in map.Values) if (v is MonoBehaviour mb) Host.behaviours.Add(mb);
			Host.Refresh(copy);
			return (T)map[original];
		}

		static GameObject CopyTree(GameObject s, Dictionary<object, object> map)
		{
			var g = new GameObject(s.name, false) { tag = s.tag, layer = s.layer };
			g.activeSelfField = s.activeSelfField;
			map[s] = g;
			map[s.transform] = g.transform;
			g.transform.CopyFrom(s.transform);
			foreach (var c in s.comps)
			{
				if (c is Transform) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = g;
				g.comps.Add(n);
				map[c] = n;
			}
			foreach (var k in s.transform.kids)
			{
				var kt = CopyTree(k.go, map).transform;
				kt.parentT = g.transform;
				g.transform.kids.Add(kt);
			}
			return g;
		}

		static void CopyComponent(Component s, Component d, Dictionary<object, object> map)
		{
			if (s is Behaviour b) ((Behaviour)d).enabledField = b.enabledField;
			for (var t = s.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				CopyFields(t, s, d, map, t.Assembly == typeof(Object).Assembly, 0);
		}

		// Engine stand-in types keep all their fields; the game's types follow Unity's serialization rule
		// (public or [SerializeField], not [NonSerialized]); what Unity would not serialize keeps its initial value.
		static void CopyFields(Type t, object s, object d, Dictionary<object, object> map, bool all, int depth)
		{
			foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
				if (!all && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
				var v = CopyValue(f.GetValue(s), map, depth);
				if (v != NoCopy) f.SetValue(d, v);
			}
		}

		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v is null) return null;
			if (v is Object o) return map.TryGetValue(o, out var c) ? c : o;
			var t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (v is Array a)
			{
				var na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { var e = CopyValue(a.GetValue(i), map, depth); if (e == NoCopy) return NoCopy; na.SetValue(e, i); }
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				foreach (var x in (IList)v) { var e = CopyValue(x, map, depth); if (e == NoCopy) return NoCopy; nl.Add(e); }
				return nl;
			}
			if (depth < 10 && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
				&& t.Assembly != typeof(object).Assembly && !(t.Namespace ?? "").StartsWith("System"))
			{
				var n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
					? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
				for (var bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
					CopyFields(bt, v, n, map, t.Assembly == typeof(Object).Assembly, depth + 1);
				return n;
			}
			return NoCopy;
		}
	}
}

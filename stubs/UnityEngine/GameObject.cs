// Stands in for the Unity engine: GameObject, Component, Behaviour (object tree, components, Find, SendMessage).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal readonly Transform tr;
		internal bool activeSelfField = true, ddol, prefab;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		public GameObject(string name, params Type[] components) : this(name, true) { foreach (var t in components) AddComponent(t); }
		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			// Every object gets a RectTransform here; in Unity a new GameObject gets a plain
			// Transform unless a RectTransform is asked for.
			tr = new RectTransform { go = this };
			comps.Add(tr);
			if (inScene) Host.roots.Add(this);
		}

		internal void Check() { if (destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it."); }

		public GameObject gameObject => this;
		public Transform transform { get { Check(); return tr; } }
		/// <summary>
		/// Any string is accepted as a tag here; Unity throws when a tag not defined in its tag
		/// list is set.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any int is stored here; Unity accepts only layers 0 to 31.
		/// </summary>
		public int layer { get; set; }
		public bool CompareTag(string tag) => this.tag == tag;
		public bool activeSelf => activeSelfField;
		public bool activeInHierarchy => activeSelfField && (tr.parentT is null || tr.parentT.go.activeInHierarchy);
		public void SetActive(bool value)
		{
			Check();
			if (activeSelfField == value) return;
			activeSelfField = value;
			Host.Refresh(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			Check();
			if (typeof(Transform).IsAssignableFrom(type)) return tr; // every object already has a RectTransform
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var need in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (need != null && GetComponent(need) is null) AddComponent(need);
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			comps.Add(c);
			if (c is MonoBehaviour mb) { Host.behaviours.Add(mb); Host.Refresh(this); }
			return c;
		}

		public T GetComponent<T>() { Check(); foreach (var c in comps) if (c is T t) return t; return default; }
		public Component GetComponent(Type type) { Check(); foreach (var c in comps) if (type.IsInstanceOfType(c)) return c; return null; }
		public T[] GetComponents<T>() { Check(); return comps.OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { Check(); return InChildren<T>(includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { Check(); return InChildren<T>(includeInactive).ToArray(); }
		public T GetComponentInParent<T>()
		{
			Check();
			for (var t = tr; t is not null; t = t.parentT)
				if (t.go.activeInHierarchy) foreach (var c in t.go.comps) if (c is T x) return x;
			return default;
		}
		IEnumerable<T> InChildren<T>(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			foreach (var c in comps.ToArray()) if (c is T t) yield return t;
			foreach (var k in tr.kids.ToArray()) foreach (var x in k.go.InChildren<T>(includeInactive)) yield return x;
		}

		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		// Calls the method on every MonoBehaviour of an active object; an exception is logged.
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			Check();
			int receivers = 0;
			if (activeInHierarchy)
				foreach (var mb in comps.OfType<MonoBehaviour>().ToArray())
				{
					var m = Host.FindMethod(mb.GetType(), methodName, value);
					if (m == null) continue;
					receivers++;
					var r = Host.Call(mb, m, m.GetParameters().Length == 1 ? new[] { value } : null);
					if (r is IEnumerator e) mb.StartCoroutine(e);
				}
			if (receivers == 0 && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// "A/B/C": the first name at any depth ("/A/B/C": A must be a root); active objects only.
		public static GameObject Find(string name)
		{
			bool fromRoot = name.StartsWith("/");
			var parts = (fromRoot ? name.Substring(1) : name).Split('/');
			foreach (var r in Host.roots.ToArray())
			{
				if (r.destroyed || !r.activeSelfField) continue;
				var hit = fromRoot ? Match(r.tr, parts, 0) : Search(r.tr, parts);
				if (hit is not null) return hit.go;
			}
			return null;
		}
		static Transform Search(Transform t, string[] parts)
		{
			var hit = Match(t, parts, 0);
			if (hit is not null) return hit;
			foreach (var k in t.kids) if (k.go.activeSelfField && (hit = Search(k, parts)) is not null) return hit;
			return null;
		}
		static Transform Match(Transform t, string[] parts, int i)
		{
			if (t.go.name != parts[i]) return null;
			if (i == parts.Length - 1) return t;
			foreach (var k in t.kids)
				if (k.go.activeSelfField) { var hit = Match(k, parts, i + 1); if (hit is not null) return hit; }
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		internal void Check() { if (destroyed) throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it."); }

		public GameObject gameObject { get { Check(); return go; } }
		public Transform transform { get { Check(); return go.tr; } }
		public override string name { get => go.name; set => go.name = value; }
		public string tag { get => go.tag; set => go.tag = value; }
		public bool CompareTag(string tag) => go.tag == tag;
		public T GetComponent<T>() { Check(); return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { Check(); return go.GetComponent(type); }
		public T[] GetComponents<T>() { Check(); return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { Check(); return go.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { Check(); return go.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { Check(); return go.GetComponentInParent<T>(); }
		public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, null, options);
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);
	}

	public class Behaviour : Component
	{
		internal bool enabledField = true;
		public bool enabled
		{
			get => enabledField;
			set { if (enabledField == value) return; enabledField = value; if (this is MonoBehaviour) Host.Refresh(go); }
		}
		public bool isActiveAndEnabled => enabledField && go.activeInHierarchy;
	}
}

// Helpers for the bare layouts that stand in for the Unity scenes and prefabs (layouts as data).
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Lay
{
	// A root object of the scene being laid out.
	public static GameObject Root(string name, params Type[] components) => With(new GameObject(name), components);

	// An object outside every scene, as a prefab asset is.
	public static GameObject Prefab(string name, params Type[] components) => With(Host.NewPrefab(name), components);

	// Finds or makes each object along the path under parent; the last one gets the components.
	public static GameObject At(GameObject parent, string path, params Type[] components)
	{
		Transform t = parent.transform;
		foreach (string name in path.Split('/'))
		{
			Transform child = t.Find(name);
			if (child == null)
			{
				child = new GameObject(name).transform;
				child.SetParent(t, false);
			}
			t = child;
		}
		return With(t.gameObject, components);
	}

	public static Text Text(GameObject parent, string path, string text = "")
	{
		GameObject g = At(parent, path);
		Text t = g.GetComponent<Text>() ?? g.AddComponent<Text>();
		t.text = text;
		return t;
	}

	// What a serialized field in a scene would hold, private fields included.
	public static T Set<T>(T target, string field, object value)
	{
		for (Type type = target.GetType(); type != null; type = type.BaseType)
		{
			FieldInfo f = type.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null) { f.SetValue(target, value); return target; }
		}
		throw new MissingFieldException(target.GetType().Name, field);
	}

	public static GameObject Inactive(GameObject g) { g.SetActive(false); return g; }

	static GameObject With(GameObject g, Type[] components)
	{
		foreach (Type c in components)
			if (g.GetComponent(c) == null) g.AddComponent(c);
		return g;
	}
}

// The scenes the host can load: every method of Scenes marked [Scene] lays out the scene of its name.
using System;
using System.Reflection;
using UnityEngine;

[AttributeUsage(AttributeTargets.Method)]
public class SceneAttribute : Attribute { }

public static partial class Scenes
{
	public static void RegisterAll()
	{
		foreach (MethodInfo m in typeof(Scenes).GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			if (m.GetCustomAttribute<SceneAttribute>() != null)
				Host.RegisterScene(m.Name, () => m.Invoke(null, null));
	}
}

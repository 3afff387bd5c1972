// Stands in for the Unity engine's Android bridge (AndroidJavaClass/AndroidJavaObject): every call is logged
// into Host.Log and returns its type's default; GetStatic("currentActivity") gives the activity.
using System;
using System.Linq;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		readonly string className;
		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		public void Call(string methodName, params object[] args) => Note("Call", methodName, args);
		public T Call<T>(string methodName, params object[] args) { Note("Call", methodName, args); return default; }
		public void CallStatic(string methodName, params object[] args) => Note("CallStatic", methodName, args);
		public T CallStatic<T>(string methodName, params object[] args) { Note("CallStatic", methodName, args); return default; }
		public T GetStatic<T>(string fieldName)
		{
			if (fieldName == "currentActivity" && typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject("currentActivity");
			Note("GetStatic", fieldName, null);
			return default;
		}
		/// <summary>
		/// Dispose does nothing here; in Unity it releases the underlying Java object reference.
		/// </summary>
		public void Dispose() { }

		void Note(string kind, string name, object[] args) =>
			Host.Log.Add("Android " + className + "." + kind + " " + name + "(" + string.Join(", ", (args ?? new object[0]).Select(a => a?.ToString() ?? "null")) + ")");
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}

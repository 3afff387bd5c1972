// Stands in for the Unity engine: MonoBehaviour (coroutines, Invoke), yield instructions and script attributes.
using System;
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, isOn; // isOn: OnEnable called and OnDisable not since

		public Coroutine StartCoroutine(IEnumerator routine) => Begin(routine, null);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Host.FindMethod(GetType(), methodName, value);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return Begin((IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null), methodName);
		}
		Coroutine Begin(IEnumerator routine, string method)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			// In this stub a component on a prefab starts its coroutine even though the prefab is
			// inactive. Unity logs this error and starts nothing for prefab assets too, because a
			// prefab asset is never active in a hierarchy.
			if (!go.activeInHierarchy && !Host.IsPrefab(go))
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + go.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = this, routine = routine, method = method };
			Host.routines.Add(c);
			Host.Advance(c);
			return c;
		}

		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
		public void StopCoroutine(IEnumerator routine) { foreach (var c in Host.routines) if (ReferenceEquals(c.owner, this) && c.routine == routine) c.done = true; }
		public void StopCoroutine(string methodName) { foreach (var c in Host.routines) if (ReferenceEquals(c.owner, this) && c.method == methodName) c.done = true; }
		public void StopAllCoroutines() { foreach (var c in Host.routines) if (ReferenceEquals(c.owner, this)) c.done = true; }

		// Invoke by method name on the simulated clock; a repeat rate of 0 calls once.
		public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0f);
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			if (repeatRate <= 0.00001f && repeatRate != 0f) throw new UnityException("Invoke repeat rate has to be larger than 0.00001F)");
			Host.invokes.Add(new Host.Invocation { owner = this, method = methodName, due = Host.time + time, rate = repeatRate });
		}
		public void CancelInvoke() => Host.invokes.RemoveAll(i => ReferenceEquals(i.owner, this));
		public void CancelInvoke(string methodName) => Host.invokes.RemoveAll(i => ReferenceEquals(i.owner, this) && i.method == methodName);
		public bool IsInvoking() => Host.invokes.Exists(i => ReferenceEquals(i.owner, this));
		public bool IsInvoking(string methodName) => Host.invokes.Exists(i => ReferenceEquals(i.owner, this) && i.method == methodName);
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string method;
		internal bool done;
		internal object wait; // what the routine yielded last
		internal int frame;   // frame of that yield
		internal float until; // WaitForSeconds deadline
		internal float started = Host.time;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
	}
}

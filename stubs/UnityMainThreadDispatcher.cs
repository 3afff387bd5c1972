// Replaces UnityMainThreadDispatcher: Enqueue(IEnumerator) queues a coroutine that the next Update starts on the
// main loop. The one dispatcher lives on a DontDestroyOnLoad object made on first use.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnityMainThreadDispatcher : MonoBehaviour
{
	static UnityMainThreadDispatcher instance;
	readonly Queue<IEnumerator> queue = new Queue<IEnumerator>();

	public static UnityMainThreadDispatcher Instance()
	{
		if (!instance)
		{
			var go = new GameObject("UnityMainThreadDispatcher");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<UnityMainThreadDispatcher>();
		}
		return instance;
	}

	public void Enqueue(IEnumerator action)
	{
		lock (queue) queue.Enqueue(action);
	}

	void Update()
	{
		lock (queue)
			while (queue.Count > 0) StartCoroutine(queue.Dequeue());
	}
}

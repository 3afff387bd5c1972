using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Lolo;

namespace Lolo {
	public enum MessageType {
		Info
	}
}

/// <summary>
/// A short notice over every scene: the text shows for a few seconds, then hides. The first use
/// makes the object, which lives for the whole run.
/// </summary>
public class Message : MonoBehaviour {

	private static Message _instance;

	public static Message instance {
		get {
			if (_instance == null) {
				GameObject messageObject = new GameObject("Message");
				DontDestroyOnLoad(messageObject);
				messageObject.AddComponent<Message>();
			}
			return _instance;
		}
	}

	public float showSeconds = 2.5f;

	private Text text;
	private Coroutine hiding;

	void Awake() {
		_instance = this;
		text = new GameObject("Text").AddComponent<Text>();
		text.transform.SetParent(transform, false);
		text.gameObject.SetActive(false);
	}

	public void Show(string message, MessageType type) {
		text.text = message;
		text.gameObject.SetActive(true);
		if (hiding != null) {
			StopCoroutine(hiding);
		}
		hiding = StartCoroutine(hideAfter(showSeconds));
	}

	public IEnumerator ShowAfter(string message, float seconds) {
		yield return new WaitForSeconds(seconds);
		Show(message, MessageType.Info);
	}

	private IEnumerator hideAfter(float seconds) {
		yield return new WaitForSeconds(seconds);
		text.gameObject.SetActive(false);
	}
}

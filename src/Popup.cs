using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public delegate void OnBackButton();

/// <summary>
/// A popup under Canvas: Open scales it in, Close scales it out and destroys it. The back key is
/// answered by the popup opened last, which runs onBackButtonCallback and closes.
/// </summary>
public class Popup : MonoBehaviour {

	public OnBackButton onBackButtonCallback;

	private static readonly List<Popup> openPopups = new List<Popup>();
	private bool closing = false;

	public void Open() {
		openPopups.Add(this);
		transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
	}

	public void Close() {
		if (closing) {
			return;
		}
		closing = true;
		transform.DOScale(Vector3.zero, 0.2f).SetEase(Ease.InQuad).OnComplete(() => Destroy(gameObject));
	}

	void Update() {
		if (Input.GetKeyDown(KeyCode.Escape) && !closing && openPopups.Count > 0 && openPopups[openPopups.Count - 1] == this) {
			if (onBackButtonCallback != null) {
				onBackButtonCallback();
			}
			Close();
		}
	}

	void OnDestroy() {
		openPopups.Remove(this);
	}
}

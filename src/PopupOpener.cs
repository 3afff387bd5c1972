using UnityEngine;

/// <summary>
/// Opens a copy of a popup prefab under the scene's Canvas. instance is the opener that woke last.
/// </summary>
public class PopupOpener : MonoBehaviour {

	public static PopupOpener instance;

	public GameObject popupPrefab;

	protected GameObject m_canvas {
		get { return GameObject.Find("Canvas"); }
	}

	void Awake() {
		instance = this;
	}

	public virtual void OpenPopup() {
		OpenPrefab(popupPrefab);
	}

	/// <summary>
	/// The copy is named after the prefab plus "(Clone)", as Settings looks for it.
	/// </summary>
	public void OpenPrefab(GameObject prefab) {
		GameObject popup = Instantiate(prefab);
		popup.SetActive(true);
		popup.transform.localScale = Vector3.zero;
		popup.transform.SetParent(m_canvas.transform, false);
		popup.GetComponent<Popup>().Open();
	}
}

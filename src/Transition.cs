using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene change behind a fade: a full-screen Image of the given colour goes from clear to opaque
/// over the given seconds, then the scene loads. The overlay belongs to the old scene and goes with it.
/// </summary>
public class Transition : MonoBehaviour {

	public static void LoadLevel(string scene, float seconds, Color color) {
		Transition transition = new GameObject("Transition").AddComponent<Transition>();
		transition.StartCoroutine(transition.fade(scene, seconds, color));
	}

	private IEnumerator fade(string scene, float seconds, Color color) {
		Image image = gameObject.AddComponent<Image>();
		Color clear = new Color(color.r, color.g, color.b, 0f);
		for (float time = 0f; time < seconds; time += Time.deltaTime) {
			image.color = Color.Lerp(clear, color, time / seconds);
			yield return null;
		}
		image.color = color;
		SceneManager.LoadScene(scene);
	}
}

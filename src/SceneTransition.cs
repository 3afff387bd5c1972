/*
 * Inspector-configured component that loads a named scene through Transition when
 * PerformTransition is called.
 */
using UnityEngine;

public class SceneTransition : MonoBehaviour
{
	public string scene = "<Insert scene name>";
	public float duration = 1.0f;
	public Color color = Color.black;
		
	public void PerformTransition(){
		// Only scene and duration are passed; the fade uses the theme's A1 color.
		Transition.LoadLevel(scene, duration, ThemeManager.theme.A1);
	}
}

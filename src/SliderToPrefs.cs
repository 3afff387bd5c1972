/*
 * Binds a Slider to an integer PlayerPrefs key: Start seeds a missing key with 1 and, if
 * loadValueAwake is set, loads it into the slider, and Switch writes the slider value back.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderToPrefs : MonoBehaviour {

	Slider slider;
	public string playerPrefName = "<PlayerPref>";
	public bool loadValueAwake = true;

	void Start () {
		slider = GetComponent<Slider>();
		if (!PlayerPrefs.HasKey(playerPrefName))
		{
			PlayerPrefs.SetInt(playerPrefName, 1);
		}

		if (loadValueAwake == true)
		{
			slider.value = PlayerPrefs.GetInt(playerPrefName);
		}
	}

	public void Switch()
	{
		// The cast truncates, so a slider value of 0.7 is stored as 0.
		PlayerPrefs.SetInt(playerPrefName, (int)slider.value);
	}
}

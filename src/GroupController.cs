/*
 * Button for one level group: it stores the chosen mode and group in LevelsManager statics before
 * loading the Levels scene, and shows finished/total counts such as 3/12.
 */
using UnityEngine;
using UnityEngine.UI;

public class GroupController : MonoBehaviour
{
	public int mod;
	public string group;

	public void goToLevelList() {
		LevelsManager.selectedLevelMode=mod;
		LevelsManager.selectedLevelModeGroup=group;
		Transition.LoadLevel("Levels", 1, ThemeManager.theme.A1);
	}

	public void updateTexts() {
		if(LevelsManager.levels[mod][group].Count==0) {
			gameObject.SetActive(false);
		}
		if(LevelsManager.levels.Count>0) {
			transform.Find("scoreGroup/Text").GetComponent<Text>().text = LevelsManager.getFinishedLevel(mod, group)+"/"+LevelsManager.levels[mod][group].Count;
		}
	}
}

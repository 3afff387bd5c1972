// Bare layouts shared by the Bonus Fifteen scenes: score texts, the pause popup, the sliding message.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	// What both Bonus Fifteen games find on their canvas: board, score texts, pause button with its popup,
	// the boost group and the sliding message; the manager object with its board script and Boost.
	static GameObject BfGame(GameObject canvas, params System.Type[] components)
	{
		Lay.At(canvas, "CenterGroup/Board");
		foreach (var name in new[] { "bestScore", "score", "gold", "scoreAnimation" })
			Lay.Text(canvas, "CenterGroup/ScoreGroup/" + name);
		var pause = Popup("SettingsPopup");
		Lay.At(pause, "RetryButton", typeof(RetryController));
		Lay.At(pause, "ModesButton", typeof(SceneTransition)).GetComponent<SceneTransition>().scene = "Mods";
		Lay.At(canvas, "CenterGroup/Buttons/PauseButton", typeof(PopupOpener)).GetComponent<PopupOpener>().popupPrefab = pause;
		var message = Lay.At(canvas, "bonusMessage");
		message.transform.localPosition = new Vector3(-2000, 0, 0);
		Lay.Text(message, "Text");
		var root = Lay.Root(components[0].Name, components);
		root.AddComponent<Boost>().boostGroup = Lay.At(canvas, "CenterGroup/Boosts");
		Lay.Set(root.GetComponent(components[0]), "bonusMessageObject", message);
		return root;
	}
}

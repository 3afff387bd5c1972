// Bare shapes shared by the Make Fifteen scenes (MakeFifteen, MakeFifteenLevel): the score group and
// the pause popup.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	// Score texts, the board, the message that slides in, and the pause button whose popup retries or goes home.
	static void MFGameCanvas(GameObject canvas)
	{
		foreach (var name in new[] { "bestScore", "score", "gold", "scoreAnimation" })
			Lay.Text(canvas, "CenterGroup/ScoreGroup/" + name);
		Lay.At(canvas, "CenterGroup/Board");
		Lay.Text(canvas, "bonusMessage/Text").transform.parent.localPosition = new Vector3(-2000, 0, 0);
		var pause = Popup("SettingsPopup");
		Lay.At(pause, "RetryButton", typeof(RetryController));
		Lay.At(pause, "HomeButton", typeof(SceneTransition)).GetComponent<SceneTransition>().scene = "Home";
		Lay.At(canvas, "CenterGroup/Buttons/PauseButton", typeof(PopupOpener)).GetComponent<PopupOpener>().popupPrefab = pause;
	}
}

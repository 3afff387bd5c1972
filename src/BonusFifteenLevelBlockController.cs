/*
 * A level-select tile. setNumberAndStar and setCurrentLevel turn it into an unlocked tile showing
 * its number and tint. loadLevel stores the chosen level as active and then plays a spin-and-grow
 * animation before the scene transition.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BonusFifteenLevelBlockController : MonoBehaviour
{
	public GameObject active;
	public GameObject locked;

	public Text text;

	public int levelNumber = 0;

	public void loadLevel()
	{
		// Skips taps while the snap scroll view is being dragged.
		if (ScrollSnapRect.dragStatus == DragStatus.dragging)
		{
			return;
		}

		// A tile never set up keeps levelNumber 0, so tapping it does nothing.
		if (levelNumber > 0)
		{
			BonusFifteenLevelsManager.activeLevel = BonusFifteenLevelsManager.getLevel(levelNumber);

			StartCoroutine(loadLevelAnimation());
		}
	}

	public IEnumerator loadLevelAnimation()
	{
		gameObject.transform.DORotate(new Vector3(0f, 0f, 360f), 0.3f, RotateMode.FastBeyond360);
		gameObject.transform.DOScale(new Vector3(30f, 30f, 30f), 0.3f);
		// The wait matches the 0.3s tweens, so the transition starts after the animation ends.
		yield return new WaitForSeconds(0.3f);

		GameObject.Find("LevelsManager").gameObject.GetComponent<SceneTransition>().PerformTransition();
	}

	public void setNumberAndStar(int number, int star)
	{
		this.levelNumber = number;
		this.active.SetActive(true);
		this.locked.SetActive(false);
		this.text.text = number.ToString();

		// Colors star1 through starN, and a star count of 0 colors none.
		for (int i = 1; i <= star; i++)
		{
			gameObject.transform.Find("active/stars/star" + i.ToString()).GetComponent<Image>().DOColor(ThemeManager.theme.E1, 0.3f);
		}

		// Blends 70% of the way from E1 toward A2.
		Color32 blockColor = Color.Lerp(ThemeManager.theme.E1, ThemeManager.theme.A2, 0.7f);

		gameObject.GetComponent<Image>().DOColor(blockColor, 0.5f);
		gameObject.transform.DORotate(new Vector3(0f, 0f, 360f), 0.5f, RotateMode.FastBeyond360);
	}

	public void setCurrentLevel(int number)
	{
		this.levelNumber = number;
		this.active.SetActive(true);
		this.locked.SetActive(false);
		this.text.text = number.ToString();

		Color32 blockColor = ThemeManager.theme.E1;

		gameObject.GetComponent<Image>().DOColor(blockColor, 0.3f);
		gameObject.transform.DORotate(new Vector3(0f, 0f, 360f), 0.3f, RotateMode.FastBeyond360);
	}
}

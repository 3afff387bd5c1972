/*
 * Backs one block in the level selection grid. setNumberAndStar and setCurrentLevel switch the
 * block from locked to active and colour it by the selected mode. A tap sets
 * LevelsManager.activeLevel from the selected mode, the group and this block's number. It then
 * plays a spin-and-grow tween and starts the SceneTransition found on the LevelsManager object,
 * and LevelManager reads that activeLevel when the next scene starts.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class LevelsBlockController : MonoBehaviour {
    
    public GameObject active;
    public GameObject locked;
    public Text text;
    public int levelNumber;
    
    public void loadLevel()
    {
        // Ignores taps while the scroll view is still moving, so a drag that ends on a block does
        // not open it.
        if (ScrollSnapRect.dragStatus != DragStatus.Stable)
            return;
        // Only a positive levelNumber loads a level. setNumberAndStar and setCurrentLevel set it.
        if (levelNumber > 0)
        {
            LevelsManager.activeLevel = LevelsManager.levels[LevelsManager.selectedLevelMode] [LevelsManager.selectedLevelModeGroup] [levelNumber];
            StartCoroutine(loadLevelAnimation());
        }
    }

    public IEnumerator loadLevelAnimation()
    {
        gameObject.transform.DORotate(new Vector3(0, 0, 360), 0.3f, RotateMode.FastBeyond360);
        gameObject.transform.DOScale(new Vector3(30, 30, 30), 0.3f);
        // Waits for the 0.3-second tweens to finish before the transition starts.
        yield return new WaitForSeconds(0.3f);
        if (Settings.instance.checkAdSeconds()) {
        }

        GameObject.Find("LevelsManager").gameObject.GetComponent<SceneTransition>().PerformTransition(); 

        yield break;
    }

    public void setNumberAndStar(int number, int star)
    {
        levelNumber = number;
        active.SetActive(true);
        locked.SetActive(false);
        text.text = number.ToString();
        // Colours stars 1 to star in the mode colour. The rest keep their prefab colour.
        for (int i = 1; i <= star; i++)
        {
            gameObject.transform.Find("active/stars/star"+i).GetComponent<Image>().DOColor(LevelsManager.getModColor(LevelsManager.selectedLevelMode), 0.3f);
        }
        // The block colour is 70% of the way from the mode colour to theme colour A2, while
        // setCurrentLevel uses the full mode colour.
        Color32 blockColor = Color.Lerp(LevelsManager.getModColor(LevelsManager.selectedLevelMode), ThemeManager.theme.A2, 0.7f);
        gameObject.GetComponent<Image>().DOColor(blockColor, 0.5f);
        gameObject.transform.DORotate(new Vector3(0, 0, 360), 0.5f, RotateMode.FastBeyond360);
    }

    public void setCurrentLevel(int number) {
        levelNumber = number;
        active.SetActive(true);
        locked.SetActive(false);
        text.text = number.ToString();
        Color32 blockColor = LevelsManager.getModColor(LevelsManager.selectedLevelMode);
        gameObject.GetComponent<Image>().DOColor(blockColor, 0.3f);
        gameObject.transform.DORotate(new Vector3(0, 0, 360), 0.3f, RotateMode.FastBeyond360);
    }
}

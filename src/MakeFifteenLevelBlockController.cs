/*
 * Drives one button on the MakeFifteen level-select screen. setNumberAndStar shows an unlocked
 * level with its earned stars, and setCurrentLevel highlights the current level. On tap, loadLevel
 * stores the chosen level as MakeFifteenLevelsManager.activeLevel and plays a zoom before the
 * LevelsManager object's SceneTransition runs.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

public class MakeFifteenLevelBlockController : MonoBehaviour
{
    public GameObject active;
    public GameObject locked;
    public Text text;

    public int levelNumber;
    public void loadLevel(){
        // Taps are ignored while the scroll view is not Stable, so a drag that ends on a button
        // does not open a level.
        if(ScrollSnapRect.dragStatus!=DragStatus.Stable){
            return;
        }
        // A button never given a number keeps levelNumber 0 and does nothing.
        if(levelNumber>0){
            MakeFifteenLevelsManager.activeLevel=MakeFifteenLevelsManager.getLevel(levelNumber);
            StartCoroutine(loadLevelAnimation());
        }
    }
    public IEnumerator loadLevelAnimation(){
        this.gameObject.transform.DORotate(new Vector3(0,0,360),0.3f,RotateMode.LocalAxisAdd);
        this.gameObject.transform.DOScale(new Vector3(30,30,30),0.30f);
        yield return new WaitForSeconds(0.3f);

        if(Settings.instance.checkAdSeconds()){
        }
        var levelManager=GameObject.Find("LevelsManager").gameObject;
        levelManager.GetComponent<SceneTransition>().PerformTransition();
    }
    public void setNumberAndStar(int number,int star){
        levelNumber=number;
        active.SetActive(true);
        locked.SetActive(false);
        text.text=number.ToString();
            for(int i=1;i<=star;i++){
                this.gameObject.transform.Find("active/stars/star"+i.ToString()).GetComponent<Image>().DOColor(ThemeManager.theme.E1,0.3f);
            }
        // Lerp at 0.7 mixes 30% of E1 with 70% of A2.
        Color32 colorForLevelButton=Color.Lerp(ThemeManager.theme.E1,ThemeManager.theme.A2,0.7f);
        this.gameObject.GetComponent<Image>().DOColor(colorForLevelButton,0.5f);
        this.gameObject.transform.DORotate(new Vector3(0,0,360),0.5f,RotateMode.LocalAxisAdd);
    }
    public void setCurrentLevel(int number){
        levelNumber=number;
        active.SetActive(true);
        locked.SetActive(false);
        text.text=number.ToString();
        Color32 colorForLevelButton=ThemeManager.theme.E1;
        this.gameObject.GetComponent<Image>().DOColor(colorForLevelButton,0.3f);
        this.gameObject.transform.DORotate(new Vector3(0,0,360),0.3f,RotateMode.LocalAxisAdd);
    }
}

/*
 * Handles the bonus-level game-over popup. The back button and the retry button both restart the
 * level, but only the retry button logs a Restart event. Both video buttons hide the popup's
 * videoAds panel, and rewardedDisplayed grants 15 gold and records that a video ad was used.
 */
using UnityEngine;

public class BonusFifteenLevelGameOverController : MonoBehaviour {


    public void Start(){
        var popup=GetComponent<Popup>();
        popup.onBackButtonCallback+=()=>{
            BonusFifteenLevelManager.instance.retryLevelClicked();
        };
    }

    
	public void retryClicked(){
        BonusFifteenLevelManager.instance.retryLevelClicked();
        Settings.instance.sendAnalyticsEvent("Levels","BonusFifteenLevel_"+BonusFifteenLevelsManager.activeLevel.level,"Restart");
    }

    public void videoYesClicked(){
        var canvasVideo=GameObject.Find("Canvas/BonusFifteenLevelGameOverPrefab(Clone)");
        if(canvasVideo!=null){            
            canvasVideo.transform.Find("videoAds").gameObject.SetActive(false);
        }
        Settings.instance.sendAnalyticsEvent("BonusFifteenLevel","Rewarded","clicked");
    }
    public void rewardedDisplayed(){
        
        BonusFifteenLevelManager.instance.videoAdClicked=true;
        GoldManager.increment(15);
    }
    public void rewardedClosed(){
        
    }
    public void videoNoClicked(){
        var canvasVideo=GameObject.Find("Canvas/BonusFifteenLevelGameOverPrefab(Clone)");
        if(canvasVideo!=null){            
            canvasVideo.transform.Find("videoAds").gameObject.SetActive(false);
        }
    }
}

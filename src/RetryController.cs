/*
 * Restarts the current game from a click by picking the manager for Settings.gameMode, clearing
 * that mode's saved values and calling its InitGame. Every branch first asks its manager's
 * checkInterstitialStatus and, when it returns true, stops background music. The endless, Clasic,
 * BonusFifteen and MakeFifteen branches reset PlayerPrefs keys before InitGame. The three level
 * modes call InitGame with no reset. If gameMode matches no branch, the click does nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RetryController : MonoBehaviour
{
    /// <summary>
    /// Unity calls this when the object's collider is clicked.
    /// </summary>
    public void OnMouseDown()
    {
        if (Settings.gameMode == GameModes.Endless)
        {
            if (EndlessManager.instance.checkInterstitialStatus()) SoundManager.instance.StopBackgroundMusic();

            PlayerPrefs.SetInt("Game.setupBoardFromStringForEndless", 0);
            PlayerPrefs.SetInt("Game.LastThunderstormGold", 0);
            PlayerPrefs.SetInt("Game.endless_score", 0);
            // Stored as -100, not 0 like the other keys reset here.
            PlayerPrefs.SetInt("Game.type4PercentageEndlessGame", -100);
            // The mode is cleared and the flag saved as 1 before InitGame runs, so the new game
            // starts with learn150Mode false.
            if (EndlessManager.learn150Mode)
            {
                EndlessManager.learn150Mode = false;
                PlayerPrefs.SetInt("Game.learned150Mode", 1);
            }
            EndlessManager.instance.InitGame();
            // Random.Range with ints excludes 100, giving 0–99, so 80 of 100 values show the
            // interstitial, about 80% of endless retries.
            if(Random.Range(0, 100) < 80){
                GameMasterAds.Instance.ShowInterstital();
            }
        }
        else if (Settings.gameMode == GameModes.Clasic)
        {
                if (ClasicManager.instance.checkInterstitialStatus()) SoundManager.instance.StopBackgroundMusic();

                PlayerPrefs.SetInt("Game.setupBoardFromStringForClasic", 0);
                ClasicManager.instance.InitGame();
        }
        else if (Settings.gameMode == GameModes.Level)
        {
                if (LevelManager.instance.checkInterstitialStatus()) SoundManager.instance.StopBackgroundMusic();
                LevelManager.instance.InitGame();
        }
        else if (Settings.gameMode == GameModes.BonusFifteen)
        {
            if (BonusFifteenManager.instance.checkInterstitialStatus()) SoundManager.instance.StopBackgroundMusic();

            PlayerPrefs.SetInt("Game.setupBoardFromStringForBonusFifteen", 0);
            PlayerPrefs.SetInt("Game.BonusFifteenLastThunderstormGold", 0);
            PlayerPrefs.SetInt("Game.bonusFifteen_score", 0);
            BonusFifteenManager.instance.InitGame();
        }
        else if (Settings.gameMode == GameModes.BonusFifteenLevel)
        {
            if (BonusFifteenLevelManager.instance.checkInterstitialStatus()) SoundManager.instance.StopBackgroundMusic();

            BonusFifteenLevelManager.instance.InitGame();
        }
        else if (Settings.gameMode == GameModes.MakeFifteen)
        {
            if (MakeFifteenManager.instance.checkInterstitialStatus()) SoundManager.instance.StopBackgroundMusic();

            PlayerPrefs.SetInt("Game.setupBoardFromStringForMakeFifteen", 0);
            PlayerPrefs.SetInt("Game.MakeFifteenLastThunderstormGold", 0);
            PlayerPrefs.SetInt("Game.makeFifteen_score", 0);
            MakeFifteenManager.instance.InitGame();
        }
        else if (Settings.gameMode == GameModes.MakeFifteenLevel)
        {
            if (MakeFifteenLevelManager.instance.checkInterstitialStatus()) SoundManager.instance.StopBackgroundMusic();

            MakeFifteenLevelManager.instance.InitGame();
        }
    }
}

/*
 * Receives success callbacks, apparently from rewarded ads or native code, and applies each
 * outcome: adding gold, refreshing the gold text, continuing an endless run, reopening popups or
 * quitting. The handlers are independent and keep no state of their own. They act only through
 * shared singletons such as GoldManager, Settings, EndlessManager and BonusFifteenManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class AndroidManager : MonoBehaviour
{

	// Use this for initialization
	void Start()
	{
		// Gives the GameObject a fixed name, so callers that find it by name, such as Unity's
		// native-to-managed messages, can reach these handlers.
		name = "AndroidManager";
	}

	// Update is called once per frame
	void Update()
	{

	}

	public void buyfreeGoldMainsucceed()
	{
		// Adds the free-gold amount and shows a confirmation; the game-over handler below adds the
		// same amount with no message.
		GoldManager.increment(Settings.settings_freeGold);
		Settings.instance.updateGoldText();

		Message.instance.Show(Lang.instance.getKey("inapp_goldinstalled"), Lolo.MessageType.Info);
	}
	public void gameOverfreestarsucceed()
	{
		
			GoldManager.increment(Settings.settings_freeGold);
			Settings.instance.updateGoldText();
		
	}
	public void daojuadsOnlyOnesucceed()
	{
		// Credits gold equal to the current Thunderstorm boost price.
		GoldManager.increment(EndlessManager.instance.boost.getBoostGold(BoostType.Thunderstorm));
	}
	public void FreeReviveSucceed()
	{
		// Credits gold before ContinueGame, so the resumed run already shows the new balance.
		GoldManager.increment(EndlessManager.instance.boost.getBoostGold(BoostType.Thunderstorm));
		EndlessManager.instance.ContinueGame();
    }

	public void PauseSucceed()
	{
	}
	public void m50GameOverSucceed()
	{
		Debug.Log("8888888888888888888888888888888888888888888888888888888888888888888888888888888888888888888888888888888");
	}
	public void mGameStartSucceed()
	{
		Debug.Log("8888888888888888888888888888888888888888888888888888888888888888888888888888888888888888888888888888888");
	}
	public void w50adssucceed()
	{
		// Clears the watched flag before the popup opens, so the popup starts from an unwatched
		// state.
		BonusFifteenManager.rewardedWatched = false;
		BonusFifteenManager.instance.ShowGameOverPopup();
	}
	public void daojuadsOnlyOneSucceed()
	{
		
			// Spends the current price, then doubles it for the next use: a price of 10 costs 10
			// now and 20 next time, and analytics records 20.
			GoldManager.spend(EndlessManager.instance.boost.getBoostGold(BoostType.Thunderstorm));

			EndlessManager.instance.updateGoldText();

			SoundManager.instance.PlaySound("magicSound");
		int thunderstormGold = EndlessManager.instance.boost.getBoostGold(BoostType.Thunderstorm) * 2;
		EndlessManager.instance.boost.setBoostGold (BoostType.Thunderstorm, thunderstormGold);
		Settings.instance.sendAnalyticsEvent ("Classic", "Boost", "Thunderstorm", thunderstormGold);
		
	}
	
	public void openadsmustshouadssucceed()
	{
		PopupOpener.instance.OpenPopup ();
	}
	public void mexitGameSucceed(){
		Application.Quit();
	}

}

/*
 * Bridges purchase buttons to IAPManager and applies the rewards. Start registers this component
 * as IAPManager's listener. Buy methods then pass product IDs to IAPManager, and OnPurchaseSuccess
 * maps the confirmed ID back to a gold amount or the no-ads state. Other buttons call named
 * methods on the current Android activity directly. Awake publishes the component as Instance, and
 * field c limits the main-menu free-gold action to one use.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace CompleteProject
{
	public class Purchaser : MonoBehaviour,IAPProductListener
	{
		public Transform aa;
		public Transform gameMainFreeMenu;
		public static bool rewardedWatched;



		public static Purchaser Instance;
		public int c = 0;

		void Start()
		{
			// Starts with the passive state of the free-gold button hidden.
			transform.Find ("products/freeGold/buyButtonPassive").gameObject.SetActive (false);
			// IAPManager.Instance must already exist when Start runs, or registration fails.
			IAPManager.Instance.IapListener = this;
		}

		public void InitializePurchasing()
		{
		}

		public void buyTear1()
		{
			IAPManager.Instance.BuyPackage(IAPManager.tear1Product);
		}

		public void buyTear2()
		{
			IAPManager.Instance.BuyPackage(IAPManager.tear2Product);
		}

		public void buyTear3()
		{
			IAPManager.Instance.BuyPackage(IAPManager.tear3Product);
		}



		public void buyNoAds()
		{
			IAPManager.Instance.BuyPackage(IAPManager.noAdsProduct);
		}

		public void pauseads()
		{

			// Grants the same amount as the tear1 product, with no purchase involved.
			GoldManager.increment(Settings.settings_tear1Star);
			Settings.instance.updateGoldText();

			Message.instance.Show(Lang.instance.getKey("inapp_goldinstalled"),Lolo.MessageType.Info);
				
		}
		public void restoreProducts()
		{
			IAPManager.Instance.RestorePurchases();
		}
		public void freeGold()
		{
			

			// Same grant and message as pauseads, using the tear1 amount.
			GoldManager.increment(Settings.settings_tear1Star);
			Settings.instance.updateGoldText();

			Message.instance.Show(Lang.instance.getKey("inapp_goldinstalled"),Lolo.MessageType.Info);
		}
		public void freeGoldMainMenu()
		{
			if(c==0){
				// Hides the element by moving it far off screen rather than deactivating it.
				aa.GetComponent<Transform>().position=new Vector3 (5000f, 5000f,5000f);
				// Gets the running Android activity through UnityPlayer's static currentActivity
				// and calls a Java method on it by name; this only works in an Android player.
				AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
				currentActivity.Call("freeGoldMain");
				// Setting c to 1 makes later taps do nothing, since nothing here resets it.
				c=1;

			}
			 

		}
		public void shop60buy()
		{
			AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
			currentActivity.Call("shop60buy1");

		}
		public void shop400buy()
		{
			AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
			currentActivity.Call("shop400buy");
		}
		public void shop1000buy()
		{
			AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
			currentActivity.Call("shop1000buy");
		}


		public void ReceiveFreeGold()
		{
			GoldManager.increment(Settings.settings_freeGold);
			// Fills the localized gift text with the granted amount before refreshing the balance.
			Settings.instance.showGiftPopup(string.Format(Lang.instance.getKey("thank_you_offer_ad"), Settings.settings_freeGold));
			Settings.instance.updateGoldText();
		}
		private bool IsInitialized()
		{
			return false;
		}

		private void BuyProductID(string productId)
		{
		}

		public void RestorePurchases()
		{
		}


		private void Awake()
		{
			// Whichever instance wakes last becomes Instance.
			Instance = this;
		}




		public void OnPurchaseSuccess(string productId)
		{
			// Ordinal comparison needs an exact, case-sensitive match with the IAPManager product
			// constants.
			if (String.Equals(productId, IAPManager.tear1Product, StringComparison.Ordinal))
			{
				GoldManager.increment(Settings.settings_tear1Star);

				Settings.instance.updateGoldText();

				Message.instance.Show(Lang.instance.getKey("inapp_goldinstalled"), Lolo.MessageType.Info);
			}
			else if (String.Equals(productId, IAPManager.tear2Product, StringComparison.Ordinal))
			{
				GoldManager.increment(Settings.settings_tear2Star);

				Settings.instance.updateGoldText();

				Message.instance.Show(Lang.instance.getKey("inapp_goldinstalled"), Lolo.MessageType.Info);
			}
			else if (String.Equals(productId, IAPManager.tear3Product, StringComparison.Ordinal))
			{
				GoldManager.increment(Settings.settings_tear3Star);

				Settings.instance.updateGoldText();

				Message.instance.Show(Lang.instance.getKey("inapp_goldinstalled"), Lolo.MessageType.Info);
			}
			else if (String.Equals(productId, IAPManager.noAdsProduct, StringComparison.Ordinal))
			{
				// No-ads is recorded both in PlayerPrefs and in the database through DataManager,
				// and then any loaded ads are destroyed.
				PlayerPrefs.SetInt("Game.noAds", 1);
				DataManager.Instance.ActiveProductId(productId);
				GameMasterAds.Instance.DestroyAllAds();
				Message.instance.Show(Lang.instance.getKey("inapp_noadsinstalled"), Lolo.MessageType.Info);
			}
			else
			{
				// An unknown product ID is only logged and grants nothing.
				Debug.Log(String.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", productId));
			}
		}

		public void OnPurchaseFailue(string productId)
		{

		}
	}

}

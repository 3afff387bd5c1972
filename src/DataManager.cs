/*
 * A persistent singleton that wraps a DataService over a local database file and forwards purchase
 * and settings queries to it. It also decides whether to play a promotional video for an app that
 * is not installed, and remembers that app's package so a click can open its store page.
 */
using UnityEngine;
using SettingDb;

public class DataManager : MonoBehaviour {

	public static DataManager Instance = null;
	private DataService _dataService;
	[SerializeField] private StreamVideoController _streamVideo;
	private string _appReferenceName;
	
	void Awake()
	{
		_dataService = new DataService("existing.db");
		// The first instance is kept; later duplicates destroy their GameObject.
		if(Instance == null)
		{
			Instance = this;
		}else if(Instance != this)
		{
			Destroy(gameObject);
		}
		DontDestroyOnLoad(gameObject);
		
	}
	
	void Start () {
		
	}

	public PurchaseStore GetProductInfo(string productNoAds)
	{
		return _dataService.GetProductInfo(productNoAds);
	}

	public void InsertOrReplacePurchase(PurchaseStore configs)
	{
		_dataService.InsertOrReplacePurchase(configs);
	}

	public SettingDb.Settings GetStringWithName(string name)
	{
		return _dataService.GetStringWithName(name);
	}

	public void ActiveProductId(string productid)
	{
		_dataService.ActiveProductId(productid);
	}
	
	public void InitVideoAds()
	{
		SettingDb.Settings videoAdsPackage;
		SettingDb.Settings videoAds, videoAds2;
		videoAds = Instance.GetStringWithName("VideoAds");
		videoAdsPackage = Instance.GetStringWithName("VideoAdsPackage");
		videoAds2 = Instance.GetStringWithName("VideoAds2");
		SettingDb.Settings videoAdsPackage2 = Instance.GetStringWithName("VideoAdsPackage2");
		Debug.Log("install----------<>"+videoAdsPackage.ValueString);
		// The second package is checked only when the first one is already installed.
		if(!CheckInstallParkageName(videoAdsPackage.ValueString))
		{
			// Random.Range with int bounds returns 0 to 99, so ValueInt works as a percentage: 30
			// plays the video when rd is 0 to 29.
			int rd = Random.Range(0, 100);
			Debug.Log("rd :" + rd);
			if(rd < videoAds.ValueInt)
			{
				// Stored for OnClickReference so the click opens the promoted app's page.
				_appReferenceName = videoAdsPackage.ValueString;
				_streamVideo.PlayVideo(videoAds.ValueString);
			}
		}else if(!CheckInstallParkageName(videoAdsPackage2.ValueString))
		{
			int rd = Random.Range(0, 100);
			Debug.Log("rd :" + rd);
			if(rd < videoAds2.ValueInt)
			{
				_appReferenceName = videoAdsPackage2.ValueString;
				_streamVideo.PlayVideo(videoAds2.ValueString);
			}
		}
	}

	public bool CheckInstallParkageName(string  bundleID)
	{
		AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
   
		Debug.Log(" ********LaunchOtherApp ");
		AndroidJavaObject launchIntent = null;
		try
		{
			// A package with no launch intent returns null; an exception is logged and also counts
			// as not installed.
			launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleID);
		}
		catch (System.Exception e)

		{
			Debug.Log("exception"+e.Message);
		}
		if (launchIntent == null)
		{
			return false;
		}
		return true;
	}

	public void OnClickReference()
	{
		// Opens the store listing through the market scheme for the package chosen in
		// InitVideoAds.
		Application.OpenURL("market://details?id=" + _appReferenceName);
	}
}

// Stands in for the AppLovin Unity plugin (static class AppLovin): ad stand-in. Loads report loaded and shows
// are logged (Debug.Log, so Host.Log) and report hidden, through the plugin's Unity message
// onAppLovinEventReceived(event) to the object named in SetUnityAdListener, on the next frame. Host.Reset drops loaded ads.
using System;
using UnityEngine;

public static class AppLovin
{
	static string listener;
	static bool interLoaded, rewardedLoaded;

	static AppLovin() { Host.OnReset += () => interLoaded = rewardedLoaded = false; }

	public static void SetSdkKey(string sdkKey) { }
	public static void SetUnityAdListener(string gameObjectName) { listener = gameObjectName; }

	public static void PreloadInterstitial(string zoneId) { interLoaded = true; Send("LOADEDINTER"); }
	public static bool HasPreloadedInterstitial(string zoneId) { return interLoaded; }

	public static void ShowInterstitial()
	{
		Debug.Log("AppLovin.ShowInterstitial");
		interLoaded = false;
		Send("DISPLAYEDINTER", "HIDDENINTER");
	}

	public static void LoadRewardedInterstitial(string zoneId) { rewardedLoaded = true; Send("LOADEDREWARDED"); }
	public static bool IsPreloadedInterstitialVideo() { return rewardedLoaded; }

	public static void ShowRewardedInterstitial()
	{
		Debug.Log("AppLovin.ShowRewardedInterstitial");
		rewardedLoaded = false;
		Send("DISPLAYEDREWARDED", "REWARDAPPROVED", "HIDDENREWARDED");
	}

	static void Send(params string[] events)
	{
		Host.NextFrame(() =>
		{
			var go = GameObject.Find(listener);
			foreach (var ev in events)
				if (go) go.SendMessage("onAppLovinEventReceived", ev);
		});
	}
}

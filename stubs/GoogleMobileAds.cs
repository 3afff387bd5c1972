// Stands in for Google AdMob (GoogleMobileAds.Api): ad stand-in. LoadAd reports loaded (OnAdLoaded); Show is
// logged (Debug.Log, so Host.Log) and reports closed (OnAdClosed), a rewarded ad earning its reward
// (OnUserEarnedReward) first. Each event comes on the next frame, as the SDK calls back.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class InitializationStatus { }

	public static class MobileAds
	{
		public static void Initialize(Action<InitializationStatus> initCompleteAction) { initCompleteAction(new InitializationStatus()); }
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize();
	}

	public enum AdPosition { Bottom }

	public class Reward : EventArgs { }

	public abstract class Ad
	{
		protected readonly string adUnitId;
		bool loaded;
		public event EventHandler<EventArgs> OnAdLoaded, OnAdClosed;

		protected Ad(string adUnitId) { this.adUnitId = adUnitId; }
		public void LoadAd(AdRequest request) { Host.NextFrame(() => { loaded = true; OnAdLoaded?.Invoke(this, EventArgs.Empty); }); }
		public bool IsLoaded() { return loaded; }
		public void Destroy() { Debug.Log("AdMob " + GetType().Name + ".Destroy " + adUnitId); }

		public void Show()
		{
			Debug.Log("AdMob " + GetType().Name + ".Show " + adUnitId);
			loaded = false;
			Host.NextFrame(() => { Earned(); OnAdClosed?.Invoke(this, EventArgs.Empty); });
		}

		protected virtual void Earned() { }
	}

	public class BannerView : Ad
	{
		public BannerView(string adUnitId, AdSize adSize, AdPosition position) : base(adUnitId) { }
	}

	public class InterstitialAd : Ad
	{
		public InterstitialAd(string adUnitId) : base(adUnitId) { }
	}

	public class RewardedAd : Ad
	{
		public event EventHandler<Reward> OnUserEarnedReward;
		public RewardedAd(string adUnitId) : base(adUnitId) { }
		protected override void Earned() { OnUserEarnedReward?.Invoke(this, new Reward()); }
	}
}

// Stands in for Facebook Audience Network (namespace AudienceNetwork): ad stand-in. LoadAd reports loaded and an
// interstitial's Show reports closed, on the next frame as the SDK calls back; Show and Dispose are logged (Debug.Log, so Host.Log).
using System;
using UnityEngine;

namespace AudienceNetwork
{
	public enum AdSize { BANNER_HEIGHT_50 }
	public enum AdPosition { BOTTOM }

	public sealed class AdView : IDisposable
	{
		readonly string placementId;
		public Action AdViewDidLoad, AdViewWillLogImpression, AdViewDidClick;
		public Action<string> AdViewDidFailWithError;

		public AdView(string placementId, AdSize size) { this.placementId = placementId; }
		public void Register(GameObject gameObject) { }
		public void LoadAd() { Host.NextFrame(() => AdViewDidLoad?.Invoke()); }
		public bool Show(AdPosition position) { Debug.Log("AudienceNetwork.AdView.Show " + placementId + " " + position); return true; }
		public void Dispose() { Debug.Log("AudienceNetwork.AdView.Dispose " + placementId); }
		public static implicit operator bool(AdView obj) { return !ReferenceEquals(obj, null); }
	}

	public sealed class InterstitialAd : IDisposable
	{
		readonly string placementId;
		public Action InterstitialAdDidLoad, InterstitialAdWillLogImpression, InterstitialAdDidClick, InterstitialAdDidClose;
		public Action<string> InterstitialAdDidFailWithError;

		public InterstitialAd(string placementId) { this.placementId = placementId; }
		public void Register(GameObject gameObject) { }
		public void LoadAd() { Host.NextFrame(() => InterstitialAdDidLoad?.Invoke()); }

		public bool Show()
		{
			Debug.Log("AudienceNetwork.InterstitialAd.Show " + placementId);
			Host.NextFrame(() => InterstitialAdDidClose?.Invoke());
			return true;
		}

		public void Dispose() { Debug.Log("AudienceNetwork.InterstitialAd.Dispose " + placementId); }
	}
}

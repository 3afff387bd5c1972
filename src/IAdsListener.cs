/// <summary>
/// Told by AdsGoogleAdmobController what its rewarded ad did (GameMasterAds).
/// </summary>
public interface IAdsListener {
	void OnRewardedAdsLoaded();
	void OnWatchEndRewardedAds();
	void HandleRewardBasedVideoClosed();
}

using GoogleMobileAds.Api;

/// <summary>
/// The AdMob side of GameMasterAds: a bottom banner, an interstitial and a rewarded video. The
/// listener hears when the rewarded video has loaded, earned its reward and closed; a closed ad is
/// loaded again for the next show.
/// </summary>
public class AdsGoogleAdmobController {

	// AdMob's sample ad units, which always answer with test ads.
	private const string bannerId = "ca-app-pub-3940256099942544/6300978111";
	private const string interstitialId = "ca-app-pub-3940256099942544/1033173712";
	private const string rewardedId = "ca-app-pub-3940256099942544/5224354917";

	private IAdsListener _listener;
	private BannerView _banner;
	private InterstitialAd _interstitial;
	private RewardedAd _rewarded;

	public AdsGoogleAdmobController() {
		MobileAds.Initialize(status => { });
	}

	public void SetListener(IAdsListener listener) {
		_listener = listener;
	}

	/// <summary>
	/// position 1 is the bottom of the screen, the only place the game puts a banner.
	/// </summary>
	public void OnLoadedBannerGoogleAdmob(int position) {
		DestroyBanner();
		_banner = new BannerView(bannerId, AdSize.Banner, AdPosition.Bottom);
		_banner.LoadAd(new AdRequest.Builder().Build());
	}

	public void DestroyBanner() {
		if (_banner != null) {
			_banner.Destroy();
			_banner = null;
		}
	}

	public void OnRequestAdInterstitialGoogleAdmob() {
		_interstitial = new InterstitialAd(interstitialId);
		_interstitial.OnAdClosed += (sender, args) => OnRequestAdInterstitialGoogleAdmob();
		_interstitial.LoadAd(new AdRequest.Builder().Build());
	}

	public void OnRequestAdRewardedGoogleAdmob() {
		_rewarded = new RewardedAd(rewardedId);
		_rewarded.OnAdLoaded += (sender, args) => _listener.OnRewardedAdsLoaded();
		_rewarded.OnUserEarnedReward += (sender, reward) => _listener.OnWatchEndRewardedAds();
		_rewarded.OnAdClosed += (sender, args) => {
			_listener.HandleRewardBasedVideoClosed();
			OnRequestAdRewardedGoogleAdmob();
		};
		_rewarded.LoadAd(new AdRequest.Builder().Build());
	}

	public void OnShowAdInterstitialGoogleAdmob() {
		if (_interstitial.IsLoaded()) {
			_interstitial.Show();
		}
	}

	public void OnShowAdRewardedGoogleAdmob() {
		if (_rewarded.IsLoaded()) {
			_rewarded.Show();
		}
	}
}

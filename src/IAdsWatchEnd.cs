/// <summary>
/// Told by GameMasterAds when a rewarded video has earned its reward and when it closes.
/// </summary>
public interface IAdsWatchEnd {
	void OnRewared();
	void OnCloseVideo();
}

// Stands in for the Adjust SDK (com.adjust.sdk): analytics stand-in that logs each tracked event (Debug.Log, so Host.Log).
namespace com.adjust.sdk
{
	public class AdjustEvent
	{
		internal readonly string eventToken;
		public AdjustEvent(string eventToken) { this.eventToken = eventToken; }
	}

	public static class Adjust
	{
		public static void trackEvent(AdjustEvent adjustEvent) { UnityEngine.Debug.Log("Adjust.trackEvent " + adjustEvent.eventToken); }
	}
}

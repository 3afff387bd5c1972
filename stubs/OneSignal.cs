// Stands in for the OneSignal push SDK: the push prompt is logged (Debug.Log, so Host.Log).
public enum OSNotificationPermission { NotDetermined, Denied, Authorized }

public static class OneSignal
{
	public static void RegisterForPushNotifications() { UnityEngine.Debug.Log("OneSignal.RegisterForPushNotifications"); }
}

/*
 * Plain data class describing one received notification: its content payload, how it was
 * displayed, and focus and shown flags.
 */
using System.Runtime.CompilerServices;

public class OSNotification
{
	public enum DisplayType
	{
		Notification,
		InAppAlert,
		None
	}

	public bool isAppInFocus;

	public bool shown;

	public bool silentNotification;

	public int androidNotificationId;

	public OSNotificationPayload payload;

	public OSNotification.DisplayType displayType;
}

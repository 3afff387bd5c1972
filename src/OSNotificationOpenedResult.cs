/// <summary>
/// Groups the action taken with the notification it was taken on.
/// </summary>
public class OSNotificationOpenedResult
{
	public OSNotificationAction action;

	public OSNotification notification;
}

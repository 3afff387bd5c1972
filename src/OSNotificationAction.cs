/// <summary>
/// Data class pairing a notification action's type with its ID.
/// </summary>
public class OSNotificationAction
{
	public enum ActionType
	{
		Opened,
		ActionTaken
	}

	public string actionID;

	public OSNotificationAction.ActionType type;
}

/// <summary>
/// Holds the subscription flags plus the user ID and push token.
/// </summary>
public class OSSubscriptionState
{
	public bool userSubscriptionSetting;

	public string userId;

	public string pushToken;

	public bool subscribed;
}

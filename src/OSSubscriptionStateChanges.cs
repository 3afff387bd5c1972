/// <summary>
/// Pairs the subscription state before and after a change.
/// </summary>
public class OSSubscriptionStateChanges
{
	public OSSubscriptionState to;

	public OSSubscriptionState from;
}

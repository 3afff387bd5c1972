/// <summary>
/// Bundles one permission state with one subscription state together.
/// </summary>
public class OSPermissionSubscriptionState
{
	public OSPermissionState permissionStatus;

	public OSSubscriptionState subscriptionStatus;
}

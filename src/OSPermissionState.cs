/// <summary>
/// Holds a permission status and whether the user was prompted.
/// </summary>
public class OSPermissionState
{
	public bool hasPrompted;

	public OSNotificationPermission status;
}

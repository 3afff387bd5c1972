/// <summary>
/// Pairs the permission state before and after a change.
/// </summary>
public class OSPermissionStateChanges
{
	public OSPermissionState to;

	public OSPermissionState from;
}

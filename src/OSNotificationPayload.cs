/*
 * Plain data class holding a notification's content: texts, sounds, icons, colors, grouping and
 * extra dictionaries, with no logic of its own.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public class OSNotificationPayload
{
	public string notificationID;

	public string sound;

	public string title;

	public string body;

	public string subtitle;

	public string launchURL;

	public Dictionary<string, object> additionalData;

	public Dictionary<string, object> actionButtons;

	public bool contentAvailable;

	public int badge;

	public string smallIcon;

	public string largeIcon;

	public string bigPicture;

	public string smallIconAccentColor;

	public string ledColor;

	/// <summary>
	/// Unlike the other fields, this one starts at 1 rather than zero when unset.
	/// </summary>
	public int lockScreenVisibility = 1;

	public string groupKey;

	public string groupMessage;

	public string fromProjectNumber;
}

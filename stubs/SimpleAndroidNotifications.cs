// Stands in for Simple Android Notifications (Assets.SimpleAndroidNotifications): each scheduled local
// notification is logged (Debug.Log, so Host.Log).
using System;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
	public enum NotificationIcon { Heart }

	public class NotificationParams
	{
		public int Id;
		public TimeSpan Delay;
		public string Title, Message, Ticker, LargeIcon;
		public bool Sound, Vibrate, Light;
		public NotificationIcon SmallIcon;
		public Color SmallIconColor;
	}

	public static class NotificationManager
	{
		public static void SendCustom(NotificationParams notificationParams)
		{
			var p = notificationParams;
			Debug.Log("NotificationManager.SendCustom id=" + p.Id + " delay=" + p.Delay + " title=" + p.Title + " message=" + p.Message);
		}
	}
}

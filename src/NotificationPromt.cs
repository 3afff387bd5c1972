/*
 * Yes asks OneSignal to register for push notifications; No does nothing.
 */
using UnityEngine;

public class NotificationPromt : MonoBehaviour {
	public void ClickedYes() {
		OneSignal.RegisterForPushNotifications();
	}

	public void ClickedNo() {

	}
}

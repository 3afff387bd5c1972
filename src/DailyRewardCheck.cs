/*
 * Decides whether today's daily reward is due and, if so, records it and opens the reward popup.
 */
using UnityEngine;

public class DailyRewardCheck : MonoBehaviour
{
	public GameObject dailyRewardPopup;
	public static int dailyRewardDay;

	public void Check()
	{
		var appFirstSession = Helper.getFirstSession();
		var now = System.DateTime.Now;
		// Counts from 1: 2.5 days after the first session truncates to 2, which gives day 3.
		var totalDays = (int) now.Subtract(appFirstSession).TotalDays + 1;

		if (totalDays <= 7)
		{

			// The flag is set before the popup opens, so each day opens it only once.
			if (!PlayerPrefs.HasKey("DailyReward_day_" + totalDays))
			{
				PlayerPrefs.SetInt("DailyReward_day_" + totalDays, 1);

				dailyRewardDay = totalDays;
				gameObject.GetComponent<PopupOpener>().OpenPrefab(dailyRewardPopup);
			}
		}
	}
}

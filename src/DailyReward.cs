/*
 * Shows the daily reward popup. It grants gold for the day stored in
 * DailyRewardCheck.dailyRewardDay, then marks each of the seven day tiles as given or waiting.
 * Awake hides every given overlay first, Start localizes the labels and grants the reward, and a
 * coroutine reveals the tile states half a second later. The tile states come from the PlayerPrefs
 * flags that DailyRewardCheck writes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyReward : MonoBehaviour
{
	public GameObject day1;
	public GameObject day2;
	public GameObject day3;
	public GameObject day4;
	public GameObject day5;
	public GameObject day6;
	public GameObject day7;



	public void Awake()
	{
		// Runs before Start, so no tile shows a collected state until loadDays decides.
		getDayObject(1).transform.Find("given").gameObject.SetActive(false);
		getDayObject(2).transform.Find("given").gameObject.SetActive(false);
		getDayObject(3).transform.Find("given").gameObject.SetActive(false);
		getDayObject(4).transform.Find("given").gameObject.SetActive(false);
		getDayObject(5).transform.Find("given").gameObject.SetActive(false);
		getDayObject(6).transform.Find("given").gameObject.SetActive(false);
		getDayObject(7).transform.Find("given").gameObject.SetActive(false);
	}

	// Use this for initialization
	public void Start()
	{
		// Texts are localized only when lang_loaded is 1; otherwise the prefab's own text stays.
		if (PlayerPrefs.GetInt("lang_loaded") == 1)
		{
			gameObject.transform.Find("HeadText").GetComponent<Text>().text = Lang.instance.getKey("daily_reward_head");
			gameObject.transform.Find("line1").GetComponent<Text>().text = Lang.instance.getKey("daily_reward_line1");
			gameObject.transform.Find("line2").GetComponent<Text>().text = Lang.instance.getKey("daily_reward_line2");

			gameObject.transform.Find("Days/day1/waiting/dayText").GetComponent<Text>().text = String.Format(Lang.instance.getKey("day_n"), 1);
			gameObject.transform.Find("Days/day1/given/dayText").GetComponent<Text>().text = String.Format(Lang.instance.getKey("day_n"), 1);

			gameObject.transform.Find("Days/day2/waiting/dayText").GetComponent<Text>().text = String.Format(Lang.instance.getKey("day_n"), 2);
			gameObject.transform.Find("Days/day2/given/dayText").GetComponent<Text>().text = String.Format(Lang.instance.getKey("day_n"), 2);

			gameObject.transform.Find("Days/day3/waiting/dayText").GetComponent<Text>().text = String.Format(Lang.instance.getKey("day_n"), 3);
			gameObject.transform.Find("Days/day3/given/dayText").GetComponent<Text>().text = String.Format(Lang.instance.getKey("day_n"), 3);

			// Day 4 gets the special label instead of a day number, matching its larger reward in
			// getDayReward.
			gameObject.transform.Find("Days/day4/waiting/dayText").GetComponent<Text>().text = Lang.instance.getKey("special_day");
			gameObject.transform.Find("Days/day4/given/dayText").GetComponent<Text>().text = Lang.instance.getKey("special_day");

			gameObject.transform.Find("Days/day5/waiting/dayText").GetComponent<Text>().text = String.Format(Lang.instance.getKey("day_n"), 5);
			gameObject.transform.Find("Days/day5/given/dayText").GetComponent<Text>().text = String.Format(Lang.instance.getKey("day_n"), 5);

			gameObject.transform.Find("Days/day6/waiting/dayText").GetComponent<Text>().text = String.Format(Lang.instance.getKey("day_n"), 6);
			gameObject.transform.Find("Days/day6/given/dayText").GetComponent<Text>().text = String.Format(Lang.instance.getKey("day_n"), 6);

			gameObject.transform.Find("Days/day7/waiting/dayText").GetComponent<Text>().text = String.Format(Lang.instance.getKey("day_n"), 7);
			gameObject.transform.Find("Days/day7/given/dayText").GetComponent<Text>().text = String.Format(Lang.instance.getKey("day_n"), 7);

			gameObject.transform.Find("closeButton/Text").GetComponent<Text>().text = Lang.instance.getKey("okay");


		}

		// Grants the reward every time Start runs, using the day that Check stored just before
		// opening the popup.
		ShowDailyReward(DailyRewardCheck.dailyRewardDay);
	}

	public void ShowDailyReward(int day)
	{
		// An out-of-range day gives a reward of 0, so the balance is unchanged.
		GoldManager.increment(getDayReward(day));
		Settings.instance.updateGoldText();
		StartCoroutine(loadDays());
	}

	IEnumerator loadDays()
	{
		// The short delay lets the popup appear before the tiles switch.
		yield return new WaitForSeconds(0.5f);
		for (var i = 1; i <= 7; i++)
		{
			// Reads keys such as DailyReward_day_3; a missing key reads as 0, which leaves the
			// tile waiting.
			setDayGiven(i, (PlayerPrefs.GetInt("DailyReward_day_" + i) == 1));

		}
	}

	private void setDayGiven(int day, bool isGiven)
	{
		if (isGiven)
		{
			// Plays the sound once for each given day, so on day 3 it plays three times in the
			// same frame.
			SoundManager.instance.PlaySound("magicSound");
		}
		if (isGiven)
		{
			getDayObject(day).transform.Find("given").gameObject.SetActive(true);
			getDayObject(day).transform.Find("waiting").gameObject.SetActive(false);
		}
		else
		{
			getDayObject(day).transform.Find("waiting").gameObject.SetActive(true);
			getDayObject(day).transform.Find("given").gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Maps days 1 to 7 to their fields; any other value falls back to day1.
	/// </summary>
	public GameObject getDayObject(int day)
	{
		if (day == 1)
		{
			return day1;
		}
		if (day == 2)
		{
			return day2;
		}
		if (day == 3)
		{
			return day3;

		}
		if (day == 4)
		{
			return day4;
		}
		if (day == 5)
		{
			return day5;
		}
		if (day == 6)
		{
			return day6;
		}
		if (day == 7)
		{
			return day7;
		}
		return day1;
	}
	/// <summary>
	/// Rewards for days 1 to 7 are 10, 20, 30, 80, 50, 60 and 70; any other day returns 0.
	/// </summary>
	public int getDayReward(int day)
	{
		if (day == 1)
		{
			return 10;
		}
		if (day == 2)
		{
			return 20;
		}
		if (day == 3)
		{
			return 30;

		}
		if (day == 4)
		{
			return 80;
		}
		if (day == 5)
		{
			return 50;
		}
		if (day == 6)
		{
			return 60;
		}
		if (day == 7)
		{
			return 70;
		}
		return 0;
	}
}

/*
 * Schedules a local notification for the moment energy will be full again whenever the app pauses
 * or quits, and clears all notifications when the app resumes.
 */
using UnityEngine;
using System;

public class NotificationManager : MonoBehaviour {

	private const string NotificationCaption = "Princess Ice Castle";
	private const string NotificationText = "Energy refilled, you can continue your quest!";

	public void ScheduleEnergyNotification(DateTime when)
	{
		LocalNotifications.Schedule(NotificationCaption, NotificationText, when);
	}

	public void ClearAllNotifications()
	{
		LocalNotifications.ClearAll();
	}

	void OnApplicationQuit()
	{
		SetupEnergyNotification();
	}

	void OnApplicationPause(bool paused)
	{
		if(paused)
		{
			SetupEnergyNotification();

		}else
		{
			ClearAllNotifications();
		}
	}

	void SetupEnergyNotification()
	{
		var gameManager = GameRoot.Game;

		// Full energy schedules nothing.
		if(gameManager.energy >= 1f)
		{
			return;
		}

		// Energy is treated as full at 1, so with energy 0.4 and a refill rate of 0.001 per second
		// this gives 0.6 / 0.001 = 600 seconds.
		var secsToRecharge = (1f - gameManager.energy) / Config.EnergyRefillRate;

		Debug.Log("NotificationManager > energy low, schedule notification in " + secsToRecharge + " secs");
		ScheduleEnergyNotification(DateTime.Now.AddSeconds(secsToRecharge));
	}
}

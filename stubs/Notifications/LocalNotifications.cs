// Stand-in for the device's local-notification service: keeps the scheduled notifications; nothing is shown.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LocalNotification
{
	public string caption;
	public string text;
	public DateTime fireDate;

	public override string ToString() { return caption + ": " + text + " at " + fireDate.ToString("yyyy-MM-dd HH:mm:ss"); }
}

/// <summary>Schedule adds a pending notification, ClearAll removes them all; each is printed.</summary>
public static class LocalNotifications
{
	static readonly List<LocalNotification> pending = new List<LocalNotification>();

	/// <summary>The notifications scheduled and not cleared, in order of scheduling.</summary>
	public static IList<LocalNotification> Pending { get { return pending.AsReadOnly(); } }

	static LocalNotifications()
	{
		Engine.ResetHooks += () => pending.Clear();
	}

	public static LocalNotification Schedule(string caption, string text, DateTime when)
	{
		var n = new LocalNotification { caption = caption, text = text, fireDate = when };
		pending.Add(n);
		Debug.Log("[LocalNotifications] scheduled " + n);
		return n;
	}

	public static void ClearAll()
	{
		Debug.Log("[LocalNotifications] cleared " + pending.Count + " pending");
		pending.Clear();
	}
}

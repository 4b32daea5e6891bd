// Stand-in for the Android local-notification plugin: scheduled notifications kept in memory and logged; nothing is shown.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

public static class LocalNotificationAndroid
{
	public enum NotificationExecuteMode { Inexact, Exact, ExactAndAllowWhileIdle }

	/// <summary>A scheduled notification.</summary>
	public struct Scheduled
	{
		public DateTime fireTime;
		public string title;
		public string message;
	}

	static readonly Dictionary<int, Scheduled> s_Scheduled = new Dictionary<int, Scheduled>();

	/// <summary>The notifications scheduled and not cancelled, by id.</summary>
	public static IReadOnlyDictionary<int, Scheduled> scheduled { get { return new ReadOnlyDictionary<int, Scheduled>(s_Scheduled); } }

	/// <summary>Schedules the notification delaySeconds from now, replacing one with the same id.</summary>
	public static void SendNotification(int id, long delaySeconds, string title, string message, Color32 bgColor, bool sound, bool vibrate, bool lights, string bigIcon, NotificationExecuteMode executeMode)
	{
		var n = new Scheduled { fireTime = DateTime.Now.AddSeconds(delaySeconds), title = title, message = message };
		s_Scheduled[id] = n;
		Debug.Log("[LocalNotification] scheduled #" + id + " at " + n.fireTime.ToString("yyyy-MM-dd HH:mm:ss") + ": " + title + " - " + message);
	}

	public static void CancelNotification(int id)
	{
		if (s_Scheduled.Remove(id)) Debug.Log("[LocalNotification] cancelled #" + id);
	}
}

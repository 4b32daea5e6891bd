/*
 * Schedules a batch of four localized reminder notifications and can cancel the latest batch,
 * using a running id counter kept in PlayerPrefs. SetNotifications gives each new notification the
 * next id and stores the last one. ClearNotifications cancels the four ids ending at that stored
 * value.
 */
using UnityEngine;

public static class NotificationHandler
{
	private const string prefskey_notification_count = "notificationcount";
	
	public static void ClearNotifications()
	{
		int count = UnityEngine.PlayerPrefs.GetInt(prefskey_notification_count);
		// A stored count of 3 or less is ignored. With 4 stored after a first batch, ids 1 to 4
		// are cancelled.
		if (count <= 3)
		{
			return;
		}
		LocalNotificationAndroid.CancelNotification(count - 3);
		LocalNotificationAndroid.CancelNotification(count - 2);
		LocalNotificationAndroid.CancelNotification(count - 1);
		LocalNotificationAndroid.CancelNotification(count);
	}
	
	public static void RegisterForNotifications()
	{
	}
	
	public static void SetNotifications()
	{
		int count = UnityEngine.PlayerPrefs.GetInt(prefskey_notification_count);
		// The delays are 1, 3, 7 and 14 times 86400. Example: a stored count of 4 yields ids 5 to
		// 8 and stores 8.
		LocalNotificationAndroid.SendNotification(++count, 86400L, "DriveAhead", SingletonBase<LocalizationManager>.Instance.GetString("new_daily_mission_available"), new Color32(14, 90, 196, byte.MaxValue), true, true, true, string.Empty, LocalNotificationAndroid.NotificationExecuteMode.Inexact);
		LocalNotificationAndroid.SendNotification(++count, 259200L, "DriveAhead", SingletonBase<LocalizationManager>.Instance.GetString("claim_daily_prize"), new Color32(14, 90, 196, byte.MaxValue), true, true, true, string.Empty, LocalNotificationAndroid.NotificationExecuteMode.Inexact);
		LocalNotificationAndroid.SendNotification(++count, 604800L, "DriveAhead", SingletonBase<LocalizationManager>.Instance.GetString("take_a_ride"), new Color32(14, 90, 196, byte.MaxValue), true, true, true, string.Empty, LocalNotificationAndroid.NotificationExecuteMode.Inexact);
		LocalNotificationAndroid.SendNotification(++count, 1209600L, "DriveAhead", SingletonBase<LocalizationManager>.Instance.GetString("we_miss_you"), new Color32(14, 90, 196, byte.MaxValue), true, true, true, string.Empty, LocalNotificationAndroid.NotificationExecuteMode.Inexact);
		// Saved only after all four are scheduled, so ClearNotifications then targets this batch.
		UnityEngine.PlayerPrefs.SetInt(prefskey_notification_count, count);
	}
}

// Stand-in for the device's local notifications (Unity's LocalNotification and NotificationServices; not the real engine): keeps what is scheduled.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class LocalNotification
	{
		public DateTime fireDate;
		public string alertBody;
	}

	public static class NotificationServices
	{
		static List<LocalNotification> s_scheduled = new List<LocalNotification>();

		public static LocalNotification[] scheduledLocalNotifications { get { return s_scheduled.ToArray(); } }

		public static void ScheduleLocalNotification(LocalNotification notification)
		{
			Debug.Log("Local notification at " + notification.fireDate.ToString("yyyy-MM-dd HH:mm") + ": " + notification.alertBody);
			s_scheduled.Add(notification);
		}

		public static void CancelAllLocalNotifications()
		{
			s_scheduled.Clear();
		}
	}
}

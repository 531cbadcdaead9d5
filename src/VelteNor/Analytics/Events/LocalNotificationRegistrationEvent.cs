/*
 * Records a local_notification_registration_event holding metadata, player state and the given
 * notification types string; the constructor makes no DeltaDNA call.
 */
using VelteNor.Analytics.Objects;

namespace VelteNor.Analytics.Events
{
	public class LocalNotificationRegistrationEvent : GenericEvent
	{
		public LocalNotificationRegistrationEvent(string localNotificationTypes) : base("local_notification_registration_event")
		{
			MetaData.Populate(analyticsRecord);
			PlayerState.Populate(analyticsRecord);

			analyticsRecord.Add("registered_local_notification_types", localNotificationTypes);
		}
	}
}

using System.Collections.Generic;

using DeltaDNA;
using VelteNor.Analytics.Objects;
using UnityEngine;

namespace VelteNor.Analytics.Events
{
	/// <summary>
	/// Base of the analytics events: a named record of fields. The DeltaDNA event is recorded by each
	/// event itself; Send delivers the record to the game's own telemetry log (sentEvents).
	/// </summary>
	public abstract class GenericEvent
	{
		public static bool allowSend = true;
		public static readonly List<GenericEvent> sentEvents = new List<GenericEvent>();

		public readonly string eventName;
		public readonly AnalyticsRecord analyticsRecord = new AnalyticsRecord();

		protected GenericEvent(string eventName)
		{ this.eventName = eventName; }

		public void PopulateDeltaDNAEventBuilder(EventBuilder builder)
		{
			foreach (KeyValuePair<string, object> field in analyticsRecord.GetData())
			{ builder.AddParam(field.Key, field.Value); }
		}

		public void Send()
		{
			if (!allowSend)
			{ return; }

			sentEvents.Add(this);
			Debug.Log("Telemetry sent: " + eventName + " (" + analyticsRecord.GetData().Count + " fields)");
		}
	}
}

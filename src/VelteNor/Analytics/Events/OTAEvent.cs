/*
 * Logs one step of an over-the-air download as an ota_event record: step name, number, source URL,
 * optional HTTP message and time since startup. It then sends a DeltaDNA otaProgress event at
 * standard telemetry or above. Both constructors funnel into DoConstructorStuff, and the shorter
 * one passes a null message.
 */
using System;

using DeltaDNA;
using VelteNor.Analytics.Objects;
using UnityEngine;

namespace VelteNor.Analytics.Events
{
	public class OTAEvent : GenericEvent
	{
		public OTAEvent(string stepName, int stepNumber, string sourceUrl, string httpMessage) : base("ota_event")
		{ DoConstructorStuff(stepName, stepNumber, sourceUrl, httpMessage); }

		public OTAEvent(string stepName, int stepNumber, string sourceUrl) : base("ota_event")
		{ DoConstructorStuff(stepName, stepNumber, sourceUrl, null); }

		/// <summary>
		/// Only MetaData fills the record before the score lookup, so userScore is -1 unless that
		/// call supplies current_score. The ota_* fields are stored on the record but are not added
		/// to the builder here.
		/// </summary>
		public void DoConstructorStuff(string stepName, int stepNumber, string sourceUrl, string httpMessage)
		{
			MetaData.Populate(analyticsRecord);

			analyticsRecord.Add("ota_step_name", stepName);
			analyticsRecord.Add("ota_step_number", stepNumber);
			analyticsRecord.Add("ota_source_url", sourceUrl);
			analyticsRecord.Add("ota_http_message", httpMessage);
			analyticsRecord.Add("ota_unity_seconds_since_app_open", Time.realtimeSinceStartup); // time of event (seconds since app opened)

			try
			{
				var data = analyticsRecord.GetData();

				int currentUserScore = -1;
				if (data.ContainsKey("current_score")) { currentUserScore = (int) data["current_score"]; }

				EventBuilder dataBuilder = new EventBuilder().AddParam("userScore", currentUserScore);

				PopulateDeltaDNAEventBuilder(dataBuilder);

				if (KillSwitch.deltadnaTelemetryLevel >= KillSwitch.STANDARD_TELEMETRY)
				{ DeltaDNA.Singleton<DDNA>.Instance.RecordEvent("otaProgress", dataBuilder); }
			}
			catch (Exception)
			{ Debug.Log("BAD STUFF HAPPENED WHEN TRYING TO SEND DDNA SOME TELEMETRY"); }
		}
	}
}

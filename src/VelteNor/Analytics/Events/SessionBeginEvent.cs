/*
 * Records a session_begin event with metadata, player state, an install flag and a fixed
 * is_pause_screen of 0. It then sends a DeltaDNA sessionBegin event with the score at standard
 * telemetry or above.
 */
using System;
using System.Collections.Generic;

using DeltaDNA;
using VelteNor.Analytics.Objects;
using UnityEngine;

namespace VelteNor.Analytics.Events
{
	public class SessionBeginEvent : GenericEvent
	{
		public SessionBeginEvent() : base("session_begin")
		{
			MetaData.Populate(analyticsRecord);
			PlayerState.Populate(analyticsRecord);

			// is_install is read before SaveGame.MarkedAsInstalled runs, so the flag reflects the
			// save state at the start of the session.
			analyticsRecord.Add("is_install", (SaveGame.IsInstall()) ? 1 : 0);
			SaveGame.MarkedAsInstalled();

			analyticsRecord.Add("is_pause_screen", 0);

			try
			{
				Dictionary<string, object> data = analyticsRecord.GetData();

				int currentUserScore = -1;
				if (data.ContainsKey("current_score"))
				{ currentUserScore = (int) data["current_score"]; }

				EventBuilder dataBuilder = new EventBuilder().AddParam("userScore", currentUserScore);
				PopulateDeltaDNAEventBuilder(dataBuilder);

				if (KillSwitch.deltadnaTelemetryLevel >= KillSwitch.STANDARD_TELEMETRY)
				{ Singleton<DDNA>.Instance.RecordEvent("sessionBegin", dataBuilder); }
			}
			catch (Exception)
			{ Debug.Log("BAD STUFF HAPPENED WHEN TRYING TO SEND DDNA SOME TELEMETRY"); }
		}
	}
}

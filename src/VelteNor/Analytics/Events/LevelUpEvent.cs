/*
 * Builds a level_up record from metadata and player state, then sends a DeltaDNA levelUp event
 * naming the level read from the record, at standard telemetry or above.
 */
using System;
using System.Collections.Generic;

using DeltaDNA;
using VelteNor.Analytics.Objects;
using UnityEngine;

namespace VelteNor.Analytics.Events
{
	public class LevelUpEvent : GenericEvent
	{
		public LevelUpEvent() : base("level_up")
		{
			MetaData.Populate(analyticsRecord);
			PlayerState.Populate(analyticsRecord);

			try
			{
				Dictionary<string, object> data = analyticsRecord.GetData();

				int currentUserScore = -1;
				if (data.ContainsKey("current_score")) { currentUserScore = (int) data["current_score"]; }

				int level_at_setup_time = -1;
				if (data.ContainsKey("level")) { level_at_setup_time = (int) data["level"]; }

				EventBuilder dataBuilder = new EventBuilder()
												.AddParam("userScore",   currentUserScore)
												.AddParam("levelUpName", "leveled up to level " + level_at_setup_time);

				PopulateDeltaDNAEventBuilder(dataBuilder);

				if (KillSwitch.deltadnaTelemetryLevel >= KillSwitch.STANDARD_TELEMETRY)
				{ Singleton<DDNA>.Instance.RecordEvent("levelUp", dataBuilder); }
			}
			catch (Exception)
			{ Debug.Log("BAD STUFF HAPPENED WHEN TRYING TO SEND DDNA SOME TELEMETRY"); }
		}

		/// <summary>
		/// This can only run after the constructor has already sent the DDNA event. It changes the
		/// stored level but not the levelUpName that was sent; with no level key, that name was
		/// "leveled up to level -1".
		/// </summary>
		public void changeAnalyticsRecordLevel(int level)
		{ analyticsRecord.Data["level"] = level; }
	}
}

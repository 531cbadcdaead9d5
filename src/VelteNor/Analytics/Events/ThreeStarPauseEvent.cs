/*
 * Records a three_star_run_pause event with the run snapshots and whether the player continued. It
 * then sends a DeltaDNA threeStarPause event at standard telemetry or above.
 */
using System;
using System.Collections.Generic;

using DeltaDNA;
using VelteNor.Analytics.Objects;
using UnityEngine;

namespace VelteNor.Analytics.Events
{
	public class ThreeStarPauseEvent : GenericEvent
	{
		public ThreeStarPauseEvent(bool didContinue) : base("three_star_run_pause")
		{
			MetaData.Populate(analyticsRecord);
			PlayerState.Populate(analyticsRecord);
			RunState.Populate(analyticsRecord);
			MapNode.Populate(analyticsRecord);
			// The choice is stored on the record as 1 or 0 and is not passed to the builder
			// directly; the builder gets just the score, or -1 if current_score is absent.
			analyticsRecord.Add("three_star_pause_did_continue", (didContinue) ? 1 : 0);

			try
			{
				Dictionary<string, object> data = analyticsRecord.GetData();

				int currentUserScore = -1;
				if (data.ContainsKey("current_score"))
				{ currentUserScore = (int) data["current_score"]; }

				EventBuilder dataBuilder = new EventBuilder()
												.AddParam("userScore", currentUserScore);
				PopulateDeltaDNAEventBuilder(dataBuilder);

				if (KillSwitch.deltadnaTelemetryLevel >= KillSwitch.STANDARD_TELEMETRY)
				{ Singleton<DDNA>.Instance.RecordEvent("threeStarPause", dataBuilder); }
			}
			catch (Exception)
			{ Debug.Log("BAD STUFF HAPPENED WHEN TRYING TO SEND DDNA SOME TELEMETRY"); }
		}
	}
}

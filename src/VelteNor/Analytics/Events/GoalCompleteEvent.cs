/*
 * Builds a goal_complete record from metadata, player, run and map-node snapshots, then reads the
 * goal and score back out and sends a DeltaDNA achievement event when telemetry is at the standard
 * level or above.
 */
using System;
using System.Collections.Generic;

using DeltaDNA;
using VelteNor.Analytics.Objects;

namespace VelteNor.Analytics.Events
{
	public class GoalCompleteEvent : GenericEvent
	{
		public GoalCompleteEvent() : base("goal_complete")
		{
			MetaData.Populate(analyticsRecord);
			PlayerState.Populate(analyticsRecord);
			RunState.Populate(analyticsRecord);
			MapNode.Populate(analyticsRecord);

			try
			{
				Dictionary<string, object> data = analyticsRecord.GetData();

				string goalID = null;
				if (data.ContainsKey("goal_name")) { goalID = (string) data["goal_name"]; }

				string goalTitle = null;
				if (data.ContainsKey("goal_description")) { goalTitle = (string) data["goal_description"]; }

				int currentUserScore = -1;
				if (data.ContainsKey("current_score")) { currentUserScore = (int) data["current_score"]; }

				// goal_name becomes achievementID and goal_description becomes achievementName. A
				// missing key sends null, and a missing score sends -1. Any throw in this block,
				// such as a score that is not an int, is logged and the event is dropped.
				EventBuilder dataBuilder = new EventBuilder()
								.AddParam("userScore",        currentUserScore)
								.AddParam("achievementName",  goalTitle)
								.AddParam("achievementID",    goalID);

				PopulateDeltaDNAEventBuilder(dataBuilder);

				if (KillSwitch.deltadnaTelemetryLevel >= KillSwitch.STANDARD_TELEMETRY)
				{ Singleton<DDNA>.Instance.RecordEvent("achievement", dataBuilder); }
			}
			catch (Exception)
			{ UnityEngine.Debug.Log("BAD STUFF HAPPENED WHEN TRYING TO SEND DDNA SOME TELEMETRY"); }
		}
	}
}

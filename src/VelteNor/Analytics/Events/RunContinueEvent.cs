/*
 * Records a run_continue event with the run snapshots plus the player's continue choice. It then
 * sends a DeltaDNA missionContinued event, built the same way as the run-begin one, at standard
 * telemetry or above.
 */
using System;
using System.Collections.Generic;

using DeltaDNA;
using VelteNor.Analytics.Objects;
using UnityEngine;

namespace VelteNor.Analytics.Events
{
	public class RunContinueEvent : GenericEvent
	{
		public RunContinueEvent(bool didContinue, string continueType, int continueCost, bool diamondsNotCoins) : base("run_continue")
		{
			MetaData.Populate(analyticsRecord);
			PlayerState.Populate(analyticsRecord);
			RunState.Populate(analyticsRecord);
			MapNode.Populate(analyticsRecord);
			// did_continue is stored as 1 or 0, and continue_currency as "gems" when
			// diamondsNotCoins is true, else "coins". A 5-diamond continue, for example, stores
			// cost 5 and currency "gems". These four values go into the record and are not passed
			// to the builder directly.
			analyticsRecord.Add("did_continue", (didContinue) ? 1 : 0);
			analyticsRecord.Add("continue_type", continueType);
			analyticsRecord.Add("continue_cost", continueCost);
			analyticsRecord.Add("continue_currency", (diamondsNotCoins) ? "gems" : "coins");

			try
			{
				Dictionary<string, object> data = analyticsRecord.GetData();

				// A missing node_id sends "Map Node -9999999" as the mission name and ID.
				int node_id_at_setup_time = -9999999;
				if (data.ContainsKey("node_id"))
				{ node_id_at_setup_time = (int) data["node_id"]; }

				int was_tutorial_node_at_setup_time = 0;
				if (data.ContainsKey("is_tutorial_node"))
				{ was_tutorial_node_at_setup_time = (int) data["is_tutorial_node"]; }

				int currentUserScore = -1;
				if (data.ContainsKey("current_score"))
				{ currentUserScore = (int) data["current_score"]; }

				EventBuilder dataBuilder = new EventBuilder()
												.AddParam("missionName",  "Map Node " + node_id_at_setup_time)
												.AddParam("missionID",  "Map Node " + node_id_at_setup_time)
												.AddParam("isTutorial",  (was_tutorial_node_at_setup_time == 1) ? true : false)
												.AddParam("userScore",   currentUserScore);
				PopulateDeltaDNAEventBuilder(dataBuilder);

				if (KillSwitch.deltadnaTelemetryLevel >= KillSwitch.STANDARD_TELEMETRY)
				{ Singleton<DDNA>.Instance.RecordEvent("missionContinued", dataBuilder); }
			}
			catch (Exception)
			{ Debug.Log("BAD STUFF HAPPENED WHEN TRYING TO SEND DDNA SOME TELEMETRY"); }
		}
	}
}

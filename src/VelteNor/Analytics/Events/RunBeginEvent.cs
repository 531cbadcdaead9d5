/*
 * Records a run_begin event from metadata, player, run and map-node state. It then reads the node,
 * tutorial flag and score back from the record to send a DeltaDNA missionStarted event at standard
 * telemetry or above.
 */
using System;
using System.Collections.Generic;

using DeltaDNA;
using VelteNor.Analytics.Objects;
using UnityEngine;

namespace VelteNor.Analytics.Events
{
	public class RunBeginEvent : GenericEvent
	{
		public RunBeginEvent() : base("run_begin")
		{
			MetaData.Populate(analyticsRecord);
			PlayerState.Populate(analyticsRecord);
			RunState.Populate(analyticsRecord);
			MapNode.Populate(analyticsRecord);

			try
			{
				Dictionary<string, object> data = analyticsRecord.GetData();

				// Without node_id, the mission name and ID both become "Map Node -9999999"; node
				// 12 gives "Map Node 12" for both.
				int node_id_at_setup_time = -9999999;
				if (data.ContainsKey("node_id"))
				{ node_id_at_setup_time = (int) data["node_id"]; }

				int was_tutorial_node_at_setup_time = 0;
				if (data.ContainsKey("is_tutorial_node"))
				{ was_tutorial_node_at_setup_time = (int) data["is_tutorial_node"]; }

				int currentUserScore = -1;
				if (data.ContainsKey("current_score"))
				{ currentUserScore = (int) data["current_score"]; }

				// isTutorial is true only when is_tutorial_node holds exactly 1; a missing key
				// counts as 0 and so gives false.
				EventBuilder dataBuilder = new EventBuilder()
												.AddParam("missionName",  "Map Node " + node_id_at_setup_time)
												.AddParam("missionID",  "Map Node " + node_id_at_setup_time)
												.AddParam("isTutorial",  (was_tutorial_node_at_setup_time == 1) ? true : false)
												.AddParam("userScore",   currentUserScore);
				PopulateDeltaDNAEventBuilder(dataBuilder);

				if (KillSwitch.deltadnaTelemetryLevel >= KillSwitch.STANDARD_TELEMETRY)
				{ Singleton<DDNA>.Instance.RecordEvent("missionStarted", dataBuilder); }
			}
			catch (Exception)
			{ Debug.Log("BAD STUFF HAPPENED WHEN TRYING TO SEND DDNA SOME TELEMETRY"); }
		}
	}
}

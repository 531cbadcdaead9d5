/*
 * Records a roadie_box_open event. The box type decides which StatsManager method adds the prize
 * item and amount to the record. A DeltaDNA itemActioned event then labels the box as opened, at
 * standard telemetry or above.
 */
using System;
using System.Collections.Generic;

using DeltaDNA;
using VelteNor.Analytics.Objects;

namespace VelteNor.Analytics.Events
{
	public class RoadieBoxOpenEvent : GenericEvent
	{
		public RoadieBoxOpenEvent(RoadieBoxPrize.RoadieBoxType type, string item, int amount) : base("roadie_box_open")
		{
			MetaData.Populate(analyticsRecord);
			PlayerState.Populate(analyticsRecord);

			// This switch sits outside the try, so an exception from StatsManager reaches the
			// caller. An unlisted type only logs a warning and adds no prize data.
			switch (type)
			{
			case RoadieBoxPrize.RoadieBoxType.Regular:
				MonoSingleton<StatsManager>.inst.PopulateRoadieBoxOpenAnalytics(analyticsRecord, item, amount);
				break;
			case RoadieBoxPrize.RoadieBoxType.GeneralSuper:
				MonoSingleton<StatsManager>.inst.PopulateGeneralSuperRoadieBoxOpenAnalytics(analyticsRecord, item, amount);
				break;
			case RoadieBoxPrize.RoadieBoxType.NodeSpecificSuper:
				MonoSingleton<StatsManager>.inst.PopulateNodeSpecificRoadieBoxOpenAnalytics(analyticsRecord, item, amount);
				break;
			default:
				UnityEngine.Debug.LogWarning("Unsupported roadie box open event type: " + type);
				break;
			}

			try
			{
				string boxType = null;
				// Each type maps to one label, which is sent as both itemName and itemID; for
				// example, GeneralSuper gives "general super roadie box". An unlisted type warns a
				// second time and still sends "unknown type roadie box".
				switch (type)
				{
				case RoadieBoxPrize.RoadieBoxType.Regular:
					boxType = "regular roadie box";
					break;
				case RoadieBoxPrize.RoadieBoxType.GeneralSuper:
					boxType = "general super roadie box";
					break;
				case RoadieBoxPrize.RoadieBoxType.NodeSpecificSuper:
					boxType = "node-specific super roadie box";
					break;
				default:
					UnityEngine.Debug.LogWarning("Unsupported roadie box open event type: " + type);
					boxType = "unknown type roadie box";
					break;
				}

				Dictionary<string, object> data = analyticsRecord.GetData();

				int currentUserScore = -1;
				if (data.ContainsKey("current_score")) { currentUserScore = (int) data["current_score"]; }

				// item and amount are not passed to this builder directly; here it carries the box
				// label and the score.
				EventBuilder dataBuilder = new EventBuilder()
												.AddParam("userScore", currentUserScore)
												.AddParam("itemType", "roadie box")
												.AddParam("itemName", boxType)
												.AddParam("action", "opened")
												.AddParam("itemID", boxType);
				PopulateDeltaDNAEventBuilder(dataBuilder);

				if (KillSwitch.deltadnaTelemetryLevel >= KillSwitch.STANDARD_TELEMETRY)
				{ Singleton<DDNA>.Instance.RecordEvent("itemActioned", dataBuilder); }
			}
			catch(Exception)
			{ UnityEngine.Debug.Log("BAD STUFF HAPPENED WHEN TRYING TO SEND DDNA SOME TELEMETRY"); }
		}
	}
}

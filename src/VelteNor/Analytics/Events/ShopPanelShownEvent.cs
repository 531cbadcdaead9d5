/*
 * Records a shop_panel_shown event with metadata and player state, then sends a DeltaDNA
 * shopEntered event at standard telemetry or above.
 */
using System;
using System.Collections.Generic;

using DeltaDNA;
using VelteNor.Analytics.Objects;
using UnityEngine;

namespace VelteNor.Analytics.Events
{
	public class ShopPanelShownEvent : GenericEvent
	{
		public ShopPanelShownEvent() : base("shop_panel_shown")
		{
			MetaData.Populate(analyticsRecord);
			PlayerState.Populate(analyticsRecord);

			try
			{
				Dictionary<string, object> data = analyticsRecord.GetData();

				int currentUserScore = -1;
				if (data.ContainsKey("current_score")) { currentUserScore = (int) data["current_score"]; }

				// Every shop field is the fixed string "IAP shop". Among the params set here only
				// userScore varies, and it falls back to -1 when current_score is absent.
				EventBuilder dataBuilder = new EventBuilder()
												.AddParam("userScore",   currentUserScore)
												.AddParam("shopID", "IAP shop")
												.AddParam("shopType", "IAP shop")
												.AddParam("shopName", "IAP shop");
				PopulateDeltaDNAEventBuilder(dataBuilder);

				if (KillSwitch.deltadnaTelemetryLevel >= KillSwitch.STANDARD_TELEMETRY)
				{ Singleton<DDNA>.Instance.RecordEvent("shopEntered", dataBuilder); }
			}
			catch (Exception)
			{ Debug.Log("BAD STUFF HAPPENED WHEN TRYING TO SEND DDNA SOME TELEMETRY"); }
		}
	}
}

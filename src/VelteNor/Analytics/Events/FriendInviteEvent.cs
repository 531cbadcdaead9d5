using System;
using System.Collections.Generic;

using DeltaDNA;
using VelteNor.Analytics.Objects;
using UnityEngine;

namespace VelteNor.Analytics.Events
{
	/// <summary>
	/// Records the outcome of a Facebook invite or feed post, as saved in the last invite status, and
	/// forwards a successful one to DeltaDNA as "inviteSent".
	/// </summary>
	public class FriendInviteEvent : GenericEvent
	{
		public FriendInviteEvent() : base("friend_invite")
		{
			MetaData.Populate(analyticsRecord);
			PlayerState.Populate(analyticsRecord);

			int inviteStatus = SaveGame.GetLastInviteStatus();
			analyticsRecord.Add("invite_status", inviteStatus);

			try
			{
				Dictionary<string, object> data = analyticsRecord.GetData();

				int currentUserScore = -1;
				if (data.ContainsKey("current_score")) { currentUserScore = (int) data["current_score"]; }

				EventBuilder dataBuilder = new EventBuilder()
												.AddParam("userScore", currentUserScore)
												.AddParam("inviteType", "facebook");
				PopulateDeltaDNAEventBuilder(dataBuilder);

				// A failed invite reached nobody, so only the record keeps it.
				if (inviteStatus == 1 && KillSwitch.deltadnaTelemetryLevel >= KillSwitch.STANDARD_TELEMETRY)
				{ Singleton<DDNA>.Instance.RecordEvent("inviteSent", dataBuilder); }
			}
			catch (Exception)
			{ Debug.Log("BAD STUFF HAPPENED WHEN TRYING TO SEND DDNA SOME TELEMETRY"); }
		}
	}
}

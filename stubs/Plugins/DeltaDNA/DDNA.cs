// Stand-in for the DeltaDNA SDK's DDNA (analytics service, not rebuilt): keeps every recorded event in memory and logs it.
using System.Collections.Generic;

namespace DeltaDNA
{
	public class DDNA : Singleton<DDNA>
	{
		// Every recorded event in order: name and its parameters (nested builders as dictionaries).
		public static List<KeyValuePair<string, Dictionary<string, object>>> RecordedEvents = new List<KeyValuePair<string, Dictionary<string, object>>>();

		public void RecordEvent(string eventName, EventBuilder eventParams)
		{
			Dictionary<string, object> parameters = eventParams.ToDictionary();
			RecordedEvents.Add(new KeyValuePair<string, Dictionary<string, object>>(eventName, parameters));
			UnityEngine.Debug.Log("DDNA event " + eventName + " " + EventBuilder.Format(parameters));
		}
	}
}

using System.Collections.Generic;

namespace VelteNor.Analytics.Objects
{
	/// <summary>
	/// The named fields of one analytics event. Adding a field that is already there overwrites it.
	/// </summary>
	public class AnalyticsRecord
	{
		private Dictionary<string, object> m_data = new Dictionary<string, object>();

		public Dictionary<string, object> Data { get { return m_data; } }

		public Dictionary<string, object> GetData()
		{ return m_data; }

		public void Add(string key, string value)
		{ m_data[key] = value; }

		public void Add(string key, int value)
		{ m_data[key] = value; }

		public void Add(string key, float value)
		{ m_data[key] = value; }
	}
}

// Stand-in for the PlayFab SDK's model base and JsonUtil: models write themselves through JsonWriter and read from a parsed JSON dictionary.
using System;
using System.Collections.Generic;
using System.Globalization;
using PlayFab.Serialization.JsonFx;

namespace PlayFab.Internal
{
	public abstract class PlayFabModelBase
	{
		public abstract void WriteJson(JsonWriter writer);

		public abstract void Deserialize(Dictionary<string, object> json);
	}

	public static class JsonUtil
	{
		// Default of T for a missing key or null; numbers of another type are converted.
		public static T Get<T>(Dictionary<string, object> json, string key)
		{
			object value;
			if (json == null || !json.TryGetValue(key, out value) || value == null)
			{
				return default(T);
			}
			if (value is T)
			{
				return (T)value;
			}
			Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
			return (T)Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		public static DateTime? GetDateTime(Dictionary<string, object> json, string key)
		{
			string text = Get<string>(json, key);
			DateTime date;
			if (text != null && DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out date))
			{
				return date;
			}
			return null;
		}

		// Enums are written by name; a number is taken as the value.
		public static T? GetEnum<T>(Dictionary<string, object> json, string key) where T : struct
		{
			object value;
			if (json == null || !json.TryGetValue(key, out value) || value == null)
			{
				return null;
			}
			T result;
			if (value is string && Enum.TryParse((string)value, out result))
			{
				return result;
			}
			if (value is long || value is int || value is double)
			{
				return (T)Enum.ToObject(typeof(T), Convert.ToInt64(value, CultureInfo.InvariantCulture));
			}
			return null;
		}
	}
}

// Stand-in for the Unity engine's PlayerPrefs: kept in memory, written as JSON to persistentDataPath/playerprefs.json on Save (not the real engine).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (s_values == null)
				{
					s_values = new Dictionary<string, object>();
					if (File.Exists(FilePath))
					{
						using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
						{
							foreach (JsonProperty p in doc.RootElement.EnumerateObject())
							{
								JsonElement v = p.Value.GetProperty("v");
								switch (p.Value.GetProperty("t").GetString())
								{
									case "int": s_values[p.Name] = v.GetInt32(); break;
									case "float": s_values[p.Name] = v.GetSingle(); break;
									default: s_values[p.Name] = v.GetString(); break;
								}
							}
						}
					}
				}
				return s_values;
			}
		}

		// Drops the values from memory; the next access reads the file again.
		internal static void Unload() { s_values = null; }

		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static string GetString(string key) { return GetString(key, ""); }

		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
		}

		public static string GetString(string key, string defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static void DeleteAll() { Values.Clear(); }

		/// <summary>
		/// Only this call writes the file; Unity also writes PlayerPrefs on its own when the
		/// application quits.
		/// </summary>
		public static void Save()
		{
			using (MemoryStream stream = new MemoryStream())
			{
				using (Utf8JsonWriter w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
				{
					w.WriteStartObject();
					foreach (KeyValuePair<string, object> pair in Values)
					{
						w.WriteStartObject(pair.Key);
						if (pair.Value is int)
						{
							w.WriteString("t", "int");
							w.WriteNumber("v", (int)pair.Value);
						}
						else if (pair.Value is float)
						{
							w.WriteString("t", "float");
							w.WriteNumber("v", (float)pair.Value);
						}
						else
						{
							w.WriteString("t", "string");
							w.WriteString("v", (string)pair.Value);
						}
						w.WriteEndObject();
					}
					w.WriteEndObject();
				}
				File.WriteAllBytes(FilePath, stream.ToArray());
			}
		}
	}
}

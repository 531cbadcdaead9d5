// Stand-in for NGUI's Localization: texts per language read from the "Localization" text resource (a header row KEY,language..., then a row per key); a key without text returns itself.
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
	// language name -> (key -> text)
	public static Dictionary<string, Dictionary<string, string>> dictionary = new Dictionary<string, Dictionary<string, string>>();

	public static string language = "English";

	static bool s_loaded;

	public static string Get(string key)
	{
		if (!s_loaded)
		{
			s_loaded = true;
			TextAsset asset = Resources.Load("Localization", typeof(TextAsset)) as TextAsset;
			if (asset != null)
			{
				Load(asset.text);
			}
		}
		Dictionary<string, string> texts;
		string text;
		if (key != null && dictionary.TryGetValue(language, out texts) && texts.TryGetValue(key, out text))
		{
			return text;
		}
		return key;
	}

	// The last column keeps any further commas of its row.
	static void Load(string csv)
	{
		string[] rows = csv.Replace("\r", string.Empty).Split('\n');
		string[] header = rows[0].Split(',');
		for (int i = 1; i < rows.Length; i++)
		{
			string[] cells = rows[i].Split(new char[] { ',' }, header.Length);
			for (int column = 1; column < cells.Length; column++)
			{
				if (!dictionary.ContainsKey(header[column]))
				{
					dictionary[header[column]] = new Dictionary<string, string>();
				}
				dictionary[header[column]][cells[0]] = cells[column];
			}
		}
	}
}

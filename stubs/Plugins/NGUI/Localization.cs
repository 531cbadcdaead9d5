// Stand-in for NGUI's Localization: texts per language that the host or a test registers; a key without text returns itself.
using System.Collections.Generic;

public static class Localization
{
	// language name -> (key -> text)
	public static Dictionary<string, Dictionary<string, string>> dictionary = new Dictionary<string, Dictionary<string, string>>();

	public static string language = "English";

	public static string Get(string key)
	{
		Dictionary<string, string> texts;
		string text;
		if (key != null && dictionary.TryGetValue(language, out texts) && texts.TryGetValue(key, out text))
		{
			return text;
		}
		return key;
	}
}

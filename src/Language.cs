using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's texts by key, from the table of the chosen language: Resources/Languages/&lt;code&gt;.txt
/// with one "KEY=text" line per key ("\n" in a text is a line break; empty lines and lines starting
/// with '#' are skipped). A language with no table of its own reads the English one, and a key with
/// no text returns the key itself.
/// </summary>
public static class Language
{
	private const string DEFAULT_LANGUAGE = "EN";

	private static Dictionary<string, string> texts;

	public static void SwitchLanguage(string languageCode)
	{
		TextAsset table = Resources.Load<TextAsset>("Languages/" + languageCode);
		if (table == null)
		{
			table = Resources.Load<TextAsset>("Languages/" + DEFAULT_LANGUAGE);
		}

		texts = new Dictionary<string, string>();
		if (table != null)
		{
			string[] lines = table.text.Split('\n');
			for (int i = 0; i < lines.Length; i++)
			{
				string line = lines[i].TrimEnd('\r');
				int separator = line.IndexOf('=');
				if (separator > 0 && !line.StartsWith("#"))
				{
					texts[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Replace("\\n", "\n");
				}
			}
		}
	}

	public static string Get(string key)
	{
		if (texts == null)
		{
			SwitchLanguage(DEFAULT_LANGUAGE);
		}

		string text;
		if (key != null && texts.TryGetValue(key, out text))
		{
			return text;
		}
		return key;
	}
}

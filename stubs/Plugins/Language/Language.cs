// Replacement for the localisation plug-in's Language class and LanguageCode enum. Texts are read per
// language and sheet from Assets/Resources/Languages/<CODE>/<Sheet>.txt (a TextAsset through Resources.Load),
// one `KEY=text` per line; the entries of one thing share a prefix (VEHICLE_001_NAME, RTHOUGHT_007).
// Empty lines and lines starting with '#' are skipped; "\n" in a text is a line break.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LanguageCode
{
	NULL,
	EN,
	DE,
	FR
}

public static class Language
{
	const string DefaultSheet = "Default";
	const string LanguagePrefsKey = "language";

	static LanguageCode _currentLanguage = LanguageCode.NULL;
	static Dictionary<string, Dictionary<string, string>> _sheets = new Dictionary<string, Dictionary<string, string>>();

	// Before any switch the language the game saved last (PlayerData keeps it under "language") is used, else EN.
	public static LanguageCode CurrentLanguage()
	{
		if (_currentLanguage == LanguageCode.NULL)
		{
			_currentLanguage = LanguageCode.EN;
			try
			{
				LanguageCode saved = (LanguageCode)Enum.Parse(typeof(LanguageCode), PlayerPrefs.GetString(LanguagePrefsKey));
				if (saved != LanguageCode.NULL)
				{
					_currentLanguage = saved;
				}
			}
			catch (Exception)
			{
			}
		}
		return _currentLanguage;
	}

	public static void SwitchLanguage(LanguageCode code)
	{
		_currentLanguage = code;
		_sheets.Clear();
	}

	public static string Get(string key)
	{
		return Get(key, DefaultSheet);
	}

	// A key that the sheet lacks comes back as the key itself.
	public static string Get(string key, string sheet)
	{
		string text;
		if (key != null && GetSheet(sheet).TryGetValue(key, out text))
		{
			return text;
		}
		return key;
	}

	// Entries keyed PREFIX_REST, keyed by REST lower-cased: with prefix "VEHICLE_001", "VEHICLE_001_PORTRAIT_BIG"
	// comes back as "portrait_big" (and "VEHICLE_0010_NAME" is not taken).
	public static Dictionary<string, string> GetAllBeginningWith(string prefix, string sheet)
	{
		string start = prefix.EndsWith("_") ? prefix : prefix + "_";
		Dictionary<string, string> entries = new Dictionary<string, string>();
		foreach (KeyValuePair<string, string> entry in GetSheet(sheet))
		{
			if (entry.Key.Length > start.Length && entry.Key.StartsWith(start, StringComparison.Ordinal))
			{
				entries[entry.Key.Substring(start.Length).ToLowerInvariant()] = entry.Value;
			}
		}
		return entries;
	}

	static Dictionary<string, string> GetSheet(string sheet)
	{
		string path = "Languages/" + CurrentLanguage() + "/" + sheet;
		Dictionary<string, string> entries;
		if (_sheets.TryGetValue(path, out entries))
		{
			return entries;
		}
		entries = new Dictionary<string, string>();
		TextAsset asset = Resources.Load(path) as TextAsset;
		if (asset != null)
		{
			foreach (string rawLine in asset.text.Split('\n'))
			{
				string line = rawLine.TrimEnd('\r');
				int split = line.IndexOf('=');
				if (line.Length == 0 || line[0] == '#' || split <= 0)
				{
					continue;
				}
				entries[line.Substring(0, split).Trim()] = line.Substring(split + 1).Replace("\\n", "\n");
			}
		}
		_sheets[path] = entries;
		return entries;
	}
}

// Stand-in for Unity's PlayerPrefs (engine stand-in): int, float and string values by key, kept in the
// file PlayerPrefs.txt in Application.persistentDataPath, written on every change and on Save.
// One line per key: type letter, key and value, tab-separated, with \\, \t and \n escaped.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// All values live in one static dictionary, which is read from the file on first access or by
	/// Reload (PlayerLoop.Reset calls it) and rewritten in full on every save, whereas Unity by
	/// default writes on Save or at quit. A value stored under another type reads as the default,
	/// and file lines with the wrong field count or an unparsable number are skipped.
	/// </summary>
	public sealed class PlayerPrefs
	{
		private static Dictionary<string, object> _values;

		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		private static Dictionary<string, object> Values
		{
			get
			{
				if (_values == null)
					Reload();
				return _values;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static string GetString(string key) { return GetString(key, string.Empty); }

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

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? string.Empty); }

		public static void DeleteKey(string key)
		{
			Values.Remove(key);
			Save();
		}

		public static void Save()
		{
			StringBuilder text = new StringBuilder();
			foreach (KeyValuePair<string, object> entry in Values)
			{
				string type = entry.Value is int ? "i" : entry.Value is float ? "f" : "s";
				string value = entry.Value is float ? ((float)entry.Value).ToString("R", CultureInfo.InvariantCulture)
					: Convert.ToString(entry.Value, CultureInfo.InvariantCulture);
				text.Append(type).Append('\t').Append(Escape(entry.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			File.WriteAllText(FilePath, text.ToString());
		}

		private static void Set(string key, object value)
		{
			Values[key] = value;
			Save();
		}

		internal static void Reload()
		{
			_values = new Dictionary<string, object>();
			string path = FilePath;
			if (!File.Exists(path))
				return;
			foreach (string line in File.ReadAllLines(path))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3)
					continue;
				string key = Unescape(parts[1]);
				string value = Unescape(parts[2]);
				int i;
				float f;
				if (parts[0] == "i" && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
					_values[key] = i;
				else if (parts[0] == "f" && float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
					_values[key] = f;
				else if (parts[0] == "s")
					_values[key] = value;
			}
		}

		private static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		private static string Unescape(string s)
		{
			StringBuilder result = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 >= s.Length)
				{
					result.Append(s[i]);
					continue;
				}
				char c = s[++i];
				result.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return result.ToString();
		}
	}
}

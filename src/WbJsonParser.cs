// Hands the serial server's JSON answer on to System.Text.Json and gives plain values
// (string, long or double, bool, null, Dictionary<string, object>, List<object>).
using System.Collections.Generic;
using System.Text.Json;

public class WbJsonParser
{
	private string _text;

	public WbJsonParser(string text)
	{
		_text = text;
	}

	/// <summary>
	/// Throws JsonException on text that is not valid JSON, and InvalidCastException when the root
	/// is not an object (e.g. a top-level array).
	/// </summary>
	public Dictionary<string, object> Parse()
	{
		using (JsonDocument document = JsonDocument.Parse(_text))
		{
			return (Dictionary<string, object>)ToValue(document.RootElement);
		}
	}

	private static object ToValue(JsonElement element)
	{
		switch (element.ValueKind)
		{
			case JsonValueKind.Object:
				Dictionary<string, object> members = new Dictionary<string, object>();
				foreach (JsonProperty property in element.EnumerateObject())
				{
					// If a name appears twice in one object, the later value overwrites the
					// earlier.
					members[property.Name] = ToValue(property.Value);
				}
				return members;
			case JsonValueKind.Array:
				List<object> items = new List<object>();
				foreach (JsonElement item in element.EnumerateArray())
				{
					items.Add(ToValue(item));
				}
				return items;
			case JsonValueKind.String:
				return element.GetString();
			case JsonValueKind.Number:
				long whole;
				// Integers that fit in a long come back as long (e.g. 3 gives 3L); others such as
				// 3.5 or 1e20 fall through to double.
				if (element.TryGetInt64(out whole))
				{
					return whole;
				}
				return element.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			// Reached for JSON null.
			default:
				return null;
		}
	}
}

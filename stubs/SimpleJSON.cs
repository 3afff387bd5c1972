// Replaces SimpleJSON (JSON.Parse, JSONNode): hands on to System.Text.Json. Text that isn't JSON parses to
// null; a missing key gives a node whose Value is "", as SimpleJSON's.
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			try { return new JSONNode(JsonSerializer.Deserialize<JsonElement>(aJSON)); }
			catch (JsonException) { return null; }
		}
	}

	public class JSONNode
	{
		readonly JsonElement element;
		internal JSONNode(JsonElement element) { this.element = element; }

		public JSONNode this[string aKey]
		{
			get { return new JSONNode(element.ValueKind == JsonValueKind.Object && element.TryGetProperty(aKey, out var v) ? v : default); }
		}

		public string Value
		{
			get
			{
				switch (element.ValueKind)
				{
					case JsonValueKind.String: return element.GetString();
					case JsonValueKind.Number: case JsonValueKind.True: case JsonValueKind.False: case JsonValueKind.Null: return element.GetRawText();
					default: return "";
				}
			}
		}
	}
}

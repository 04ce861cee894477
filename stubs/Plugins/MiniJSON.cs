// Stand-in for MiniJSON, the single-file JSON reader the game uses, handing on to System.Text.Json.
// Deserialize gives what MiniJSON gives: Dictionary<string, object> for an object, List<object> for
// an array, long for a whole number, double for any other number, bool, string, or null; text that
// is not JSON gives null.
using System.Collections.Generic;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try
			{
				using (JsonDocument pDoc = JsonDocument.Parse(json))
				{
					return ToObject(pDoc.RootElement);
				}
			}
			catch (JsonException)
			{
				// Trailing text after the value gives null here; MiniJSON returns the first value
				// and ignores the rest.
				return null;
			}
		}

		static object ToObject(JsonElement pElement)
		{
			switch (pElement.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> mapObject = new Dictionary<string, object>();
					foreach (JsonProperty pProperty in pElement.EnumerateObject())
					{
						mapObject[pProperty.Name] = ToObject(pProperty.Value);
					}
					return mapObject;
				case JsonValueKind.Array:
					List<object> listArray = new List<object>();
					foreach (JsonElement pItem in pElement.EnumerateArray())
					{
						listArray.Add(ToObject(pItem));
					}
					return listArray;
				case JsonValueKind.Number:
					long lValue;
					if (pElement.TryGetInt64(out lValue)) return lValue;
					return pElement.GetDouble();
				case JsonValueKind.String:
					return pElement.GetString();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}
	}
}

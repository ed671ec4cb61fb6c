// Stand-in for SimpleJSON: JSON.Parse, handing on to System.Text.Json.
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		/// <summary>
		/// Null or blank text gives null; text that is not JSON throws. Objects become JSONClass,
		/// every other value a JSONData holding its text.
		/// </summary>
		public static JSONNode Parse(string aJSON)
		{
			if (string.IsNullOrWhiteSpace(aJSON))
			{
				return null;
			}
			using (JsonDocument doc = JsonDocument.Parse(aJSON))
			{
				return FromElement(doc.RootElement);
			}
		}

		private static JSONNode FromElement(JsonElement aElement)
		{
			switch (aElement.ValueKind)
			{
				case JsonValueKind.Object:
					JSONClass node = new JSONClass();
					foreach (JsonProperty property in aElement.EnumerateObject())
					{
						node[property.Name] = FromElement(property.Value);
					}
					return node;
				case JsonValueKind.String:
					return new JSONData(aElement.GetString());
				default:
					return new JSONData(aElement.GetRawText());
			}
		}
	}
}

// Stand-in for MiniJSON (MiniJSON.Json): Deserialize handed on to System.Text.Json.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace MiniJSON
{
	/// <summary>
	/// Deserialize gives MiniJSON's shapes: an object is Dictionary&lt;string, object&gt;, an
	/// array List&lt;object&gt;, a whole number long, another number double, then string, bool
	/// and null. Text that is not JSON gives null.
	/// </summary>
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null)
				return null;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true }))
					return Convert(doc.RootElement);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object Convert(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
				{
					Dictionary<string, object> d = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject())
						d[p.Name] = Convert(p.Value);
					return d;
				}
				case JsonValueKind.Array:
				{
					List<object> l = new List<object>();
					foreach (JsonElement x in e.EnumerateArray())
						l.Add(Convert(x));
					return l;
				}
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
				{
					long l;
					if (e.TryGetInt64(out l))
						return l;
					return e.GetDouble();
				}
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

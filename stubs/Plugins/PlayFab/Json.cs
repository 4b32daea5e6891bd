// Stand-in for the PlayFab Unity SDK: its JSON helpers (JsonObject and SimpleJson), with the parsing done by System.Text.Json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace PlayFab.Json
{
	/// <summary>A decoded JSON object: names to values (JsonObject, JsonArray, string, double, bool or null). ToString gives its JSON text.</summary>
	public class JsonObject : Dictionary<string, object>
	{
		public override string ToString() { return JsonSerializer.Serialize<Dictionary<string, object>>(this); }
	}

	/// <summary>A decoded JSON array. ToString gives its JSON text.</summary>
	public class JsonArray : List<object>
	{
		public override string ToString() { return JsonSerializer.Serialize<List<object>>(this); }
	}

	public static class SimpleJson
	{
		static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions
		{
			IncludeFields = true,
			Converters = { new UntypedConverter() }
		};

		/// <summary>Decodes JSON text into T, filling public fields and properties by their exact names; untyped values become
		/// JsonObject, JsonArray, string, double, bool or null. Invalid text throws.</summary>
		public static T DeserializeObject<T>(string json) { return JsonSerializer.Deserialize<T>(json, s_Options); }

		/// <summary>Reads values declared as object into the SDK's untyped shapes.</summary>
		sealed class UntypedConverter : JsonConverter<object>
		{
			public override object Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
			{
				using (JsonDocument doc = JsonDocument.ParseValue(ref reader)) return Convert(doc.RootElement);
			}

			public override void Write(Utf8JsonWriter writer, object value, JsonSerializerOptions options)
			{
				if (value == null || value.GetType() == typeof(object)) { writer.WriteStartObject(); writer.WriteEndObject(); }
				else JsonSerializer.Serialize(writer, value, value.GetType());
			}

			static object Convert(JsonElement e)
			{
				switch (e.ValueKind)
				{
					case JsonValueKind.Object:
						var obj = new JsonObject();
						foreach (JsonProperty p in e.EnumerateObject()) obj[p.Name] = Convert(p.Value);
						return obj;
					case JsonValueKind.Array:
						var list = new JsonArray();
						foreach (JsonElement item in e.EnumerateArray()) list.Add(Convert(item));
						return list;
					case JsonValueKind.String: return e.GetString();
					case JsonValueKind.Number: return double.Parse(e.GetRawText(), NumberStyles.Float, CultureInfo.InvariantCulture);
					case JsonValueKind.True: return true;
					case JsonValueKind.False: return false;
					default: return null;
				}
			}
		}
	}
}

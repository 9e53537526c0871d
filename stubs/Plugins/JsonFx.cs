// Stands in for JsonFx.Json, handing on to System.Text.Json: untyped JSON becomes plain .NET values
// (int or long, double, string, bool, object[], Dictionary<string, object>); typed targets fill
// public fields and properties (table rows as Param[] or List<Param>; enums by name or number).
using System;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace JsonFx.Json {
	public class JsonReader {
		internal static readonly JsonSerializerOptions Options = new JsonSerializerOptions {
			IncludeFields = true,
			NumberHandling = JsonNumberHandling.AllowReadingFromString,
			Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
			Converters = { new JsonStringEnumConverter(), new PlainValueConverter() },
		};
		public static T Deserialize<T>(string value) => JsonSerializer.Deserialize<T>(value, Options);
	}
	public class JsonWriter {
		public static string Serialize(object value) => JsonSerializer.Serialize(value, value?.GetType() ?? typeof(object), JsonReader.Options);
	}

	sealed class PlainValueConverter : JsonConverter<object> {
		public override object Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) {
			switch (reader.TokenType) {
				case JsonTokenType.String: return reader.GetString();
				case JsonTokenType.True: return true;
				case JsonTokenType.False: return false;
				case JsonTokenType.Null: return null;
				case JsonTokenType.Number:
					if (reader.TryGetInt32(out int i)) return i;
					if (reader.TryGetInt64(out long l)) return l;
					return reader.GetDouble();
				case JsonTokenType.StartArray:
					List<object> list = new List<object>();
					while (reader.Read() && reader.TokenType != JsonTokenType.EndArray) list.Add(Read(ref reader, typeToConvert, options));
					return list.ToArray();
				default:
					Dictionary<string, object> dict = new Dictionary<string, object>();
					while (reader.Read() && reader.TokenType != JsonTokenType.EndObject) {
						string key = reader.GetString();
						reader.Read();
						dict[key] = Read(ref reader, typeToConvert, options);
					}
					return dict;
			}
		}
		public override void Write(Utf8JsonWriter writer, object value, JsonSerializerOptions options) {
			if (value.GetType() == typeof(object)) { writer.WriteStartObject(); writer.WriteEndObject(); }
			else JsonSerializer.Serialize(writer, value, value.GetType(), options);
		}
	}
}

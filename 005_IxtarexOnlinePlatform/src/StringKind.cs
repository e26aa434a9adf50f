using System;
using Newtonsoft.Json;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// A kind named by its text, as the services write it; any text converts, so kinds the server
	/// adds still round-trip.
	/// </summary>
	public abstract class StringKind<T> : IEquatable<T> where T : StringKind<T>, new()
	{
		public string Value { get; private set; }

		protected static T Make(string value)
		{
			return value == null ? null : new T { Value = value };
		}

		public bool Equals(T other)
		{
			return other != null && other.Value == Value;
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as T);
		}

		public override int GetHashCode()
		{
			return Value?.GetHashCode() ?? 0;
		}

		public override string ToString()
		{
			return Value;
		}

		/// <summary>
		/// Reads and writes a kind as its text.
		/// </summary>
		public class Converter : JsonConverter
		{
			public override bool CanConvert(Type objectType)
			{
				return objectType == typeof(T);
			}

			public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				return reader.TokenType == JsonToken.Null ? null : Make(reader.Value?.ToString());
			}

			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
			{
				writer.WriteValue(value?.ToString());
			}
		}
	}
}

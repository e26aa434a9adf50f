// Stand-in for the engine's JSON converter of its runtime values: an angle is written and read as its radians.
using System;
using Newtonsoft.Json;

namespace Ixtarex.Engine.Serialization
{
	public class RuntimeJsonConverter : JsonConverter
	{
		public override bool CanConvert(Type objectType) => objectType == typeof(Angle);

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			writer.WriteValue(((Angle)value).Radians);
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			return Angle.FromRadians(Convert.ToSingle(reader.Value, System.Globalization.CultureInfo.InvariantCulture));
		}
	}
}

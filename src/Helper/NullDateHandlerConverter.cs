/*
 * Read-only converter for DateTime and DateTime? that never yields null. A null token becomes
 * DateTime.MinValue, and a token already read as a date passes through unchanged. Text goes
 * through DateTime.TryParse; if parsing fails, date keeps its default, which is also
 * DateTime.MinValue.
 */
using Newtonsoft.Json;
using System;

namespace JalveTo.Helper
{
    public class NullDateHandlerConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(DateTime) || objectType == typeof(DateTime?);
        }

        public override object ReadJson(JsonReader reader, Type objectType,
                                 object existingValue, JsonSerializer serializer)
        {
            DateTime date;

            if (reader.Value == null)
                return DateTime.MinValue;

            if (reader.Value is DateTime)
                return (DateTime)reader.Value;

            DateTime.TryParse((string)reader.Value, out date);

            return date;
        }


        public override bool CanWrite
        {
            get { return false; }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
        }
    }
}

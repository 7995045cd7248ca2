using System;
using System.Globalization;
using Newtonsoft.Json;

namespace JalveTo.Models
{
    /// <summary>
    /// Reads a server date into a DateTime: a date the reader already parsed is kept, text is read
    /// as ISO ("2021-03-05T10:00:00"), day-first ("05-03-2021", "05/03/2021") or month-first with
    /// slashes; null, empty or unreadable text gives DateTime.MinValue.
    /// </summary>
    public class DateObjConverter : JsonConverter
    {
        static readonly string[] Formats =
        {
            "yyyy-MM-dd'T'HH:mm:ss.FFFFFFFK", "yyyy-MM-dd", "yyyy-MM-dd HH:mm:ss",
            "dd-MM-yyyy", "dd-MM-yyyy HH:mm:ss", "dd'/'MM'/'yyyy", "dd'/'MM'/'yyyy HH:mm:ss",
            "M/d/yyyy h:mm:ss tt", "M/d/yyyy"
        };

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(DateTime) || objectType == typeof(DateTime?);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var value = reader.Value;
            if (value is DateTime date)
                return date;
            if (value is DateTimeOffset offset)
                return offset.DateTime;
            var text = value?.ToString().Trim();
            if (!string.IsNullOrEmpty(text) &&
                DateTime.TryParseExact(text, Formats, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out DateTime parsed))
                return parsed;
            return objectType == typeof(DateTime?) ? (object)null : DateTime.MinValue;
        }

        public override bool CanWrite
        {
            get { return false; }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}

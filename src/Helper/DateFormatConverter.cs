/*
 * Newtonsoft.Json converter for DateTime members whose ReadJson hands back text, not a DateTime.
 * The token's text is parsed with DateTime.TryParse under the current culture and returned as a
 * short date string, or as an empty string when parsing fails.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace JalveTo.Helper
{
    class DateFormatConverter<T> : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return (objectType == typeof(DateTime));
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            DateTime date;

            string _date = JToken.Load(reader).ToString();

            if (DateTime.TryParse(_date, out date))
            {
                return date.ToShortDateString();
            }
            else
            {
                return string.Empty;
            }

        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
        }
    }
}

/*
 * Reads a JSON date value into a DateTime for Json.NET. A null or empty value becomes 1 January
 * 1001. Any time part after 'T' is cut off before parsing. CanConvert returns false, so the
 * converter is used only where it is attached explicitly. Writing is turned off through CanWrite.
 */
using System;
using Newtonsoft.Json;

namespace JalveTo.Models
{
    public class BlankDateObjConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return false;
        }

        public override object ReadJson(JsonReader reader, Type objectType,
                                        object existingValue, JsonSerializer serializer)
        {
            var value = reader.Value;
            // An empty string gives the same fixed 1001-01-01 result as a missing value, so
            // callers can test for that one date instead of handling nulls.
            if (value != null && value.ToString() == "")
            {
                return new DateTime(1001, 1, 1);
            }
            else
            {
                if (value != null)
                {
                    string resultData = value.ToString();
                    if (resultData.Contains("T"))
                    {
                        // A value of the form yyyy-MM-ddThh:mm:ss is cut to yyyy-MM-dd, so the
                        // result always has a midnight time.
                        resultData = resultData.Substring(0, resultData.IndexOf('T'));
                    }
                    // Parsing uses the current culture and throws FormatException when the
                    // remaining text is not a date.
                    return Convert.ToDateTime(resultData);
                }
                else
                {
                    return new DateTime(1001, 1, 1);
                }

            }
        }

        public override void WriteJson(JsonWriter writer, object value,
                                       JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Because CanWrite is false, the serializer writes the property itself, and WriteJson is
        /// never reached.
        /// </summary>
        public override bool CanWrite
        {
            get { return false; }
        }
    }
}

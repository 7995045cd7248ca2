/*
 * Gives each response class a static GetObjectFromJson that parses JSON into T and returns
 * default(T), which is null for classes, on a JsonSerializationException.
 */
using Newtonsoft.Json;
namespace JalveTo.Models.Generics
{
    public class ServiceResponseObject<T>
	{
        public static T GetObjectFromJson(string json, JsonSerializerSettings serializerSettings = null) {
            try
            {
                // Other exceptions, such as a JsonReaderException for malformed text, still reach
                // the caller.
                return JsonConvert.DeserializeObject<T>(json, serializerSettings);
            }
            catch (JsonSerializationException)
            {
                return default(T);
            }
        }
    }
}

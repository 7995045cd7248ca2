/*
 * Turns an object into a JSON request body. The object's JSON is encoded by GetActualContent and
 * then wrapped, with the user id, in an OblelinData envelope. A helper turns base64 text back into
 * a stream.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using JalveTo.Models;

namespace JalveTo.Tasks
{
    public class Common
    {
        public static StringContent Serialise(object pre_content)
        {
            string json = JsonConvert.SerializeObject(pre_content);

            // An empty result means encoding failed, and the envelope then carries the plain JSON
            // instead.
            var obfuscatedinfo = GetActualContent(json);
            if (!string.IsNullOrEmpty(obfuscatedinfo))
            {
                json = obfuscatedinfo;
            }
            json = JsonConvert.SerializeObject(new OblelinData { Data = json, UserId = Config.UserId });
            return new StringContent(json, Encoding.UTF8, "application/json");
        }
        public static string GetActualContent(string content)
        {
            try
            {
                string info = content;

                if (!string.IsNullOrEmpty(info))
                {
                    // to base64String
                    info = Convert.ToBase64String(Encoding.UTF8.GetBytes(info));

                    // to reverse  
                    char[] charArray = info.ToCharArray();
                    // Example: "ab" is "YWI=" in base64 and "=IWY" once reversed, and then the
                    // fixed marker and the lowercased user id are appended.
                    Array.Reverse(charArray);
                    info = new string(charArray);
                    
                    // to insert some string user id
                    info = info.Insert(info.Length, $"UTEsI{ Config.UserId.ToLower() }");
                    return info;
                }
                return "";
            }
            catch (Exception)
            {

                // Any exception, such as a null user id reaching ToLower, yields empty instead of
                // throwing.
                return "";
            }
        }
        public static MemoryStream ConvertBase64StringToMemoryStream(string str)
        {
            try
            {
                return new MemoryStream(Convert.FromBase64String(str));

            }
            catch (Exception)
            {


            }
            // Null or invalid base64 input ends here, with null rather than a stream.
            return null;
        }
    }
}

/*
 * Supplies the Android asset folder URL as the base URL for scripts.
 */
using JalveTo.Services;

namespace JalveTo.Droid
{
    public class ScriptBaseURLAndroid : IScriptBaseURL
    {
        public string GetBaseUrl()
        {
            return "file:///android_asset/";
        }
    }
}

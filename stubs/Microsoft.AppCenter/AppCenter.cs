// Stand-in for the packages Microsoft.AppCenter.Analytics and Microsoft.AppCenter.Crashes (not
// served by the registry here), which send reports to an analytics service: an error report is
// written to standard output; an analytics event is sent nowhere.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            var details = properties == null ? "" : " " + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value));
            Console.WriteLine($"[error report] {exception?.GetType().Name}: {exception?.Message}{details}");
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
        }
    }
}

/*
 * Reports the device time zone. The ID comes straight from Java's default zone. The display name
 * maps "Japan Standard Time" to "Tokyo Standard Time"; for any other zone it returns the local UTC
 * offset as a TimeSpan string.
 */
using System;
using Java.Util;
using JalveTo.Helper;
namespace JalveTo.Droid.DependencyServices
{
    public class TimeZoneInfoAndroid: ITimeZoneInfoShared
    {
        public string TimeZOneDisplayName()
        {
            var zone = Java.Util.TimeZone.Default;
            if(zone.DisplayName == "Japan Standard Time")
            {
                return "Tokyo Standard Time";
            }
            // A zone five and a half hours ahead gives "05:30:00".
            return TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow).ToString();
        }

        public string TimeZoneID() => Java.Util.TimeZone.Default.ID;
      
       
    }
}

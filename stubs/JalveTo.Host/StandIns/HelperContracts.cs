// Stand-ins for the phone's side of src/Helper/HelperContracts.cs (src/Droid's NotificationHelper
// and TimeZoneInfoAndroid): there is no phone here.
using System;
using JalveTo.Helper;
using Xamarin.Forms;

[assembly: Dependency(typeof(JalveTo.Host.NotificationHelper))]
[assembly: Dependency(typeof(JalveTo.Host.TimeZoneInfoShared))]

namespace JalveTo.Host
{
    /// <summary>A notification is shown as a line under the page.</summary>
    public class NotificationHelper : INotificationHelper
    {
        static int nextId;

        public int CreateNotification(string title, string desc, string type = "", int badgeCount = 0)
        {
            Screen.Note($"(notification) {title}: {desc}");
            return nextId++;
        }

        public void ClearBadgeCount() { }
    }

    /// <summary>This machine's time zone, told as the phone tells it.</summary>
    public class TimeZoneInfoShared : ITimeZoneInfoShared
    {
        public string TimeZOneDisplayName()
        {
            if (TimeZoneInfo.Local.StandardName == "Japan Standard Time")
                return "Tokyo Standard Time";
            return TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow).ToString();
        }

        public string TimeZoneID() => TimeZoneInfo.Local.Id;
    }
}

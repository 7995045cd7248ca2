/*
 * Helper contracts: the sources cached data can be read from, JSON and file helpers, local
 * notifications with badge counts, and platform time zone lookup, which TimeZoneInfoAndroid
 * implements.
 */
namespace JalveTo.Helper
{
    public enum CacheSettings
    {
        FromInMemory,
        FromDevice,
        FromServer,
        NoCache
    }

    public interface IFileHelper
    {
        string GetJsonFile(string fileName);
        void SaveJsonFile(string fileName, string file);
        void SaveByteArray(string fileName, string base64String);
        string GetFilePath(string fileName);
        string GetFileType(string fileName);
    }

    public interface INotificationHelper
    {
        /// <summary>
        /// The type defaults to empty and the badge count to zero; the method returns an int.
        /// </summary>
        int CreateNotification(string title, string desc, string type = "", int badgeCount = 0);
        void ClearBadgeCount();
    }

    public interface ITimeZoneInfoShared
    {
        string TimeZOneDisplayName();
        string TimeZoneID();
    }
}

namespace JalveTo.Models
{
    /// <summary>
    /// Answer of Config.GetAppVersionUrl: the latest store version of the app for each platform,
    /// what is new in it, and whether the user must update before going on.
    /// </summary>
    public class AppVersionInfo
    {
        public string AndroidVersion { get; set; }
        public string AndroidDescription { get; set; }
        public string iOSVersion { get; set; }
        public string iOSDescription { get; set; }
        public bool IsMandatoryUpdate { get; set; }
    }
}

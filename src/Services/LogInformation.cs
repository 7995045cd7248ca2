namespace JalveTo.Services
{
    /// <summary>
    /// A log entry posted to Config.LogUrl or Config.SendMailLogUrl.
    /// </summary>
    public class LogInformation
    {
        public string EmpId { get; set; }
        public string JsonFile { get; set; }
        public string Title { get; set; }
        public string DateInfo { get; set; }
        public string Account { get; set; }
        public string AppVersion { get; set; }
        public string DeviceName { get; set; }
        public string DeviceVersion { get; set; }
        public string ServiceResult { get; set; }
    }

    /// <summary>
    /// One local log file as the Log page lists it.
    /// </summary>
    public class LogList
    {
        public string FileName { get; set; }
        public string Size { get; set; }
    }
}

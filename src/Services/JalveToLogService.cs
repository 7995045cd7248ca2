using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using JalveTo.Models;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace JalveTo.Services
{
    /// <summary>
    /// Sends events and errors to App Center and keeps the app's own log: one text file a day
    /// ("yyyy-MM-dd.txt") in the Logs folder of the app's data, written while Config.iSLogEnabled
    /// is set, and listed and read by the Log page.
    /// </summary>
    public class JalveToLogService : IJalveToLogService
    {
        public static string LogFolder { get; set; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Logs");

        static readonly object WriteLock = new object();

        public string SecretKey { get; private set; }

        public void Initialize(string secretKey)
        {
            SecretKey = secretKey;
        }

        public void LogEvent(string name, Dictionary<string, string> properties = null)
        {
            Analytics.TrackEvent(name, properties);
        }

        public void LogError(Exception ex, Dictionary<string, string> properties = null)
        {
            Crashes.TrackError(ex, properties);
        }

        /// <summary>
        /// Appends one entry: time, page, message and whatever exception and service result
        /// were given.
        /// </summary>
        public Task LogWriteText(string message, string pageName = "", string innerExcpetion = "", string serviceResult = "", string exception = "")
        {
            if (!Config.iSLogEnabled)
                return Task.CompletedTask;
            var entry = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} [{pageName}] {message}";
            if (!string.IsNullOrEmpty(exception))
                entry += Environment.NewLine + "  Exception: " + exception;
            if (!string.IsNullOrEmpty(innerExcpetion))
                entry += Environment.NewLine + "  Inner exception: " + innerExcpetion;
            if (!string.IsNullOrEmpty(serviceResult))
                entry += Environment.NewLine + "  Service result: " + serviceResult;
            lock (WriteLock)
            {
                Directory.CreateDirectory(LogFolder);
                System.IO.File.AppendAllText(Path.Combine(LogFolder, DateTime.Now.ToString("yyyy-MM-dd") + ".txt"), entry + Environment.NewLine);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// The log files, newest first, with their size in KB.
        /// </summary>
        public List<LogList> GetLogFiles()
        {
            if (!Directory.Exists(LogFolder))
                return new List<LogList>();
            return new DirectoryInfo(LogFolder).GetFiles("*.txt")
                .OrderByDescending(f => f.Name)
                .Select(f => new LogList { FileName = f.Name, Size = Math.Ceiling(f.Length / 1024.0) + " KB" })
                .ToList();
        }

        /// <summary>
        /// The text of one listed file; empty when there is no such file.
        /// </summary>
        public string ReadText(string fileName)
        {
            var path = Path.Combine(LogFolder, Path.GetFileName(fileName ?? string.Empty));
            return System.IO.File.Exists(path) ? System.IO.File.ReadAllText(path) : string.Empty;
        }
    }
}

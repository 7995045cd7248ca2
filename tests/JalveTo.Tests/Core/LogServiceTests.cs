/*
 * Checks JalveToLogService against a private temporary folder. The constructor points the static
 * LogFolder at a unique folder. Dispose restores the old folder, turns logging back on and deletes
 * the folder, so tests sharing this static state never see each other's logs. The test writes one
 * entry with logging on and one with it off, then lists and reads back the day's file.
 */
using System;
using System.IO;
using System.Linq;
using JalveTo.Models;
using JalveTo.Services;
using Xunit;

namespace JalveTo.Tests.Core
{
    /// <summary>
    /// The log files the Log page lists and opens.
    /// </summary>
    public class LogServiceTests : IDisposable
    {
        /// <summary>
        /// A new Guid for each test-class instance gives every test its own folder.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "jalveto-log-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Field initialisers run before the constructor body replaces LogFolder, so this captures
        /// the previous folder for Dispose to put back.
        /// </summary>
        readonly string oldFolder = JalveToLogService.LogFolder;

        public LogServiceTests() => JalveToLogService.LogFolder = folder;

        public void Dispose()
        {
            JalveToLogService.LogFolder = oldFolder;
            // Config.iSLogEnabled is static and the test turns it off, so it is reset here even
            // when an assertion failed first.
            Config.iSLogEnabled = true;
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }

        [Fact]
        public void WrittenEntriesAreListedAndReadBackWhileLoggingIsOn()
        {
            var log = new JalveToLogService();

            log.LogWriteText("Leave service failed", "LeaveBalPage", "inner", "500 Internal Server Error", "Timeout");
            Config.iSLogEnabled = false;
            log.LogWriteText("not written", "LeaveBalPage");

            // Exactly one file is expected because it is named after today's date, and the second
            // entry was refused while logging was off.
            var file = Assert.Single(log.GetLogFiles());
            Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd") + ".txt", file.FileName);
            Assert.EndsWith(" KB", file.Size);
            var text = log.ReadText(file.FileName);
            Assert.Contains("[LeaveBalPage] Leave service failed", text);
            Assert.Contains("Exception: Timeout", text);
            Assert.Contains("Service result: 500 Internal Server Error", text);
            Assert.DoesNotContain("not written", text);
            // A name with no file behind it reads as the empty string rather than throwing.
            Assert.Equal(string.Empty, log.ReadText("missing.txt"));
        }
    }
}

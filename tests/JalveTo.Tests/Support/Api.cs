// Test support for every area: the API stand-in, the platform, and the screen.
//
//   public class LeaveTests : IClassFixture<Api>          // starts the API stand-in (once) and the platform
//   {
//       readonly Api api;
//       public LeaveTests(Api api) { this.api = api; api.Clear(); }   // no answers, nothing received
//
//       [Fact] public void ...()
//       {
//           api.AnswerFrom("Time/Data");                   // tests/JalveTo.Tests/Time/Data/api/LeaveBalance.json ...
//           api.Answer("api/LeaveBalance", new[] { new LeaveBalance { ... } });   // or one answer: JSON text or an object
//           Screen.Show(new LeaveBalPage());               // as the main page of the app (created once; JalveTo.Host.Screen)
//           Screen.WaitFor("Casual Leave");                // what it shows, once loaded
//           Screen.Type("Reason", "trip"); Screen.Pick("Leave Type", "Casual"); Screen.Tap("Submit");
//           var body = api.Posted("api/AbsApproval");      // the last body posted there (waits for it)
//       }
//   }
//
// A path is the URL's path without the host and query ("api/LeaveBalance"); the stand-in's rules are
// at the top of stubs/ApiStandIn/ApiServer.cs. Alerts show on the screen ("ALERT title: message [OK]")
// and are answered with Screen.Tap("OK"). A test with no API calls may use HostPlatform.Init() alone.
// The tests of this assembly run one at a time: the stand-in's port and Xamarin.Forms' statics are shared.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using JalveTo.ApiStandIn;
using JalveTo.Host;
using Newtonsoft.Json;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JalveTo.Tests
{
    public class Api
    {
        static readonly string Run = Path.Combine(Path.GetTempPath(), "jalveto-tests-" + Environment.ProcessId);
        static readonly Lazy<object> Server = new Lazy<object>(() => ApiServer.Start(Path.Combine(Run, "api"), ApiServer.PemPath(new string[0])));

        public string DataFolder { get; } = Path.Combine(Run, "api");

        public Api()
        {
            Directory.CreateDirectory(DataFolder);
            HostPlatform.Init(Path.Combine(Run, "phone"));
            MainLoop.Start();
            _ = Server.Value;
        }

        /// <summary>Forgets all answers and all that was received.</summary>
        public void Clear()
        {
            lock (ApiServer.Lock)
                foreach (var entry in new DirectoryInfo(DataFolder).GetFileSystemInfos())
                    if (entry is DirectoryInfo folder) folder.Delete(true); else entry.Delete();
        }

        /// <summary>Answers requests to path with json: JSON text, or an object to serialise.</summary>
        public void Answer(string path, object json)
        {
            var file = Path.Combine(DataFolder, path.Trim('/') + ".json");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            System.IO.File.WriteAllText(file, json as string ?? JsonConvert.SerializeObject(json));
        }

        /// <summary>Answers from a test data folder (relative to this project), laid out as the stand-in's data.</summary>
        public void AnswerFrom(string folder)
        {
            var from = Path.Combine(AppContext.BaseDirectory, folder);
            foreach (var file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                var to = Path.Combine(DataFolder, Path.GetRelativePath(from, file));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                System.IO.File.Copy(file, to, true);
            }
        }

        /// <summary>Runs app work (e.g. the home's fetch of the pending counts) on the main loop, where a page
        /// starts it on the phone, so that what it raises reaches the pages on their thread; waits for it.</summary>
        public static void OnMain(Func<System.Threading.Tasks.Task> work) => MainLoop.Running.Invoke(work).Result.Wait();

        /// <summary>The bodies sent to path so far, oldest first.</summary>
        public IReadOnlyList<string> Received(string path)
        {
            var folder = Path.Combine(DataFolder, "received", path.Trim('/').ToLowerInvariant());
            return Directory.Exists(folder) ? Directory.GetFiles(folder).OrderBy(f => f).Select(System.IO.File.ReadAllText).ToList() : new List<string>();
        }

        /// <summary>The last body sent to path, waiting up to 10 s for one.</summary>
        public string Posted(string path)
        {
            for (int i = 0; i < 100 && Received(path).Count == 0; i++)
                Thread.Sleep(100);
            return Received(path).LastOrDefault() ?? throw new TimeoutException("nothing was posted to " + path);
        }
    }
}

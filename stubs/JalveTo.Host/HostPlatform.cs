// Stand-in for the phone's platform (Xamarin.Forms.Platform.Android and the head in src/Droid):
// gives Xamarin.Forms its platform services with no renderer, so that pages, bindings, alerts,
// navigation, timers and DependencyService work here. Used by the host's Main and by the tests.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace JalveTo.Host
{
    public static class HostPlatform
    {
        static bool started;
        static Application app;

        /// <summary>The phone's own storage: the LiteDB file and the documents live here.</summary>
        public static string DataFolder { get; private set; }

        /// <summary>Sets up Xamarin.Forms once; dataFolder defaults to $JALVETO_DATA or a temp folder.</summary>
        public static void Init(string dataFolder = null)
        {
            if (started)
                return;
            started = true;
            DataFolder = dataFolder ?? Environment.GetEnvironmentVariable("JALVETO_DATA") ?? Path.Combine(Path.GetTempPath(), "jalveto-host");
            Directory.CreateDirectory(DataFolder);
            // The phone's secure store (stubs/Plugin.SecureStorage) keeps its file here too.
            Environment.SetEnvironmentVariable("JALVETO_DATA", DataFolder);
            // So do the app's own files under LocalApplicationData (its log), as on a phone.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataFolder);
            Device.PlatformServices = new PlatformServices();
            Device.Info = new HostDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            Screen.Listen();
        }

        /// <summary>The app, created once as the phone's MainActivity creates it (new App()), and made
        /// Application.Current. Until App (src/App.xaml.cs) is in the build it is found by name, and a
        /// plain Application stands in for it.</summary>
        public static Application CreateApp()
        {
            if (app == null)
            {
#if APP_IN_BUILD
                app = new App();
#else
                var type = typeof(JalveTo.BaseViewModel).Assembly.GetType("JalveTo.App");
                app = type == null ? new Application() : (Application)Activator.CreateInstance(type, new object[] { null });
#endif
                Application.Current = app;
            }
            return app;
        }

        /// <summary>What MainActivity does with a tapped notification's intent: the extras LoaderPage (its type)
        /// and LoaderPageData (its data, JSON) that src/Droid/GcmService.cs createNotification puts in go to
        /// PageLoader, which the home reads to open the page. Here they are the settings of the same names.</summary>
        public static void OpenFromNotification()
        {
            var type = Environment.GetEnvironmentVariable("LoaderPage");
            var data = Environment.GetEnvironmentVariable("LoaderPageData");
            JalveTo.Helper.PageLoader.NotificationType = type;
            // A NEWSNOON notification carries its NanNotification (createNewsNoonNotification), read back as one.
            JalveTo.Helper.PageLoader.NotificationData = type == JalveTo.Helper.PageLoader.NewsNoonNotificationType && data != null
                ? Newtonsoft.Json.JsonConvert.DeserializeObject<JalveTo.Models.NewsAtNoon.NanNotification>(data) : data;
        }
    }

    /// <summary>The main thread of the console host; tests run one on a thread of its own (Start).</summary>
    public class MainLoop : SynchronizationContext
    {
        public static MainLoop Running { get; private set; }
        readonly BlockingCollection<(SendOrPostCallback, object)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
        Thread thread;

        public bool IsMainThread => Thread.CurrentThread == thread;

        public override void Post(SendOrPostCallback d, object state) => queue.Add((d, state));

        public Task<T> Invoke<T>(Func<T> func)
        {
            var result = new TaskCompletionSource<T>();
            Post(_ =>
            {
                try { result.SetResult(func()); }
                catch (Exception e) { result.SetException(e); }
            }, null);
            return result.Task;
        }

        public void Run()
        {
            thread = Thread.CurrentThread;
            Running = this;
            SetSynchronizationContext(this);
            foreach (var (d, state) in queue.GetConsumingEnumerable())
            {
                try { d(state); }
                catch (Exception e) { Console.WriteLine("error: " + e); }
            }
        }

        public void Stop() => queue.CompleteAdding();

        /// <summary>For tests: a main loop on a background thread, once.</summary>
        public static void Start()
        {
            if (Running != null)
                return;
            var loop = new MainLoop();
            var started = new ManualResetEventSlim();
            new Thread(() => { loop.Post(_ => started.Set(), null); loop.Run(); }) { IsBackground = true }.Start();
            started.Wait();
        }
    }

    class PlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => MainLoop.Running != null && !MainLoop.Running.IsMainThread;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action)
        {
            if (MainLoop.Running != null)
                MainLoop.Running.Post(_ => action(), null);
            else
                action();
        }

        public Ticker CreateTicker() => new HostTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: case NamedSize.Caption: return 12;
                case NamedSize.Medium: case NamedSize.Body: return 16;
                case NamedSize.Large: return 20;
                case NamedSize.Title: return 22;
                case NamedSize.Header: return 24;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri, cancellationToken);
        // Xamarin.Forms keeps the images it downloads (UriImageSource) in the app's own store.
        public IIsolatedStorageFile GetUserStoreForApplication() => new AppStore();
        public void OpenUriAction(Uri uri) => Screen.Note("(opened) " + uri);
        public void QuitApplication() => Environment.Exit(0);
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 40));

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => BeginInvokeOnMainThread(() =>
            {
                if (!callback())
                    timer.Dispose();
            }), null, interval, interval);
        }
    }

    class HostTicker : Ticker
    {
        Timer timer;
        protected override void EnableTimer() => timer = new Timer(_ => Device.BeginInvokeOnMainThread(() => SendSignals()), null, 16, 16);
        protected override void DisableTimer() => timer?.Dispose();
    }

    /// <summary>The app's own file store: a folder in the data folder.</summary>
    class AppStore : IIsolatedStorageFile
    {
        static string Full(string path) => Path.Combine(HostPlatform.DataFolder, "store", path);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(System.IO.File.Exists(Full(path)));
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(System.IO.File.GetLastWriteTimeUtc(Full(path))));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(System.IO.File.Open(Full(path), mode, access));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(System.IO.File.Open(Full(path), mode, access, share));
    }

    class HostDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}

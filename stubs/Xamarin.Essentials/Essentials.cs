// Stand-in for the device calls that the app makes through Xamarin.Essentials (the served
// package's netstandard build throws on each of them). This machine answers for the device: it is
// online, the version is the app's own assembly version, a URI opened in the launcher or the
// browser, a shared text and a text spoken aloud are printed to standard output, the main thread
// is Xamarin.Forms' (Device.BeginInvokeOnMainThread), the secure store is a JSON file under the
// user's local application data folder, and the device facts are this machine's.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    public static class VersionTracking
    {
        public static string CurrentVersion
        {
            get
            {
                var version = (Application.Current?.GetType().Assembly ?? Assembly.GetEntryAssembly())?.GetName().Version;
                return version == null ? null : $"{version.Major}.{version.Minor}";
            }
        }
    }

    public enum NetworkAccess { None, Internet }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access) => NetworkAccess = access;
        public NetworkAccess NetworkAccess { get; }
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess => NetworkAccess.Internet;

        // The machine stays online, so the change is never raised.
        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged { add { } remove { } }
    }

    public readonly struct DevicePlatform
    {
        readonly string name;
        internal DevicePlatform(string name) => this.name = name;
        public override string ToString() => name ?? "";
    }

    public readonly struct DeviceIdiom
    {
        readonly string name;
        internal DeviceIdiom(string name) => this.name = name;
        public override string ToString() => name ?? "";
    }

    public enum DeviceType { Unknown, Physical, Virtual }

    public static class DeviceInfo
    {
        public static string Model => RuntimeInformation.OSDescription;
        public static string Manufacturer => "Unknown";
        public static string Name => Environment.MachineName;
        public static string VersionString => Environment.OSVersion.Version.ToString();
        public static DevicePlatform Platform => new DevicePlatform(Device.RuntimePlatform);
        public static DeviceIdiom Idiom => new DeviceIdiom(Device.Idiom.ToString());
        public static DeviceType DeviceType => DeviceType.Physical;
    }

    public static class Launcher
    {
        public static Task OpenAsync(Uri uri)
        {
            Console.WriteLine($"Open: {uri}");
            return Task.CompletedTask;
        }
    }

    public enum BrowserLaunchMode { SystemPreferred, External }

    public static class Browser
    {
        public static Task OpenAsync(string uri) => OpenAsync(uri, BrowserLaunchMode.SystemPreferred);

        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode)
        {
            Console.WriteLine($"Open in browser: {uri}");
            return Task.CompletedTask;
        }
    }

    public class ShareTextRequest
    {
        public string Text { get; set; }
        public string Title { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareTextRequest request)
        {
            Console.WriteLine($"Share ({request.Title}): {request.Text}");
            return Task.CompletedTask;
        }
    }

    public static class TextToSpeech
    {
        public static Task SpeakAsync(string text, CancellationToken cancelToken = default)
        {
            cancelToken.ThrowIfCancellationRequested();
            Console.WriteLine($"Speak: {text}");
            return Task.CompletedTask;
        }
    }

    public static class MainThread
    {
        public static void BeginInvokeOnMainThread(Action action) => Device.BeginInvokeOnMainThread(action);
    }

    public static class SecureStorage
    {
        static readonly string FilePath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
            "Xamarin.Essentials", "securestorage.json");

        public static Task<string> GetAsync(string key)
        {
            var values = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) : null;
            return Task.FromResult(values != null && values.TryGetValue(key, out var value) ? value : null);
        }
    }
}

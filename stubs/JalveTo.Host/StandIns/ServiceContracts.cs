// Stand-ins for the phone's side of src/Services/ServiceContracts.cs (src/Droid's VersionAndroid,
// DeviceState, ToastService, StatusBarImplementation, OpenAppService, PNSRegistration, MAMPolicy,
// ScriptBaseURLAndroid and the screen's DPI): this machine plays the phone.
using System.Collections.Generic;
using System.Threading.Tasks;
using JalveTo.Services;
using Xamarin.Forms;

[assembly: Dependency(typeof(JalveTo.Host.AppVersion))]
[assembly: Dependency(typeof(JalveTo.Host.DPIProvider))]
[assembly: Dependency(typeof(JalveTo.Host.DeviceState))]
[assembly: Dependency(typeof(JalveTo.Host.ToastService))]
[assembly: Dependency(typeof(JalveTo.Host.StatusBar))]
[assembly: Dependency(typeof(JalveTo.Host.OpenAppService))]
[assembly: Dependency(typeof(JalveTo.Host.PNSRegistration))]
[assembly: Dependency(typeof(JalveTo.Host.MAMPolicy))]
[assembly: Dependency(typeof(JalveTo.Host.ScriptBaseURL))]

namespace JalveTo.Host
{
    /// <summary>The version the app names itself (App.Appversion), on an Android 8 or later.</summary>
    public class AppVersion : IAppVersion
    {
        public string GetVersion() => "2.4";
        public int GetBuild() => 24;
        public bool IsOSVersion() => true;
    }

    /// <summary>The screen of HostDeviceInfo: 1080 x 1920 pixels, scale 3.</summary>
    public class DPIProvider : IDPIProvider
    {
        public int Height => 1920;
        public int Width => 1080;
        public double Xdpi => 420;
        public double Ydpi => 420;
        public double Scale => 3;
        public double WidthRequestInInches(double inches) => inches * Xdpi / Scale;
        public double HeightRequestInInches(double inches) => inches * Ydpi / Scale;
    }

    /// <summary>This machine is online, fast, with animations on.</summary>
    public class DeviceState : IDeviceState
    {
        public bool isNetworkReachable(bool noAlertIfOff = false) => true;
        public bool Is_slow() => false;
        public bool IsAnimationsDisabled() => false;
    }

    /// <summary>A toast is shown as a line under the page.</summary>
    public class ToastService : IToastService
    {
        public void ShowToast(string message) => Screen.Note("(toast) " + message);

        public Task ShowToastAsync(string message, bool longToast = false)
        {
            ShowToast(message);
            return Task.CompletedTask;
        }
    }

    public class StatusBar : IStatusBar
    {
        public void HideStatusBar() { }
        public void ShowStatusBar() { }
    }

    /// <summary>No other app is installed here: a launch is shown and fails.</summary>
    public class OpenAppService : IOpenAppService
    {
        public Task<bool> Launch(string stringUri, string packageName = "")
        {
            Screen.Note($"(no app {packageName} here to open {stringUri})");
            return Task.FromResult(false);
        }

        public Task<bool> Launch(string stringUrl, List<string> packageName) => Launch(stringUrl, packageName.Count > 0 ? packageName[0] : null);
    }

    /// <summary>Push notifications can't be had here.</summary>
    public class PNSRegistration : IPNSRegistration
    {
        public void Register() { }
    }

    /// <summary>No device management policy here: saving is allowed.</summary>
    public class MAMPolicy : IMAMPolicy
    {
        public bool IsSaveToLocalAllowed() => true;
    }

    /// <summary>The phone's packaged files are the host's data folder here.</summary>
    public class ScriptBaseURL : IScriptBaseURL
    {
        public string GetBaseUrl() => new System.Uri(HostPlatform.DataFolder + "/").AbsoluteUri;
    }
}

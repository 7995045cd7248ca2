/*
 * Reads the app's version name and version code from its package info through the MAM package
 * management wrapper. It also checks whether the device runs Android O (API 26) or later.
 */
using System;
using JalveTo.Services;
using Xamarin.Forms;
using Android.Content.PM;
using Android.App;
using Application = Android.App.Application;
using Microsoft.Intune.Mam.Client.Content.PM;


[assembly: Dependency(typeof(JalveTo.Droid.DependencyServices.VersionAndroid))]
namespace JalveTo.Droid.DependencyServices
{
    public class VersionAndroid : IAppVersion
    {
        public string GetVersion()
        {
            try
            {
                // The application context supplies both the package manager and the package name.
                var packageManager = Android.App.Application.Context;               
                // If the package info is null, the ?. chain returns null rather than an empty
                // string.
                return (MAMPackageManagement.GetPackageInfo(packageManager?.PackageManager, packageManager?.PackageName,0))?.VersionName;
            }
            catch (Exception)
            {
                // Any exception yields an empty string.
                return string.Empty;
            }
        }

        public int GetBuild()
        {
            var pcgContext = Application.Context;
            // Unlike GetVersion, this has no try/catch, so exceptions reach the caller.
            return MAMPackageManagement.GetPackageInfo(pcgContext.PackageManager, pcgContext.PackageName, 0).VersionCode;
        }

        public bool IsOSVersion()
        {
            try
            {
                // For example, API 26 or higher returns true and API 25 returns false.
                if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.O)
                {
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}

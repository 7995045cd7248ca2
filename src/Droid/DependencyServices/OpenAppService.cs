/*
 * Launches another installed app through the Intune MAM package management wrapper. It asks for
 * the package's launch intent, sets the given URI as the intent data, adds the NewTask flag and
 * starts the intent from the Forms context. Both overloads return an already completed task: true
 * once the activity was started, and false when no launch intent exists or any exception is
 * thrown.
 */
using Android.App;
using Android.Content;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JalveTo.Services;
using Android.Widget;
using Microsoft.Intune.Mam.Client.App;
using Android.Net;
using Microsoft.Intune.Mam.Client.Content.PM;

namespace JalveTo.Droid.DependencyServices
{
    public class OpenAppService : MAMActivity, IOpenAppService
    {

        public Task<bool> Launch(string stringUri, string packageName = "")
        {
            try
            {
                var intent = MAMPackageManagement.GetLaunchIntentForPackage(Android.App.Application.Context.PackageManager, packageName);

                // A null intent means the package manager has no launch intent for that package,
                // so the method returns false without starting anything.
                if (intent != null)
                {
                    // NewTask starts the target app in its own task.
                    intent.AddFlags(ActivityFlags.NewTask);
                    intent.SetData(Android.Net.Uri.Parse(stringUri));
                    Xamarin.Forms.Forms.Context.StartActivity(intent);
                }                
                else
                {
                    return Task.FromResult(false);
                }

                return Task.FromResult(true);
            }
            catch (Exception e)
            {
                
            }

            return Task.FromResult(false);
        }

        public Task<bool> Launch(string stringUrl, List<string> packageName)
        {
            try
            {
                // Only the first package in the list is tried and the rest are ignored. An empty
                // list gives null here, and a null list makes FirstOrDefault throw, which the
                // catch turns into false.
                var targetPackage = packageName.FirstOrDefault();

                var intent = MAMPackageManagement.GetLaunchIntentForPackage(Android.App.Application.Context.PackageManager, targetPackage);

                if (intent != null)
                {
                    intent.AddFlags(ActivityFlags.NewTask);
                    intent.SetData(Android.Net.Uri.Parse(stringUrl));
                    Xamarin.Forms.Forms.Context.StartActivity(intent);
                }               
                else
                {
                    return Task.FromResult(false);
                }

                return Task.FromResult(true);
            }
            catch (Exception ex)
            {
            }

            return Task.FromResult(false);
        }


    }
}

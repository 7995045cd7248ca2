using Android.App;
using Android.OS;
using Android.Util;
using System.Threading.Tasks;
using Android.Content;
using Microsoft.Intune.Mam.Client.App;

namespace JalveTo.Droid
{
    // This SplashActivity is meant to look like a native launch screen, but serves no other purpose than to start the main activity of the app.
    // Currently, if you don't do this some devices will get a black screen on app launch.
    // Since this runs on the UI thread, this splashscreen will NOT show while your app is loading or performing other work.
    [Activity(Theme = "@style/MyTheme.Splash", MainLauncher = true, NoHistory = true, Label ="U&OBLELIN",ConfigurationChanges =Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation,Icon = "@drawable/icon")]
    [MetaData("android.app.shortcuts", Resource = "@xml/shortcuts")]
    public class SplashActivity : MAMActivity
    {
        static readonly string TAG = "X:" + typeof(SplashActivity).Name;

        /// <summary>
        /// Intune's MAMActivity sends creation through OnMAMCreate. This activity only starts
        /// MainActivity, and NoHistory keeps it off the back stack, so Back never returns here.
        /// </summary>
        protected override void OnMAMCreate(Bundle bundle)
        {
            base.OnMAMCreate(bundle);

            var intent = new Intent(this, typeof(MainActivity));
            StartActivity(intent);



            // Finishing right after the start request means the splash never remains behind the
            // main activity.
            Finish();
        }

        protected override void OnMAMResume()
        {
            base.OnMAMResume();
        }
        async void SimulateStartup()
        {
            Log.Debug(TAG, "Performing some startup work that takes a bit of time.");
            await Task.Delay(10); // Simulate a bit of startup work.
            Log.Debug(TAG, "Startup work is finished - starting MainActivity.");
            
            StartActivity(new Intent(Application.Context, typeof(MainActivity)));
        }
    }
}

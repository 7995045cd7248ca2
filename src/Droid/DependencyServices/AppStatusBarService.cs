/*
 * Changes the status bar colour and the window layout flags of MainActivity.CurrentActivity. Each
 * call does nothing when no activity is current.
 */
using Android.App;
using Android.Support.V4.View;
using JalveTo.Droid.DependencyServices;
using JalveTo.Services.NewsAtNoon.DeviceServices;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: Dependency(typeof(AppStatusBarService))]
namespace JalveTo.Droid.DependencyServices
{
    public class AppStatusBarService : IAppStatusBarService
    {
        public void SetAppBarColor(Color color)
        {
            MainActivity.CurrentActivity?.SetStatusBarColor(color.ToAndroid());
        }
        public void SetStatusBarToFitWindowSize(bool value)
        {
            MainActivity current = MainActivity.CurrentActivity;

            // LayoutNoLimits lets the window extend past the screen decorations, so content can
            // draw under the status bar. Passing false clears the flag again, which restores
            // normal fitting.
            if (value)
            {
                if (current != null)
                    current.Window.AddFlags(Android.Views.WindowManagerFlags.LayoutNoLimits);
            }
            else
            {
                if (current != null)
                    current.Window.ClearFlags(Android.Views.WindowManagerFlags.LayoutNoLimits);
            }
        }
    }
}

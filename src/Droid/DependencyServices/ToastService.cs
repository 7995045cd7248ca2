/*
 * Shows Android toasts through a Forms dependency service. One method shows a plain short toast.
 * The other shows a restyled toast with a black background and white centred text, and its task
 * completes only after a delay that matches the toast length.
 */
using Android.Graphics;
using Android.Widget;
using System;
using System.Threading.Tasks;
using JalveTo.Droid.DependencyServices;
using JalveTo.Services;
using Xamarin.Forms;
using Android.OS;
using Xamarin.Forms.Platform.Android;

[assembly: Dependency(typeof(ToastService))]
namespace JalveTo.Droid.DependencyServices
{
    public class ToastService : IToastService
    {
        public void ShowToast(string message)
        {
            Toast.MakeText(Android.App.Application.Context, message, ToastLength.Short).Show();
        }

        public async Task ShowToastAsync(string message, bool longToast = false)
        {
            using (var toast = Toast.MakeText(Android.App.Application.Context, message, longToast ? ToastLength.Long : ToastLength.Short))
            {
                var toastView = toast.View;
                toastView.Background.SetColorFilter(Xamarin.Forms.Color.Black.ToAndroid(), PorterDuff.Mode.SrcIn);
                // The restyling relies on the toast's default view containing the standard message
                // TextView.
                var textView = (TextView)toastView.FindViewById(Android.Resource.Id.Message);
                textView.SetTextColor(Android.Graphics.Color.White);
                textView.TextAlignment = Android.Views.TextAlignment.Center;
                textView.Gravity = Android.Views.GravityFlags.Center;
                toast.Show();

                // The await lasts 5 seconds for a long toast and 1.15 seconds for a short one.
                // Callers that await can sequence toasts, and the using block disposes the toast
                // wrapper only after this wait.
                await Task.Delay(TimeSpan.FromSeconds(longToast ? 5 : 1.15));
            }
        }
    }
}

/*
 * Catches the browser's OAuth redirect for the registered scheme and /oauth2redirect path, hands
 * the URI to the pending Xamarin.Auth WebAuthenticator, then returns to MainActivity and closes
 * itself; NoHistory keeps it out of the back stack.
 */
using System;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Microsoft.Intune.Mam.Client.App;
using Xamarin.Auth;

namespace JalveTo.Droid
{
    [Activity(Label = "CustomUrlSchemeInterceptorActivity", NoHistory = true, LaunchMode = LaunchMode.SingleTop)]
    [IntentFilter(new[] { "android.intent.action.VIEW" },
        Categories = new[] { "android.intent.category.DEFAULT", "android.intent.category.BROWSABLE" },
        DataSchemes = new[] { "com.googleusercontent.apps.YOUR_GOOGLE_CLIENT_ID" }, DataPath = "/oauth2redirect"
        )]
    public class CustomUrlSchemeInterceptorActivity : MAMActivity
    {
        protected override void OnMAMCreate(Bundle savedInstanceState)
        {
            base.OnMAMCreate(savedInstanceState);
            var uri_android = new Uri(Intent.Data.ToString());

            // Send the URI to the authenticator
            // Load redirectUrl Page
            var authenticator = (WebAuthenticator)AuthenticationState.Authenticator;
            // AuthenticationState.Authenticator must already hold the WebAuthenticator that
            // started the sign-in, or the cast or this call fails.
            authenticator.OnPageLoading(uri_android);

            // Launch app intent
            var intent = new Android.Content.Intent(this, typeof(MainActivity));
            // ClearTop with SingleTop reuses the existing MainActivity instead of stacking a new
            // copy.
            intent.SetFlags(Android.Content.ActivityFlags.ClearTop | Android.Content.ActivityFlags.SingleTop);
            StartActivity(intent);
            Finish();
        }
    }
}

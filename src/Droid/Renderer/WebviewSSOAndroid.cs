/*
 * Renderer that opens the single sign-on page in the native WebView when an element attaches. It
 * fetches a JWT through App.GetJWtToken if none is cached, then POSTs it as a form field to
 * Config.LeapoverSsoUrl. Without a token it loads Config.LeapoverURL instead. Any exception is
 * reported to App Center Crashes and not rethrown.
 */
using System;

namespace JalveTo.Droid.Renderer
{
    using JalveTo.Helper;
    using JalveTo.Models;
    using Xamarin.Forms;
    using Xamarin.Forms.Platform.Android;

    public class WebviewSSOAndroid : WebViewRenderer
    {
        private string strIssuer = "";
        private string username = "";

        public WebviewSSOAndroid(Android.Content.Context context) : base(context)
        {


        }

        protected async override void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            base.OnElementChanged(e);
            try
            {
                if (e.NewElement != null && Control != null)
                {
                    if (string.IsNullOrEmpty(App.JwtToken))
                    {
                        await App.GetJWtToken();
                    }
                    if (!string.IsNullOrEmpty(App.JwtToken))
                    {
                        // The body is the literal form field "token=<jwt>", encoded in UTF-8
                        // without URL encoding.
                        var postData = System.Text.Encoding.UTF8.GetBytes($"token={App.JwtToken}");
                        var url = Config.LeapoverSsoUrl;
                        Control.PostUrl(url, postData);
                    }
                    else
                    {
                        Control.LoadUrl(Config.LeapoverURL);
                    }

                }
            }
            catch(Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, null);
            }
          
        }
    }

}

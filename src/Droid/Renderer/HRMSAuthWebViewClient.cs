/*
 * WebViewClient for CustomWebViewHRMS. It marks the view as navigating from page start until page
 * finish. HTTP authentication challenges are answered with the username and password that the
 * WebView has stored for the host and realm; otherwise the request is cancelled.
 */
using Android.Graphics;
using Android.Webkit;
using System.Net;
using JalveTo.Droid.Renderer;
using JalveTo.Helper;
using WebView = Android.Webkit.WebView;

[assembly: Xamarin.Forms.Dependency(typeof(HRMSAuthWebViewClient))]
namespace JalveTo.Droid.Renderer
{
    public class HRMSAuthWebViewClient : WebViewClient
    {
        readonly CustomWebViewHRMS _cookieWebView;
        CookieCollection cookies;

        /// <summary>
        /// GetHttpAuthUsernamePassword returns a pair of username and password. Anything other than
        /// exactly two entries, or no stored credentials, cancels the challenge.
        /// </summary>
        public override void OnReceivedHttpAuthRequest(WebView view, HttpAuthHandler handler, string host, string realm)
        {
            if (handler.UseHttpAuthUsernamePassword())
            {
                string[] credentials = view.GetHttpAuthUsernamePassword(host, realm);
                if (credentials != null && credentials.Length == 2)
                {
                    handler.Proceed(credentials[0], credentials[1]);
                    return;
                }
            }
            handler.Cancel();
        }

        internal HRMSAuthWebViewClient(CustomWebViewHRMS cookieWebView)
        {
            _cookieWebView = cookieWebView;
        }

        /// <summary>
        /// Flushes cookies and makes sure the cookie manager accepts them before the page loads.
        /// </summary>
        public override void OnPageStarted(WebView view, string url, Bitmap favicon)
        {
            _cookieWebView.IsNavigating = true;
            // listen for cookie changes
            Android.Webkit.CookieSyncManager.Instance.Sync();
            Android.Webkit.CookieManager.Instance.SetAcceptCookie(true);

            Android.Webkit.CookieManager.Instance.SetAcceptCookie(true);
            base.OnPageStarted(view, url, favicon);
        }

        public override void OnPageFinished(WebView view, string url)
        {
            _cookieWebView.IsNavigating = false;
        }
    }
}

/*
 * Renderer for CustomWebView that installs AuthWebViewClient on the native view. The client marks
 * the view as navigating from page start to finish and answers HTTP authentication from
 * credentials the WebView has stored. After each page finishes, it turns the URL's cookie header
 * into a CookieCollection and passes it with the URL to the view's OnNavigated.
 */
using System.Net;
using Android.Webkit;
using JalveTo.Droid.Renderer;
using JalveTo.Helper;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: Dependency(typeof(WebviewRendererDroid))]
[assembly: ExportRenderer(typeof(CustomWebView), typeof(WebviewRendererDroid))]
namespace JalveTo.Droid.Renderer
{
    public class WebviewRendererDroid : WebViewRenderer
    {
        private AuthWebViewClient _authWebClient;

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null && Control != null)
            {
                // Each attach installs a new client bound to that element.
                Control.SetWebViewClient(new AuthWebViewClient(AuthenWebView));
            }
        }

        /// <summary>
        /// Null when the element is not a CustomWebView.
        /// </summary>
        public CustomWebView AuthenWebView => Element as CustomWebView;
    }

    public class AuthWebViewClient : WebViewClient
    {
        readonly CustomWebView _cookieWebView;
        CookieCollection cookies;

        /// <summary>
        /// The challenge proceeds only with a stored username and password pair; otherwise it is
        /// cancelled.
        /// </summary>
        public override void OnReceivedHttpAuthRequest(Android.Webkit.WebView view, HttpAuthHandler handler, string host, string realm)
        {
            var credentials = handler.UseHttpAuthUsernamePassword() ? view.GetHttpAuthUsernamePassword(host, realm) : null;
            if (credentials != null && credentials.Length == 2)
                handler.Proceed(credentials[0], credentials[1]);
            else
                handler.Cancel();
        }

        internal AuthWebViewClient(CustomWebView cookieWebView)
        {
            _cookieWebView = cookieWebView;
        }

        public override void OnPageStarted(Android.Webkit.WebView view, string url, Android.Graphics.Bitmap favicon)
        {
            _cookieWebView.IsNavigating = true;
            // listen for cookie changes
            Android.Webkit.CookieSyncManager.Instance.Sync();
            Android.Webkit.CookieManager.Instance.SetAcceptCookie(true);

            Android.Webkit.CookieManager.Instance.SetAcceptCookie(true);
            base.OnPageStarted(view, url, favicon);
        }

        private string AccessToken { get; }

        public override void OnPageFinished(Android.Webkit.WebView view, string url)
        {
            _cookieWebView.IsNavigating = false;
            cookies = new CookieCollection();
            // The header has the form "a=1; b=2", or is null when the URL has no cookies.
            var cookieHeader = Android.Webkit.CookieManager.Instance.GetCookie(url);
            if (!string.IsNullOrEmpty(cookieHeader))
            {
                foreach (var part in cookieHeader.Split(';'))
                {
                    // Splitting only on the first '=' keeps '=' inside values. For example, "
                    // theme=dark=x" gives the name "theme" and the value "dark=x". A part without
                    // '=' gets an empty value.
                    var pair = part.Split(new[] { '=' }, 2);
                    // Cookie throws CookieException for names it rejects, such as an empty name
                    // from a trailing ';'. Those parts are skipped.
                    try { cookies.Add(new Cookie(pair[0].Trim(), pair.Length == 2 ? pair[1].Trim() : string.Empty)); }
                    catch (CookieException) { }
                }
            }
            _cookieWebView.OnNavigated(new CookieNavigatedEventArgs()
            {
                Cookies = cookies ?? new CookieCollection(),
                Url = url
            }); ;

        }
    }
}

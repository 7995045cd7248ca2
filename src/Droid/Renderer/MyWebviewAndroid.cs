/*
 * Renderer for MyWebview. When an element attaches, it loads MyWebview.Uri into the native WebView
 * and reports any exception to App Center Crashes.
 */
using System;
using Android.Content;
using JalveTo.Droid.Renderer;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(MyWebview), typeof(MyWebviewAndroid))]
namespace JalveTo.Droid.Renderer
{
    public class MyWebviewAndroid : WebViewRenderer
    {
        public MyWebviewAndroid(Context context) : base(context)
        {

        }

        protected async override void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            base.OnElementChanged(e);
            try
            {
                if (e.NewElement != null && Control != null)
                {
                    var webview = Element as MyWebview;
                    // A null or empty Uri loads nothing, which leaves the view blank.
                    if (!string.IsNullOrEmpty(webview.Uri))
                    {
                        Control.LoadUrl(webview.Uri);
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is reported and not rethrown, so rendering carries on.
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, null);
            }
        }
    }
}

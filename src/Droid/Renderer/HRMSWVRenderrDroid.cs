/*
 * Once both the Forms element and the native control exist, replaces the native WebView's client
 * with an HRMSAuthWebViewClient that receives the element as a CustomWebViewHRMS.
 */
using Android.Content;
using Android.Webkit;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using static Android.Webkit.WebView;

namespace JalveTo.Droid.Renderer
{
    public class HRMSWVRenderrDroid : WebViewRenderer
    {
        public HRMSWVRenderrDroid(Context context) : base(context)
        {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null && Control != null)
            {


                Control.SetWebViewClient(new HRMSAuthWebViewClient(AuthenWebView));
              
            }
        }
        public CustomWebViewHRMS AuthenWebView
        {
            // Because it uses as, this is null when the element is absent or is some other WebView
            // type.
            get { return Element as CustomWebViewHRMS; }
        }


        
    }
}

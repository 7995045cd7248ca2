using Xamarin.Forms;

namespace JalveTo
{
    /// <summary>
    /// Web view of the single sign-on travel pages (Leapover and the travel policy).
    /// </summary>
    public class MyWebviewSSO : WebView
    {
    }
}

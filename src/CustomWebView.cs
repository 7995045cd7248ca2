using Xamarin.Forms;

namespace JalveTo
{
    /// <summary>
    /// Web view of the CRM page; the platform's renderer sets IsNavigating while a page loads.
    /// </summary>
    public class CustomWebView : WebView
    {
        public bool IsNavigating { get; set; }
    }
}

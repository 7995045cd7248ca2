using Xamarin.Forms;

namespace JalveTo
{
    /// <summary>
    /// Web view of the HRMS page; the platform's renderer sets IsNavigating while a page loads.
    /// </summary>
    public class CustomWebViewHRMS : WebView
    {
        public bool IsNavigating { get; set; }
    }
}

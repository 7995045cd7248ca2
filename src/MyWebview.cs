using Xamarin.Forms;

namespace JalveTo
{
    /// <summary>
    /// Web view of the Google home page: its platform renderer loads the address in Uri.
    /// </summary>
    public class MyWebview : WebView
    {
        public string Uri { get; set; }
    }
}

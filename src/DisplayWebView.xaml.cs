/*
 * Shows a web page in the Browser view and keeps a loading label visible from the start of each
 * navigation until it finishes.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DisplayWebView : ContentPage
    {
        public DisplayWebView(string url)
        {
            InitializeComponent();
            Browser.Source = url;
            // Stores the WebView in App.ViewerObj, making it reachable outside this page.
            App.ViewerObj = Browser;
        }
        void webOnNavigating(object sender, WebNavigatingEventArgs e)
        {
            LoadingLabel.IsVisible = true;
        }
        void webOnEndNavigating(object sender, WebNavigatedEventArgs e)
        {
            LoadingLabel.IsVisible = false;
        }
    }
}

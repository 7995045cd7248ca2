/*
 * Defines a tabbed page that loads its XAML-defined tabs, then clears the back-button label and
 * colours the tab bar.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WFHHomePage : TabbedPage
    {
        public WFHHomePage()
        {
            InitializeComponent();
            // The empty title leaves the back button on pages pushed from here with no text.
            NavigationPage.SetBackButtonTitle(this, "");
            this.BarBackgroundColor = Color.FromHex("#ff5b5b");
        }
    }
}

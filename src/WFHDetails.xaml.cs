/*
 * Shows one work-from-home detail by wrapping the record, user name and user id in a new view
 * model that the page's XAML bindings read.
 */
#pragma warning disable CS1591

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WFHDetails : ContentPage
    {
        WFHViewModel ViewModel;
        public WFHDetails(WorkFromHomeDetail WFHdetails, string username, string uid)
        {
            InitializeComponent();
            // The empty title leaves the back button of pages pushed on top of this one without
            // text.
            NavigationPage.SetBackButtonTitle(this, "");
            ViewModel = new WFHViewModel()
            {
                WFHDetails = WFHdetails,
                UserName = username,
                UserId = uid
            };
            BindingContext = ViewModel;
        }
    }
}
#pragma warning restore CS1591

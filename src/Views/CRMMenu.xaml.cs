/*
 * Code-behind for a Xamarin.Forms page that binds a CRMMenuViewModel built from the title and,
 * when a list item is tapped, stores its link in App.CRM_Url and pushes a CRMPage for that link.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CRMMenu : ContentPage
    {
        private CRMMenuViewModel viewModel;
        public CRMMenu(string title)
        {
            InitializeComponent();
            BindingContext = viewModel = new CRMMenuViewModel(title);
            NavigationPage.SetBackButtonTitle(this, "");
        }

        bool isTesting = false;

        async void LstcrmMenuItems_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as CRMMenus;
            // Clearing the selection below raises ItemSelected again with null, which this check
            // skips; clearing it lets the same item be tapped again.
            if (item != null)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    App.CRM_Url = item.Link;
                    // The page title joins the two title parts with no separator.
                    Navigation.PushAsync(new CRMPage(item.MenuTitleFirst + item.MenuTitleLast, PageType.CRMMenu, item.Link));
                });

            }
            //Deselect Item
            ((ListView)sender).SelectedItem = null;
        }
    }
}

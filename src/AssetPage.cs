/*
 * Shows the details of one employee asset. The constructor binds a MyAssetDetailsViewModel built
 * from the asset's id, name and photo, then loads the asset details and the "AD" category mapping
 * on the main thread, in that order. Tapping a list row toggles that asset's details. The issue
 * handlers drive the Report a Change popup through the view model's IsEnableInfoPopup,
 * Description, IsDescription and SelectedIndex.
 */
using Xamarin.Forms;
using JalveTo.Helper.Controls;
using JalveTo.Models.ITOnboarding;
using JalveTo.ViewModels;
using JalveTo.Views.Controls;

namespace JalveTo
{
    public partial class AssetPage : ContentPage
    {
        private AssetPage root;
        private CustomNavigationBar NavbarControl;
        private StackLayout ToolbarList;
        private Grid AssetView;
        private ListView AssetView1;
        private ActivityIndicator Spinner;
        private ContentView InfoPopupView;
        private Grid IssueDropdown;
        private PickerControl issueitem;

        private MyAssetDetailsViewModel ViewModel { get; set; }

        private string _page = string.Empty;

        public AssetPage(string id, string name, ImageSource photo, string title, string page = "")
        {
            InitializeComponent();
            // Kept for OnAppearing: only the value "Profile" changes what happens when the page
            // appears.
            _page = page;
            NavbarControl.Title = title;
            // The empty back title means pages pushed from here show the back arrow with no text.
            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = ViewModel = new MyAssetDetailsViewModel(id, name, photo);

            // Assets load before the "AD" (asset details) category mapping that the Report a
            // Change popup lists.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await ViewModel.AssetdetailsData(id);
                await ViewModel.GetCategoryMapping("AD");
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // When the page was opened from the profile, each appearance, not just the first,
            // sends the "AssetPage" message with true to MessagingCenter subscribers.
            if (_page == "Profile")
            {
                MessagingCenter.Send<AssetPage, bool>(this, "AssetPage", true);
            }
        }

        void AssetView1_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Clearing the selection lets the same row be tapped again; the tapped item itself is
            // passed on, and it becomes null if it is not an EmployeeAssetDetail.
            AssetView1.SelectedItem = null;
            ViewModel.ShowOrHideAssetDetails(e.Item as Models.EmployeeAssetDetail);
        }

        void Issue_Clicked(object sender, System.EventArgs e)
        {
            ViewModel.IsEnableInfoPopup = true;
        }

        void Button_Clicked_OK(object sender, System.EventArgs e)
        {
            // Closing the popup also empties and hides the description and clears the picker with
            // -1, so the next opening starts blank.
            ViewModel.IsDescription = false;
            ViewModel.Description = "";
            ViewModel.IsEnableInfoPopup = false;
            ViewModel.SelectedIndex = -1;
        }

        void Issue_Selected(object sender, System.EventArgs e)
        {
            var input = sender as Picker;
            // An index of -1 means no choice, as after the reset in Button_Clicked_OK, so nothing
            // is shown then.
            if (input.SelectedIndex != -1)
            {
                var cat = input.SelectedItem as Category;
                ViewModel.Description = cat.description;
                ViewModel.IsDescription = true;
            }
        }

        private sealed partial class AssetItemTemplateLoader
        {
            internal object[] parentValues;
            internal AssetPage root;
        }
    }
}

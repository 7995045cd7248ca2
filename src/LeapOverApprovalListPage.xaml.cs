/*
 * Shows a list of leap-over approvals. Each time the page appears, it checks network reachability,
 * loads the list through its view model and sets three flags so that only one of the empty, list
 * or no-internet states is true. Tapping a row opens a detail page with the selected item and the
 * view model's Token.
 */
namespace JalveTo
{
    using Microsoft.AppCenter.Analytics;
    using System;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LeapOverApprovalListPage : ContentPage
    {
        public LeapOverApprovalListVM VMObject => BindingContext as LeapOverApprovalListVM;

        public LeapOverApprovalListPage()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            // The view model is set here, so VMObject returns it from construction onward unless
            // BindingContext is later replaced.
            BindingContext = new LeapOverApprovalListVM();
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            var deviceInstance = DependencyService.Get<JalveTo.Services.IDeviceState>();
            if (deviceInstance.isNetworkReachable())
            {
                await VMObject.GetDetails();
                // Count is read only after GetDetails has finished.
                if (VMObject.ApprovalList.Count == 0)
                {
                    VMObject.IsCountNull = true;
                    VMObject.ApprovalListView = false;
                    VMObject.NoInternet = false;
                }
                else
                {
                    VMObject.IsCountNull = false;
                    VMObject.ApprovalListView = true;
                    VMObject.NoInternet = false;
                }
            }
            else
            {
                // Without a network, GetDetails is not called and only NoInternet is set.
                VMObject.IsCountNull = false;
                VMObject.ApprovalListView = false;
                VMObject.NoInternet = true;
            }
        }

        /// <summary>
        /// The tapped view stays disabled until PushAsync completes, which blocks repeated taps
        /// from pushing duplicate pages.
        /// </summary>
        private async void ApprovalListDetailsItemTapped(object sender, ItemTappedEventArgs e)
        {
            (sender as View).IsEnabled = false;
            // The selection is read before it is cleared, so the same row can be tapped again
            // later.
            var param = ApprovalListDetails.SelectedItem as Models.LeapOver;
            ApprovalListDetails.SelectedItem = null;
            await Navigation.PushAsync(new LeapOverApprovalDetailPage(param, VMObject.Token));
            (sender as View).IsEnabled = true;
        }
    }
}

/*
 * Page listing visitor approval requests: it builds its view model on construction, reloads it on
 * appearing while App.IsVmtApprove is true, and on a tap opens a detail page with the item's
 * approval status and request id.
 */
using System;
using JalveTo.ViewModels;
using JalveTo.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VMTApprovalReport : ContentPage
    {
        public VMTApprovalReportViewModel ViewModel => BindingContext as VMTApprovalReportViewModel;
        public VMTApprovalReport()
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = new VMTApprovalReportViewModel();
            ViewModel.InitialiseViewModel();

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The tap handler clears this flag before pushing the detail page, so returning from
            // it reloads only if the flag is set true again.
            if (App.IsVmtApprove)
                ViewModel.InitialiseViewModel();
        }
        async void VMTApprovalList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            App.IsVmtApprove = false;
            (sender as View).IsEnabled = false;
            var item = vmtApprovalList.SelectedItem as Models.VmtApproval.VisitorRequest;
            var uri = item.approval_status;
            var uriId = item.request_id.ToString();
            // Clearing the selection lets the same row be tapped again later.
            vmtApprovalList.SelectedItem = null;
            await Navigation.PushAsync(new VMTApppprovalDetailPage(uri,uriId));
            (sender as View).IsEnabled = true;
        }
       
    }
}

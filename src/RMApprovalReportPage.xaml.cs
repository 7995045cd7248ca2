/*
 * Shows a list of RM requests. The constructor sets its own view model as binding context, the
 * list is refreshed each time the page appears, and tapping an item opens that item's details
 * page.
 */
using System;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.Models;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RMApprovalReportPage : ContentPage
    {
        public RMApprovalReportViewModel ViewModel => BindingContext as RMApprovalReportViewModel;

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This runs on every appearance, including the return from the details page, so the
            // list reloads after each visit.
            ViewModel.refresh();
        }
        public RMApprovalReportPage()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = new RMApprovalReportViewModel();
            SetLabels();
        }

        private void InitToolbar()
        {
            if (Device.RuntimePlatform == "iOS")
                return;

            ToolbarItems.Add(new ToolbarItem
            {
                Icon = "menu_icon.png",
                Command = new Command(() => ToolbarMenu_Clicked()),
                Name = "Toolbar_Menu"
            });
        }
        private void ToolbarMenu_Clicked()
        {
        }


        private void SetLabels()
        {
            RMHeading.Text = String.Format("RM Request");
        }



        private async void RMLeaveList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            (sender as View).IsEnabled = false;

            var leave = RMLeaveList.SelectedItem as GetProcessTransactionDetails;
            // Clearing the selection removes the highlight and lets the same item be tapped again
            // later.
            RMLeaveList.SelectedItem = null;
            await Navigation.PushAsync(new RMApprovalDetailsPage(leave));
            (sender as View).IsEnabled = true;

        }
    }
}

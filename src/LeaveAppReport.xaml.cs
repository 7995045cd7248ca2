/*
 * Displays a list of leave requests bound to a LeaveAppViewModel that the constructor creates and
 * the page refreshes each time it appears. Tapping a row opens a LeaveApprovalDeatils page for
 * that request.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using JalveTo.Models;
using Xamarin.Essentials;
using Xamarin.Auth;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class LeaveAppReport : ContentPage
    {
        /// <summary>
        /// Yields null if BindingContext is set to anything other than a LeaveAppViewModel, so
        /// OnAppearing relies on the constructor's assignment.
        /// </summary>
        public LeaveAppViewModel ViewModel => BindingContext as LeaveAppViewModel;

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, including when the details page is popped and this page
            // shows again.
            ViewModel.refresh();
        }

        public LeaveAppReport()
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");

            // Bind UI to ViewModel
            BindingContext = new LeaveAppViewModel();

            // Set Labels
            SetLabels();

        }

        private void InitToolbar()
        {
            if (Device.RuntimePlatform == Device.iOS)
                return;
            ToolbarItems.Add(new ToolbarItem()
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
            Heading.Text = $"Leave Requests";
        }

        private async void LeaveList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Don't allow the user to quickly tap twice and push the same page twice.                
            (sender as View).IsEnabled = false;

            // The selected item must be read before the selection is cleared below, or it would be
            // lost.
            var selectedItemModel = LeaveList.SelectedItem as LeavePendingRequest;
            LeaveList.SelectedItem = null;          // unselect the row            
            LeavePendingRequest result = selectedItemModel;
            // The list stays disabled until the push finishes, which blocks a second tap in the
            // meantime.
            await Navigation.PushAsync(new LeaveApprovalDeatils(result));

            (sender as View).IsEnabled = true;

            return;
        }
    }
}

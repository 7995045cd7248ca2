/*
 * Shows one time-management history entry for approval and lets the user approve or reject it, or
 * leave the page. The constructor wraps the entry in a TimeHistoryVM that serves as the binding
 * context. Both decision handlers share one flow: they confirm with the user, set the view model's
 * action code, then call the same ApproveTimeSheet method.
 */
using System;

using JalveTo.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimeApprovalDetails : ContentPage
    {
        /// <summary>
        /// Kept so the button handlers can set Action on the same instance the page binds to.
        /// </summary>
        TimeHistoryVM ViewModel;
        public TimeApprovalDetails(Models.TimeSheetModel.TimeManagementHistory timeentry)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            // HTimeEntries must be set before IntialiseHistorydetails runs on the next line.
            BindingContext = ViewModel = new TimeHistoryVM() { HTimeEntries = timeentry };
            ViewModel.IntialiseHistorydetails();
        }

        private async void ApproveClicked(object sender, EventArgs e)
        {
            // Both buttons stay disabled while the confirmation dialog is open, so neither
            // decision can be started twice.
            BtnApprove.IsEnabled = false;
            BtnReject.IsEnabled = false;

            var Confirm = await DisplayAlert("Alert!", "Do you want to approve this timesheet?", "YES", "NO");
            if (Confirm)
            {
                // The action code is the only thing that tells ApproveTimeSheet whether this is an
                // approval ("APR") or a rejection ("REJ").
                ViewModel.Action = "APR";
                ViewModel.ApproveTimeSheet();
            }
            // The buttons are re-enabled whether or not the user confirmed.
            BtnApprove.IsEnabled = true;
            BtnReject.IsEnabled = true;
        }

        private async void RejectClicked(object sender, EventArgs e)
        {
            BtnApprove.IsEnabled = false;
            BtnReject.IsEnabled = false;

            var Confirm = await DisplayAlert("Alert!", "Do you want to reject this timesheet?", "YES", "NO");
            if (Confirm)
            {
                ViewModel.Action = "REJ";
                ViewModel.ApproveTimeSheet();
            }
            BtnApprove.IsEnabled = true;
            BtnReject.IsEnabled = true;
        }

        private async void DoneClicked(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }

        private async void listTappped(object sender, ItemTappedEventArgs e)
        {
            (sender as View).IsEnabled = false;
            // Clearing the selection removes the row highlight after a tap.
            Time_Entries.SelectedItem = null;
            (sender as View).IsEnabled = true;
        }
    }
}

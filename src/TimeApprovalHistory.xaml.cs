/*
 * Code-behind for a page that lists time-history entries for approval, using one TimeHistoryVM as
 * both binding context and working state. Row taps toggle an item's IsChecked flag and keep the
 * header checkbox in step, while select-all sets every item at once. Approve and Reject first
 * require at least one checked item and a confirmation, then set an action code and call
 * ApproveMultiTimeSheet. OnAppearing reloads data only when App.TimeSubmit is set, and tapping a
 * row opens its details page.
 */
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.Models.TimeSheetModel;
using JalveTo.Views.ViewUtilities;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimeApprovalHistory : ContentPage
    {
        TimeHistoryVM ViewModel;
        public TimeApprovalHistory()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            // Assigning both in one statement means XAML bindings and these handlers act on the
            // same view model instance.
            BindingContext = ViewModel = new TimeHistoryVM();
            ViewModel.InitialiseViewModel();
        }

        private void SelectCheckTapped(object sender, EventArgs e)
        {
            StackLayout Sck = sender as StackLayout;
            var item = Sck.BindingContext as TimeManagementHistory;
            try
            {
                // If the tapped row's item is not found in Historytime, nothing is toggled and the
                // header checkbox is left unchanged.
                var result = ViewModel.Historytime.Where(itm => itm == item).FirstOrDefault();
                if (result != null)
                {
                    result.IsChecked = !result.IsChecked;
                    // The header is ticked only when every item is checked: 3 of 3 gives true, 2
                    // of 3 gives false.
                    if (ViewModel.Historytime.Where(y => y.IsChecked).ToList().Count == ViewModel.Historytime.Count)
                    {
                        Chkbox.IsChecked = true;
                    }
                    else
                    {
                        Chkbox.IsChecked = false;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            ViewModel.MainDoneview = false;
            // The flag is cleared after reloading, so later appearances skip the reload until it
            // is set again.
            if (App.TimeSubmit)
            {
                ViewModel.InitialiseViewModel();
                App.TimeSubmit = false;
            }
        }
        private void DoneClicked(object sender, EventArgs e)
        {
            ViewModel.InitialiseViewModel();
            ViewModel.MainDoneview = false;            
        }
        private async void ApproveClicked(object sender, EventArgs e)
        {
            // Both buttons stay disabled while the dialogs await, which blocks a second approve or
            // reject from starting. They are re-enabled at the end whatever the outcome.
            BtnApprove.IsEnabled = false;
            BtnReject.IsEnabled = false;            
            if (ViewModel.Historytime.Where(y => y.IsChecked).ToList().Count > 0)
            {
                if (await DisplayAlert("Alert!", "Do you want to approve this timesheet?", "YES", "NO") == true)
                {
                    // Action must be set before the call, because ApproveMultiTimeSheet handles
                    // both approving and rejecting.
                    ViewModel.Action = "APR";                    
                    ViewModel.ApproveMultiTimeSheet();
                }
            }
            else
            {
                await DisplayAlert("Alert!", "Please select atleast one item", "OK");
            }
            BtnApprove.IsEnabled = true;
            BtnReject.IsEnabled = true;
        }
        private async void RejectClicked(object sender, EventArgs e)
        {
            BtnApprove.IsEnabled = false;
            BtnReject.IsEnabled = false;
            if (ViewModel.Historytime.Where(y => y.IsChecked).ToList().Count > 0)
            {
                if (await DisplayAlert("Alert!", "Do you want to reject this timesheet?", "YES", "NO") == true)
                {
                    // Same flow as approval, with the rejection action code.
                    ViewModel.Action = "REJ";
                    ViewModel.ApproveMultiTimeSheet();
                }
            }
            else
            {
                await DisplayAlert("Alert!", "Please select atleast one item", "OK");
            }
            BtnApprove.IsEnabled = true;
            BtnReject.IsEnabled = true;
        }
        private async void SelectAllTapped(object sender, EventArgs e)
        {
            await ViewEffects.ShowTapEffect(sender as View);
            {
                // Each tap flips Checkall and then sets every item to match it, so mixed
                // selections become all checked or all unchecked.
                ViewModel.Checkall = !ViewModel.Checkall;
                if (ViewModel.Checkall)
                {
                    foreach (var i in ViewModel.Historytime)
                    {
                        i.IsChecked = true;
                    }
                }
                else
                {
                    foreach (var i in ViewModel.Historytime)
                    {
                        i.IsChecked = false;
                    }
                }
            }
        }
        private async void ReporteeTappped(object sender, ItemTappedEventArgs e)
        {
            (sender as View).IsEnabled = false;
            // The item is read before SelectedItem is cleared, and clearing it stops the row
            // staying highlighted.
            var selecteditem = LvTime_History.SelectedItem as TimeManagementHistory;
            LvTime_History.SelectedItem = null;
            // Details open only while no view-model operation is running; the sender is disabled
            // meanwhile to stop repeated taps.
            if (!ViewModel.OperationInProgress)
            {
                await Navigation.PushAsync(new TimeApprovalDetails(selecteditem));
            }
            (sender as View).IsEnabled = true;
        }
    }
}

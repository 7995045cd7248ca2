/*
 * Code-behind for a page that lists reportee timesheet entries and lets a manager check them, then
 * approve or reject the checked set through a comment box. Approve and Reject disable both
 * buttons, label the submit button and open the box. Comments_Tapped reads that label to choose
 * the action, hands it and the comments to the view model, and re-enables the buttons. Row and
 * select-all taps change IsChecked on the view model's list, and tapping a row opens its detail
 * page.
 */
using System;
using System.Linq;
using JalveTo.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimeManagerReportees : ContentPage
    {
        /// <summary>
        /// The one view model instance, used both as the binding source and by every handler that
        /// reads ReporteeTimesList or sets Action and comments.
        /// </summary>
        TimeManagerReporteeVM ViewModel;
        public TimeManagerReportees()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            // Assigned in one statement so that the bindings and the handlers share the same
            // instance before it is first loaded.
            BindingContext = ViewModel = new TimeManagerReporteeVM();
            ViewModel.InitialiseViewModel();
        }
        /// <summary>
        /// Submit handler of the comment box; btnSubmit.Text was set to "REJECT" or "APPROVE" by
        /// the button that opened the box.
        /// </summary>
        private async void Comments_Tapped(object sender, EventArgs e)
        {
            string comments = string.Empty;
            comments = Et_Comments.Text;
            if (btnSubmit.Text == "REJECT")
            {
                // A reject needs non-empty comments; an approve may send empty ones.
                if (!string.IsNullOrEmpty(comments))
                {
                    bool Flag = await DisplayAlert("Alert!", "Selected timesheet(s) will be rejected. Do you want to continue?", "YES", "NO");
                    if (Flag)
                    {
                        // Action and ManagerComments are set before ApproveMultiTimeSheet is
                        // called.
                        ViewModel.Action = "REJ";
                        ViewModel.ManagerComments = comments;
                        ViewModel.ApproveMultiTimeSheet();
                        CommentBox.IsVisible = false;
                        ViewModel.OperationInProgress = false;
                    }
                }
                else
                {
                    await DisplayAlert("Error", "Please enter your comments", "OK");
                }

            }
            else
            {
                bool Flag = await DisplayAlert("Alert!", "Selected timesheet(s) will be approved. Do you want to continue?", "YES", "NO");
                if (Flag)
                {
                   
                    ViewModel.Action = "APR";
                    ViewModel.ManagerComments = comments;
                    ViewModel.ApproveMultiTimeSheet();
                    CommentBox.IsVisible = false;
                    ViewModel.OperationInProgress = false;
                }
            }
            // Runs on every path, including a "NO" answer or missing comments, so the buttons
            // disabled when the box opened become usable again.
            BtnApprove.IsEnabled = true;
            BtnReject.IsEnabled = true;
        }

        /// <summary>
        /// Closing the box without submitting restores the buttons that ApproveClicked or
        /// RejectClicked disabled.
        /// </summary>
        private void CommentsClosed_Tapped(object sender, EventArgs e)
        {
            CommentBox.IsVisible = false;
            BtnApprove.IsEnabled = true;
            BtnReject.IsEnabled = true;

        }
        private void SelectCheckTapped(object sender, EventArgs e)
        {
            var selection = sender as StackLayout; //GESTURE HAS BEEN ADDED ON THE STACKLAYOUT
            var item = selection.BindingContext as ApprovalEntry;
            try
            {
                // Matches the tapped row's entry by reference and toggles it. The header checkbox
                // is then checked only when every entry is checked: with 3 entries, 3 checked
                // gives true and 2 gives false.
                ApprovalEntry Obj = ViewModel.ReporteeTimesList.Where(itm => itm == item).FirstOrDefault();
                if (Obj != null)
                {
                    Obj.IsChecked = !Obj.IsChecked;
                    if (ViewModel.ReporteeTimesList.Where(y => y.IsChecked == true).ToList().Count == ViewModel.ReporteeTimesList.Count)
                    {
                        Chkbox.IsChecked = true;
                    }
                    else
                    {
                        Chkbox.IsChecked = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed so a bad tap does not end the handler with an
                // exception.
                Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "TimeManagerReportees_checktap", "");
            }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            ViewModel.MainDoneview = false;
            // The list reloads only when App.TimeSubmit is set, and the flag is cleared so the
            // next appearance does not reload again.
            if (App.TimeSubmit)
            {
                ViewModel.InitialiseViewModel();
                App.TimeSubmit = false;
            }
        }
        /// <summary>
        /// The manager's time sheet history (TimeApprovalHistory), where weeks are approved too.
        /// </summary>
        private async void History_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new TimeApprovalHistory());
        }

        /// <summary>
        /// Hides the done view and reloads the list.
        /// </summary>
        private void DoneClicked(object sender, EventArgs e)
        {
            ViewModel.MainDoneview = false;
            ViewModel.InitialiseViewModel();
        }
        /// <summary>
        /// Both buttons stay disabled while the comment box is open, and old comment text is
        /// cleared before the box is shown.
        /// </summary>
        private async void ApproveClicked(object sender, EventArgs e)
        {
            BtnApprove.IsEnabled = false;
            BtnReject.IsEnabled = false;
            btnSubmit.Text = "APPROVE";
            // Comments stay optional for an approve, unlike RejectClicked.
            ViewModel.Commentsmandatory = false;
            Et_Comments.Text = string.Empty;

            // The box opens only if at least one entry is checked; otherwise the buttons are
            // re-enabled right after the alert.
            if (ViewModel.ReporteeTimesList.Where(y => y.IsChecked == true).ToList().Count > 0)
            {
                CommentBox.IsVisible = true;
            }
            else
            {
                await DisplayAlert("Alert!", "Please select atleast one item", "OK");
                BtnApprove.IsEnabled = true;
                BtnReject.IsEnabled = true;
            }
        }
        private async void RejectClicked(object sender, EventArgs e)
        {
            BtnApprove.IsEnabled = false;
            BtnReject.IsEnabled = false;
            btnSubmit.Text = "REJECT";
            // Marks comments as required, which matches the non-empty check that Comments_Tapped
            // applies to a reject.
            ViewModel.Commentsmandatory = true;
            Et_Comments.Text = string.Empty;
            if (ViewModel.ReporteeTimesList.Where(y => y.IsChecked == true).ToList().Count > 0)
            {
                CommentBox.IsVisible = true;
            }
            else
            {
                await DisplayAlert("Alert!", "Please select atleast one item", "OK");
                BtnApprove.IsEnabled = true;
                BtnReject.IsEnabled = true;
            }
        }
        private async void SelectAllTapped(object sender, EventArgs e)
        {
            // Flips Checkall and then sets every entry to the new value, so mixed selections
            // become all checked or all unchecked.
            ViewModel.Checkall = !ViewModel.Checkall;
            if (ViewModel.Checkall)
            {
                foreach (ApprovalEntry itm in ViewModel.ReporteeTimesList)
                {
                    itm.IsChecked = true;
                }
            }
            else
            {
                foreach (ApprovalEntry itm in ViewModel.ReporteeTimesList)
                {
                    itm.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// The tapped view is disabled while the detail page is pushed, to hold off repeated taps.
        /// </summary>
        private async void ReporteeTappped(object sender, ItemTappedEventArgs e)
        {
            ((sender as View)).IsEnabled = false;
            ApprovalEntry entry = LvTime_History.SelectedItem as ApprovalEntry;
            // SelectedItem is cleared so the same row can be tapped again; no navigation happens
            // while OperationInProgress is set.
            LvTime_History.SelectedItem = null;
            if (!ViewModel.OperationInProgress)
                await Navigation.PushAsync(new TimeSheetApproval(entry));

            (sender as View).IsEnabled = true;
        }
    }
}

/*
 * Shows the time entries of one ApprovalEntry and lets a manager approve or reject them. The
 * Approve and Reject buttons only open a shared comment box and set the submit button's text. The
 * submit handler reads that text to pick the action, stores the action and comments on the view
 * model, then calls ApproveTimeSheet. A separate popup shows each entry's own comments.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimeSheetApproval : ContentPage
    {
        TimeManagerReporteeVM ViewModel;

        public TimeSheetApproval(ApprovalEntry timeentry)
        {
            InitializeComponent();
            Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, "");
            // The same view model instance is the binding context and the field, so values set in
            // the submit handler reach the bindings.
            BindingContext = ViewModel = new TimeManagerReporteeVM() { TimeEntries = timeentry };
            // Entries with null or empty comments get IsComments set to false before the list is
            // bound; other entries keep their value.
            timeentry.timeEntry.Where(s => string.IsNullOrEmpty(s.comments)).ToList().ForEach(i => i.IsComments = false);
            Time_Entries.ItemsSource = timeentry.timeEntry;

        }

        async void ManagerComments_Tapped(System.Object sender, System.EventArgs e)
        {
            String comments = string.Empty;
            comments = Et_Comments.Text;

            // The text set by ApproveClicked or RejectClicked chooses the path, so one of them
            // must run before submit.
            if (btnSubmit.Text == "REJECT")
            {
                // A reject needs comments; if they are empty, an error is shown and the box stays
                // open.
                if (!string.IsNullOrEmpty(comments))
                {
                    if (await DisplayAlert("Alert!", "Timesheet will be rejected. Do you want to continue?", "YES", "NO"))
                    {
                        ViewModel.Action = "REJ";
                        ViewModel.ManagerComments = comments;
                        ViewModel.ApproveTimeSheet();
                        CommentBox.IsVisible = false;
                    }
                }
                else
                {
                    await DisplayAlert("Error", "Please enter your comments", "OK");
                }
            }
            else
            {
                // An approve accepts empty comments.
                if (await DisplayAlert("Alert!", "Timesheet will be approved. Do you want to continue?", "YES", "NO"))
                {
                    ViewModel.Action = "APR";
                    ViewModel.ManagerComments = comments;
                    ViewModel.ApproveTimeSheet();
                    CommentBox.IsVisible = false;
                }
            }
            // Both buttons are re-enabled whether or not the user confirmed.
            BtnApprove.IsEnabled=true;
            BtnReject.IsEnabled=true;
        }

        void CommentsClosed_Tapped(System.Object sender, System.EventArgs e)
        {
            CommentBox.IsVisible = false;
            BtnApprove.IsEnabled=true;
            BtnReject.IsEnabled=true;
        }

        async void ApproveClicked(System.Object sender, System.EventArgs e)
        {
            BtnApprove.IsEnabled=false;
            BtnReject.IsEnabled=false;
            // Clearing Et_Comments stops text typed for an earlier action from being submitted
            // with this one.
            ViewModel.Commentsmandatory = false;
            btnSubmit.Text = "APPROVE";
            Et_Comments.Text = string.Empty;
            CommentBox.IsVisible = true;
            BtnApprove.IsEnabled=true;
            BtnReject.IsEnabled=true;
        }

        async void RejectClicked(System.Object sender, System.EventArgs e)
        {
            BtnApprove.IsEnabled=false;
            BtnReject.IsEnabled=false;
            btnSubmit.Text = "REJECT";
            ViewModel.Commentsmandatory = true;
            Et_Comments.Text = string.Empty;
            CommentBox.IsVisible = true;
            BtnApprove.IsEnabled=true;
            BtnReject.IsEnabled=true;
        }

        async void DoneClicked(System.Object sender, System.EventArgs e)
        {
            await Navigation.PopAsync();
        }
        async void listTappped(object sender, ItemTappedEventArgs e)
        {
            (sender as View).IsEnabled = false;
            // Clearing SelectedItem keeps the tapped row from staying selected.
            Time_Entries.SelectedItem = null;
            (sender as View).IsEnabled = true;
        }

        void Comments_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                // If the event is not a TappedEventArgs or its parameter is not a TimeEntry, the
                // dereference below throws, the catch ignores it and the popup stays hidden.
                var events = (e as TappedEventArgs).Parameter as TimeEntry;
                // Missing comments are shown as "N/A".
                lbl_Comments.Text = string.IsNullOrEmpty(events.comments) ? "N/A" : events.comments;
                commentsPopupView.IsVisible = true;
            }
            catch (Exception)
            {

            }
        }

        void CancelComment_Clicked(System.Object sender, System.EventArgs e)
        {
            // Only the popup is hidden, and the list is left as it was.
            commentsPopupView.IsVisible = false;
        }
    }
}

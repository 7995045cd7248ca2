/*
 * Shows one approval request, loaded by id into a new view model, and lets the user approve or
 * reject it. Both actions ask for confirmation, hide the request views, send the decision through
 * the view model's SetVMTApproval and then show a done view whose button pops the page. Reject
 * also needs a real comment, and the editor's text is copied into the view model on every change.
 * On iOS the focus handlers imitate a placeholder by writing the placeholder text into the editor
 * and clearing it again on focus.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Plugin.SecureStorage;
using JalveTo.Models;
using JalveTo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace JalveTo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VMTApppprovalDetailPage : ContentPage
    {
        /// <summary>
        /// Yields null if the binding context is anything else; the constructor assigns it before
        /// any other member reads it.
        /// </summary>
        public VMTApprovalReportViewModel ViewModel => BindingContext as VMTApprovalReportViewModel;

        public VMTApppprovalDetailPage(string approvalstatus, string reqeustid)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, string.Empty);
            // The binding context must be set first, because ViewModel is read back from it in the
            // next lines.
            BindingContext = new VMTApprovalReportViewModel();
            ViewModel.GetData(reqeustid);
            ViewModel.ApprovalStatus = approvalstatus;
            ViewModel.Requestid = reqeustid;

            // Keeps ViewModel.Comments in step with the editor, so the comment is already in the
            // view model when a decision is sent.
            CommentBox.TextChanged += CommentBox_TextChanged;
        }

        private async void Action_Approve_Clicked1(object sender, EventArgs e)
        {
            var ok = await DisplayAlert("Alert", "Are you sure you want to Approve this request?", "OK", "Cancel");
            if (ok)
            {
                HideViews();
                var url = Config.GetvmtApprovaDetaillUrl;
                var requestid = ViewModel.Requestid;
                string status;
                status = "Approve";
                // The done view appears only after this call completes. Unlike reject,
                // ViewModel.Action is not set here.
                await ViewModel.SetVMTApproval(status);
                DoneView.IsVisible = true;
            }
        }
        private void Done_Button_Clicked(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
        private void CommentBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            ViewModel.Comments = CommentBox.Text;
        }

        protected override void OnAppearing()
        {
            
        }

        private void InitToolbar()
        {
            // On iOS no toolbar item is added.
            if (Device.RuntimePlatform == "iOS")
            {
                return;
            }

            ToolbarItems.Add(new ToolbarItem
            {
                Icon = "menu_icon.png",
                Command = new Command(() =>
                {
                    ToolbarMenu_Clicked();
                }),
                Name = "Toolbar_Menu"
            });
        }
        private void ToolbarMenu_Clicked()
        {
        }
        private void SetLabels()
        {
            Action_Reject.Text = "REJECT";
            Action_Approve.Text = "APPROVE";
        }

        private async void Action_Reject_Clicked(object sender, EventArgs e)
        {
            var ok = true;

            //Check to see if comments has been entered.
            //Checking to see if the comments is null or empty
            if (string.IsNullOrEmpty(CommentBox.Text) || string.IsNullOrWhiteSpace(CommentBox.Text))
            {
               await DisplayAlert("Error", "Please leave a comment before you reject", "OK");
            }
            //Checking to see if Comments is the default text not updated
            else if(CommentBox.Text == "Your Comments")
            {
                await DisplayAlert("Error","Please leave a comment before you reject", "OK");
            }
            else
            {
                ok = await DisplayAlert("Alert", "Are you sure you want to reject this request?", "OK", "Cancel");
                if (ok)
                {
                    HideViews();
                    string status;
                    status = "Reject";
                    // Action is set before the call so the view model has it when it submits the
                    // rejection.
                    ViewModel.Action = "DNY";
                    await ViewModel.SetVMTApproval(status);
                    DoneView.IsVisible = true;
                }
            }
        }
        /// <summary>
        /// Hides all five request views so the done view can take their place after a decision.
        /// </summary>
        public void HideViews()
        {
            ClaimView.IsVisible = false;
            ClaimView1.IsVisible = false;
            ClaimView2.IsVisible = false;
            ClaimView3.IsVisible = false;
            ClaimView4.IsVisible = false;
        }

        private void Handle_Focused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
            // The handlers below assume the sender is a PlaceholderEditor.
            PlaceholderEditor Comment_box = sender as PlaceholderEditor;

            //check if the text is have content or not and the platform is iOS
            //because on iOS you cannot add a placeholder, so you gave to have placeholder text
            if (string.IsNullOrEmpty(Comment_box.Text) && Device.RuntimePlatform == Device.iOS)
            {
                Comment_box.Text = Comment_box.Placeholder;
                Comment_box.TextColor = Comment_box.PlaceholderColor;
            }

            //if the text is equal to Placeholder - it will be cleared
            if (Comment_box.Text == Comment_box.Placeholder)
            {
                Comment_box.Text = "";
                Comment_box.TextColor = Comment_box.TextColor;
            }
        }

        private void Handle_Unfocused(object sender, FocusEventArgs e)
        {
            PlaceholderEditor Comment_box = sender as PlaceholderEditor;

            //check if the text is have content or not and the platform is iOS
            //because on iOS you cannot add a placeholder, so you gave to have placeholder text
            if (string.IsNullOrEmpty(Comment_box.Text) && Device.RuntimePlatform == Device.iOS)
            {
                Comment_box.Text = Comment_box.Placeholder;
                Comment_box.TextColor = Comment_box.PlaceholderColor;
            }
        }

        private void CommentBox_OnCompleted(object sender, EventArgs e)
        {
            PlaceholderEditor Comment_box = sender as PlaceholderEditor;

            // Restores the iOS placeholder text the same way when editing is completed with an
            // empty field.
            if (string.IsNullOrEmpty(Comment_box.Text) && Device.RuntimePlatform == Device.iOS)
            {
                Comment_box.Text = Comment_box.Placeholder;
                Comment_box.TextColor = Comment_box.PlaceholderColor;
            }
        }
    }
}

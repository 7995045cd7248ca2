/*
 * Shows one pending comp-off request and lets the approver act on it. The constructor binds a
 * CompoffPendingViewModel that holds the request. Approving asks for confirmation; rejecting also
 * needs a comment first. Both actions go through SetApproval, which moves the page from the claim
 * panel to a waiting view while the view model sends the decision, then to a done view whose
 * button closes the page.
 */
using System;
using JalveTo.Models;
using JalveTo.ViewModels;
using Xamarin.Forms;

namespace JalveTo
{
    /// <summary>
    /// Code-behind of the comp-off request page that CompoffPendingDetailPage.xaml.cs builds: the
    /// named views, the view model and the approve and reject actions.
    /// </summary>
    public partial class CompoffPendingDetailPage : ContentPage
    {
        private Grid Summary_view, ClaimView, Emptyview, DoneView;
        private Image Background;
        private CircularImage LblImage;
        private Label LblDName, LblEid, LblActDt, Claim_label, Project_ID, LblCmpdate, LblExpiryDate, Detail_label, Email, Phone, SendMail, CallRequestor;
        private PlaceholderEditor CommentBox;
        private Button RejectClick, Action_PushBack, ApproveClick, BtnDone;
        private ActivityIndicator Spinner, ImageSpinner;
        private CurvedLayout DetailView;
        private StackLayout AttachmentView;

        public CompoffPendingViewModel ViewModel => BindingContext as CompoffPendingViewModel;

        public CompoffPendingDetailPage(CompOffPendingRequest request)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = new CompoffPendingViewModel { CMPREPORT = request };
            // The Done handler is attached in code, which needs BtnDone to be set by
            // InitializeComponent first.
            BtnDone.Clicked += Done_Clicked;
        }

        void Handle_Focused(object sender, FocusEventArgs e)
        {
        }

        void Handle_Unfocused(object sender, FocusEventArgs e)
        {
        }

        void CommentBox_OnCompleted(object sender, EventArgs e)
        {
        }

        async void ApproveClick_Clicked(object sender, EventArgs e)
        {
            if (!await DisplayAlert("Alert", "Are you sure you want to approve this request?", "OK", "Cancel"))
                return;
            await SetApproval("APR");
        }

        async void RejectClick_Clicked(object sender, EventArgs e)
        {
            // Without a comment the reject stops here, before any confirmation is asked.
            if (string.IsNullOrEmpty(CommentBox.Text))
            {
                await DisplayAlert("Error", "Please leave a comment before you reject", "OK");
                return;
            }
            if (!await DisplayAlert("Alert", "Are you sure you want to reject this request?", "OK", "Cancel"))
                return;
            await SetApproval("REJ");
        }

        async System.Threading.Tasks.Task SetApproval(string action)
        {
            // The action code, "APR" or "REJ", is stored in both view model fields before
            // SetCompOffApproval runs.
            ViewModel.ActionApprove = ViewModel.CMPstatus = action;
            // The claim panel is hidden and the empty view is shown while the call runs; the done
            // view appears once the call returns.
            ClaimView.IsVisible = false;
            Emptyview.IsVisible = true;
            await ViewModel.SetCompOffApproval();
            Emptyview.IsVisible = false;
            DoneView.IsVisible = true;
        }

        void Done_Clicked(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
    }
}

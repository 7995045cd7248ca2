/*
 * Lets a manager approve or reject one reportee's comp-off request. Both buttons ask for
 * confirmation, and reject first requires a comment. SetApproval shows the waiting popup and sends
 * the request id, the signed-in user as approver, the comment, the status and invoker "M" through
 * the view model. It then shows the popup's cancel button again. Closing the popup leaves the page
 * only when the view model reports success.
 */
using System;
using JalveTo.Models;
using JalveTo.Models.CompOffModels;
using JalveTo.ViewModels.CompOffVM;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo.Views.TimeSheetCompOff
{
    /// <summary>
    /// A reportee's comp-off request, approved or rejected (with a comment) by the manager.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CompApprovalDetailsPage : ContentPage
    {
        ManagerApprovalDetailsVM _viewModel;
        ApprovalCompOffHistory _request;

        public CompApprovalDetailsPage(ApprovalCompOffHistory request)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            _request = request;
            BindingContext = _viewModel = new ManagerApprovalDetailsVM(request);
        }

        async void ApproveClicked(object sender, EventArgs e)
        {
            if (await DisplayAlert("Alert!", "The comp off request will be approved. Do you want to continue?", "YES", "NO"))
                await SetApproval("Approved");
        }

        async void RejectClicked(object sender, EventArgs e)
        {
            // Only a rejection needs a comment; whitespace alone counts as none.
            if (string.IsNullOrWhiteSpace(Et_Comments.Text))
            {
                await DisplayAlert("Error", "Please enter your comments", "OK");
                return;
            }
            if (await DisplayAlert("Alert!", "The comp off request will be rejected. Do you want to continue?", "YES", "NO"))
                await SetApproval("Rejected");
        }

        async System.Threading.Tasks.Task SetApproval(string status)
        {
            // The popup is put into its waiting state before the await, so it shows while the
            // request is out.
            _viewModel.PopupViewHeader = "Please wait";
            _viewModel.PopupImage = false;
            _viewModel.BtnCancel = false;
            _viewModel.PopupIndicator = true;
            _viewModel.ApprovalResponseMsg = string.Empty;
            _viewModel.IsApprovalPopup = true;
            await _viewModel.ApproveOrRejectCompOff(new CompOffApprovalReqResponse
            {
                compOffApprovalReq = new CompOffApprovalReq
                {
                    compOffReqId = _request.compOffReqId,
                    aprId = Config.UserId,
                    aprComments = Et_Comments.Text ?? string.Empty,
                    aprStatus = status,
                    invoker = "M"
                }
            });
            _viewModel.BtnCancel = true;
        }

        async void Close_Clicked(object sender, EventArgs e)
        {
            _viewModel.IsApprovalPopup = false;
            // On failure only the popup closes and the page stays.
            if (_viewModel.IsStatusSuccess)
                await Navigation.PopAsync();
        }
    }
}

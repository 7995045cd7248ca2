/*
 * Shows the signed-in employee's absence history in a list and lets the user edit an entry or
 * cancel it through a confirmation popup. Each time the page appears, it resets the popup and
 * loads the history from the view model. Contractors get a separate view instead of the list. Each
 * loaded entry gets a short display code and edit and cancel flags, derived from its approval and
 * absence status codes. Tapping or swiping an entry stores it in a field and shows the popup;
 * confirming sends a withdrawal request and reports success or error in the same popup, which
 * ResetFileds later puts back into its warning state.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.ViewModels;
using System.Threading.Tasks;
using JalveTo.Models;
using System.Linq;
using JalveTo.Models.EmpProfile;

namespace JalveTo
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AbsenceHistory : ContentPage
	{
		/// <summary>
		/// Reloaded history that YesLabel_Clicked checks after a failed cancel of a saved entry;
		/// only GetLeaveHistoryForCancelltion writes it.
		/// </summary>
		ObservableCollection<AbsencesApprovedStatus> absencesApprovedStatuses;
		/// <summary>
		/// The entry the popup acts on. The image tap, the delete swipe and the stack tap set it,
		/// and YesLabel_Clicked reads it; it starts as an empty instance rather than null.
		/// </summary>
		AbsencesApprovedStatus absencesApprovedStatus = new AbsencesApprovedStatus();
		public AbsenceHistory ()
		{
			InitializeComponent ();
            // Gives pages pushed from here, such as LeaveRequest, a back button with no title
            // text.
            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = new AbsenceHistoryVM();
			// Unsubscribing before subscribing keeps the close handler attached only once.
			btnClose.Clicked -= BtnClose_Clicked;
			btnClose.Clicked += BtnClose_Clicked;
		}
		/// <summary>
		/// Null whenever BindingContext holds something other than an AbsenceHistoryVM.
		/// </summary>
		public AbsenceHistoryVM ViewModel => BindingContext as AbsenceHistoryVM;

		/// <summary>
		/// Loads the history and binds it to the list. Being async void, it is not awaited by
		/// OnAppearing or YesLabel_Clicked, so the list refreshes whenever the fetch finishes.
		/// </summary>
		private async void GetLeaveHistory()
		{
                // Contractors get no fetch at all; only the view switch happens.
                if (MyProfile.type == "Contractor")
                {
                    ContractorView.IsVisible = true;
                    RegularView.IsVisible = false;
                }
                else
                {
                    AbsenceHistoryRootObject leaveBalance = await ViewModel.GetLeaveHistory();
                    // The alert does not stop the method, so whatever the fetch returned is still
                    // bound below.
                    if (!App.IsModuleServiceUp)
                    {
                        await Application.Current.MainPage.DisplayAlert("Service Down", "Back-end service not available. Please try later.", "OK");
                    }
                    if (leaveBalance != null && leaveBalance.EmpAbsenceHistory != null)
                    {
                        // A missing list, or one holding a single null entry, is treated as an
                        // empty history, so the count check and the loop never touch a null row.
                        if (leaveBalance.EmpAbsenceHistory.AbsencesApprovedStatus == null || (leaveBalance.EmpAbsenceHistory.AbsencesApprovedStatus.Count == 1 && leaveBalance.EmpAbsenceHistory.AbsencesApprovedStatus[0] == null))
                        {
                            leaveBalance.EmpAbsenceHistory.AbsencesApprovedStatus = new ObservableCollection<AbsencesApprovedStatus>();
                        }

                        var leaveData = leaveBalance.EmpAbsenceHistory.AbsencesApprovedStatus;
                        if (leaveData.Count > 0)
                        {
                            foreach (AbsencesApprovedStatus absences in leaveData)
                            {

                                // Maps the full type name to the code shown in the row; for
                                // example "Sick Leave" becomes "SL", and any type not listed here,
                                // such as a maternity type, becomes "L".
                                if (absences.absenceType == "Restricted Leave")
                                {
                                    absences.displayType = "RL";
                                }
                                else if (absences.absenceType == "Earned Leave")
                                {
                                    absences.displayType = "EL";
                                }
                                else if (absences.absenceType == "Compensatory Leave")
                                {
                                    absences.displayType = "CL";
                                }
                                else if (absences.absenceType == "Sick Leave")
                                {
                                    absences.displayType = "SL";
                                }
                                else if (absences.absenceType == "Flexi Leave")
                                {
                                    absences.displayType = "FL";
                                }
                                else
                                {
                                    absences.displayType = "L";
                                }

                                // An entry with no approval status takes its absence status in its
                                // place and becomes both editable and cancellable; for example
                                // absence status "SAVED" with no approval status ends with
                                // approvalStatusCd "SAVED", editOption true and CancelOption true.
                                // This is the only place the page sets editOption to true.
                                if (absences.approvalStatusCd == "" || absences.approvalStatusCd == null)
                                {
                                    absences.approvalStatusCd = absences.absenceStatusCd;
                                    absences.editOption = true;
                                    absences.CancelOption = true;
                                }

                                // Approved entries can be cancelled, unless the absence is already
                                // withdrawn; then the shown status becomes "WITHDRAWN" and both
                                // options are switched off.
                                if (absences.approvalStatusCd == "APPROVED")
                                {
                                    absences.CancelOption = true;

                                    if (absences.absenceStatusCd == "ORA_WITHDRAWN")
                                    {
                                        absences.CancelOption = false;
                                        absences.approvalStatusCd = "WITHDRAWN";
                                        absences.editOption = false;
                                    }
                                }
                                else if (absences.approvalStatusCd == "AWAITING")
                                {
                                    absences.CancelOption = true;

                                }


                                // This is a separate if, not part of the chain above, so it also
                                // sees a status copied in by the empty-status step; an awaiting
                                // entry whose absence is withdrawn is shown as "AWAITING
                                // WITHDRAWAL APPROVAL" and can be neither edited nor cancelled.
                                if (absences.approvalStatusCd == "ORA_AWAIT_AWAIT")
                                {
                                    absences.CancelOption = true;

                                    if (absences.absenceStatusCd == "ORA_WITHDRAWN")
                                    {
                                        absences.CancelOption = false;
                                        absences.approvalStatusCd = "AWAITING WITHDRAWAL APPROVAL";
                                        absences.editOption = false;
                                    }
                                }
                            }
                        }

                        // Binds the same collection whose items were just changed, so rows show
                        // the codes and flags; an empty history clears the list.
                        leaveHistory.ItemsSource = leaveData;
                    }
                }
        }
		protected override void OnAppearing()
		{
			base.OnAppearing();
			// Resetting first hides a popup that was left open when the user navigated away.
			ResetFileds();
			GetLeaveHistory();
			// The list is re-enabled at once, without waiting for the load; this undoes the
			// disabling SwipeView_Tapped does before pushing the edit page.
			leaveHistory.IsEnabled = true;
		}
		private async void ImageTapGestureRecognizer_Tapped(object sender, EventArgs e)
		{
			// Reset runs before the popup is shown, so a success or error message from an earlier
			// cancel does not reappear.
			ResetFileds();

			var abs = (sender as Image).BindingContext as AbsencesApprovedStatus;
            this.absencesApprovedStatus = abs;
            popupLoadingView.IsVisible = true;
		}
		private async void SwipeView_Tapped(object sender, EventArgs e)
		{
            try
            {
                leaveHistory.IsEnabled = false;

                // The entry arrives as the gesture's command parameter, not as the sender's
                // binding context.
                var abs = (e as TappedEventArgs).Parameter as AbsencesApprovedStatus;

                // Only editable entries open LeaveRequest; the list stays disabled while that page
                // is open and OnAppearing re-enables it on return, while other entries re-enable
                // it at once.
                if (abs.editOption)
                {
                    await Navigation.PushAsync(new LeaveRequest(abs));
                }
                else
                {
                    leaveHistory.IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("ListView_Tapped", ex.Message, "", "", "absencehistory", "");
            }
        }
		private async void DeleteClicked(object sender, EventArgs e)
		{
            ResetFileds();
            // Same flow as the image tap, but the entry comes from the swipe item's binding
            // context.
            var abs = (sender as Xamarin.Forms.SwipeItem).BindingContext as AbsencesApprovedStatus;
            this.absencesApprovedStatus = abs;
            popupLoadingView.IsVisible = true;
        }
		
        /// <summary>
        /// Runs when the user confirms the cancel. The spinner replaces the Yes and No buttons
        /// while the request is in flight.
        /// </summary>
        private async void YesLabel_Clicked(object sender, EventArgs e)
		{
            activityIndicator.IsVisible = true;
            activityIndicator.IsRunning = true;
            lblYes.IsVisible = false;
            lblNo.IsVisible = false;            
            lblMessageText.Text = "Cancelling. Please wait..";

            var submistResponce = string.Empty;
            // The status and both ids are copied before the request; the saved-entry fallback
            // below matches on them after the history is reloaded.
            var status = this.absencesApprovedStatus.absenceStatusCd;
            var paabsenceId = this.absencesApprovedStatus.PAbsenceEntryId;
            var paMabsenceId = this.absencesApprovedStatus.PAbsenceMaternityId;
            // A type name containing "Paternity", "Maternity" or "Miscarriage" anywhere, with
            // matching case, goes to the separate withdrawal call; every other type uses the
            // standard one.
            if (this.absencesApprovedStatus.absenceType.Contains("Paternity") || this.absencesApprovedStatus.absenceType.Contains("Maternity") || this.absencesApprovedStatus.absenceType.Contains("Miscarriage"))
            {
                 submistResponce = await ViewModel.SubmitedLeaveWithDrawnRequestForMPM(this.absencesApprovedStatus);
            }
            else {
                 submistResponce = await ViewModel.SubmitedWithdrawnRequest(this.absencesApprovedStatus);
            }
           
            // An empty or null response counts as success; the history reload starts in the
            // background while the popup switches to its success view.
            if (string.IsNullOrEmpty(submistResponce))
            {
                this.imgLogo.IsVisible = this.btnClose.IsVisible = true;
                this.lblYes.IsVisible = lblNo.IsVisible = false;

                GetLeaveHistory();
                imgLogo.Source = "ic_action_sucess.png";
                lblConfirmation.Text = "Success!";
                lblMessageText.Text = "Leave is Cancelled! ";

            }
            else
            {
                // For a "SAVED" entry, a non-empty response is not taken as failure yet. The
                // history is fetched again, and if the entry's id no longer appears in it, the
                // cancel is reported as success.
                if (status == "SAVED")
                {
                    status = "";
                    absencesApprovedStatuses = await GetLeaveHistoryForCancelltion();
                     if (absencesApprovedStatuses != null)
                    {
                        this.imgLogo.IsVisible = this.btnClose.IsVisible = true;
                        this.lblYes.IsVisible = lblNo.IsVisible = false;
                        // The entry id is matched when present; otherwise the maternity id is
                        // used.
                        if (!string.IsNullOrEmpty(paabsenceId))
                        {
                            var result = absencesApprovedStatuses.Where(x => x.PAbsenceEntryId == paabsenceId).ToList();
                            // ToList never returns null, so the count decides; zero matching rows
                            // means the entry is gone, and the method returns early with the
                            // success view.
                            if (result != null && result.Count == 0)
                            {
                                imgLogo.Source = "ic_action_sucess.png";
                                lblConfirmation.Text = "Success!";
                                lblMessageText.Text = "Leave is Cancelled! ";
                                activityIndicator.IsVisible = false;
                                activityIndicator.IsRunning = false;
                                return;
                            }
                        }
                        else
                        {
                            var result = absencesApprovedStatuses.Where(x => x.PAbsenceMaternityId == paMabsenceId).ToList();
                            if (result != null && result.Count == 0)
                            {
                                imgLogo.Source = "ic_action_sucess.png";
                                lblConfirmation.Text = "Success!";
                                lblMessageText.Text = "Leave is Cancelled! ";
                                activityIndicator.IsVisible = false;
                                activityIndicator.IsRunning = false;
                                return;
                            }
                        }



                    }
                }
                // Reached for any other non-empty response, or when the saved entry still shows in
                // the reloaded list; the server's response text becomes the error message.
                this.imgLogo.IsVisible = this.btnClose.IsVisible = true;
                this.lblYes.IsVisible = lblNo.IsVisible = false;

                imgLogo.Source = "ic_action_Fail.png";
                lblConfirmation.Text = "Error!";
                lblMessageText.Text = submistResponce;
            }
            paabsenceId = "";
            paMabsenceId = "";
            status = "";
            // Stops the spinner on both the success and error paths; the early returns above stop
            // it themselves. The popup stays open until Close or No calls ResetFileds.
            activityIndicator.IsVisible = false;
            activityIndicator.IsRunning = false;
        }
        /// <summary>
        /// Repeats GetLeaveHistory's load, mapping and binding, but can be awaited and returns the
        /// list. For contractors, or when nothing usable comes back, it returns whatever the field
        /// already held, which is null before the first successful load.
        /// </summary>
        private async Task<ObservableCollection<AbsencesApprovedStatus>> GetLeaveHistoryForCancelltion()
        {
            if (MyProfile.type == "Contractor")
            {
                ContractorView.IsVisible = true;
                RegularView.IsVisible = false;
            }
            else
            {
                AbsenceHistoryRootObject leaveBalance = await ViewModel.GetLeaveHistory();
                if (!App.IsModuleServiceUp)
                {
                    await Application.Current.MainPage.DisplayAlert("Service Down", "Back-end service not available. Please try later.", "OK");
                }
                if (leaveBalance != null && leaveBalance.EmpAbsenceHistory != null)
                {
                    if (leaveBalance.EmpAbsenceHistory.AbsencesApprovedStatus == null || (leaveBalance.EmpAbsenceHistory.AbsencesApprovedStatus.Count == 1 && leaveBalance.EmpAbsenceHistory.AbsencesApprovedStatus[0] == null))
                    {
                        leaveBalance.EmpAbsenceHistory.AbsencesApprovedStatus = new ObservableCollection<AbsencesApprovedStatus>();
                    }
                    var leaveData = leaveBalance.EmpAbsenceHistory.AbsencesApprovedStatus;
                    // The field gets the same collection instance as leaveData, so the mapping
                    // below also applies to what is returned.
                    absencesApprovedStatuses = leaveBalance.EmpAbsenceHistory.AbsencesApprovedStatus;
                    if (leaveData.Count > 0)
                    {
                        foreach (AbsencesApprovedStatus absences in leaveData)
                        {

                            if (absences.absenceType == "Restricted Leave")
                            {
                                absences.displayType = "RL";
                            }
                            else if (absences.absenceType == "Earned Leave")
                            {
                                absences.displayType = "EL";
                            }
                            else if (absences.absenceType == "Compensatory Leave")
                            {
                                absences.displayType = "CL";
                            }
                            else if (absences.absenceType == "Sick Leave")
                            {
                                absences.displayType = "SL";
                            }
                            else if (absences.absenceType == "Flexi Leave")
                            {
                                absences.displayType = "FL";
                            }
                            else
                            {
                                absences.displayType = "L";
                            }

                            if (absences.approvalStatusCd == "" || absences.approvalStatusCd == null)
                            {
                                absences.approvalStatusCd = absences.absenceStatusCd;
                                absences.editOption = true;
                                absences.CancelOption = true;
                            }

                            if (absences.approvalStatusCd == "APPROVED")
                            {
                                absences.CancelOption = true;

                                if (absences.absenceStatusCd == "ORA_WITHDRAWN")
                                {
                                    absences.CancelOption = false;
                                    absences.approvalStatusCd = "WITHDRAWN";
                                    absences.editOption = false;
                                }
                            }
                            else if (absences.approvalStatusCd == "AWAITING")
                            {
                                absences.CancelOption = true;

                            }


                            if (absences.approvalStatusCd == "ORA_AWAIT_AWAIT")
                            {
                                absences.CancelOption = true;

                                if (absences.absenceStatusCd == "ORA_WITHDRAWN")
                                {
                                    absences.CancelOption = false;
                                    absences.approvalStatusCd = "AWAITING WITHDRAWAL APPROVAL";
                                    absences.editOption = false;
                                }
                            }
                        }
                    }

                    leaveHistory.ItemsSource = leaveData;
                }
            }

            return absencesApprovedStatuses;
        }
        private void NoLabel_Clicked(object sender, EventArgs e)
        {
            ResetFileds();
        }
        private void BtnClose_Clicked(object sender, EventArgs e)
        {
            ResetFileds();
        }
        /// <summary>
        /// Puts the popup back into its warning state with Yes and No shown, and hides it; the
        /// image tap and delete handlers call this before showing it again.
        /// </summary>
        void ResetFileds()
        {
            this.lblYes.IsEnabled = this.lblNo.IsEnabled = true;
            this.lblYes.IsVisible = this.lblNo.IsVisible = true;
            this.btnClose.IsVisible = false;
            this.imgLogo.IsVisible = false;
            this.lblConfirmation.Text = "Warning !";
            this.lblMessageText.Text = "The selected leave will be cancelled. Do you want to continue?";
            this.activityIndicator.IsVisible = false;
            this.activityIndicator.IsRunning = false;
            this.popupLoadingView.IsVisible = false;

        }

		private void StackTapGestureRecognizer_Tapped(object sender, EventArgs e)
		{
            // A direct cast, so a binding context of another type throws InvalidCastException here
            // instead of yielding null.
            var abs = (AbsencesApprovedStatus) (sender as StackLayout).BindingContext;
            this.absencesApprovedStatus = abs;
            // Unlike the other openers, this one shows the popup without resetting it first.
            popupLoadingView.IsVisible = true;
        }
	}
}

/*
 * Validates a leave request form, confirms it, and sends it through the view model as a submit or
 * a save, then shows the outcome in popups. Validation depends on Country, abs_type and
 * CustomCategory, and stops at the first failing rule, which it reports in AlertPopupView. A
 * submit passes validation, opens popupView, and on Yes sends SubmitAbsNotCommonRequest when MPM
 * is set or SubmitAbsenceRequest otherwise. A save sends straight away with action type SAVED. The
 * close handlers leave the page only when ViewModel.Result matches one of two exact success texts,
 * and the date handlers keep ViewModel's yyyy-MM-dd date strings in step with the pickers.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.Models;
using JalveTo.Helper;
using JalveTo.Helper.Controls;

namespace JalveTo
{
    public partial class LeaveRequest : ContentPage
    {
        /// <summary>
        /// Validates the form for a submit and, if every rule passes, opens the confirmation popup
        /// (popupView) without sending anything; sending happens in YesLabel_Clicked. Each failure
        /// shows AlertPopupView with one message in lblError, so only the first failing rule is
        /// reported. Country and CustomCategory are matched as exact strings, while abs_type is
        /// mostly tested with Contains.
        /// </summary>
        private async void SubmitButtonClicked(object sender, EventArgs e)
        {
            // Read once and reused by every comment check below; a null Text counts as blank for
            // string.IsNullOrWhiteSpace.
            var comment = CommentBox.Text;

            // Types containing Paternity, Maternity or Miscarriage take their own branch, which
            // checks the India actual pickers or the Malaysian planned and actual pickers instead
            // of the ordinary start and end pickers, and which ends by setting MPM. Example:
            // abs_type "Maternity Leave", Country "India", actual end on the same day as actual
            // start: the <= test fails and the end-date error is shown.
            if ((ViewModel.abs_type.Contains("Paternity") || ViewModel.abs_type.Contains("Maternity") || ViewModel.abs_type.Contains("Miscarriage")))
            {
                // Using <= rejects a same-day range, so the end must be at least one day after the
                // start.
                if (actualEndDatePicker.Date <= actualStartDatePicker.Date && ViewModel.Country == "India")
                {
                    AlertPopupView.IsVisible = true;
                    lblError.Text = "End date should be greater than start date";
                }
                else if (ViewModel.Country == "Malaysia" && MYSPlanEndDatePicker.Date <= MYSPlanStartDatePicker.Date)
                {
                    // Malaysia checks the planned dates before the actual dates, so when both
                    // ranges are wrong only the planned-date message appears.
                    AlertPopupView.IsVisible = true;
                    lblError.Text = "Planned end date should be greater than planned start date";
                }
                else if (ViewModel.Country == "Malaysia" && MYSActualEndDatepicker.Date <= MYSActualStartDatepicker.Date)
                {
                    AlertPopupView.IsVisible = true;
                    lblError.Text = "Actual end date should be greater than actual start date";
                }
                else
                {
                    // Within this branch only Mexico requires a comment; the literal "Your
                    // Comments" counts as no comment, just like blank text.
                    if (ViewModel.Country == "Mexico")
                    {
                        if (string.IsNullOrWhiteSpace(comment) || comment == "Your Comments")
                        {
                            AlertPopupView.IsVisible = true;
                            lblError.Text = "Please enter comments";
                            return;
                        }
                    }
                    lblMessageText.Text = "Your leave request will be submitted.Do you want to continue ?";
                    // MPM is the flag that makes YesLabel_Clicked send through
                    // SubmitAbsNotCommonRequest. It stays set until NoLabel_Clicked clears it, or
                    // BtnClose_Clicked clears it after a failed submit.
                    ViewModel.MPM = true;
                    popupView.IsVisible = true;
                }
                
            }
            //Philippines
            else if (endDatePicker.Date <= startDatePicker.Date && ViewModel.Country == "Philippines")
            {
                // The Philippines rejects end <= start even for single-day requests, while the
                // next rule applies the same check to other countries only when IsSingleDay is
                // false.
                AlertPopupView.IsVisible = true;
                lblError.Text = "End date should be greater than start date";

            }
            else if (ViewModel.IsSingleDay == false && endDatePicker.Date <= startDatePicker.Date && ViewModel.Country != "Philippines")
            {
                // For a single-day request outside the Philippines the date comparison is skipped,
                // because SingleDayTapped makes the end picker copy the start date.
                AlertPopupView.IsVisible = true;
                lblError.Text = "End date should be greater than start date";
            }
            else if (ViewModel.Country == "United States" && ViewModel.CustomCategory == "Non Exempt" && !ViewModel.abs_type.Contains("Bereavement") && string.IsNullOrWhiteSpace(VotingLeaveStart.Text))
            {
                // Non Exempt staff in the United States must fill the duration fields for every
                // type except those containing Bereavement. The start duration is always required;
                // the end duration (next rule) is required only for multi-day requests. Example:
                // "Sick Leave", single day, VotingLeaveStart blank gives this message before the
                // reason check further down is reached.
                AlertPopupView.IsVisible = true;
                lblError.Text = "Please enter start date duration";
            }
            else if (ViewModel.Country == "United States" && ViewModel.CustomCategory == "Non Exempt" && !ViewModel.abs_type.Contains("Bereavement") && string.IsNullOrWhiteSpace(VotingLeaveEnd.Text) && ViewModel.IsSingleDay == false)
            {
                AlertPopupView.IsVisible = true;
                lblError.Text = "Please enter end date duration";
            }
            else 
            {
                // Exempt and Executive staff in the United States need durations only for types
                // containing LWOP or Voting. Each check returns at once, so the order is LWOP
                // start, LWOP end, Voting start, Voting end. Example: "Voting Leave" over several
                // days with the start filled and the end blank stops at the Voting end check.
                if (ViewModel.Country == "United States")
                {
                    if (ViewModel.CustomCategory == "Exempt" || ViewModel.CustomCategory == "Executive")
                    {
                        if (ViewModel.abs_type.Contains("LWOP") && (string.IsNullOrWhiteSpace(VotingLeaveStart.Text)))
                        {
                            AlertPopupView.IsVisible = true;
                            lblError.Text = "Please enter start date duration";
                            return;
                        }
                    }
                }

                if (ViewModel.Country == "United States")
                {
                    if (ViewModel.CustomCategory == "Exempt" || ViewModel.CustomCategory == "Executive")
                    {
                        if (ViewModel.abs_type.Contains("LWOP") && string.IsNullOrWhiteSpace(VotingLeaveEnd.Text) && ViewModel.IsSingleDay == false)
                        {
                            AlertPopupView.IsVisible = true;
                            lblError.Text = "Please enter end date duration";
                            return;
                        }
                    }
                }

                if (ViewModel.Country == "United States")
                {
                    if (ViewModel.CustomCategory == "Exempt" || ViewModel.CustomCategory == "Executive")
                    {
                        if (ViewModel.abs_type.Contains("Voting") && (string.IsNullOrWhiteSpace(VotingLeaveStart.Text)))
                        {
                            AlertPopupView.IsVisible = true;
                            lblError.Text = "Please enter start date duration";
                            return;
                        }
                    }
                }

                if (ViewModel.Country == "United States")
                {
                    if (ViewModel.CustomCategory == "Exempt" || ViewModel.CustomCategory == "Executive")
                    {
                        if (ViewModel.abs_type.Contains("Voting") && string.IsNullOrWhiteSpace(VotingLeaveEnd.Text) && ViewModel.IsSingleDay == false)
                        {
                            AlertPopupView.IsVisible = true;
                            lblError.Text = "Please enter end date duration";
                            return;
                        }
                    }
                }

                // Canada checks the end duration before the start duration, the reverse of the
                // United States order, so a multi-day Voting request with both fields blank shows
                // the end message.
                if (ViewModel.Country == "Canada" && ViewModel.abs_type.Contains("Voting") && string.IsNullOrWhiteSpace(VotingLeaveEnd.Text) && ViewModel.IsSingleDay == false)
                {
                    AlertPopupView.IsVisible = true;
                    lblError.Text = "Please enter end date duration";
                }
                else if (ViewModel.Country == "Canada" && ViewModel.abs_type.Contains("Voting") && string.IsNullOrWhiteSpace(VotingLeaveStart.Text))
                {
                    AlertPopupView.IsVisible = true;
                    lblError.Text = "Please enter start date duration";
                }
                else if(ViewModel.Country == "Philippines" && ViewModel.abs_type.Contains("Sick") && Reasons.SelectedItem==null)
                {
                    // The Philippines matches any type containing Sick, while the United States
                    // rule below needs the fuller text Sick Leave. Reasons.SelectedItem is null
                    // when no reason has been picked.
                    AlertPopupView.IsVisible = true;
                    lblError.Text = "You must provide an absence reason for this absence type";
                }
                else if (ViewModel.Country == "United States" && ViewModel.abs_type.Contains("Sick Leave") && Reasons.SelectedItem == null)
                {
                    AlertPopupView.IsVisible = true;
                    lblError.Text = "You must provide an absence reason for this absence type";
                }
                else
                {
                    // Comment rules run only after the reason rules. United States types
                    // containing Vacation, Philippine types containing Sick or Parent, and every
                    // Mexican type need a comment that is not blank and not the literal "Your
                    // Comments".
                    if (ViewModel.Country == "United States" && ViewModel.abs_type.Contains("Vacation"))
                    {
                        if (string.IsNullOrWhiteSpace(comment) || comment == "Your Comments")
                        {
                            AlertPopupView.IsVisible = true;
                            lblError.Text = "Please enter comments";
                            return;
                        }
                    }
                    if (ViewModel.Country == "Philippines")
                    {
                        if(ViewModel.abs_type.Contains("Sick") || ViewModel.abs_type.Contains("Parent"))
                        {
                            if (string.IsNullOrWhiteSpace(comment) || comment == "Your Comments")
                            {
                                AlertPopupView.IsVisible = true;
                                lblError.Text = "Please enter comments";
                                return;
                            }
                        }
                        
                    }
                    if (ViewModel.Country == "Mexico")
                    {
                        if (string.IsNullOrWhiteSpace(comment) || comment == "Your Comments")
                        {
                            AlertPopupView.IsVisible = true;
                            lblError.Text = "Please enter comments";
                            return;
                        }
                    }

                    // This is exact equality: only abs_type "LWOP Leave" in Canada gets the
                    // balance-usage warning, and any other wording, even one containing LWOP, gets
                    // the standard prompt. MPM is not set on this path, so YesLabel_Clicked will
                    // call SubmitAbsenceRequest.
                    if (ViewModel.Country == "Canada" && ViewModel.abs_type == "LWOP Leave")
                    {
                        lblMessageText.Text = "If you record this absence, your Vacation/Sick Leave balance will be utilized first if any before deducting from the LWOP Leave.";
                    }
                    else
                    {
                        lblMessageText.Text = "Your leave request will be submitted. Do you want to continue ?";
                    }
                    // No request is sent here; the popup waits for YesLabel_Clicked or
                    // NoLabel_Clicked.
                    popupView.IsVisible = true;

                }
            }

        }

        /// <summary>
        /// Runs when the user confirms the popup. It disables and hides the Yes/No labels so a
        /// second tap cannot send the request again, awaits one of two view model calls chosen by
        /// MPM with action type SUBMITTED, and then turns the same popup into a result panel. Only
        /// the returned string decides success or error, while the text shown in both cases is
        /// ViewModel.Result.
        /// </summary>
        private async void YesLabel_Clicked(object sender, EventArgs e)
        {
            var comment = CommentBox.Text;
            string output = string.Empty;

            activityIndicator.IsVisible = true;
            activityIndicator.IsRunning = true;
            lblYes.IsEnabled = false;
            lblNo.IsEnabled = false;
            lblYes.IsVisible = false;
            lblNo.IsVisible = false;
            lblMessageText.Text = "Your leave request is being processed. Please wait.";

            if(ViewModel.MPM)
            {
                // Null or empty identifiers are turned into empty strings, so the view model call
                // always receives non-null arguments.
                var unsNo = ViewModel.PAbsenceEntryId;
                var mpmNo = ViewModel.PAbsenceMaternityId;
                var dId = ViewModel.ApprovedStatusCD;

                if (string.IsNullOrEmpty(mpmNo))
                {
                    mpmNo = "";
                }
                if(string.IsNullOrEmpty(unsNo))
                {
                    unsNo = "";
                }
                if(string.IsNullOrEmpty(dId))
                {
                    dId = "";
                }
                
                var actionType = "SUBMITTED";

                // On this path a selected reason is sent only for Poland; every other country
                // sends an empty reason even when one is picked.
                if(ViewModel.Country == "Poland")
                {
                    if(Reasons.SelectedItem == null)
                    {
                        reason = "";
                    }
                    else
                    {
                        reason = Reasons.SelectedItem.ToString();
                    }
                }
                else
                {
                    reason = "";
                }

                if(comment == null)
                {
                    comment = "";
                }
                
                // The Yes/No labels stay disabled while this awaits and until ResetFields
                // re-enables them.
                output = await ViewModel.SubmitAbsNotCommonRequest(actionType, comment, unsNo, mpmNo, dId, reason);
            }
            else
            {
                var dId = ViewModel.ApprovedStatusCD;
                var unsNo = ViewModel.PAbsenceEntryId;

                // Missing times default to 9:00 and 17:00. They are written back into the view
                // model, so they remain for later saves or submits on this page.
                if (string.IsNullOrEmpty(ViewModel.StartTime))
                {
                    ViewModel.StartTime = "9:00";
                }

                if (string.IsNullOrEmpty(ViewModel.EndTime))
                {
                    ViewModel.EndTime = "17:00";
                }

                if (string.IsNullOrEmpty(unsNo))
                {
                    unsNo = "";
                }

                if (string.IsNullOrEmpty(dId))
                {
                    dId = "";
                }
                // Unlike the MPM path, a selected reason is sent whatever the country.
                var reasonD2 = Reasons.SelectedItem;
                if (reasonD2 == null)
                {
                    reason = "";
                }
                else
                {
                    reason = Reasons.SelectedItem.ToString();
                }
                var actionTypeD = "SUBMITTED";

                if (comment == null)
                {
                    comment = "";
                }
                output = await ViewModel.SubmitAbsenceRequest(actionTypeD, comment, reason, unsNo, dId);

            }

            // The close button and logo appear for both outcomes; BtnClose_Clicked then decides
            // whether to leave the page.
            imgLogo.IsVisible = true;
            btnClose.IsVisible = true;
            lblYes.IsVisible = false;
            lblNo.IsVisible = false;



            // An empty output means success. Example: output "" shows approvedImg.png and
            // "Success"; any non-empty output shows rejectedImg.png and "Error", with
            // ViewModel.Result as the message either way.
            if(string.IsNullOrEmpty(output))
            {
                imgLogo.Source = "approvedImg.png";
                lblConfirmation.Text = "Success";
                lblMessageText.Text = ViewModel.Result;
            }
            else
            {
                imgLogo.Source = "rejectedImg.png";
                lblConfirmation.Text = "Error";
                lblMessageText.Text = ViewModel.Result;
            }

            activityIndicator.IsVisible = false;
            activityIndicator.IsRunning = false;

            

        }

        /// <summary>
        /// Declining clears MPM, so a later submit of another type does not reuse the
        /// SubmitAbsNotCommonRequest path. It then restores the popup to its question state and
        /// hides it.
        /// </summary>
        private void NoLabel_Clicked(object sender, EventArgs e)
        {
            ViewModel.MPM = false;
            ResetFields();

        }

        /// <summary>
        /// Leaves the page only when Result equals one of the two exact success texts. Any other
        /// text, including a differently worded success, keeps the user on the form with MPM
        /// cleared and the popup reset, so they can correct the form and resubmit.
        /// </summary>
        private void BtnClose_Clicked(object sender, EventArgs e)
        {
            if ((ViewModel.Result == "Absence entry was submitted.") || 
                (ViewModel.Result == "Your changes were saved."))
            {
                Navigation.PopAsync();
            }
            else
            {
                AbsenceView.IsVisible = true;
                popupView.IsVisible = false;
                ViewModel.MPM = false;
                ResetFields();
            }
        }
        
        //AlertCloseBtn
        private void AlertBtnClose_Clicked(object sender, EventArgs e)
        {
            // Result may still hold text from an earlier request; if it is one of the two success
            // texts, closing this alert also pops the page.
            if ((ViewModel.Result == "Absence entry was submitted.") ||
                (ViewModel.Result == "Your changes were saved."))
            {
                Navigation.PopAsync();
            }
            else
            {
                AbsenceView.IsVisible = true;
                AlertPopupView.IsVisible = false;
            }

        }

        /// <summary>
        /// Makes the same decision for the save result popup, but unlike BtnClose_Clicked it does
        /// not touch MPM or call ResetFields.
        /// </summary>
        private void SaveBtnClose_Clicked(object sender, EventArgs e)
        {
            if ((ViewModel.Result == "Absence entry was submitted.") ||
                (ViewModel.Result == "Your changes were saved."))
            {
                Navigation.PopAsync();
            }
            else
            {
                AbsenceView.IsVisible = true;
                SavePopupView.IsVisible = false;
            }
            
        }

        /// <summary>
        /// Returns popupView to its question state (labels enabled and shown, spinner, logo and
        /// close button hidden, title and prompt restored) and hides it. YesLabel_Clicked changes
        /// all of these, so this must run before the popup is shown again.
        /// </summary>
        private void ResetFields()
        {
            lblYes.IsEnabled = true;
            lblNo.IsEnabled = true;
            lblYes.IsVisible = true;
            lblNo.IsVisible = true;
            btnClose.IsVisible = false;
            imgLogo.IsVisible = false;
            lblConfirmation.Text = "Confirmation";
            lblMessageText.Text = "Your leave request will be submitted. Do you want to continue ?";
            activityIndicator.IsVisible = false;
            activityIndicator.IsRunning = false;
            popupView.IsVisible = false;
        }

        /// <summary>
        /// Hides only AbsenceView; the close handlers make it visible again.
        /// </summary>
        public void HideViews()
        {
            AbsenceView.IsVisible = false;
        }

        /// <summary>
        /// Validates like SubmitButtonClicked but sends at once with action type SAVED, with no
        /// confirmation popup, and reports the outcome in SavePopupView. The view model call is
        /// chosen from abs_type directly rather than through MPM. The comment, identifiers and
        /// selected reason are captured before any validation runs.
        /// </summary>
        private async void SaveButtonClicked(object sender, EventArgs e)
        {
            var comment = CommentBox.Text;
            var unsNo = ViewModel.PAbsenceEntryId;
            var mpmNo = ViewModel.PAbsenceMaternityId;
            var item = Reasons.SelectedItem;
            string output = string.Empty;

            if (ViewModel.abs_type.Contains("Paternity") || ViewModel.abs_type.Contains("Maternity") || ViewModel.abs_type.Contains("Miscarriage"))
            {
                // Only Mexico requires a comment in this branch; the date rules that follow apply
                // only to India and Malaysia.
                if (ViewModel.Country == "Mexico")
                {
                    if (string.IsNullOrWhiteSpace(comment) || comment == "Your Comments")
                    {
                        AlertPopupView.IsVisible = true;
                        lblError.Text = "Please enter comments";
                        return;
                    }
                }
                if (actualEndDatePicker.Date <= actualStartDatePicker.Date && ViewModel.Country == "India")
                {
                    AlertPopupView.IsVisible = true;
                    lblError.Text = "End date should be greater than start date";
                }
                else if (ViewModel.Country == "Malaysia" && MYSPlanEndDatePicker.Date <= MYSPlanStartDatePicker.Date)
                {
                    AlertPopupView.IsVisible = true;
                    lblError.Text = "Planned end date should be greater than planned start date";
                }
                else if (ViewModel.Country == "Malaysia" && MYSActualEndDatepicker.Date <= MYSActualStartDatepicker.Date)
                {
                    AlertPopupView.IsVisible = true;
                    lblError.Text = "Actual end date should be greater than actual start date";
                }
                else
                {
                    var dId = ViewModel.ApprovedStatusCD;

                    if (string.IsNullOrEmpty(mpmNo))
                    {
                        mpmNo = "";
                    }
                    if (string.IsNullOrEmpty(unsNo))
                    {
                        unsNo = "";
                    }
                    if (string.IsNullOrEmpty(dId))
                    {
                        dId = "";
                    }

                    var actionTypeD = "SAVED";

                    if (comment == null)
                    {
                        comment = "";
                    }
                    // On this path Poland alone takes the picked reason.
                    if(ViewModel.Country=="Poland")
                    {
                        if (item == null)
                        {
                            reason = "";
                        }
                        else
                        {
                            reason = Reasons.SelectedItem.ToString();
                        }
                    }
                    

                    output = await ViewModel.SubmitAbsNotCommonRequest(actionTypeD, comment, unsNo, mpmNo, dId, reason);
                    // The save popup appears only after the call returns. Success means an empty
                    // output, as in YesLabel_Clicked.
                    SavePopupView.IsVisible = true;
                    imgLogoSuccess.IsVisible = true;
                    btnSaveClose.IsVisible = true;

                    if (string.IsNullOrEmpty(output))
                    {
                        imgLogoSuccess.Source = "approvedImg.png";
                        lblSuccess.Text = "Success";
                        lblText.Text = ViewModel.Result;
                    }
                    else
                    {
                        imgLogoSuccess.Source = "rejectedImg.png";
                        lblSuccess.Text = "Error";
                        lblText.Text = ViewModel.Result;
                    }
                }
                
            }
            //Philippines
            else if (endDatePicker.Date <= startDatePicker.Date && ViewModel.Country == "Philippines")
            {
                AlertPopupView.IsVisible = true;
                lblError.Text = "End date should be greater than start date";

            }
            else if (ViewModel.IsSingleDay == false && endDatePicker.Date <= startDatePicker.Date && ViewModel.Country != "Philippines")
            {
                AlertPopupView.IsVisible = true;
                lblError.Text = "End date should be greater than start date";
            }
            else if (ViewModel.Country == "United States" && ViewModel.CustomCategory == "Non Exempt" && !ViewModel.abs_type.Contains("Bereavement") && string.IsNullOrWhiteSpace(VotingLeaveStart.Text))
            {
                AlertPopupView.IsVisible = true;
                lblError.Text = "Please enter start date duration";
            }
            else if (ViewModel.Country == "United States" && ViewModel.CustomCategory == "Non Exempt" && !ViewModel.abs_type.Contains("Bereavement") && string.IsNullOrWhiteSpace(VotingLeaveEnd.Text) && ViewModel.IsSingleDay == false)
            {
                AlertPopupView.IsVisible = true;
                lblError.Text = "Please enter end date duration";
            }
            else 
            {
                // The United States duration rules, Canada Voting rules, reason rules and comment
                // rules below repeat those in SubmitButtonClicked in the same order. A change to
                // one handler's rules usually needs the same change in the other.
                if (ViewModel.Country == "United States")
                {
                    if (ViewModel.CustomCategory == "Exempt" || ViewModel.CustomCategory == "Executive")
                    {
                        if (ViewModel.abs_type.Contains("LWOP") && (string.IsNullOrWhiteSpace(VotingLeaveStart.Text)))
                        {
                            AlertPopupView.IsVisible = true;
                            lblError.Text = "Please enter start date duration";
                            return;
                        }
                    }
                }

                if (ViewModel.Country == "United States")
                {
                    if (ViewModel.CustomCategory == "Exempt" || ViewModel.CustomCategory == "Executive")
                    {
                        if (ViewModel.abs_type.Contains("LWOP") && string.IsNullOrWhiteSpace(VotingLeaveEnd.Text) && ViewModel.IsSingleDay == false)
                        {
                            AlertPopupView.IsVisible = true;
                            lblError.Text = "Please enter end date duration";
                            return;
                        }
                    }
                }

                if (ViewModel.Country == "United States")
                {
                    if (ViewModel.CustomCategory == "Exempt" || ViewModel.CustomCategory == "Executive")
                    {
                        if (ViewModel.abs_type.Contains("Voting") && (string.IsNullOrWhiteSpace(VotingLeaveStart.Text)))
                        {
                            AlertPopupView.IsVisible = true;
                            lblError.Text = "Please enter start date duration";
                            return;
                        }
                    }
                }

                if (ViewModel.Country == "United States")
                {
                    if (ViewModel.CustomCategory == "Exempt" || ViewModel.CustomCategory == "Executive")
                    {
                        if (ViewModel.abs_type.Contains("Voting") && string.IsNullOrWhiteSpace(VotingLeaveEnd.Text) && ViewModel.IsSingleDay == false)
                        {
                            AlertPopupView.IsVisible = true;
                            lblError.Text = "Please enter end date duration";
                            return;
                        }
                    }
                }

                if (ViewModel.Country == "Canada" && ViewModel.abs_type.Contains("Voting") && string.IsNullOrWhiteSpace(VotingLeaveEnd.Text) && ViewModel.IsSingleDay == false)
                {
                    AlertPopupView.IsVisible = true;
                    lblError.Text = "Please enter end date duration";
                }
                else if (ViewModel.Country == "Canada" && ViewModel.abs_type.Contains("Voting") && string.IsNullOrWhiteSpace(VotingLeaveStart.Text))
                {
                    AlertPopupView.IsVisible = true;
                    lblError.Text = "Please enter start date duration";
                }
                else if (ViewModel.Country == "Philippines" && ViewModel.abs_type.Contains("Sick") && Reasons.SelectedItem == null)
                {
                    AlertPopupView.IsVisible = true;
                    lblError.Text = "You must provide an absence reason for this absence type";
                }
                else if (ViewModel.Country == "United States" && ViewModel.abs_type.Contains("Sick Leave") && Reasons.SelectedItem == null)
                {
                    AlertPopupView.IsVisible = true;
                    lblError.Text = "You must provide an absence reason for this absence type";
                }
                else
                {
                    if (ViewModel.Country == "United States" && ViewModel.abs_type.Contains("Vacation"))
                    {
                        if (string.IsNullOrWhiteSpace(comment) || comment == "Your Comments")
                        {
                            AlertPopupView.IsVisible = true;
                            lblError.Text = "Please enter comments";
                            return;
                        }
                    }
                    if (ViewModel.Country == "Philippines")
                    {
                        if (ViewModel.abs_type.Contains("Sick") || ViewModel.abs_type.Contains("Parent"))
                        {
                            if (string.IsNullOrWhiteSpace(comment) || comment == "Your Comments")
                            {
                                AlertPopupView.IsVisible = true;
                                lblError.Text = "Please enter comments";
                                return;
                            }
                        }
                        
                    }
                    if (ViewModel.Country == "Mexico")
                    {
                        if (string.IsNullOrWhiteSpace(comment) || comment == "Your Comments")
                        {
                            AlertPopupView.IsVisible = true;
                            lblError.Text = "Please enter comments";
                            return;
                        }
                    }

                    // The time defaults and empty-string handling match the SubmitAbsenceRequest
                    // path of YesLabel_Clicked; no Canada LWOP warning is shown when saving.
                    var dId = ViewModel.ApprovedStatusCD;

                    if (string.IsNullOrEmpty(ViewModel.StartTime))
                    {
                        ViewModel.StartTime = "9:00";
                    }

                    if (string.IsNullOrEmpty(ViewModel.EndTime))
                    {
                        ViewModel.EndTime = "17:00";
                    }

                    if (string.IsNullOrEmpty(unsNo))
                    {
                        unsNo = "";
                    }

                    if (string.IsNullOrEmpty(dId))
                    {
                        dId = "";
                    }

                    // item was captured at the start of the method. As in YesLabel_Clicked, any
                    // selected reason is sent whatever the country.
                    if (item == null)
                    {
                        reason = "";
                    }
                    else
                    {
                        reason = Reasons.SelectedItem.ToString();
                    }
                    var actionTypeD = "SAVED";

                    if (comment == null)
                    {
                        comment = "";
                    }

                    output = await ViewModel.SubmitAbsenceRequest(actionTypeD, comment, reason, unsNo, dId);
                    SavePopupView.IsVisible = true;
                    imgLogoSuccess.IsVisible = true;
                    btnSaveClose.IsVisible = true;

                    if (string.IsNullOrEmpty(output))
                    {
                        imgLogoSuccess.Source = "approvedImg.png";
                        lblSuccess.Text = "Success";
                        lblText.Text = ViewModel.Result;
                    }
                    else
                    {
                        imgLogoSuccess.Source = "rejectedImg.png";
                        lblSuccess.Text = "Error";
                        lblText.Text = ViewModel.Result;
                    }
                }
            }
           
        }

        /// <summary>
        /// Only shows the cancel confirmation; the page is left only when YesCancelLabel_Clicked
        /// pops it.
        /// </summary>
        private async void CancelButtonClicked(object sender, EventArgs e)
        {
            lblCancelMessage.Text = "Your changes are not saved. If you cancel without saving, then your changes will be lost. Do you want to continue ?";
            popupCancelView.IsVisible = true;

        }

        /// <summary>
        /// Pops the page without calling either view model request method, so form values are not
        /// sent.
        /// </summary>
        private async void YesCancelLabel_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }

        /// <summary>
        /// Restores the cancel popup's labels and texts and hides it, leaving the form unchanged.
        /// </summary>
        private async void NoCancelLabel_Clicked(object sender, EventArgs e)
        {
            lblCancelYes.IsEnabled = true;
            lblCancelNo.IsEnabled = true;
            lblAlertYes.IsVisible = true;
            lblCancelNo.IsVisible = true;
            lblCancel.Text = "Confirmation";
            lblCancelMessage.Text = "Your changes are not saved. If you cancel without saving, then your changes will be lost. Do you want to continue ?";
            popupCancelView.IsVisible = false;
        }

        /// <summary>
        /// Acts on IsSingleDay as it stands after ViewModel.SingleDayTapped returns. In single-day
        /// mode the end picker and EndDate copy the start, and the end picker and end duration are
        /// disabled, so the multi-day end rules in the submit and save handlers are skipped.
        /// Leaving single-day mode re-enables both and moves the end picker to today.
        /// </summary>
        private void SingleDayTapped(object sender, EventArgs e)
        {
            
            ViewModel.SingleDayTapped();
            if (ViewModel.IsSingleDay)
            {
                var selectedDate = startDatePicker.Date;
                endDatePicker.Date = selectedDate;

                // Both dates are stored as yyyy-MM-dd strings, and this shared format lets
                // EndDateSelected compare them with string equality.
                ViewModel.StartDate = startDatePicker.Date.ToString("yyyy-MM-dd");
                ViewModel.EndDate = ViewModel.StartDate;

                endDatePicker.IsEnabled = false;
                endDatePicker.IsEnabledText = false;
                VotingLeaveEnd.IsEnabled = false;
                // On iOS the picker text is set to black in both states; other platforms keep
                // their own styling.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    endDatePicker.TextColor = Xamarin.Forms.Color.Black;
                }
            }
            else
            {

                endDatePicker.IsEnabled = true;
                endDatePicker.IsEnabledText = true;
                endDatePicker.Date = DateTime.Now;
                VotingLeaveEnd.IsEnabled = true;
                if (Device.RuntimePlatform == Device.iOS)
                {
                    endDatePicker.TextColor = Xamarin.Forms.Color.Black;
                }
            }
        }

        /// <summary>
        /// Stores the picked index in the view model; SelectedIndex is -1 when nothing is selected.
        /// Any exception is logged through Config.WriteLogInfo, and the event returns normally.
        /// </summary>
        private void Reason_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                ViewModel.reasons_index = Reasons.SelectedIndex;
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("Reason_SelectedIndexChanged", ex.Message, "", "", "LeaveRequest", "");
            }
        }

        /// <summary>
        /// Copies the start picker into ViewModel.StartDate as yyyy-MM-dd, and in single-day mode
        /// into EndDate as well. DateTime.Parse throws on a null or unparsable EndDate; the catch
        /// then logs the error and skips the rest, so StartDate is not updated.
        /// </summary>
        private async void StartDateSelected(object sender, DateChangedEventArgs e)
        {
            try
            {
                DateTime dt1 = DateTime.Parse(ViewModel.EndDate);
                DateTime dt2 = DateTime.Parse(endDatePicker.Date.ToString());
                // When the end picker shows a date earlier than the stored EndDate, the picker is
                // re-enabled and moved to today.
                if (dt2 < dt1)
                {
                    endDatePicker.IsEnabled = true;
                    endDatePicker.IsEnabledText = true;
                    endDatePicker.Date = DateTime.Now;
                    VotingLeaveEnd.IsEnabled = true;

                }

                ViewModel.StartDate = startDatePicker.Date.ToString("yyyy-MM-dd");
                if (ViewModel.IsSingleDay)
                {
                    ViewModel.EndDate = startDatePicker.Date.ToString("yyyy-MM-dd");
                }

                // These are exact matches. ReloadLWOPDurations runs only for the "Leave Without Pay"
                // type with Non Exempt staff in the United States, and it runs again after every
                // date change.
                if(ViewModel.Country == "United States" && ViewModel.abs_type == "Leave Without Pay" && ViewModel.CustomCategory == "Non Exempt")
                {
                    await ViewModel.ReloadLWOPDurations();
                }
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("StartDateSelected", ex.Message, "", "", "LeaveRequest", "");
            }
        }

        /// <summary>
        /// Keeps ViewModel.EndDate in step with the end picker. If the picked end is before the
        /// stored StartDate, the picker is first reset to today, so EndDate stores today's date
        /// rather than the earlier pick. Example: StartDate on day 10 and an end picked on day 8
        /// move the picker to today, and EndDate becomes today's yyyy-MM-dd.
        /// </summary>
        private async void EndDateSelected(object sender, DateChangedEventArgs e)
        {
            try
            {
                DateTime dt1 = DateTime.Parse(ViewModel.StartDate);
                DateTime dt2 = DateTime.Parse(endDatePicker.Date.ToString());
                if(dt2 < dt1)
                {
                    endDatePicker.IsEnabled = true;
                    endDatePicker.IsEnabledText = true;
                    endDatePicker.Date = DateTime.Now;
                    VotingLeaveEnd.IsEnabled = true;

                }
                ViewModel.EndDate = endDatePicker.Date.ToString("yyyy-MM-dd");
               
                DateTime dt = DateTime.Parse(ViewModel.EndDate);
                
                // For Non Exempt staff outside the United States, the reason picker is disabled
                // when the stored start and end strings are equal (the same day) and enabled for
                // longer ranges. The comparison uses EndDate as just updated above.
                if (ViewModel.CustomCategory == "Non Exempt" && ViewModel.Country != "United States")
                    {
                        if (ViewModel.StartDate == ViewModel.EndDate)
                        {
                            Reasons.IsEnabled = false;
                        }
                        else
                        {
                            Reasons.IsEnabled = true;
                        }
                    }

                // These are the same exact matches as in StartDateSelected; durations reload after
                // the new end date is stored.
                if (ViewModel.Country == "United States" && ViewModel.abs_type == "Leave Without Pay" && ViewModel.CustomCategory == "Non Exempt")
                {
                    await ViewModel.ReloadLWOPDurations();
                }
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("EndDateSelected", ex.Message, "", "", "LeaveRequest", "");
            }
        }

        /// <summary>
        /// On iOS an empty editor is first filled with its placeholder text and colour, and then
        /// any text equal to the placeholder is cleared. Either way the user starts typing into
        /// empty text whenever only the placeholder was showing. The handler treats sender as an
        /// EditorControl.
        /// </summary>
        private void Handle_Focused(object sender, FocusEventArgs e)
        {
            EditorControl entry = sender as EditorControl;

            if (string.IsNullOrEmpty(entry.Text) && Device.RuntimePlatform == Device.iOS)
            {
                entry.Text = entry.Placeholder;
                entry.TextColor = entry.PlaceholderColor;
            }

            if (entry.Text == entry.Placeholder)
            {
                entry.Text = "";
                entry.TextColor = entry.TextColor;
            }
        }

        /// <summary>
        /// On iOS, leaving an empty editor puts the placeholder back as real text in placeholder
        /// colour. After focus leaves, Text may therefore equal the placeholder rather than typed
        /// input.
        /// </summary>
        private void Handle_Unfocused(object sender, FocusEventArgs e)
        {
            EditorControl entry = sender as EditorControl;
            if (string.IsNullOrEmpty(entry.Text) && Device.RuntimePlatform == Device.iOS)
            {
                entry.Text = entry.Placeholder;
                entry.TextColor = entry.PlaceholderColor;
            }
        }

        /// <summary>
        /// Each tap handler queues Focus on the main thread, so the picker opens from the UI
        /// thread.
        /// </summary>
        private void OnTappedStartDate(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(()=> {
                startDatePicker.Focus();
            });
        }
        private void OnTappedEndDate(object sender, EventArgs e)
        {
            // Taps on the end date are ignored in single-day mode, matching the disabled picker
            // set by SingleDayTapped.
            if (!ViewModel.IsSingleDay)
            {
                Device.BeginInvokeOnMainThread(() => {
                    endDatePicker.Focus();
                });
            }
        }
        private void OnTappedActualBirthDate(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() => {
                actualBirthDatePicker.Focus();
            });
        }
        private void OnTappedExpectedBirthDate(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() => {
                expectedBirthDatePicker.Focus();
            });
        }

        private void OnTappedPlannedDate(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() => {
                UKPlannedDatePicker.Focus();
            });
        }

        private void OnTappedPlacementDate(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() => {
                actualPlacementDatePicker.Focus();
            });
        }

        private void OnTappedActualStartDate(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() => {
                actualStartDatePicker.Focus();
            });
        }
        private void OnTappedActualEndDate(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() => {
                actualEndDatePicker.Focus();
            });
        }
    }
}

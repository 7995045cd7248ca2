/*
 * Drives the leave request form: the employee picks an absence type and enters dates, durations
 * and times. Both constructors block until the absence service reports the employee's country and
 * its supported countries, then show one of AbsenceView, CountryView or ServiceDownView. The
 * second constructor also copies a saved absence into the pickers and the view model so it can be
 * edited. A change of absence type either applies at once or, once FirstView is false, waits on a
 * confirmation popup whose Yes and No handlers apply or undo it. The handlers share state through
 * the view model and through previousItems, which records each applied type index.
 */
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace JalveTo
{
    public partial class LeaveRequest : ContentPage
    {
        /// <summary>
        /// Indices of the absence types applied so far, in order. NoAlertLabel_Clicked reads the
        /// last entry to put the picker back when the user declines a change.
        /// </summary>
        List<int> previousItems;
        /// <summary>
        /// The one view model, also set as BindingContext. It carries country, selected type,
        /// dates, durations and view flags that every handler reads and writes.
        /// </summary>
        LeaveRequestVM ViewModel;
        /// <summary>
        /// Set to true only by the constructor that loads a saved absence.
        /// </summary>
        bool isEditMode;
        /// <summary>
        /// The picker that raised a type change waiting for confirmation. It is kept so
        /// YesAlertLabel_Clicked can read its selection after the popup closes.
        /// </summary>
        Xamarin.Forms.Picker selectedItem;
        string reason;

        /// <summary>
        /// A new request: the form is shown when the employee's country is one the absence
        /// service supports, and the first leave type picked is applied at once (FirstView).
        /// </summary>
        public LeaveRequest()
        {
            previousItems = new List<int>();
            InitializeComponent();
            // Wiring must follow InitializeComponent, because the named date pickers are created
            // there and are null before it.
            WireDatePickers();
            // Chained assignment makes the field and the binding context the same object, so
            // bindings see every change the handlers make.
            BindingContext = ViewModel = new LeaveRequestVM();
            // No type is picked yet (-1), which SAVE and SUBMIT check before anything else.
            ViewModel.abs_index = abstype.SelectedIndex;
            // GetAbsenceCountry runs on a thread-pool thread and Wait blocks the constructor until
            // it finishes. Country, AbsenceCountries and NoInternet are therefore set before the
            // visibility choice below reads them.
            var loadCountry = Task.Run(async () => await this.ViewModel.GetAbsenceCountry());
            loadCountry.Wait();
            // An empty title means pages pushed from here show no text beside their back arrow.
            NavigationPage.SetBackButtonTitle(this, "");
            // The choice needs both the supported-country list and the employee's country; if
            // either is missing the lookup is treated as failed.
            if (ViewModel.AbsenceCountries != null && !string.IsNullOrEmpty(ViewModel.Country))
            {
                // Only one of the two views is left visible. For example, a Country found in
                // AbsenceCountries shows AbsenceView and hides CountryView; a Country not in the
                // list does the reverse.
                AbsenceView.IsVisible = ViewModel.AbsenceCountries.Contains(ViewModel.Country);
                CountryView.IsVisible = !AbsenceView.IsVisible;
            }
            else
            {
                // The service-down view appears only when there is a connection. With NoInternet
                // true this sets it hidden.
                ServiceDownView.IsVisible = !ViewModel.NoInternet;
            }
        }

        /// <summary>
        /// Each date picker reports to the form's date handlers (StartDateSelected and
        /// EndDateSelected of LeaveRequest.DateSelection), which keep the dates of every leave type.
        /// </summary>
        void WireDatePickers()
        {
            foreach (var picker in new DatePicker[] { startDatePicker, actualBirthDatePicker, expectedBirthDatePicker, UKPlannedDatePicker, actualPlacementDatePicker, actualStartDatePicker, MYSExpectedChildBirthDatePicker, MYSPlanStartDatePicker, MYSActuaLBirthDatepicker, MYSActualStartDatepicker })
                picker.DateSelected += (s, e) => StartDateSelected(s, (EventArgs)e);
            foreach (var picker in new DatePicker[] { endDatePicker, actualEndDatePicker, MYSPlanEndDatePicker, MYSActualEndDatepicker })
                picker.DateSelected += (s, e) => EndDateSelected(s, (EventArgs)e);
        }

        /// <summary>
        /// Opens the form to edit a saved absence. For a supported country it skips type selection,
        /// shows the detail and final sections with Save instead of Submit, and loads savedHistory
        /// into the pickers and the view model. A null savedHistory shows the service-down view, an
        /// unsupported country shows CountryView, and a failed lookup shows ServiceDownView or,
        /// with no internet, none of the three.
        /// </summary>
        public LeaveRequest(AbsencesApprovedStatus savedHistory)
        {
            previousItems = new List<int>();
            InitializeComponent();
            WireDatePickers();
            BindingContext = ViewModel = new LeaveRequestVM();

            var loadCountry = Task.Run(async () => await this.ViewModel.GetAbsenceCountry());
            loadCountry.Wait();
            NavigationPage.SetBackButtonTitle(this, "");
            // Set before any check, so it is true even when the form ends up hidden.
            isEditMode = true;
            if (ViewModel.AbsenceCountries != null && !string.IsNullOrEmpty(ViewModel.Country))
            {
                if (ViewModel.AbsenceCountries.Contains(ViewModel.Country))
                {
                    ServiceDownView.IsVisible = false;
                    AbsenceView.IsVisible = true;
                    CountryView.IsVisible = false;
                    // With FirstView false, any later type change goes through the confirmation
                    // popup in AbsType_SelectedIndexChanged instead of applying at once.
                    ViewModel.FirstView = false;
                    ViewModel.DetailView = true;
                    ViewModel.FinalView = true;
                    SubmitView.IsVisible = false;
                    SaveView.IsVisible = true;
                    if (savedHistory != null)
                    {//Datepicker for usa and uk edit.
                        // The type name goes to the view model's AbsTypeView and to the on-screen
                        // label in one chained assignment.
                        ViewModel.AbsTypeView = AbsenceTypeView.Text = savedHistory.absenceType;
                        ViewModel.Status = savedHistory.absenceStatusCd;
                        AbsenceStatus.Text = savedHistory.absenceStatusCd;
                        ViewModel.AbsSaveType = savedHistory.absenceType;
                        ViewModel.SavedReason = savedHistory.absenceReason;
                        ViewModel.abs_type = savedHistory.absenceType;
                        // Sections for the saved type and country are chosen before any picker is
                        // filled below.
                        ViewModel.ViewVisiblity(savedHistory.absenceType.ToString(), ViewModel.Country);
                        ViewModel.PAbsenceEntryId = savedHistory.PAbsenceEntryId;
                        ViewModel.PAbsenceMaternityId = savedHistory.PAbsenceMaternityId;
                        // The edited request is marked AWAITING. The saved absenceStatusCd stays
                        // in Status and in the status label.
                        ViewModel.ApprovedStatusCD = "AWAITING";
                        if (!string.IsNullOrEmpty(savedHistory.comments))
                        {
                            CommentBox.Text = savedHistory.comments;
                        }
                        // Types whose name contains Maternity, Paternity or Miscarriage use the
                        // birth, planned and actual date pickers; every other type takes the
                        // start/end path below. Contains is case-sensitive, so a lower-case name
                        // falls to the other branch.
                        if ((savedHistory.absenceType.Contains("Maternity") || savedHistory.absenceType.Contains("Paternity") || savedHistory.absenceType.Contains("Miscarriage")))
                        {
                            // Malaysia has its own MYS pickers; every other country uses the UK
                            // pickers in the else branch.
                            if (ViewModel.Country == "Malaysia")
                            {
                                // A date is copied only when the saved text is present.
                                // Convert.ToDateTime parses it with the current culture, and .Date
                                // drops any time part before the picker and the view model get it.
                                // The view model holds the text as yyyy-MM-dd. Text that cannot be
                                // parsed throws FormatException, which nothing here catches.
                                if (!string.IsNullOrEmpty(savedHistory.actualChildBirthDate))
                                {
                                    MYSActuaLBirthDatepicker.Date = Convert.ToDateTime(savedHistory.actualChildBirthDate).Date;
                                    ViewModel.ActualBirthDate = MYSActuaLBirthDatepicker.Date.ToString("yyyy-MM-dd");
                                }
                                if (!string.IsNullOrEmpty(savedHistory.expectedChildBirthDate))
                                {
                                    MYSExpectedChildBirthDatePicker.Date = Convert.ToDateTime(savedHistory.expectedChildBirthDate).Date;
                                    ViewModel.ExpectedBirthDate = MYSExpectedChildBirthDatePicker.Date.ToString("yyyy-MM-dd");
                                }
                                if (!string.IsNullOrEmpty(savedHistory.plannedStartDate))
                                {
                                    MYSPlanStartDatePicker.Date = Convert.ToDateTime(savedHistory.plannedStartDate).Date;
                                    ViewModel.PlannedStartDate = MYSPlanStartDatePicker.Date.ToString("yyyy-MM-dd");
                                }
                                if (!string.IsNullOrEmpty(savedHistory.plannedReturnDate))
                                {
                                    MYSPlanEndDatePicker.Date = Convert.ToDateTime(savedHistory.plannedReturnDate).Date;
                                    ViewModel.PlannedEndDate = MYSPlanEndDatePicker.Date.ToString("yyyy-MM-dd");
                                }
                                if (!string.IsNullOrEmpty(savedHistory.actualStartDate))
                                {
                                    MYSActualStartDatepicker.Date = Convert.ToDateTime(savedHistory.actualStartDate).Date;
                                    ViewModel.ActualStartDate = MYSActualStartDatepicker.Date.ToString("yyyy-MM-dd");
                                }
                                if (!string.IsNullOrEmpty(savedHistory.actualReturnDate))
                                {
                                    MYSActualEndDatepicker.Date = Convert.ToDateTime(savedHistory.actualReturnDate).Date;
                                    ViewModel.ActualEndDate = MYSActualEndDatepicker.Date.ToString("yyyy-MM-dd");
                                }
                            }
                            else//UK.
                            {
                                // Unlike the Malaysia branch, each missing UK date sets its view
                                // model field to "". Every field therefore ends up as either
                                // yyyy-MM-dd text or empty.
                                if (!string.IsNullOrEmpty(savedHistory.actualChildBirthDate))
                                {
                                    actualBirthDatePicker.Date = Convert.ToDateTime(savedHistory.actualChildBirthDate).Date;
                                    ViewModel.ActualBirthDate = actualBirthDatePicker.Date.ToString("yyyy-MM-dd");
                                }
                                if (string.IsNullOrEmpty(savedHistory.actualChildBirthDate))
                                {
                                    ViewModel.ActualBirthDate = "";
                                }
                                if (!string.IsNullOrEmpty(savedHistory.expectedChildBirthDate))
                                {
                                    expectedBirthDatePicker.Date = Convert.ToDateTime(savedHistory.expectedChildBirthDate).Date;
                                    ViewModel.ExpectedBirthDate = expectedBirthDatePicker.Date.ToString("yyyy-MM-dd");
                                }
                                if (string.IsNullOrEmpty(savedHistory.expectedChildBirthDate))
                                {
                                    ViewModel.ExpectedBirthDate = "";
                                }
                                if (!string.IsNullOrEmpty(savedHistory.plannedStartDate))
                                {
                                    UKPlannedDatePicker.Date = Convert.ToDateTime(savedHistory.plannedStartDate).Date;
                                    ViewModel.PlannedStartDate = UKPlannedDatePicker.Date.ToString("yyyy-MM-dd");
                                }
                                if (string.IsNullOrEmpty(savedHistory.plannedStartDate))
                                {
                                    ViewModel.PlannedStartDate = "";
                                }
                                if (!string.IsNullOrEmpty(savedHistory.plannedReturnDate))
                                {
                                    // The planned return date goes only to the view model; no
                                    // picker in this branch is set from it.
                                    ViewModel.PlannedEndDate = Convert.ToDateTime(savedHistory.plannedReturnDate).Date.ToString("yyyy-MM-dd");
                                }
                                if (string.IsNullOrEmpty(savedHistory.plannedReturnDate))
                                {
                                    ViewModel.PlannedEndDate = "";
                                }
                                // Presence is tested on startDateTime, but the value parsed is
                                // from_Date. The end date below does the same with EndDateTime and
                                // to_Date.
                                if (!string.IsNullOrEmpty(savedHistory.startDateTime))
                                {
                                    actualStartDatePicker.Date = Convert.ToDateTime(savedHistory.from_Date).Date;
                                    ViewModel.ActualStartDate = actualStartDatePicker.Date.ToString("yyyy-MM-dd");
                                }
                                if (string.IsNullOrEmpty(savedHistory.startDateTime))
                                {
                                    ViewModel.ActualStartDate = "";
                                }
                                if (!string.IsNullOrEmpty(savedHistory.EndDateTime))
                                {
                                    actualEndDatePicker.Date = Convert.ToDateTime(savedHistory.to_Date).Date;
                                    ViewModel.ActualEndDate = actualEndDatePicker.Date.ToString("yyyy-MM-dd");
                                }
                                if (string.IsNullOrEmpty(savedHistory.EndDateTime))
                                {
                                    ViewModel.ActualEndDate = "";
                                }
                            }

                        }
                        else
                        {
                            // Non-birth types: start and end dates, optional times, durations, and
                            // the single-day or multi-day layout.
                            if (!string.IsNullOrEmpty(savedHistory.startDateTime))
                            {
                                // The chained assignment gives start_date the DateTime and
                                // StartDate its yyyy-MM-dd text, both from the same picker value.
                                ViewModel.start_date = startDatePicker.Date = Convert.ToDateTime(savedHistory.from_Date).Date;
                                ViewModel.StartDate = startDatePicker.Date.ToString("yyyy-MM-dd");
                            }
                            if (!string.IsNullOrEmpty(savedHistory.EndDateTime))
                            {
                                endDatePicker.Date = Convert.ToDateTime(savedHistory.to_Date).Date;
                                ViewModel.EndDate = endDatePicker.Date.ToString("yyyy-MM-dd");
                            }
                            if (!string.IsNullOrEmpty(savedHistory.EndDateTime))
                            {
                                endDatePicker.Date = Convert.ToDateTime(savedHistory.to_Date).Date;
                                ViewModel.EndDate = endDatePicker.Date.ToString("yyyy-MM-dd");
                            }
                            // Times are copied as raw text to both the entry and the view model,
                            // without parsing.
                            if (!string.IsNullOrEmpty(savedHistory.startTime))
                            {
                                PHLStarttime.Text = savedHistory.startTime;
                                ViewModel.StartTime = savedHistory.startTime;
                            }
                            if (!string.IsNullOrEmpty(savedHistory.EndTime))
                            {
                                PHLEndtime.Text = savedHistory.EndTime;
                                ViewModel.EndTime = savedHistory.EndTime;
                            }
                            // StartDuration gets the saved number plus a unit, and StartDtDuration
                            // keeps the bare number. Outside Poland, "8" becomes "8 Hours". In
                            // Poland, a type without "Half" gets " Day" and one with "Half" gets "
                            // Days", so "0.5" becomes "0.5 Days". The three conditions exclude
                            // each other, so at most one unit is applied per field.
                            if (!string.IsNullOrEmpty(savedHistory.startDateDuration) && ViewModel.Country != "Poland")
                            {
                                ViewModel.StartDuration = (savedHistory.startDateDuration + " Hours");
                                ViewModel.StartDtDuration = savedHistory.startDateDuration;
                            }
                            if (!string.IsNullOrEmpty(savedHistory.endDateDuration) && ViewModel.Country != "Poland")
                            {
                                ViewModel.EndDuration = (savedHistory.endDateDuration + " Hours");
                                ViewModel.EndDtDuration = savedHistory.endDateDuration;
                            }
                            if (!string.IsNullOrEmpty(savedHistory.startDateDuration) && ViewModel.Country == "Poland" && !ViewModel.abs_type.Contains("Half"))
                            {
                                ViewModel.StartDuration = (savedHistory.startDateDuration + " Day");
                                ViewModel.StartDtDuration = savedHistory.startDateDuration;
                            }
                            if (!string.IsNullOrEmpty(savedHistory.endDateDuration) && ViewModel.Country == "Poland" && !ViewModel.abs_type.Contains("Half"))
                            {
                                ViewModel.EndDuration = (savedHistory.endDateDuration + " Day");
                                ViewModel.EndDtDuration = savedHistory.endDateDuration;
                            }
                            if (!string.IsNullOrEmpty(savedHistory.startDateDuration) && ViewModel.Country == "Poland" && ViewModel.abs_type.Contains("Half"))
                            {
                                ViewModel.StartDuration = (savedHistory.startDateDuration + " Days");
                                ViewModel.StartDtDuration = savedHistory.startDateDuration;
                            }
                            if (!string.IsNullOrEmpty(savedHistory.endDateDuration) && ViewModel.Country == "Poland" && ViewModel.abs_type.Contains("Half"))
                            {
                                ViewModel.EndDuration = (savedHistory.endDateDuration + " Days");
                                ViewModel.EndDtDuration = savedHistory.endDateDuration;
                            }
                            //US
                            if (savedHistory.from_Date == savedHistory.to_Date && ViewModel.Country == "United States" && ViewModel.abs_type.Contains("Voting"))
                            {
                                VotingLeaveStart.Text = savedHistory.startDateDuration;
                                VotingLeaveEnd.IsEnabled = false;
                                ViewModel.StartDtDuration = savedHistory.startDateDuration;
                                ViewModel.EndDtDuration = VotingLeaveStart.Text;
                            }
                            if (savedHistory.from_Date == savedHistory.to_Date && ViewModel.Country == "United States" && ViewModel.abs_type.Contains("LWOP"))
                            {
                                VotingLeaveStart.Text = savedHistory.startDateDuration;
                                VotingLeaveEnd.IsEnabled = false;
                                ViewModel.StartDtDuration = savedHistory.startDateDuration;
                                ViewModel.EndDtDuration = VotingLeaveStart.Text;
                            }
                            //US Vacation Non exempt lwop
                            if (savedHistory.from_Date == savedHistory.to_Date && ViewModel.Country == "United States" && ViewModel.CustomCategory == "Non Exempt" && ViewModel.abs_type.Contains("Vacation Leave - Non Exempt"))
                            {
                                VotingLeaveStart.Text = savedHistory.startDateDuration;
                                VotingLeaveEnd.IsEnabled = false;
                                ViewModel.StartDtDuration = savedHistory.startDateDuration;
                                ViewModel.EndDtDuration = VotingLeaveStart.Text;
                            }
                            //US Sick - Non Exempt
                            if (savedHistory.from_Date == savedHistory.to_Date && ViewModel.Country == "United States" && ViewModel.CustomCategory == "Non Exempt" && ViewModel.abs_type.Contains("Sick Leave - Non Exempt"))
                            {
                                VotingLeaveStart.Text = savedHistory.startDateDuration;
                                VotingLeaveEnd.IsEnabled = false;
                                ViewModel.StartDtDuration = savedHistory.startDateDuration;
                                ViewModel.EndDtDuration = VotingLeaveStart.Text;
                            }
                            if (savedHistory.from_Date == savedHistory.to_Date && ViewModel.Country == "Mexico" && ViewModel.abs_type.Contains("Adoption"))
                            {
                                VotingLeaveStart.Text = savedHistory.startDateDuration;
                                VotingLeaveEnd.IsEnabled = false;
                                ViewModel.StartDtDuration = savedHistory.startDateDuration;
                                ViewModel.EndDtDuration = VotingLeaveStart.Text;
                            }
                            if (savedHistory.from_Date == savedHistory.to_Date && ViewModel.Country == "Canada" && ViewModel.abs_type.Contains("Voting"))
                            {
                                VotingLeaveStart.Text = savedHistory.startDateDuration;
                                VotingLeaveEnd.IsEnabled = false;
                                ViewModel.StartDtDuration = savedHistory.startDateDuration;
                                ViewModel.EndDtDuration = VotingLeaveStart.Text;
                            }
                            //US
                            if (savedHistory.from_Date != savedHistory.to_Date && ViewModel.Country == "United States" && ViewModel.abs_type.Contains("Voting"))
                            {
                                VotingLeaveStart.Text = savedHistory.startDateDuration;
                                VotingLeaveEnd.Text = savedHistory.endDateDuration;
                                ViewModel.StartDtDuration = savedHistory.startDateDuration;
                                ViewModel.EndDtDuration = savedHistory.endDateDuration;
                            }
                            if (savedHistory.from_Date != savedHistory.to_Date && ViewModel.Country == "United States" && ViewModel.abs_type.Contains("LWOP"))
                            {
                                VotingLeaveStart.Text = savedHistory.startDateDuration;
                                VotingLeaveEnd.Text = savedHistory.endDateDuration;
                                ViewModel.StartDtDuration = savedHistory.startDateDuration;
                                ViewModel.EndDtDuration = savedHistory.endDateDuration;
                            }
                            //US Vacation Non exempt lwop
                            if (savedHistory.from_Date != savedHistory.to_Date && ViewModel.Country == "United States" && ViewModel.CustomCategory == "Non Exempt" && ViewModel.abs_type.Contains("Vacation Leave - Non Exempt"))
                            {
                                VotingLeaveStart.Text = savedHistory.startDateDuration;
                                VotingLeaveEnd.Text = savedHistory.endDateDuration;
                                ViewModel.StartDtDuration = savedHistory.startDateDuration;
                                ViewModel.EndDtDuration = savedHistory.endDateDuration;
                            }
                            //US - Nonexempt sick leave
                            if (savedHistory.from_Date != savedHistory.to_Date && ViewModel.Country == "United States" && ViewModel.CustomCategory == "Non Exempt" && ViewModel.abs_type.Contains("Sick Leave - Non Exempt"))
                            {
                                VotingLeaveStart.Text = savedHistory.startDateDuration;
                                VotingLeaveEnd.Text = savedHistory.endDateDuration;
                                ViewModel.StartDtDuration = savedHistory.startDateDuration;
                                ViewModel.EndDtDuration = savedHistory.endDateDuration;
                            }
                            if (savedHistory.from_Date != savedHistory.to_Date && ViewModel.Country == "Mexico" && ViewModel.abs_type.Contains("Adoption"))
                            {
                                VotingLeaveStart.Text = savedHistory.startDateDuration;
                                VotingLeaveEnd.Text = savedHistory.endDateDuration;
                                ViewModel.StartDtDuration = savedHistory.startDateDuration;
                                ViewModel.EndDtDuration = savedHistory.endDateDuration;
                            }
                            if (savedHistory.from_Date != savedHistory.to_Date && ViewModel.Country == "Canada" && ViewModel.abs_type.Contains("Voting"))
                            {
                                VotingLeaveStart.Text = savedHistory.startDateDuration;
                                VotingLeaveEnd.Text = savedHistory.endDateDuration;
                                ViewModel.StartDtDuration = savedHistory.startDateDuration;
                                ViewModel.EndDtDuration = savedHistory.endDateDuration;
                            }
                            // This layout switch applies to every non-birth type, not only the
                            // pairs above. A single day disables the end picker and hides the
                            // end-date section.
                            if (savedHistory.from_Date == savedHistory.to_Date)
                            {
                                ViewModel.IsSingleDay = true;
                                ViewModel.IsNotSingleDay = false;
                                endDatePicker.IsEnabled = false;
                                endDatePicker.IsEnabledText = false;
                                ViewModel.EndDateView = false;
                            }
                            else
                            {
                                ViewModel.IsSingleDay = false;
                                ViewModel.IsNotSingleDay = true;
                                endDatePicker.IsEnabled = true;
                                endDatePicker.IsEnabledText = true;
                                ViewModel.EndDateView = true;
                            }
                        }
                    }
                    else
                    {
                        // A supported country with no saved record is shown as service down.
                        ServiceDownView.IsVisible = true;
                        AbsenceView.IsVisible = false;
                        CountryView.IsVisible = false;
                    }
                }
                else
                {
                    // The country is known but not supported, so only CountryView is shown.
                    ServiceDownView.IsVisible = false;
                    AbsenceView.IsVisible = false;
                    CountryView.IsVisible = true;
                }
            }
            else
            {
                // With no internet, none of the three views is shown.
                if (ViewModel.NoInternet)
                {
                    ServiceDownView.IsVisible = false;
                    AbsenceView.IsVisible = false;
                    CountryView.IsVisible = false;
                }
                else
                {
                    ServiceDownView.IsVisible = true;
                    AbsenceView.IsVisible = false;
                    CountryView.IsVisible = false;
                }
            }
        }

        /// <summary>
        /// Applies or holds a new absence type. With FirstView true, it stores the index and name,
        /// chooses sections, fetches the duration and appends the index to previousItems. With
        /// FirstView false, it keeps the sender and opens the confirmation popup, and nothing is
        /// applied until Yes. A null SelectedItem makes ToString throw; the exception is caught
        /// below and shown as an alert.
        /// </summary>
        private async void AbsType_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Focus is released from the picker before any popup or section change.
                abstype.Unfocus();
                
                // For Poland, reasons for the newly picked type load first, before either path, so
                // they are in place whether the change is applied or confirmed.
                if(ViewModel.Country == "Poland")
                {
                    await ViewModel.GetPolandReasons(abstype.SelectedItem.ToString());
                }
                if (!ViewModel.FirstView)
                {
                    // The sender is stored because YesAlertLabel_Clicked reads the chosen item
                    // from it after the user answers.
                    selectedItem = sender as Xamarin.Forms.Picker;
                    lblAlertYes.IsEnabled = true;
                    lblAlertNo.IsEnabled = true;
                    lblAlertYes.IsVisible = true;
                    lblAlertNo.IsVisible = true;
                    // This is the same message text that NoAlertLabel_Clicked restores after
                    // closing the popup.
                    lblAlertMessage.Text = "If you change the absence type, information specific to this absence type will be deleted.Do you want to continue ?";
                    popupAbsTypeView.IsVisible = true;
                }
                else
                {
                    ViewModel.abs_index = abstype.SelectedIndex;
                    ViewModel.abs_type = abstype.SelectedItem.ToString();
                    var pk = sender as Xamarin.Forms.Picker;
                    ViewModel.ViewVisiblity(pk.SelectedItem.ToString(), ViewModel.Country);
                    ViewModel.GetAbsenceDuration();
                    // Each applied change adds one entry. This includes the restore that
                    // NoAlertLabel_Clicked triggers.
                    previousItems.Add(pk.SelectedIndex);
                }
            }
            catch (Exception ex)
            {
                // The handler is async void, so exceptions are logged and shown here on the main
                // thread instead of reaching a caller.
                Config.WriteLogInfo("AbsType_SelectedIndexChanged", ex.Message, "", "", "LeaveRequest", "");
                Device.BeginInvokeOnMainThread(() =>
                {
                    Application.Current.MainPage.DisplayAlert("Error", ex.Message, "Cancel");
                });
            }
        }
        /// <summary>
        /// Confirms a type change. It hides the popup buttons and resets the form to the multi-day
        /// layout with empty duration entries, then stores the current picker index and name. When
        /// a type is selected, it resets dates and applies the type the same way as the direct
        /// path.
        /// </summary>
        private async void YesAlertLabel_Clicked(object sender, EventArgs e)
        {
            lblAlertYes.IsEnabled = false;
            lblAlertNo.IsEnabled = false;
            lblAlertYes.IsVisible = false;
            lblAlertNo.IsVisible = false;
            // These flags return the layout to multi-day before the new type's sections are
            // chosen.
            ViewModel.IsNotSingleDay = true;
            ViewModel.IsSingleDay = false;
            ViewModel.EndDateView = true;
            endDatePicker.IsEnabled = true;
            endDatePicker.IsEnabledText = true;
            // Durations entered for the old type are cleared.
            VotingLeaveEnd.Text = "";
            VotingLeaveStart.Text = "";
            ViewModel.abs_index = abstype.SelectedIndex;
            ViewModel.abs_type = abstype.SelectedItem.ToString();
            // The apply steps run only when a type is selected; -1 means none.
            if (ViewModel.abs_index.ToString() != "-1")
            {
                // Only these five pickers are reset, to the current date and time. The
                // expected-birth, UK planned and MYS pickers keep their values.
                startDatePicker.Date = endDatePicker.Date = actualBirthDatePicker.Date = actualStartDatePicker.Date = actualEndDatePicker.Date = DateTime.Now;
                AbsenceView.IsVisible = true;
                popupAbsTypeView.IsVisible = false;
                // Sections come from the picker stored when the popup opened, not from the sender
                // of this click.
                ViewModel.ViewVisiblity(selectedItem.SelectedItem.ToString(), ViewModel.Country);
                ViewModel.GetAbsenceDuration();
                previousItems.Add(selectedItem.SelectedIndex);
            }
        }

        /// <summary>
        /// Declines a type change and puts the picker back to the last applied type. FirstView is
        /// set to true first, so setting SelectedItem below re-enters AbsType_SelectedIndexChanged
        /// through the direct path instead of reopening the popup. That path also appends the
        /// restored index to previousItems.
        /// </summary>
        private void NoAlertLabel_Clicked(object sender, EventArgs e)
        {
            ViewModel.FirstView = true;
            // The last recorded index is the type to restore. For example, previousItems [0, 3]
            // puts back index 3.
            var selectedIndex = previousItems.Count() > 0 ? previousItems[previousItems.Count - 1] : previousItems[0];
            // The stored index is looked up in AbsenceTypes, so it must follow that list's order.
            abstype.SelectedItem = ViewModel.AbsenceTypes[selectedIndex];
            lblAlertYes.IsEnabled = true;
            lblAlertNo.IsEnabled = true;
            lblAlertYes.IsVisible = true;
            lblAlertNo.IsVisible = true;
            // Title and message are reset so the popup reads as a confirmation the next time it
            // opens.
            lblAlert.Text = "Confirmation";
            lblAlertMessage.Text = "If you change the absence type, information specific to this absence type will be deleted.Do you want to continue ?";
            popupAbsTypeView.IsVisible = false;
        }
        /// <summary>
        /// Opens the balance detail page, passing the form's current EndDate text.
        /// </summary>
        private async void Balance_Tapped(object sender, EventArgs e)
        {         
            var ed = ViewModel.EndDate;
            await Navigation.PushAsync(new LeaveBalDetail(ed)); 
        }

        /// <summary>
        /// Copies the start duration text into the view model as the user types. On a single-day
        /// request the end duration mirrors it, since the end entry is not used then. For example,
        /// typing "4" sets both StartDtDuration and EndDtDuration to "4".
        /// </summary>
        private void StartDurationTapped(object sender, TextChangedEventArgs args)
        {
            var arg = VotingLeaveStart.Text;
            ViewModel.StartDtDuration = VotingLeaveStart.Text;
            if (ViewModel.IsSingleDay)
                ViewModel.EndDtDuration = VotingLeaveStart.Text;
        }
        /// <summary>
        /// The end duration is copied only to EndDtDuration, as raw text.
        /// </summary>
        private void EndDurationTapped(object sender, TextChangedEventArgs args)
        {
            var arg = VotingLeaveEnd.Text;         
            ViewModel.EndDtDuration = VotingLeaveEnd.Text;
        }

        /// <summary>
        /// Start and end time entries are copied to the view model as typed, with no parsing or
        /// checks.
        /// </summary>
        private void StartTimeTapped(object sender, TextChangedEventArgs args)
        {
            var arg = PHLStarttime.Text;
            ViewModel.StartTime = PHLStarttime.Text;
        }
        private void EndTimeTapped(object sender, TextChangedEventArgs args)
        {
            var arg = PHLEndtime.Text;
            ViewModel.EndTime = PHLEndtime.Text;
        }

        /// <summary>
        /// Save guard: with no type selected (index -1), it shows the alert popup with its message
        /// and returns. The index is compared by its text form.
        /// </summary>
        private async void SaveFirstButtonClicked(object sender, EventArgs e)
        {
            if(ViewModel.abs_index.ToString() == "-1")
            {
                AlertPopupView.IsVisible = true;
                lblError.Text = "Please select absence type to continue";
                return;
            }
        }

        private async void CancelFirstButtonClicked(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Submit applies the same no-type guard as Save before anything else.
        /// </summary>
        private async void SubmitFirstButtonClicked(object sender, EventArgs e)
        {
            if (ViewModel.abs_index.ToString() == "-1")
            {
                AlertPopupView.IsVisible = true;
                lblError.Text = "Please select absence type to continue";
                return;
            }
        }
    }
}

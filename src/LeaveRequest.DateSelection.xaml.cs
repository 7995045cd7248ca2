/*
 * Copies the dates a user picks on the leave request page into the view model, both as
 * "yyyy-MM-dd" strings and as DateTime values. StartDateSelected chooses the pickers to read in a
 * fixed order: the single-day flag first, then a substring match on the absence type (Maternity,
 * Paternity, Miscarriage), then an exact match on the country name. EndDateSelected reads the
 * matching end pickers and stores the end date only if it is strictly after the start. Otherwise
 * it shows the alert popup, unless the isEditMode field is set, and every branch then resets
 * isEditMode. Two small helpers await ViewModel.GetAbsenceCountry.
 */
using Microsoft.AppCenter.Crashes;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using JalveTo.Helper;
using JalveTo.Models;
using JalveTo.ViewModels;
using static System.Net.Mime.MediaTypeNames;
using JalveTo.Helper.Controls;
using System.Net.Http;

using Xamarin.Essentials;

namespace JalveTo
{
    public partial class LeaveRequest : ContentPage
    {
        /// <summary>
        /// Handles a change to any start-type picker and rereads all pickers that matter for the
        /// current absence type and country, not just the sender. Ends and actual ends are left to
        /// EndDateSelected, except in the single-day branch, which fills both.
        /// </summary>
        private async void StartDateSelected(object sender, EventArgs e)
        {
            try
            {
                try
                {
                    

                    // IsSingleDay is checked before the absence type, so a single-day request
                    // takes this branch even when abs_type contains "Maternity" or another special
                    // word.
                    if (ViewModel.IsSingleDay)
                    {
                        if (ViewModel.Country == "Philippines")
                        {
                            // For the Philippines a single day spans start to start plus one: a
                            // start on the 10th gives an end on the 11th, stored as two different
                            // strings.
                            endDatePicker.Date = startDatePicker.Date.AddDays(1);
                            ViewModel.StartDate = startDatePicker.Date.ToString("yyyy-MM-dd");
                            ViewModel.EndDate = endDatePicker.Date.ToString("yyyy-MM-dd");

                            // Both the picker and its IsEnabledText flag are switched off, so the
                            // derived end date can't be edited in this case.
                            endDatePicker.IsEnabled = false;
                            endDatePicker.IsEnabledText = false;
                        }
                        else
                        {
                            // Elsewhere a single day has equal start and end. The end picker is
                            // moved to the start date and both the string and DateTime ends copy
                            // the start values.
                            ViewModel.StartDate = startDatePicker.Date.ToString("yyyy-MM-dd");
                            endDatePicker.Date = startDatePicker.Date;
                            ViewModel.EndDate = ViewModel.StartDate;
                            ViewModel.StartDt = startDatePicker.Date;
                            ViewModel.EndDt = ViewModel.StartDt;
                        }
                    }
                    else if (ViewModel.abs_type.Contains("Maternity"))
                    {
                        // This is a separate if, not part of the chain below. So UK Additional
                        // Maternity Leave also reaches the final else, which sets ActualBirthDate
                        // from actualBirthDatePicker and writes the same start values again.
                        if (ViewModel.Country == "United Kingdom" && ViewModel.abs_type == "Additional Maternity Leave")
                        {
                            ViewModel.ExpectedBirthDate = expectedBirthDatePicker.Date.ToString("yyyy-MM-dd");
                            // The chained assignment gives StartDate and ActualStartDate the same
                            // formatted string.
                            ViewModel.StartDate = ViewModel.ActualStartDate = actualStartDatePicker.Date.ToString("yyyy-MM-dd");
                            ViewModel.StartDt = actualStartDatePicker.Date;
                        }

                        if (ViewModel.Country == "Singapore")
                        {
                            ViewModel.ExpectedBirthDate = expectedBirthDatePicker.Date.ToString("yyyy-MM-dd");
                            ViewModel.StartDate = ViewModel.ActualStartDate = actualStartDatePicker.Date.ToString("yyyy-MM-dd");
                            ViewModel.StartDt = actualStartDatePicker.Date;
                        }
                        else if (ViewModel.Country == "United Kingdom" && ViewModel.abs_type == "Ordinary Maternity Leave")          // only UK  Ordinary Maternity Leave
                        {
                            ViewModel.ExpectedBirthDate = expectedBirthDatePicker.Date.ToString("yyyy-MM-dd");
                            ViewModel.StartDate = ViewModel.ActualStartDate = actualStartDatePicker.Date.ToString("yyyy-MM-dd");
                            ViewModel.StartDt = actualStartDatePicker.Date;
                            // UK Ordinary Maternity Leave sets StartDate, ActualStartDate and
                            // StartDt, and clears any planned start.
                            ViewModel.PlannedStartDate = "";
                        }
                        else if (ViewModel.Country == "Malaysia")
                        {
                            // Malaysia uses its own set of MYS pickers for expected birth, actual
                            // birth, actual start and planned start. The planned dates are stored
                            // in both string and DateTime form.
                            ViewModel.ExpectedBirthDate = MYSExpectedChildBirthDatePicker.Date.ToString("yyyy-MM-dd");
                            ViewModel.ActualBirthDate = MYSActuaLBirthDatepicker.Date.ToString("yyyy-MM-dd");
                            ViewModel.StartDate = ViewModel.ActualStartDate = MYSActualStartDatepicker.Date.ToString("yyyy-MM-dd");
                            ViewModel.StartDt = MYSActualStartDatepicker.Date;
                            ViewModel.PlannedStartDate = MYSPlanStartDatePicker.Date.ToString("yyyy-MM-dd");
                            ViewModel.PlannedStartDt = MYSPlanStartDatePicker.Date;
                        }
                        else if (ViewModel.Country == "Poland")
                        {
                            // Poland mixes the two picker sets: expected birth and actual start
                            // come from the shared pickers, while actual birth and planned start
                            // come from the MYS pickers.
                            ViewModel.ExpectedBirthDate = expectedBirthDatePicker.Date.ToString("yyyy-MM-dd");
                            ViewModel.ActualBirthDate = MYSActuaLBirthDatepicker.Date.ToString("yyyy-MM-dd");
                            ViewModel.StartDate = ViewModel.ActualStartDate = actualStartDatePicker.Date.ToString("yyyy-MM-dd");
                            ViewModel.StartDt = actualStartDatePicker.Date;

                            ViewModel.PlannedStartDate = MYSPlanStartDatePicker.Date.ToString("yyyy-MM-dd");
                            ViewModel.PlannedStartDt = MYSPlanStartDatePicker.Date;
                        }
                        else
                        {
                            // Any other country keeps the actual birth date and actual start and
                            // sets no expected birth or planned start.
                            ViewModel.ActualBirthDate = actualBirthDatePicker.Date.ToString("yyyy-MM-dd");
                            ViewModel.StartDate = ViewModel.ActualStartDate = actualStartDatePicker.Date.ToString("yyyy-MM-dd");
                            ViewModel.StartDt = actualStartDatePicker.Date;
                        }
                    }
                    else if (ViewModel.abs_type.Contains("Paternity"))
                    {
                        if (ViewModel.Country == "United Kingdom")
                        {
                            ViewModel.ExpectedBirthDate = expectedBirthDatePicker.Date.ToString("yyyy-MM-dd");
                            ViewModel.StartDate = ViewModel.ActualStartDate = actualStartDatePicker.Date.ToString("yyyy-MM-dd");
                            ViewModel.StartDt = actualStartDatePicker.Date;
                        }
                        else if (ViewModel.Country == "Malaysia")
                        {
                            ViewModel.ExpectedBirthDate = MYSExpectedChildBirthDatePicker.Date.ToString("yyyy-MM-dd");
                            ViewModel.ActualBirthDate = MYSActuaLBirthDatepicker.Date.ToString("yyyy-MM-dd");
                            ViewModel.StartDate = ViewModel.ActualStartDate = MYSActualStartDatepicker.Date.ToString("yyyy-MM-dd");
                            ViewModel.StartDt = MYSActualStartDatepicker.Date;
                            ViewModel.PlannedStartDate = MYSPlanStartDatePicker.Date.ToString("yyyy-MM-dd");
                            ViewModel.PlannedStartDt = MYSPlanStartDatePicker.Date;
                        }
                        else
                        {
                            ViewModel.ActualBirthDate = actualBirthDatePicker.Date.ToString("yyyy-MM-dd");
                            ViewModel.StartDate = ViewModel.ActualStartDate = actualStartDatePicker.Date.ToString("yyyy-MM-dd");
                            ViewModel.StartDt = actualStartDatePicker.Date;
                        }
                    }
                    else if (ViewModel.abs_type.Contains("Miscarriage"))
                    {
                        if (ViewModel.Country == "Philippines")
                        {

                            // For the Philippines the value stored as ActualBirthDate is read from
                            // actualPlacementDatePicker.
                            ViewModel.ActualBirthDate = actualPlacementDatePicker.Date.ToString("yyyy-MM-dd");
                            ViewModel.StartDate = ViewModel.ActualStartDate = actualStartDatePicker.Date.ToString("yyyy-MM-dd");
                            ViewModel.StartDt = actualStartDatePicker.Date;
                        }
                        else
                        {
                            // Other countries clear ActualBirthDate to an empty string, so a value
                            // left by an earlier selection is not carried over.
                            ViewModel.ActualBirthDate = "";
                            ViewModel.StartDate = ViewModel.ActualStartDate = actualStartDatePicker.Date.ToString("yyyy-MM-dd");
                            ViewModel.StartDt = actualStartDatePicker.Date;
                        }
                    }

                    else
                    {
                        // Ordinary multi-day leave stores only the start here. The end is stored
                        // when EndDateSelected accepts it.
                        ViewModel.StartDate = startDatePicker.Date.ToString("yyyy-MM-dd");
                        ViewModel.StartDt = startDatePicker.Date;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception is written to the log with its message and then swallowed, so
                    // the page stays open and the view model keeps whatever was assigned before
                    // the failure.
                    Config.WriteLogInfo("StartDateSelected", ex.Message, "", "", "LeaveRequest");
                }
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// Handles a change to an end-type picker. Every comparison is strict: a start and end on
        /// the same day fail. When a check fails, the view model keeps its previous end value and
        /// the user sees the alert text in lblError, except while isEditMode is true.
        /// </summary>
        private async void EndDateSelected(object sender, EventArgs e)
        {
            try
            {
               

                try
                {
                    // Maternity and Paternity share one validation path, split only by country.
                    if (ViewModel.abs_type.Contains("Maternity") || ViewModel.abs_type.Contains("Paternity"))
                    {
                        if (ViewModel.Country == "Malaysia")
                        {
                            // Malaysia checks the planned pair and the actual pair on their own.
                            // If both fail, the second message replaces the first in lblError,
                            // though the popup is already visible.
                            if (MYSPlanEndDatePicker.Date > MYSPlanStartDatePicker.Date)
                            {
                                ViewModel.PlannedEndDate = MYSPlanEndDatePicker.Date.ToString("yyyy-MM-dd");
                                ViewModel.PlannedEndDt = MYSPlanEndDatePicker.Date;
                            }
                            else
                            {
                                // isEditMode suppresses the alert for a failed check. Since it is
                                // cleared at the end of every branch, it only silences the first
                                // call after it was set.
                                if (!isEditMode)
                                {
                                    AlertPopupView.IsVisible = true;
                                    lblError.Text = "Planned end date should be greater than planned start date";
                                }
                               
                            }

                            if (MYSActualEndDatepicker.Date > MYSActualStartDatepicker.Date)
                            {
                                ViewModel.EndDate = ViewModel.ActualEndDate = MYSActualEndDatepicker.Date.ToString("yyyy-MM-dd");
                                ViewModel.EndDt = MYSActualEndDatepicker.Date;
                            }
                            else
                            {
                                if (!isEditMode)
                                {
                                    AlertPopupView.IsVisible = true;
                                    lblError.Text = "Actual end date should be greater than actual start date";
                                }
                               
                            }
                            
                            isEditMode = false;
                        }
                        else if (ViewModel.Country == "United Kingdom")
                        {
                            // The UK path clears PlannedEndDate before checking the actual dates,
                            // so it is emptied even if the actual end is then rejected.
                            ViewModel.PlannedEndDate = "";
                            if (actualEndDatePicker.Date > actualStartDatePicker.Date)
                            {
                                ViewModel.EndDate = ViewModel.ActualEndDate = actualEndDatePicker.Date.ToString("yyyy-MM-dd");
                                ViewModel.EndDt = actualEndDatePicker.Date;
                            }
                            else
                            {
                                if (!isEditMode)
                                {
                                    AlertPopupView.IsVisible = true;
                                    lblError.Text = "Actual end date should be greater than actual start date";
                                }
                                
                            }
                            isEditMode = false;
                        }
                        else
                        {
                            // Other countries validate only the actual end against the actual
                            // start. Nothing is written to the planned end fields.
                            if (actualEndDatePicker.Date > actualStartDatePicker.Date)
                            {
                                ViewModel.EndDate = ViewModel.ActualEndDate = actualEndDatePicker.Date.ToString("yyyy-MM-dd");
                                ViewModel.EndDt = actualEndDatePicker.Date;
                            }
                            else
                            {
                                if (!isEditMode)
                                {
                                    AlertPopupView.IsVisible = true;
                                    lblError.Text = "Actual end date should be greater than actual start date";
                                }
                                
                            }
                            isEditMode = false;
                        }
                    }
                    else if (ViewModel.abs_type.Contains("Miscarriage"))
                    {
                        // Miscarriage compares the same actual start and end pickers but shows the
                        // shorter "End date" message.
                        if (actualEndDatePicker.Date > actualStartDatePicker.Date)
                        {
                            ViewModel.EndDate = ViewModel.ActualEndDate = actualEndDatePicker.Date.ToString("yyyy-MM-dd");
                            ViewModel.EndDt = actualEndDatePicker.Date;
                        }
                        else
                        {
                            if (!isEditMode)
                            {

                                AlertPopupView.IsVisible = true;
                                lblError.Text = "End date should be greater than start date";
                            }
                           
                        }
                        isEditMode = false;
                    }
                    else
                    {
                        // Multi-day ordinary leave compares the general start and end pickers. An
                        // end on the 12th after a start on the 10th is stored, while an end on the
                        // 10th is rejected.
                        if (!ViewModel.IsSingleDay)
                        {
                            if (endDatePicker.Date > startDatePicker.Date)
                            {
                                ViewModel.EndDate = endDatePicker.Date.ToString("yyyy-MM-dd");
                                ViewModel.EndDt = endDatePicker.Date;
                            }
                            else
                            {
                                if (!isEditMode)
                                {
                                    AlertPopupView.IsVisible = true;
                                    lblError.Text = "End date should be greater than start date";
                                }
                                
                            }

                        }
                        else
                        {
                            // Single-day leave skips validation and copies the end picker as is,
                            // since StartDateSelected already set it from the start.
                            ViewModel.EndDate = endDatePicker.Date.ToString("yyyy-MM-dd");
                            ViewModel.EndDt = endDatePicker.Date;
                        }
                        isEditMode = false;
                    }
                }
                catch (Exception ex)
                {
                    // The log entry uses the same "StartDateSelected" label as the start handler.
                    // The exception is swallowed and any view model fields already set stay as
                    // they are.
                    Config.WriteLogInfo("StartDateSelected", ex.Message, "", "", "LeaveRequest");
                }
            }
            catch(Exception)
            {

                throw;
            }



        }

        /// <summary>
        /// Awaits ViewModel.GetAbsenceCountry so a caller can wait for the country data to load.
        /// </summary>
        private async Task LoadAbsenceCountryAsync() => await ViewModel.GetAbsenceCountry();

        /// <summary>
        /// Makes the same single call as LoadAbsenceCountryAsync, with no extra steps.
        /// </summary>
        private async Task ReloadAbsenceCountryAsync() => await ViewModel.GetAbsenceCountry();

    }
}

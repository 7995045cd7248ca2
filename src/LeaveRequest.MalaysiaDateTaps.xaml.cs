/*
 * Tap handlers for the Malaysia section of the leave request form: each one gives focus to a
 * single matching date picker, covering expected birth, planned start and end, and actual birth,
 * start and end dates.
 */
using Rg.Plugins.Popup.Pages;
using System;
using Xamarin.Forms;

namespace JalveTo
{
    public partial class LeaveRequest : ContentPage
    {
        /// <summary>
        /// Bound to the tapped element around the expected childbirth date; the other five handlers
        /// follow the same pattern with their own picker.
        /// </summary>
        private void OnTappedMYSExpectedDate(object sender, EventArgs e)
        {
            // Focus is queued to run on the main thread rather than called directly inside the tap
            // handler.
            Device.BeginInvokeOnMainThread(() => {
                MYSExpectedChildBirthDatePicker.Focus();
            });
        }

        private void OnTappedMYSPlannedStartDate(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() => {
                MYSPlanStartDatePicker.Focus();
            });
        }

        private void OnTappedMYSPlannedEndDate(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() => {
                MYSPlanEndDatePicker.Focus();
            });
        }

        private void OnTappedMYSActualBirthDate(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() => {
                MYSActuaLBirthDatepicker.Focus();
            });
        }

        private void OnTappedMYSActualStartDate(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() => {
                MYSActualStartDatepicker.Focus();
            });
        }

        /// <summary>
        /// Last of the six handlers; it targets the actual end date picker.
        /// </summary>
        private void OnTappedMYSActualEndDate(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() => {
                MYSActualEndDatepicker.Focus();
            });
        }
    }
}

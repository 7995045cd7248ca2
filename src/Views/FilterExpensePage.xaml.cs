/*
 * Shows one switch per expense status and keeps the view model's Filters list of status strings in
 * step with them. The constructor builds the view model from the incoming filters, then turns on
 * the matching switches while OperationInProgress is set, so toggle handling ignores these
 * programmatic changes. Done hands the current list to OnFilterSelected subscribers and pops the
 * page; Remove empties the list first. Destroy drops subscribers and destroys the view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using JalveTo.Models;
using JalveTo.Resources;
using JalveTo.ViewModels;

namespace JalveTo.Views {
    public partial class FilterExpensePage : ContentPage, IDestructible {
        public event Action<List<string>> OnFilterSelected;
        /// <summary>
        /// Yields null if BindingContext is not a FilterExpensePageViewModel.
        /// </summary>
        public FilterExpensePageViewModel ViewModel => BindingContext as FilterExpensePageViewModel;

        public FilterExpensePage(List<string> filters = null) {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, string.Empty);
            // The view model must exist before ShowFilters, which reads its Filters.
            BindingContext = new FilterExpensePageViewModel(filters);
            ShowFilters();
        }

        private void ShowFilters() {
            // Guards AddOrRemoveFilter, since setting IsToggled here can raise Toggled handlers
            // that would otherwise edit Filters while this loop enumerates it.
            ViewModel.OperationInProgress = true;
            foreach (var filter in ViewModel.Filters) {
                SetFilter(filter);
            }
            ViewModel.OperationInProgress = false;
        }

        private void SetFilter(string filter) {
            // Strings that match no case are ignored, so labels here must match the ones the
            // toggle handlers add exactly.
            switch (filter) {
                case "Pending":
                    PendingFilter_Switch.IsToggled = true;
                    break;
                case "Paid":
                    PaidFilter_Switch.IsToggled = true;
                    break;
                case "Submitted for Approval":
                    SubmittedFilter_Switch.IsToggled = true;
                    break;
                case "Approved for Payment":
                    ApprovedFilter_Switch.IsToggled = true;
                    break;
                case "Denied":
                    DeniedFilter_Switch.IsToggled = true;
                    break;
                case "Submission in Process":
                    SubmissionInProcessFilter_Switch.IsToggled = true;
                    break;
                case "Staged":
                    StagedFilter_Switch.IsToggled = true;
                    break;
                case "Approvals in Process":
                    ApprovalInProcessFilter_Switch.IsToggled = true;
                    break;
            }
        }

        void PaidSwitch_Toggled(object sender, ToggledEventArgs e) {
            AddOrRemoveFilter(sender, "Paid");
        }

        void PendingSwitch_Toggled(object sender, ToggledEventArgs e) {
            AddOrRemoveFilter(sender, "Pending");
        }

        void SubmittedSwitch_Toggled(object sender, ToggledEventArgs e) {
            AddOrRemoveFilter(sender, "Submitted for Approval");
        }

        void ApprovedFilter_Switch_Toggled(object sender, ToggledEventArgs e) {
            AddOrRemoveFilter(sender, "Approved for Payment");
        }

        void DeniedFilter_Switch_Toggled(object sender, ToggledEventArgs e) {
            AddOrRemoveFilter(sender, "Denied");
        }

        void ApprovalInProcessFilter_Switch_Toggled(object sender, ToggledEventArgs e) {
            AddOrRemoveFilter(sender, "Approvals in Process");
        }

        void SubmissionInProcessFilter_Switch_Toggled(object sender, ToggledEventArgs e) {
            AddOrRemoveFilter(sender, "Submission in Process");
        }

        void StagedFilter_Switch_Toggled(object sender, ToggledEventArgs e) {
            AddOrRemoveFilter(sender, "Staged");
        }

        void AddOrRemoveFilter(object sender, string filter) {
            if (ViewModel.OperationInProgress) {
                return;
            }
            // The switch's new state decides the action, so one method serves all eight switches.
            if ((sender as Switch).IsToggled) {
                // The Contains check keeps each status in the list at most once.
                if (!ViewModel.Filters.Contains(filter)) {
                    ViewModel.Filters.Add(filter);
                }
            }
            else {
                // Removing a status that is absent leaves the list unchanged.
                ViewModel.Filters.Remove(filter);
            }
        }

        void DoneButton_Clicked(object sender, EventArgs e) {
            // Subscribers get the view model's own list instance, not a copy.
            OnFilterSelected?.Invoke(ViewModel.Filters);
            Navigation.PopAsync();
        }

        void RemoveButton_Clicked(object sender, EventArgs e) {
            // Clearing before invoking reports an empty filter set.
            ViewModel.Filters.Clear();
            OnFilterSelected?.Invoke(ViewModel.Filters);
            Navigation.PopAsync();
        }

        public void Destroy() {
            // Setting the event to null releases every subscriber's handler.
            OnFilterSelected = null;
            ViewModel.Destroy();
        }
    }
}

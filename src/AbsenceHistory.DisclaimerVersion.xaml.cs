/*
 * Shows the signed-in user's absence history behind a disclaimer. On appearing, the page reads the
 * stored user details: contractors see a contractor view, and everyone else sees the regular view,
 * plus the disclaimer when CheckForInternetConnection passes. Accepting the disclaimer loads the
 * absences and puts pending and processed entries into one list, while declining or closing pops
 * the page. LeaveSampleList holds the last pending entries and is cleared when the page
 * disappears.
 */
using System;
using System.Collections.Generic;
using JalveTo.Services;
using JalveTo.Strings;
using JalveTo.Views.MenuPages;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AbsenceHistory : ContentPage
    {
        public AbsenceHistory()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            NavigationPage.SetHasBackButton(this, false);
            // The spinner binds to the page itself, not to a view model.
            Spinner.BindingContext = this;
            this.BackgroundColor = (Color)Application.Current.Resources["PageBackgroundColorPrimary"];
            #region iOSSafeArea
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
            Shell.SetNavBarIsVisible(this, false);
            #endregion
            // Replaces the page's own resource dictionary with the application-wide one.
            this.Resources = (ResourceDictionary)App.Current.Resources;
        }

        /// <summary>
        /// Holds only the pending entries from the last successful load, because processed entries
        /// go only into the merged ItemsSource list.
        /// </summary>
        public List<AbsencePendingApproval> LeaveSampleList = new List<AbsencePendingApproval>();
        /// <summary>
        /// Pending and processed requests are both listed, and the no-data view shows only when
        /// both lists are empty.
        /// </summary>
        public async void ContinueAbsenceReq()
        {
            // If no stored details come back, nothing is loaded and the spinner never starts.
            var userDetails = await DependencyService.Get<ISecureStorage>().GetEmailandHCSNo();
            AbsenceViewModel vmResult = new AbsenceViewModel();
            if (userDetails != null)
            {
                Spinner.IsRunning = true;
                vmResult = await FL.GetAbsenceListAsync(userDetails.Email, userDetails.HCSNo);
                Spinner.IsRunning = false;
                if (vmResult == null)
                {
                    NoDataView.IsVisible = true;
                    leaveHistory.IsVisible = false;
                }
                else if (vmResult.PendingApprovalList.Count == 0 && vmResult.ProcessedList.Count == 0 && vmResult.StatusCode != "200")
                {
                    // With both lists empty and any status code other than "200", such as "500",
                    // only the list is hidden, and NoDataView keeps whatever visibility it already
                    // had.
                    leaveHistory.IsVisible = false;
                }
                else if (vmResult.PendingApprovalList.Count == 0 && vmResult.ProcessedList.Count == 0)
                {
                    NoDataView.IsVisible = true;
                    leaveHistory.IsVisible = false;
                }
                else
                {
                    this.LeaveSampleList = vmResult.PendingApprovalList;
                    // The new List<object> copies the pending entries so both lists can share one
                    // ItemsSource, with pending entries placed before processed ones.
                    var historyItems = new List<object>(this.LeaveSampleList);
                    historyItems.AddRange(vmResult.ProcessedList);
                    leaveHistory.ItemsSource = historyItems;
                }
            }
        }
        public void YesLabel_Clicked(object sender, System.EventArgs e)
        {
            DisclaimerView.IsVisible = false;
            // When the connection check fails, the load is skipped and the list stays empty.
            if (CheckForInternetConnection())
                ContinueAbsenceReq();
        }
        public async void NoLabel_Clicked(object sender, System.EventArgs e)
        {
            await Navigation.PopAsync();
        }
        public async void btnClose_Clicked(object sender, System.EventArgs e)
        {
            popupLoadingView.IsVisible = false;
            await Navigation.PopAsync();
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            var userDetails = await DependencyService.Get<ISecureStorage>().GetEmailandHCSNo();
            if (userDetails != null)
            {
                if (userDetails.IsContractor)
                {
                    ContractorView.IsVisible = true;

                }
                else
                {
                    RegularView.IsVisible = true;
                    // When offline, the regular view appears without the disclaimer, so
                    // YesLabel_Clicked cannot start a load.
                    if (CheckForInternetConnection())
                        DisclaimerView.IsVisible = true;
                }
            }
        }
        protected override bool OnBackButtonPressed()
        {
            popupLoadingView.IsVisible = false;
            // Returning true consumes the back press, so the page stays and only the popup is
            // hidden.
            return true;
        }
        protected override void OnDisappearing()
        {
            // LeaveSampleList refers to the same list object as the loaded PendingApprovalList, so
            // clearing it empties that list, but not the separate copy used as ItemsSource.
            LeaveSampleList?.Clear();
            base.OnDisappearing();
        }
    }
}

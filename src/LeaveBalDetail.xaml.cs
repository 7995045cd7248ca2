/*
 * Code-behind for a leave balance page: a date picker selects the balance date, and each fetch
 * goes through GetLeaveBalance, which asks the view model for that date and binds the returned
 * absence entries to the list. Either constructor loads once and only then attaches the picker
 * handlers, so later date changes trigger new fetches.
 */
using System;
using System.Collections.Generic;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LeaveBalDetail : ContentPage
    {
        /// <summary>
        /// Null whenever BindingContext is not a LeaveBalanceViewModel.
        /// </summary>
        public LeaveBalanceViewModel ViewModel => BindingContext as LeaveBalanceViewModel;
        public LeaveBalDetail(string balancedate)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = new LeaveBalanceViewModel();
            // An empty string loads the picker's current date; any other value, null included,
            // must parse as yyyy-MM-dd.
            if(balancedate != string.Empty)
            {
                try
                {                   
                    // A value not in exactly this form throws, is logged below, and leaves the
                    // picker unchanged with no balance loaded.
                    DateTime dt = DateTime.ParseExact(balancedate, "yyyy-MM-dd", null);
                    // Set before the handlers are attached at the end of the constructor, so this
                    // change does not start a second fetch.
                    fromDatePicker.Date = dt;
                    GetLeaveBalance(balancedate);
                }
                catch(Exception ex)
                {
                    // Tags the log entry with the page and the raw input string.
                    ex.Source = "LeaveBalDetail page :" + balancedate;
                    DependencyService.Get<IJalveToLogService>().LogError(ex);
                }
               
            }
            else
            {
                GetLeaveBalance(fromDatePicker.Date.ToString("yyyy-MM-dd"));
            }            
            fromDatePicker.DateSelected += FromDatePicker_DateSelected;
            fromDatePicker.Unfocused += FromDatePicker_Unfocused;
        }

        private void FromDatePicker_Unfocused(object sender, FocusEventArgs e)
        {
            string sdate;
            // Refetches on losing focus only when the picker shows today, a case in which
            // DateSelected may not fire because the date did not change.
            if (fromDatePicker.Date.Date == DateTime.Now.Date)
            {
                sdate = DateTime.Now.Date.ToString("yyyy-MM-dd");
                GetLeaveBalance(sdate);
            }
        }

        private void FromDatePicker_DateSelected(object sender, DateChangedEventArgs e)
        {
            string sdate = fromDatePicker.Date.ToString("yyyy-MM-dd");
            GetLeaveBalance(sdate);
        }

        /// <summary>
        /// This constructor attaches the date picker handlers after the first load.
        /// </summary>
        public LeaveBalDetail(LeaveBalanceViewModel ViewModel)
        {
            InitializeComponent();
            BindingContext = ViewModel;
            // The empty date is passed through unchanged to the view model.
            GetLeaveBalance(string.Empty);            
            fromDatePicker.DateSelected += FromDatePicker_DateSelected;
            fromDatePicker.Unfocused += FromDatePicker_Unfocused;
        }
        protected async override void OnAppearing()
        {
            base.OnAppearing();         
        }

        private async void GetLeaveBalance(string date)
        {
            // Contractors see ContractorView and no fetch is made.
            if (EmpProfile.MyProfile.type == "Contractor")
            {
                ContractorView.IsVisible = true;
                RegularView.IsVisible = false;
            }
            else
            {
                LeaveBalance leaveBalance = await ViewModel.GetLeaveBalance(date);
                // The alert does not stop the method; any returned balance is still bound.
                if (!App.IsModuleServiceUp)
                {
                    await Application.Current.MainPage.DisplayAlert("Service Down", "Back-end service not available. Please try later.", "OK");
                }
                if (leaveBalance != null && leaveBalance.GetEmployeeLeaveBalanceResponse != null)
                {
                    // A list holding only a null entry is replaced by an empty one, so the list
                    // shows no rows instead of one null item.
                    if (leaveBalance.GetEmployeeLeaveBalanceResponse.AbsencebalanceView != null && leaveBalance.GetEmployeeLeaveBalanceResponse.AbsencebalanceView.Count == 1 && leaveBalance.GetEmployeeLeaveBalanceResponse.AbsencebalanceView[0] == null)
                    {
                        leaveBalance.GetEmployeeLeaveBalanceResponse.AbsencebalanceView = new List<AbsencebalanceView>();
                    }
                    List<AbsencebalanceView> balance = leaveBalance.GetEmployeeLeaveBalanceResponse.AbsencebalanceView;
                    Lvbalance.ItemsSource = balance;
                }
            }
            
        }
        private async void LeaveType_Tapped(object sender, ItemTappedEventArgs e)
        {
            (sender as View).IsEnabled = false;
            // Clearing the selection lets the same row be tapped again.
            Lvbalance.SelectedItem = null;
            (sender as View).IsEnabled = true;
        }
    }
}

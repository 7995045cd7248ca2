/*
 * Builds a leave-balance page whose binding context is a new LeaveBalanceViewModel, starts loading
 * the balance during construction, and opens a detail page that shares the same view model when
 * the button is tapped.
 */
using System;
using JalveTo.Models;
using JalveTo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LeaveBalPage : ContentPage
    {

        public LeaveBalanceViewModel ViewModel => BindingContext as LeaveBalanceViewModel;
        public LeaveBalPage()
        {
            InitializeComponent();

            
            NavigationPage.SetBackButtonTitle(this, "");

            // The binding context must be set before GetLeaveBalance runs, because ViewModel casts
            // it.
            BindingContext = new LeaveBalanceViewModel();
            // This call is async void, so the constructor does not wait for the load to finish.
            GetLeaveBalance();

            SetLabels();
        }

        void SetLabels()
        {
            ViewButton.Text = "View Balance";
        }


        protected override async void OnAppearing()
        {
            base.OnAppearing();
        }


        async void ViewButton_Clicked(object sender, EventArgs e)
        {

            // The detail page receives this page's view model instance, not a new one.
            await Navigation.PushAsync(new LeaveBalDetail(ViewModel));
        }

        async void GetLeaveBalance()
        {
            string status = string.Empty;
            // The view model is passed an empty status string.
            await ViewModel.GetLeaveBalance(status);

        }

    }
}

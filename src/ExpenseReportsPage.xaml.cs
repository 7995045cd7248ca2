/*
 * Shows a list of expense reports: the constructor sets a new view model as binding context,
 * OnAppearing refreshes it each time the page shows, and tapping a row opens that report's detail
 * page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.Models;
using JalveTo.Views;
using JalveTo.ViewModels;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpenseReportsPage : ContentPage
    {
        public ExpenseReportsViewModel ViewModel => BindingContext as ExpenseReportsViewModel;


        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Runs on every appearance, including the return from the detail page.
            ViewModel.refresh();
        }

        public ExpenseReportsPage()
        {
            InitializeComponent();
            Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, "");

            BindingContext = new ExpenseReportsViewModel();
        }

        private async void ExpenseList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            (sender as View).IsEnabled = false;
            // Read the selection before clearing it, because clearing sets SelectedItem to null.
            var tapped = ExpenseList.SelectedItem as PSExpenseSheetHdrData;
            ExpenseList.SelectedItem = null;
            // The sender stays disabled until the push completes, which blocks repeat taps.
            await Navigation.PushAsync(new ExpenseReportDetailPage(tapped));
            (sender as View).IsEnabled = true;
        }
    }
}

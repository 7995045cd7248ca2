/*
 * Shows a list of cash advances bound to a view model created in the constructor, and refreshes
 * that model each time the page appears. Tapping a row loads that advance's line details and opens
 * a details page with them.
 */
using System;
using JalveTo.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CashAdvanceReportPage : ContentPage
    {
        public CashAdvanceReportsViewModel ViewModel;
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, including a return from a page pushed by this one, so the
            // list is reloaded after the details page is popped.
            ViewModel.refresh();
        }

        public CashAdvanceReportPage()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");

            ViewModel = new CashAdvanceReportsViewModel();
            BindingContext = ViewModel;
        }

        void InitToolbar()
        {
            // On iOS no menu toolbar item is added.
            if (Device.RuntimePlatform == Device.iOS)
                return;

            ToolbarItems.Add(new ToolbarItem
            {
                Icon = "menu_icon.png",
                Command = new Command(() => ToolbarMenu_Clicked()),
                Name = "Toolbar_Menu"
            });
        }

        void ToolbarMenu_Clicked()
        {

        }
        void SetLabels()
        {
        }

        private async void CAList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            (sender as View).IsEnabled = false;
            // The tapped row is read from the selection before the selection is cleared. Clearing
            // it lets the same row be tapped again later. The sender stays disabled while the
            // fetch and push are awaited.
            var es = ExpenseList.SelectedItem as CashAdvance_SelectOutput;
            ExpenseList.SelectedItem = null;
            // The details are fetched before the push, so the new page receives both the row and
            // its lines.
            var cal = await ViewModel.GetCashAdvanceLineDetails(es.ADVANCE_ID);
            await Navigation.PushAsync(new CashAdvanceDetailsPage(es, cal,ViewModel.Project_ID));
            (sender as View).IsEnabled = true;
        }

        async void BackTapped(Page obj)
        {
            await Navigation.PopAsync();
        }
    }
}

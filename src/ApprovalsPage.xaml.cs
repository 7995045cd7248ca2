/*
 * Shows a list of approval categories and opens the matching approval page when one is tapped. The
 * constructor sets a new ApprovalsViewModel as the binding context and sizes the list to the main
 * page's height. Each time the page appears, it awaits the view model's refresh and then binds the
 * list to its Approvals collection. A tapped item with a positive count pushes a page chosen by
 * its type string and logs the visit. While this happens, the tapped view is disabled and a
 * spinner is shown.
 */
namespace JalveTo
{
    using JalveTo.Views.Controls;
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApprovalsPage : ContentPage
    {
        public ApprovalsViewModel ViewModel
        {
            // Yields null if the binding context is anything other than an ApprovalsViewModel;
            // OnAppearing relies on the constructor having set one.
            get { return BindingContext as ApprovalsViewModel; }
        }

        public ApprovalsPage()
        {
            InitializeComponent();

            // An empty title here sets the back button text shown on pages pushed from this one.
            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = new ApprovalsViewModel();

            // The height is read from Application.Current.MainPage when the page is built, so a
            // main page must already exist.
            ApprovalsList.HeightRequest = Application.Current.MainPage.Height;
            ApprovalsList.VerticalOptions = LayoutOptions.Fill;
            ApprovalsList.HeightRequest = Application.Current.MainPage.Height;
            ApprovalsList.VerticalOptions = LayoutOptions.Fill;
        }

        private void InitToolbar()
        {
            // On iOS no toolbar item is added.
            if (Device.RuntimePlatform == Device.iOS) return;

            ToolbarItems.Add(new ToolbarItem
            {
                Icon = "menu_icon.png",
                Command = new Command(() => ToolbarMenu_Clicked()),
                Name = "Toolbar_Menu"
            });
        }

        private void ToolbarMenu_Clicked()
        {

        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // ItemsSource is assigned only after the refresh finishes, so the list shows the
            // refreshed collection.
            await ViewModel.refresh();
            ApprovalsList.ItemsSource = ViewModel.Approvals;
        }

        private async void ApprovalsList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            (sender as View).IsEnabled = false;
            // The sender stays disabled until the awaited push finishes, so extra taps are ignored
            // meanwhile.
            Spinner.IsVisible = true;

            // Clearing the selection lets the same row be tapped again.
            ApprovalsList.SelectedItem = null;
            var item = (e.Item as Approval);

            // Items with a zero or negative count only hide the spinner again. The type checks are
            // exact, case-sensitive string matches.
            if (item.count > 0)
            {
                if (item.type == "EXPENSE REPORTS")
                    await Navigation.PushAsync(new ExpenseReportsPage());

                else if (item.type == "CASH ADVANCE")
                    await Navigation.PushAsync(new CashAdvanceReportPage());

                else if (item.type == "PURCHASE REQUEST")
                    await Navigation.PushAsync(new PurchaseRequestReportsPage());

                else if (item.type == "COMPOFF REQUEST")
                    await Navigation.PushAsync(new CompoffPending());

                else if (item.type == "iSOLVE REQUEST")
                    await Navigation.PushAsync(new IsolveReportPage());

                else if (item.type == "ABSENCE REQUEST")
                    await Navigation.PushAsync(new LeaveAppReport());

                else if (item.type == "RM REQUEST")
                    await Navigation.PushAsync(new RMApprovalReportPage());

                else if (item.type == "SO FINANCE APPROVAL")
                    await Navigation.PushAsync(new SOFinReportPage());

                else if (item.type == "SO RMG APPROVAL")
                    await Navigation.PushAsync(new SOApprovalReportPage());

                else if (item.type == "PO APPROVAL")
                    await Navigation.PushAsync(new POApprovalReportPage());

                else if (item.type == "eSETTLEMENT APPROVAL")
                    await Navigation.PushAsync(new ESettlementReportPage());

                else if (item.type == "LEAPOVER APPROVAL")
                    await Navigation.PushAsync(new LeapOverApprovalListPage());

                else if (item.type == "VISITOR REQUEST APPROVAL")
                    await Navigation.PushAsync(new VMTApprovalReport());

                else if (item.type == "TIME SHEET APPROVAL")
                    await Navigation.PushAsync(new TimeManagerReportees());

                else if (item.type == "COMP OFF APPROVAL")
                    await Navigation.PushAsync(new Views.TimeSheetCompOff.CompOffApprovalPage());

                // This runs for every positive-count item, after the awaited push, even when no
                // type matched and no page was pushed.
                Models.Config.NewsNoonLog(item.type, "", "APPROVALS", "Category", "Page", "Version", "");
            }
            // Restores the spinner and the tapped view whichever branch ran.
            Spinner.IsVisible = false;
            (sender as View).IsEnabled = true;
        }
    }
}

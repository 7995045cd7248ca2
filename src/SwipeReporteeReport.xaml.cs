/*
 * Lists reportees fetched through a view model and opens a SwipeSelfReport page for the one
 * tapped.
 */
using System;
using JalveTo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SwipeReporteeReport : ContentPage
    {
        SwipeReporteeReportVM ViewModel;
        public SwipeReporteeReport()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            // One view model instance serves as both the binding context and the field the load
            // method calls.
            BindingContext = ViewModel = new SwipeReporteeReportVM();
        }

        private async void GetMyReportee()
        {
            MyReportees myNotifications = await ViewModel.GetMyReportee();
            // The service flag is read after the fetch, so an outage shows an alert instead of
            // updating the list.
            if (!App.IsModuleServiceUp)
            {
                await Application.Current.MainPage.DisplayAlert("Service Down", "Back-end service not available. Please try later.", "OK");
            }
            else
            {
                // When the result or its details are null, the list keeps its previous items.
                if (myNotifications != null && myNotifications.reporteeDetails != null)
                    reporteeList.ItemsSource = myNotifications.reporteeDetails.reporteeDetail;
            }
        }

        private async void reporteeList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            (sender as View).IsEnabled = false;
            ReporteeDetail reportee = reporteeList.SelectedItem as ReporteeDetail;
            // Clearing the selection lets the same row be tapped again; the sender stays disabled
            // until PushAsync completes, which blocks repeated taps.
            reporteeList.SelectedItem = null;
            await Navigation.PushAsync(new SwipeSelfReport(reportee));
            (sender as View).IsEnabled = true;
        }
    }
}

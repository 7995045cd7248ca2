/*
 * Shows a list of reportees: it loads them through SwipeReporteeReportVM, which is also the page's
 * binding context, and opens a WFHReportieDetails page for the employee whose row is tapped.
 */
using System;
using System.Runtime.CompilerServices;

using Xamarin.Auth;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using JalveTo.ViewModels;
using JalveTo.Models;
using JalveTo.Services;

using Newtonsoft.Json.Linq;
using Newtonsoft.Json;


namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReporteeLlist : ContentPage
    {
        SwipeReporteeReportVM ViewModel;
        public ReporteeLlist()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = ViewModel = new SwipeReporteeReportVM();
         

        }



        async void GetMyReportee()
        {
            MyReportees res = await ViewModel.GetMyReportee();

            // The service flag is checked only after the await, so when it is down an alert is
            // shown and the list keeps its old items.
            if (!App.IsModuleServiceUp)
            {
                await Application.Current.MainPage.DisplayAlert("Service Down", "Back-end service not available. Please try later.", "OK");
                return;
            }
            // A null result or null details leaves the list unchanged.
            if (res != null  && res.reporteeDetails != null)
                reporteeList.ItemsSource = res.reporteeDetails.reporteeDetail;
        }

        private async void reporteeList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            (sender as View).IsEnabled = false;
            var curSel = reporteeList.SelectedItem as ReporteeDetail;
            // Clearing the selection lets the same row be tapped again.
            reporteeList.SelectedItem = null;
            await Navigation.PushAsync(new WFHReportieDetails(curSel.empName, curSel.empId));
            (sender as View).IsEnabled = true ;
        }
    }
}

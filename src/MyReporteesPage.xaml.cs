/*
 * Shows the reportees of the signed-in supervisor and opens a detail page for the one tapped. The
 * constructor binds a new view model and starts loading at once; the loaded list is assigned
 * straight to the list view rather than through bindings. The integer passed in is kept for the
 * tap handler, which uses it to pick the page to open.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.ViewModels;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyReporteesPage : ContentPage
    {
        MyReporteesViewModel _viewmodel;
        /// <summary>
        /// Selects the tap destination: 1 opens the weekly feedback report, 0 the job-effectiveness
        /// page; the constructor always overwrites this default.
        /// </summary>
        int InputCondition = 1;
        public MyReporteesPage(int inputCondition)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            InputCondition = inputCondition;
            BindingContext = _viewmodel = new MyReporteesViewModel();
            GetSupervisorReportees(inputCondition);
        }
        private void GetSupervisorReportees(int InputValue)
        {
            // Runs on the main thread because the same callback sets the list view's items and
            // shows alerts.
            Device.BeginInvokeOnMainThread(async () =>
            {
                var reporteelist = await _viewmodel.GetSupervisorReportee(InputValue);
                // This alert does not end the method; the list check below still runs afterwards.
                if (!App.IsModuleServiceUp)
                {
                    await Application.Current.MainPage.DisplayAlert("Service Down", "Back-end service not available. Please try later.", "OK");
                }
                
                if (reporteelist != null && reporteelist.SupervisorReporteesList != null)
                {
                    var myReportees = reporteelist.SupervisorReporteesList;
                    List<SupervisorReportee> myReporteesList = myReportees.SupervisorReportee;
                    MyReporteesListView.ItemsSource = myReporteesList;
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Alert", "You don't have any new joinees", "OK");
                }
            });
        }
        async void MyReporteeList_Tapped(object sender, ItemTappedEventArgs e)
        {
            (sender as View).IsEnabled = false;
            (sender as View).IsEnabled = true;
            ListView lst = sender as ListView;
            if (lst != null)
            {
                SupervisorReportee obj = lst.SelectedItem as SupervisorReportee;
                var hmemployeeID = obj.EMP_ID;
                var hmemployeeName = obj.EMP_NAME;
                // Any value other than 1 or 0 leaves a tap without navigation.
                if (InputCondition == 1)
                    Navigation.PushAsync(new WeekFeedbackReport(obj));
                else if (InputCondition == 0)
                {
                    Navigation.PushAsync(new HiringManagerJobEffectiveness(hmemployeeID, hmemployeeName));
                }
            }
            // Clearing the selection removes the tapped row's highlight.
            lst.SelectedItem = null;
        }
    }
}

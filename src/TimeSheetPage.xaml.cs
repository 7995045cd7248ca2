/*
 * Code-behind of the weekly summary. It creates one TimeSheetPageVM and passes that same instance
 * to the day page and the weekly page, so a post made there reloads the rows shown here. The week
 * buttons step seven days from StartWeek. Save and submit share SaveWeek, and submit runs only
 * after a Yes.
 */
using System;
using JalveTo.Views.TimeSheet;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    /// <summary>
    /// The week's timesheet: a row a day with its hours; a day opens the day page, and the week
    /// is saved or submitted from here.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimeSheetPage : ContentPage
    {
        TimeSheetPageVM ViewModel;
        /// <summary>
        /// Set before the first load because OnAppearing runs again whenever a pushed page is
        /// popped; without it, each return would fetch the week again.
        /// </summary>
        bool isLoaded;

        public TimeSheetPage()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = ViewModel = new TimeSheetPageVM();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (!isLoaded)
            {
                isLoaded = true;
                await ViewModel.LoadWeek(ViewModel.StartWeek);
            }
        }

        async void PreviousWeek_Clicked(object sender, EventArgs e)
        {
            // LoadWeek sets StartWeek itself, so stepping back seven days from a Monday shows the
            // week starting on the previous Monday.
            await ViewModel.LoadWeek(ViewModel.StartWeek.AddDays(-7));
        }

        async void NextWeek_Clicked(object sender, EventArgs e)
        {
            await ViewModel.LoadWeek(ViewModel.StartWeek.AddDays(7));
        }

        async void WeekDays_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Clearing the selection keeps the tapped day from staying highlighted after the day
            // page is popped.
            WeekDays.SelectedItem = null;
            if (e.Item is TimeEntry day)
                await Navigation.PushAsync(new TimeSheetSavepage(ViewModel, ViewModel.GetDayItems(day)));
        }

        async void Weekly_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new TimeSheetWeekly(ViewModel));
        }

        async void Save_Clicked(object sender, EventArgs e)
        {
            await SaveWeek("Saved", "Timesheet saved successfully");
        }

        async void Submit_Clicked(object sender, EventArgs e)
        {
            if (await DisplayAlert("Alert", "Do you want to submit the timesheet for approval?", "Yes", "No"))
                await SaveWeek("Submitted", "Timesheet submitted successfully");
        }

        async System.Threading.Tasks.Task SaveWeek(string status, string successMessage)
        {
            var result = await ViewModel.SaveTimeSheet(status);
            // Only the exact string "Success" counts; "No records found", the server's message or
            // "Fail" is shown as the alert text instead.
            if (result == "Success")
                await DisplayAlert("Success", successMessage, "OK");
            else
                await DisplayAlert("Alert", result, "OK");
        }
    }
}

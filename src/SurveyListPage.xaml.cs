/*
 * Shows a list of survey entries and, when one is tapped, opens the page that matches its type
 * string, then logs the choice. The page sets a new SurveyViewModel as its binding context, fills
 * the list from it once in the constructor, and refreshes it each time the page appears. During a
 * tap, the tapped view is disabled and a spinner is shown until navigation and logging finish.
 */
using System;
using JalveTo.ViewModels;
using JalveTo.Views;
using JalveTo.Models;
using JalveTo.Models.EmpProfile;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SurveyListPage : ContentPage
    {
        public SurveyViewModel ViewModel
        {
            get { return BindingContext as SurveyViewModel; }
        }
        SurveyViewModel _viewmodel = new SurveyViewModel();
        public SurveyListPage()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this,"");
            // This must come before the next line, because ViewModel reads BindingContext and
            // would return null without it.
            BindingContext = new SurveyViewModel();
          
            SurveyList.ItemsSource = ViewModel.GetSurveyMenu();
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await ViewModel.refresh();
        }



        async void SurveyList_ItemTapped(object sender, ItemTappedEventArgs e)
        {

                ((View)sender).IsEnabled = false;
                Spinner.IsVisible = true;
            SurveyList.SelectedItem = null;
            Survey data = e.Item as Survey;
            // Types are matched as exact, case-sensitive strings, so a type that matches none of
            // them opens no page but is still logged.
            if (data.type== "NEW JOINEE ONBOARDING EXPERIENCE"){
                await Navigation.PushAsync(new CandidateOnboardingExprience());
            }
            if (data.type == "NEW JOINEE WEEKLY STATUS")
            {
                await Navigation.PushAsync(new EmpWeeklyReport());
            }
            if (data.type == "SUPERVISOR WEEKLY FEEDBACK")
            {
                // Weekly and overall supervisor feedback both open MyReporteesPage and differ only
                // in this argument: 1 here, 0 below.
                await Navigation.PushAsync(new MyReporteesPage(1));
            }
            if (data.type == "SUPERVISOR OVERALL FEEDBACK")
            {
                await Navigation.PushAsync(new MyReporteesPage(0));
            }
            if (data.type == "RETAIL")
            {
                await Navigation.PushAsync(new SatisfactionSurveyView(Config.UserId));
            }
            Config.NewsNoonLog(data.type, "", "SURVEY", "Category", "Page", "Version","");
            Spinner.IsVisible = false;
            ((View)sender).IsEnabled = true;
        }
    }
}

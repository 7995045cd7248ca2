/*
 * Shows a supervisor's weekly feedback forms through a view model, opens active ones in a feedback
 * form page, and reloads the list after that page reports an update; the message only sets a flag,
 * and the reload waits until this page appears again.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WeekFeedbackReport : ContentPage
    {
        /// <summary>
        /// Set by the "FormUpdate" message and cleared after one reload, so coming back without an
        /// update does not fetch again.
        /// </summary>
        bool refresh;

        WeekFeedbackRepViewModel viewModel;
        public WeekFeedbackReport(SupervisorReportee supervisor)
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");

            BindingContext = viewModel = new WeekFeedbackRepViewModel(supervisor);

            MessagingCenter.Subscribe<WeeklyAssess_FeedbackForm, bool>(this, "FormUpdate", (sender, arg) =>
            {
                refresh = true;
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (refresh)
            {
                viewModel.GetSupervisorWeekForms();

                refresh = false;
            }
        }

        private void lstCandidateStatus_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var list = sender as ListView;

            if (list != null)
            {
                var item = list.SelectedItem as SupervisorWeeklyFeedback;

                // Forms with any other status stay closed.
                if(item.form_status == "Active")
                {
                    Navigation.PushAsync(new WeeklyAssess_FeedbackForm(item));
                }
            }
            // Clearing the selection lets the same row be tapped again.
            list.SelectedItem = null;
        }

        private void DoneButton_Clicked(object sender, System.EventArgs e)
        {
            Navigation.PopAsync();
        }
    }
}

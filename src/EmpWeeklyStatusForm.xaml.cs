/*
 * Collects one employee's weekly status answers (accomplishments, challenges, help needed, a star
 * rating and remarks) and submits them as five question records. Typing in the fields and
 * unfocusing them calls GetInput, which caches the values and turns the Submit button on only when
 * the required answers are present. After the user confirms, the submit handler turns the cached
 * values into records, passes them to the view model and swaps the form for a done view. The Done
 * button closes the page and broadcasts a "WeekUpdated" message.
 */
using System;
using System.Collections.Generic;
using JalveTo.Models;
using JalveTo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmpWeeklyStatusForm : ContentPage
    {
        /// <summary>
        /// Casts BindingContext with `as`, so this is null until the constructor assigns the view
        /// model; the submit handler depends on that assignment.
        /// </summary>
        public EmpWeekStatusViewModel ViewModel => BindingContext as EmpWeekStatusViewModel;
        private string rating = "0";
        string rating_value;
        string challenges;
        string accomplishments;
        string remarks;
        string helptext;
        StarRating starRating;
        /// <summary>
        /// Copied into the week_id of every submitted record; it is 0 when the page is opened
        /// without a week argument.
        /// </summary>
        int weekId;
        public EmpWeeklyStatusForm(int week = 0)
        {
            InitializeComponent();
            weekId = week;

            NavigationPage.SetBackButtonTitle(this, "");

            // The star control starts from the "0" rating string and is placed inside the StarView
            // layout from the XAML.
            starRating = new StarRating(rating, true, false);
            StarView.Children.Add(starRating);

            BindingContext = new EmpWeekStatusViewModel();
        }

        /// <summary>
        /// Runs GetInput on each unfocus so that the Submit button's enabled state follows the
        /// user's edits.
        /// </summary>
        private void OnUnfocused(object sender, FocusEventArgs e)
        {
            GetInput();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        /// <summary>
        /// Copies the current field values into the fields the submit handler reads, on each unfocus
        /// and when Submit is tapped.
        /// </summary>
        private void GetInput()
        {
            accomplishments = Accomplishments.Text;
            challenges = Challenges.Text;
            helptext = HelpText.Text;
            remarks = Remarks.Text;
            rating_value = starRating.index;
            // Help text is the only answer that may be blank. For example, if every field is
            // filled but Remarks holds only spaces, Submit stays disabled.
            if (string.IsNullOrWhiteSpace(accomplishments) || string.IsNullOrWhiteSpace(challenges) || string.IsNullOrWhiteSpace(remarks) || string.IsNullOrWhiteSpace(rating_value))
            {
                Submit.IsEnabled = false;
                return;
            }
            Submit.IsEnabled = true;
        }

        async void SubmitButton_Clicked(object sender, EventArgs e)
        {
            // Reads the fields again so the records hold the latest text even when no unfocus
            // event fired after the last edit.
            GetInput();
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (await DisplayAlert("", "Are you sure, you want to submit this form ?", "YES", "NO"))
                {
                    // Disabling the button before the awaited submission stops a second tap from
                    // starting another submission while the first is still running.
                    Submit.IsEnabled = false;
                    // Each answer becomes its own record under question set "C-WS-1", numbered as
                    // follows: 1 accomplishments, 2 challenges, 3 help text, 4 rating, 5 remarks.
                    List<EmpweeklyStatus> lstWeekly = new List<EmpweeklyStatus>();
                    lstWeekly.Add(new EmpweeklyStatus
                    {
                        week_id = this.weekId,
                        employee_id = User.Id,
                        employee_name = User.Name,
                        quest_set_id = "C-WS-1",
                        quest_no = 1,
                        selected_ans_desc = accomplishments,
                        created_date = DateTime.Now,
                        created_by = User.Id,
                        modified_date = DateTime.Now,
                        modified_by = User.Name
                    });
                    lstWeekly.Add(new EmpweeklyStatus
                    {
                        week_id = this.weekId,
                        employee_id = User.Id,
                        employee_name = User.Name,
                        quest_set_id = "C-WS-1",
                        quest_no = 2,
                        selected_ans_desc = challenges,
                        created_date = DateTime.Now,
                        created_by = User.Id,
                        modified_date = DateTime.Now,
                        modified_by = User.Name,
                    });
                    lstWeekly.Add(new EmpweeklyStatus
                    {
                        week_id = this.weekId,
                        employee_id = User.Id,
                        employee_name = User.Name,
                        quest_set_id = "C-WS-1",
                        quest_no = 3,
                        selected_ans_desc = helptext,
                        created_date = DateTime.Now,
                        created_by = User.Id,
                        modified_date = DateTime.Now,
                        modified_by = User.Name,
                    });

                    lstWeekly.Add(new EmpweeklyStatus
                    {
                        week_id = this.weekId,
                        employee_id = User.Id,
                        employee_name = User.Name,
                        quest_set_id = "C-WS-1",
                        quest_no = 4,
                        selected_ans_desc = rating_value,
                        created_date = DateTime.Now,
                        created_by = User.Id,
                        modified_date = DateTime.Now,
                        modified_by = User.Name,
                    });
                    lstWeekly.Add(new EmpweeklyStatus
                    {
                        week_id = this.weekId,
                        employee_id = User.Id,
                        employee_name = User.Name,
                        quest_set_id = "C-WS-1",
                        quest_no = 5,
                        selected_ans_desc = remarks,
                        created_date = DateTime.Now,
                        created_by = User.Id,
                        modified_date = DateTime.Now,
                        modified_by = User.Name,
                    });
                    // The form is hidden and the done view shown only after this await returns. If
                    // the user answers NO to the prompt, nothing changes and Submit stays enabled.
                    await ViewModel.SubmitCandidateForm(lstWeekly);
                    FeedbackView.IsVisible = false;
                    DoneView.IsVisible = true;
                }
            });
        }

        private void DoneButton_Clicked(object sender, EventArgs e)
        {
            Navigation.PopAsync();
            // Subscribers to "WeekUpdated" whose sender type is EmpWeeklyStatusForm receive true,
            // and the message is sent right after the page pop begins.
            MessagingCenter.Send<EmpWeeklyStatusForm, Boolean>(this, "WeekUpdated", true);
        }
    }
}

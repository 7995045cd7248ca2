/*
 * Collects a supervisor's feedback on one employee through five star ratings, a yes/no choice and
 * a remarks box, and submits it as a batch of seven records. The constructor builds the view model
 * from the employee id and name, seeds five StarRating controls with "0" and places them in their
 * containers. The submit handler reads each control's index, rejects the form while any rating is
 * still "0" or remarks are empty, asks for confirmation, then hands the records to the view model.
 * Once that save returns, the form view is hidden and the done view shown, whose buttons pop the
 * page.
 */
using global::System;
using global::System.Collections.Generic;
using global::System.Collections;
using global::System.ComponentModel;
using global::System.Runtime.CompilerServices;
using global::System.IO;
using global::Xamarin.Forms;
using global::Xamarin.Forms.Xaml;

namespace JalveTo {
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class HiringManagerJobEffectiveness : global::Xamarin.Forms.ContentPage {

        /// <summary>
        /// Serves as BindingContext, supplies F_EmpID and F_EmpName for every record, and receives
        /// the finished feedback list.
        /// </summary>
        private HiringManagerJobEffectivenessViewModel viewModel;
        /// <summary>
        /// The plain rating fields only seed the star controls with "0"; the rating_value fields
        /// are filled from the controls' indexes when submit is pressed.
        /// </summary>
        private string rating;
        private string rating_value;
        private string remarks;
        private string rating2;
        private string rating_value2;
        private string rating3;
        private string rating_value3;
        private string rating4;
        private string rating_value4;
        private string rating5;
        private string rating_value5;
        /// <summary>
        /// Answer to question 6, always "Yes" or "No" in the shown handlers; it starts as "Yes"
        /// until the No option is tapped.
        /// </summary>
        private string id6;
        private StarRating starRating1;
        private StarRating starRating2;
        private StarRating starRating3;
        private StarRating starRating4;
        private StarRating starRating5;
        /// <summary>
        /// Image sources for the yes/no radio pair, read from application resources and cast to
        /// string.
        /// </summary>
        private string radiochecked;
        private string radiounchecked;
        
        /// <summary>
        /// TryGetValue leaves color null when the key is missing, so the method returns null and
        /// the string casts in the constructor yield null sources.
        /// </summary>
        public static object GetThemeColor(string key)
        {
          Object color;
          Xamarin.Forms.Application.Current.Resources.TryGetValue(key, out color);
          return (object)color;
        }

        /// <summary>
        /// InitializeComponent must run first, because the named elements used below
        /// (stackratingbar through stackratingbar5, BtnDone, BtnOK) exist only after it.
        /// </summary>
        public HiringManagerJobEffectiveness (string empid,string empname)
        {
            InitializeComponent ();

            NavigationPage.SetBackButtonTitle(this, "");

            BindingContext = viewModel = new HiringManagerJobEffectivenessViewModel(empid, empname);

            radiochecked = (string)GetThemeColor("radiocheckedIcon");
            radiounchecked = (string)GetThemeColor("radiouncheckedIcon");

            rating = "0";
            rating2 = "0";
            rating3 = "0";
            rating4 = "0";
            rating5 = "0";

            id6 = "Yes";

            // Each control starts at "0", the same value the submit handler treats as "not rated".
            starRating1 = new StarRating(rating, true, false);
            starRating2 = new StarRating(rating2, true, false);
            starRating3 = new StarRating(rating3, true, false);
            starRating4 = new StarRating(rating4, true, false);
            starRating5 = new StarRating(rating5, true, false);


            // Each control goes into its own container, so starRating1 through starRating5 line up
            // with questions 1 to 5 of the submitted batch.
            stackratingbar.Children.Add(starRating1);
            stackratingbar2.Children.Add(starRating2);
            stackratingbar3.Children.Add(starRating3);
            stackratingbar4.Children.Add(starRating4);
            stackratingbar5.Children.Add(starRating5);

            // Both the Done and OK buttons simply pop this page off the navigation stack.
            BtnDone.Clicked += BtnDone_Clicked;
            BtnOK.Clicked += BtnOK_Clicked;
        }

        private void BtnOK_Clicked(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        /// <summary>
        /// Marks Yes as chosen and clears No, so only one option shows as selected.
        /// </summary>
        private void TapGestureRecognizerYes6_Tapped(object sender, EventArgs e)
        {
            imgYes6.Source = radiochecked;
            imgNo6.Source = radiounchecked;
            id6 = "Yes";
        }

        private void BtnDone_Clicked(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, so only one alert appears;
        /// for example, Communication at 3 and Technical at "0" shows only the Technical message.
        /// </summary>
        private async void SubmitButton_Clicked(object sender, EventArgs e)
        {
            rating_value = starRating1.index;
            rating_value2 = starRating2.index;
            rating_value3 = starRating3.index;
            rating_value4 = starRating4.index;
            rating_value5 = starRating5.index;
            // One timestamp is taken so all seven records carry identical created and modified
            // times.
            DateTime dt = DateTime.Now;
            // The supervisor's name and id come from the static Models.User, not from the view
            // model.
            string supervisorname = JalveTo.Models.User.Name;
            string supervisorid = JalveTo.Models.User.Id;
            string username = viewModel.F_EmpName;
            string userid = viewModel.F_EmpID;

            // Remarks are read only at submit time; text made only of spaces passes the
            // IsNullOrEmpty check.
            remarks = editorRemarks.Text;

            if (rating_value == "0")
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Please give rating for Communication", "OK");
                return;
            }
            if (rating_value2 == "0")
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Please give rating for Technical", "OK");
                return;
            }
            if (rating_value3 == "0")
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Please give rating for Domain", "OK");
                return;
            }
            if (rating_value4 == "0")
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Please give rating for Overall Fitment", "OK");
                return;
            }
            if (rating_value5 == "0")
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Please give rating for Org Values", "OK");
                return;
            }
            if (string.IsNullOrEmpty(remarks))
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Please fill Remarks", "OK");
                return;
            }
            if (string.IsNullOrEmpty(id6))
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Please select recommended profile", "OK");
                return;
            }
            // The handler does not await this lambda, so SubmitButton_Clicked returns at once and
            // the confirmation, save and view switch all run afterwards on the main thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                bool answer = await DisplayAlert("", "Are you sure, you want to submit this form ?", "YES", "NO");
                if (answer)
                {
                    // Disabled before the awaited save, so another tap cannot start a second batch
                    // while the first is in progress.
                    BtnSubmit.IsEnabled = false;

                    // Questions 1 to 5 hold the star indexes in the order of the alerts
                    // (Communication, Technical, Domain, Overall Fitment, Org Values); 6 holds the
                    // yes/no answer and 7 the remarks.
                    List<Models.SupervisorFeedback> feedbackItems = new List<Models.SupervisorFeedback>();

                    feedbackItems.Add(new Models.SupervisorFeedback
                    {
                        employee_id = userid,
                        employee_name = username,
                        quest_set_id = "S-OF-1",
                        quest_no = 1,
                        selected_ans_desc = rating_value,
                        supervisor_name = supervisorname,
                        supervisor_id = supervisorid,
                        created_date = dt,
                        modified_date = dt,
                        modified_by = username
                    });
                    feedbackItems.Add(new Models.SupervisorFeedback
                    {
                        employee_id = userid,
                        employee_name = username,
                        quest_set_id = "S-OF-1",
                        quest_no = 2,
                        selected_ans_desc = rating_value2,
                        supervisor_name = supervisorname,
                        supervisor_id = supervisorid,
                        created_date = dt,
                        modified_date = dt,
                        modified_by = username
                    });
                    feedbackItems.Add(new Models.SupervisorFeedback
                    {
                        employee_id = userid,
                        employee_name = username,
                        quest_set_id = "S-OF-1",
                        quest_no = 3,
                        selected_ans_desc = rating_value3,
                        supervisor_name = supervisorname,
                        supervisor_id = supervisorid,
                        created_date = dt,
                        modified_date = dt,
                        modified_by = username
                    });
                    feedbackItems.Add(new Models.SupervisorFeedback
                    {
                        employee_id = userid,
                        employee_name = username,
                        quest_set_id = "S-OF-1",
                        quest_no = 4,
                        selected_ans_desc = rating_value4,
                        supervisor_name = supervisorname,
                        supervisor_id = supervisorid,
                        created_date = dt,
                        modified_date = dt,
                        modified_by = username
                    });
                    feedbackItems.Add(new Models.SupervisorFeedback
                    {
                        employee_id = userid,
                        employee_name = username,
                        quest_set_id = "S-OF-1",
                        quest_no = 5,
                        selected_ans_desc = rating_value5,
                        supervisor_name = supervisorname,
                        supervisor_id = supervisorid,
                        created_date = dt,
                        modified_date = dt,
                        modified_by = username
                    });
                    // Unlike questions 1 to 5, this answer is the literal "Yes" or "No" text.
                    feedbackItems.Add(new Models.SupervisorFeedback
                    {
                        employee_id = userid,
                        employee_name = username,
                        quest_set_id = "S-OF-1",
                        quest_no = 6,
                        selected_ans_desc = id6,
                        supervisor_name = supervisorname,
                        supervisor_id = supervisorid,
                        created_date = dt,
                        modified_date = dt,
                        modified_by = username
                    });
                    // The free-text remarks travel in the same answer field as the ratings.
                    feedbackItems.Add(new Models.SupervisorFeedback
                    {
                        employee_id = userid,
                        employee_name = username,
                        quest_set_id = "S-OF-1",
                        quest_no = 7,
                        selected_ans_desc = remarks,
                        supervisor_name = supervisorname,
                        supervisor_id = supervisorid,
                        created_date = dt,
                        modified_date = dt,
                        modified_by = username
                    });

                    // The view switch below runs only after this call completes.
                    await viewModel.AddOverallFeedbakc(feedbackItems);

                    // Swaps the form for the done panel and also clears the view model's
                    // SubmittedMsg and IsFormVisible flags.
                    FormView.IsVisible = false;
                    DoneView.IsVisible = true;
                    viewModel.SubmittedMsg = false;
                    viewModel.IsFormVisible = false;

                }   
            });
        }
        

        /// <summary>
        /// Mirrors the Yes handler: No is marked, Yes cleared, and id6 becomes "No".
        /// </summary>
        private void TapGestureRecognizerNo6_Tapped(object sender, EventArgs e)
        {
            imgNo6.Source = radiochecked;
            imgYes6.Source = radiounchecked;
            id6 = "No";
        }
    }
}

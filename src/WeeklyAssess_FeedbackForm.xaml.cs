/*
 * Collects a supervisor's weekly feedback on one employee through six questions, using two star
 * ratings, two Yes/No image toggles and four text editors. The constructor copies the employee and
 * week identifiers from the given SupervisorWeeklyFeedback and adds the star controls to the
 * layout. Tap handlers record the Yes/No choices, and SubmitButton_Clicked calls GetValues to copy
 * control state into fields and validates them in a fixed order. After the user confirms, it
 * builds six answer records for the view model to submit. After a successful submit the form is
 * replaced by a done view, whose button pops the page and sends a "FormUpdate" message.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.Models;
using JalveTo.ViewModels;
using JalveTo.Helper.Controls;
using JalveTo.Views.Controls;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WeeklyAssess_FeedbackForm : ContentPage
    {
        /// <summary>
        /// Star indices read from starRating1 and starRating2 in GetValues; a value of "0" counts
        /// as unrated during validation.
        /// </summary>
        string q1ratingValue;
        string q5ratingValue;

        string q1Ans;
        /// <summary>
        /// Rating and comment joined for question 1; for example, rating "4" with text "On track"
        /// gives "4;comment=On track".
        /// </summary>
        string q1AnsCombined;
        string q2Ans;
        string q2optionValue;
        string q2AnsCombined;
        string q3Ans;
        string q4Ans;
        string q5Ans;
        string q6Ans;

        string empid;
        string empname;
        int week_id;

        bool formSubmitted = false;
        StarRating starRating1;
        StarRating starRating2;
        /// <summary>
        /// Returns the application resource for the key, or null when the key is absent; here it is
        /// used to look up icon sources, not colors.
        /// </summary>
        public static object GetThemeColor(string key) => Application.Current.Resources.TryGetValue(key, out var value) ? value : null;
        /// <summary>
        /// Initial value passed to both star controls, so each question starts as "0", which
        /// validation treats as not rated.
        /// </summary>
        string rating = "0";
        /// <summary>
        /// Both Yes/No questions start as "Yes" to match a form where no toggle has been tapped
        /// yet.
        /// </summary>
        string radiobutton1Value = "Yes";
        string radiobutton2Value = "Yes";
        /// <summary>
        /// Resolved once per page instance from application resources; a missing key leaves null,
        /// and a non-string resource throws InvalidCastException at construction.
        /// </summary>
        private string radiochecked = (string)GetThemeColor("radiocheckedIcon");
        private string radiounchecked = (string)GetThemeColor("radiouncheckedIcon");

        /// <summary>
        /// Yields null if BindingContext is anything other than WeeklyAssess_FeedbackFormVM, which
        /// would make the submit call fail.
        /// </summary>
        public WeeklyAssess_FeedbackFormVM ViewModel => BindingContext as WeeklyAssess_FeedbackFormVM;

        public WeeklyAssess_FeedbackForm(SupervisorWeeklyFeedback response)
        {
            InitializeComponent();

            // These three values are stamped onto every one of the six submitted records.
            empid = response.employee_id;
            empname = response.employee_name;
            week_id = response.id;

            // Both controls start from the shared "0" rating and are placed into their containers
            // declared in XAML.
            starRating1 = new StarRating(rating, true, false);
            starRating2 = new StarRating(rating, true, false);
            stackratingbar.Children.Add(starRating1);
            stackratingbar5.Children.Add(starRating2);
            NavigationPage.SetBackButtonTitle(this, "");
            // Set after InitializeComponent so the ViewModel property resolves by the time Submit
            // is tapped.
            BindingContext = new WeeklyAssess_FeedbackFormVM();
            GC.Collect();
        }
        /// <summary>
        /// The Yes2/No2 pair drives question 2's option (radiobutton1Value) and the Yes3/No3 pair
        /// drives question 3 (radiobutton2Value); each handler swaps both icons so exactly one
        /// image of the pair shows checked, and taps are ignored while formSubmitted is true.
        /// </summary>
        private void TapGestureRecognizerYes2_Tapped(object sender, EventArgs args)
        {
            if (!formSubmitted)
            {
                imgYes2.Source = radiochecked;
                imgNo2.Source = radiounchecked;
                radiobutton1Value = "Yes";
            }
        }

        private void TapGestureRecognizerNo2_Tapped(object sender, EventArgs args)
        {
            if (!formSubmitted)
            {
                imgYes2.Source = radiounchecked;
                imgNo2.Source = radiochecked;
                radiobutton1Value = "No";
            }
        }

        private void TapGestureRecognizerYes3_Tapped(object sender, EventArgs args)
        {
            if (!formSubmitted)
            {
                imgYes3.Source = radiochecked;
                imgNo3.Source = radiounchecked;
                radiobutton2Value = "Yes";
            }
        }

        private void TapGestureRecognizerNo3_Tapped(object sender, EventArgs args)
        {
            if (!formSubmitted)
            {
                imgYes3.Source = radiounchecked;
                imgNo3.Source = radiochecked;
                radiobutton2Value = "No";
            }
        }

        /// <summary>
        /// Only the four editors are toggled; the star controls and Yes/No images are left as they
        /// are.
        /// </summary>
        void disableAll()
        {
            editorRemarks1.IsEnabled = false;
            editorRemarks2.IsEnabled = false;
            editorRemarks4.IsEnabled = false;
            editorRemarks6.IsEnabled = false;
        }

        void enableAll()
        {
            editorRemarks1.IsEnabled = true;
            editorRemarks2.IsEnabled = true;
            editorRemarks4.IsEnabled = true;
            editorRemarks6.IsEnabled = true;
        }

        /// <summary>
        /// Snapshots the current control state into fields; it must run before validation and
        /// record building, which read only these fields.
        /// </summary>
        void GetValues()
        {
            q1ratingValue = starRating1.index;
            q1Ans = editorRemarks1.Text;

            q2optionValue = radiobutton1Value;
            q2Ans = editorRemarks2.Text;

            q3Ans = radiobutton2Value;

            q4Ans = editorRemarks4.Text;

            q5ratingValue = starRating2.index;
            // Question 5 has no comment box, so its answer is the bare star index.
            q5Ans = q5ratingValue;

            q6Ans = editorRemarks6.Text;

            // An empty editor leaves Text null, and C# concatenation treats null as empty, so
            // rating "3" with no text gives "3;comment=".
            q1AnsCombined = q1ratingValue + ";comment=" + q1Ans;
            q2AnsCombined = q2optionValue + ";comment=" + q2Ans;
        }

        async void SubmitButton_Clicked(System.Object sender, System.EventArgs args)
        {
            GetValues();

            // Checks run in order and the first failure shows one alert and stops. Question 1 is
            // rejected only when both the rating is unset or "0" and the comment is empty, so
            // either one alone passes.
            if ((string.IsNullOrEmpty(q1ratingValue) || q1ratingValue == "0") && string.IsNullOrEmpty(q1Ans))
                await Application.Current.MainPage.DisplayAlert("Error", "Please fill Progress on assigned tasks", "OK");
            else if (string.IsNullOrEmpty(q2Ans))
                await Application.Current.MainPage.DisplayAlert("Error", "Please fill Training Recommendations", "OK");
            else if (string.IsNullOrEmpty(q4Ans))
                await Application.Current.MainPage.DisplayAlert("Error", "Please fill Additional comments", "OK");
            else if (q5Ans == "0")
                await Application.Current.MainPage.DisplayAlert("Error", "Please fill Overall fitment", "OK");
            else if (string.IsNullOrEmpty(q6Ans))
                await Application.Current.MainPage.DisplayAlert("Error", "Please fill Remarks", "OK");
            else if (string.IsNullOrEmpty(radiobutton1Value))
                await Application.Current.MainPage.DisplayAlert("Error", "Please select Training recommendations ", "OK");
            else if (string.IsNullOrEmpty(radiobutton2Value))
                await Application.Current.MainPage.DisplayAlert("Error", "Please select improvement ", "OK");
            else
            {
                // Disabled before the confirmation dialog so a second tap cannot queue another
                // submission; it is re-enabled only if the user answers NO.
                btnSubmit.IsEnabled = false;
                // The lambda is queued on the UI thread, so the click handler returns before the
                // dialog is answered.
                Device.BeginInvokeOnMainThread(async () =>
                {

                    var action = await DisplayAlert("", "Are you sure, you want to submit this form ?", "YES", "NO");
                    if (action)
                    {
                        // All six records share week, employee, supervisor and question set
                        // "S-WF-1"; only quest_no and selected_ans_desc differ. DateTime.Now is
                        // read separately for each property, so the timestamps can differ
                        // slightly.
                        var listObject = new List<HiringManagerFeedbackSubmit>();

                        listObject.Add(new HiringManagerFeedbackSubmit { 
                            week_id = week_id,
                            employee_id = empid, 
                            employee_name = empname, 
                            quest_set_id = "S-WF-1", 
                            quest_no = 1, 
                            selected_ans_desc = q1AnsCombined, 
                            supervisor_name = User.Name, 
                            supervisor_id = User.Id, 
                            created_date = DateTime.Now, 
                            modified_date = DateTime.Now, 
                            modified_by = User.Name 
                        });
                        listObject.Add(new HiringManagerFeedbackSubmit { 
                            week_id = week_id,
                            employee_id = empid, 
                            employee_name = empname, 
                            quest_set_id = "S-WF-1", 
                            quest_no = 2, 
                            selected_ans_desc = q2AnsCombined, 
                            supervisor_name = User.Name, 
                            supervisor_id = User.Id, 
                            created_date = DateTime.Now,
                            modified_date = DateTime.Now, 
                            modified_by = User.Name 
                        });
                        listObject.Add(new HiringManagerFeedbackSubmit { 
                            week_id = week_id,
                            employee_id = empid, 
                            employee_name = empname, 
                            quest_set_id = "S-WF-1", 
                            quest_no = 3, 
                            selected_ans_desc = q3Ans, 
                            supervisor_name = User.Name, 
                            supervisor_id = User.Id, 
                            created_date = DateTime.Now,
                            modified_date = DateTime.Now, 
                            modified_by = User.Name 
                        });
                        listObject.Add(new HiringManagerFeedbackSubmit { 
                            week_id = week_id,
                            employee_id = empid, 
                            employee_name = empname, 
                            quest_set_id = "S-WF-1", 
                            quest_no = 4, 
                            selected_ans_desc = q4Ans, 
                            supervisor_name = User.Name, 
                            supervisor_id = User.Id, 
                            created_date = DateTime.Now,
                            modified_date = DateTime.Now, 
                            modified_by = User.Name 
                        });
                        listObject.Add(new HiringManagerFeedbackSubmit { 
                            week_id = week_id,
                            employee_id = empid, 
                            employee_name = empname, 
                            quest_set_id = "S-WF-1", 
                            quest_no = 5, 
                            selected_ans_desc = q5Ans, 
                            supervisor_name = User.Name, 
                            supervisor_id = User.Id, 
                            created_date = DateTime.Now,
                            modified_date = DateTime.Now, 
                            modified_by = User.Name 
                        });
                        listObject.Add(new HiringManagerFeedbackSubmit { 
                            week_id = week_id,
                            employee_id = empid, 
                            employee_name = empname, 
                            quest_set_id = "S-WF-1", 
                            quest_no = 6, 
                            selected_ans_desc = q6Ans, 
                            supervisor_name = User.Name, 
                            supervisor_id = User.Id, 
                            created_date = DateTime.Now,
                            modified_date = DateTime.Now, 
                            modified_by = User.Name
                        });

                        // If SubmitForm throws, the view swap below does not run and the submit
                        // button stays disabled.
                        await ViewModel.SubmitForm(listObject);
                        // Hides the question form and shows the confirmation view in its place.
                        FormSubmit.IsVisible = false;
                        DoneView.IsVisible = true;
                    }
                    else
                    {
                        btnSubmit.IsEnabled = true;
                    }
                });
            }
        }

        /// <summary>
        /// Returns to the previous page and notifies subscribers that a feedback form was
        /// submitted.
        /// </summary>
        void Done_Button_Clicked(System.Object sender, System.EventArgs e)
        {
            // PopAsync is not awaited, so the "FormUpdate" message, with this page as sender and
            // true as the argument, is sent while the pop is still in progress.
            Navigation.PopAsync();
            MessagingCenter.Send(this, "FormUpdate", true);
        }
    }
}

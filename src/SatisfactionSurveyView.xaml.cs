/*
 * Shows a six-question satisfaction survey page with five star-rating controls, built in code and
 * placed into stack layouts from the XAML, plus a free-text remarks box. When Submit is tapped,
 * GetAllAnswersAsync reads each control's index and rejects the form if any rating is still "0".
 * Otherwise it fills the surveyObj field with the answers, and the click handler asks the user to
 * confirm before passing that object to the view model. The view model is created from the uid
 * given to the constructor, and the Done button pops the page.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using JalveTo.Helper.Controls;
using JalveTo.Models;
using JalveTo.ViewModels;
using JalveTo.Views.Controls;
using Xamarin.Auth;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SatisfactionSurveyView : ContentPage
    {
        StarRating starRating1;
        StarRating starRating2;
        StarRating starRating3;
        StarRating starRating4;
        StarRating starRating5;

        SatisfationSurvey surveyObj;

        /// <summary>
        /// Every StarRating starts from this value, so "0" is the index GetAllAnswersAsync treats
        /// as an unanswered question.
        /// </summary>
        string rating = "0";
        string qn1 = "How quickly did the Retail Practice respond to your initial query?";
        string qn2 = "Did you feel the Retail Practice listened to your questions and focused on providing relevant information?";
        string qn3 = "How would you rate the deliverables produced by the Retail Practice?";
        string qn4 = "How would you rate the knowledge level exhibited by the Retail Practice?";
        string qn5 = "Would you recommend the Retail Practice to others?";
        string qn6 = "What could we have done better?";

        public SatisfactionSurveyView(string uid)
        {
            // Must run first, because the stackratingbar layouts and question labels used below
            // are created by the XAML.
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = new SatisfactionSurveyVM(uid);
            starRating1 = new StarRating(rating, true, false);
            starRating2 = new StarRating(rating, true, false);
            starRating3 = new StarRating(rating, true, false);
            starRating4 = new StarRating(rating, true, false);
            starRating5 = new StarRating(rating, true, false);

            stackratingbar1.Children.Add(starRating1);
            stackratingbar2.Children.Add(starRating2);
            stackratingbar3.Children.Add(starRating3);
            stackratingbar4.Children.Add(starRating4);
            stackratingbar5.Children.Add(starRating5);

            setLabels();
        }

        public void setLabels()
        {
            q1label.Text = qn1;
            q2label.Text = qn2;
            q3label.Text = qn3;
            q4label.Text = qn4;
            q5label.Text = qn5;
            q6label.Text = qn6;
        }

        public async Task<bool> GetAllAnswersAsync()
        {

            // Each index is a string and is compared with the literal "0" below, not parsed as a
            // number.
            var qn1_ans = starRating1.index;
            var qn2_ans = starRating2.index;
            var qn3_ans = starRating3.index;
            var qn4_ans = starRating4.index;
            var qn5_ans = starRating5.index;
            // The remarks are never validated and are stored unchanged as the answer to question
            // 6, even when empty.
            var qn10_ans = Remarks6.Text;

            // For example, ratings 3, 4, 0, 5, 2 stop at the third one, so the alert shows and
            // false is returned. In that case surveyObj is not rebuilt and keeps whatever it held
            // before.
            if (qn1_ans == "0" || qn2_ans == "0" || qn3_ans == "0" || qn4_ans == "0" || qn5_ans == "0")
            {
                await DisplayAlert("Error", "All the ratings in this survey is mandatory", "OK");
                return false;
            }

            var empid = Config.UserId;
            var empname = User.Name;


            surveyObj = new SatisfationSurvey();
            surveyObj.empId = empid;
            surveyObj.empName = empname;
            surveyObj.created_by = empid;
            surveyObj.modified_by = empid;
            // The question set and domain are fixed, matching the hard-coded question texts above.
            surveyObj.quest_set_id = "1";
            surveyObj.domain = "retail";
            // Created and modified dates are both set to the current local time.
            surveyObj.created_date = DateTime.Now;
            surveyObj.modified_date = DateTime.Now;
            surveyObj.QandAList = new List<SurveyQues>();

            surveyObj.QandAList.Add(new SurveyQues { quest_no = "1", quest_ans = qn1_ans });
            surveyObj.QandAList.Add(new SurveyQues { quest_no = "2", quest_ans = qn2_ans });
            surveyObj.QandAList.Add(new SurveyQues { quest_no = "3", quest_ans = qn3_ans });
            surveyObj.QandAList.Add(new SurveyQues { quest_no = "4", quest_ans = qn4_ans });
            surveyObj.QandAList.Add(new SurveyQues { quest_no = "5", quest_ans = qn5_ans });
            surveyObj.QandAList.Add(new SurveyQues { quest_no = "6", quest_ans = qn10_ans });

            return true;
        }

        public SatisfactionSurveyVM ViewModel => BindingContext as SatisfactionSurveyVM;

        private async void SubmitButton_Clicked(object sender, EventArgs args)
        {
            // surveyObj is assigned only on the path where GetAllAnswersAsync returns true.
            if(await GetAllAnswersAsync())
            {
                if (await DisplayAlert("", "Are you sure, you want to submit this form ?", "YES", "NO"))
                {
                    // The button is disabled before the awaits, so repeated taps cannot send the
                    // survey again while submission is running.
                    FormSubmit.IsEnabled = false;
                    if (surveyObj != null)
                    {
                        await ViewModel.Submitsurvey(surveyObj);
                    }
                    else
                    {
                        await DisplayAlert("Error", "Please try again later", "OK");
                    }
                    // The page switches to the done view once the awaited call finishes, without
                    // inspecting any result from Submitsurvey.
                    ViewModel.IsFormView = false;
                    ViewModel.IsDoneView = true;
                   
                }
            }
           
        }

        void Done_Button_Clicked(object sender, EventArgs e)
        {
            // The returned task is not awaited, so the handler returns while the page is still
            // being removed from the navigation stack.
            Navigation.PopAsync();
        }
    }
}

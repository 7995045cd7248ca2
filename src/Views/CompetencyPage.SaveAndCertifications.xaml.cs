/*
 * Code-behind for the competency page: it toggles the skill, category and certification sections,
 * edits the certification list and validates and submits the profile form. An arrow image's file
 * name stores whether a section is open, and the matching ViewModel flag shows or hides that
 * section's content. Opening one skill section closes the other skill sections, like an accordion.
 * Certification edits change CertificationList for display and also log each add or delete in
 * CertificationInsertDelete. Save_ButtonClick counts those logged edits when deciding whether
 * anything changed, and then hands the form values to the ViewModel.
 */
using System;
using System.Net.Http;
using Xamarin.Essentials;
using System.Threading.Tasks;
using System.Net.Http.Headers;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using JalveTo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.Models;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace JalveTo.Views
{
    public partial class CompetencyPage : KeyboardResizingContentPage
    {
        void CatgerySkillsHideRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            // The section is made transparent first and then faded in over two seconds; FadeTo is
            // not awaited, so the handler returns at once. If the arrow's Source is not a
            // FileImageSource, the cast gives null and reading File throws, and this handler has
            // no catch.
            StackCategory.Opacity = 0;
            StackCategory.FadeTo(1, 2000);
            var arrow = sender as Image;
            string file = (arrow.Source as FileImageSource).File;
            // An up arrow means the section is open, so this branch closes it. Otherwise the
            // category section opens, and the related-skills and DB-skills sections are closed
            // with their arrows reset to down.
            if (file == "ic_action_arrow_up.png")
            {
                imgMoreCatagory.Source = "ic_action_arrow_down.png";
                ViewModel.IsCatgorySkills1 = false;
            }
            else
            {
                imgMoreCatagory.Source = "ic_action_arrow_up.png";
                imgMore.Source = "ic_action_arrow_down.png";
                imgMoreForDbSkills.Source = "ic_action_arrow_down.png";
                ViewModel.IsCatgorySkills1 = true;
                ViewModel.IsRelatedSkills1 = false;
                ViewModel.IsRelatedSkills2 = false;
                ViewModel.IsSkillsDB1 = false;

            }
        }
        void StackCatgerySkillsHideRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            StackCategory.Opacity = 0;
            StackCategory.FadeTo(1, 2000);
            // Does the same as CatgerySkillsHideRecognizer_Tapped but is fired from the
            // surrounding stack, so it reads the state from imgMoreCatagory instead of from the
            // sender.
            string file = (imgMoreCatagory.Source as FileImageSource).File;
            if (file == "ic_action_arrow_up.png")
            {
                imgMoreCatagory.Source = "ic_action_arrow_down.png";
                ViewModel.IsCatgorySkills1 = false;
            }
            else
            {
                imgMoreCatagory.Source = "ic_action_arrow_up.png";
                imgMore.Source = "ic_action_arrow_down.png";
                imgMoreForDbSkills.Source = "ic_action_arrow_down.png";
                ViewModel.IsCatgorySkills1 = true;
                ViewModel.IsRelatedSkills1 = false;
                ViewModel.IsRelatedSkills2 = false;
                ViewModel.IsSkillsDB1 = false;

            }
        }
        void DbSkillsHideRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                StackMySkills.Opacity = 0;
                StackMySkills.FadeTo(1, 2000);
                // If the sender is not an Image, the cast throws; the empty catch below swallows
                // it and nothing changes.
                string file = (((Image)sender).Source as FileImageSource).File;
                if (file == "ic_action_arrow_up.png")
                {
                    imgMoreForDbSkills.Source = "ic_action_arrow_down.png";
                    ViewModel.IsSkillsDB1 = false;
                }
                else
                {
                    // Opening the DB-skills section closes the category and both related-skills
                    // sections, so only one skill section is open at a time.
                    imgMoreForDbSkills.Source = "ic_action_arrow_up.png";
                    imgMoreCatagory.Source = "ic_action_arrow_down.png";
                    imgMore.Source = "ic_action_arrow_down.png";
                    ViewModel.IsSkillsDB1 = true;
                    ViewModel.IsCatgorySkills1 = false;
                    ViewModel.IsRelatedSkills1 = false;
                    ViewModel.IsRelatedSkills2 = false;

                }
            }
            catch (Exception)
            {

            }
        }
        void StackDbSkillsHideRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                StackMySkills.Opacity = 0;
                StackMySkills.FadeTo(1, 2000);
                // If the sender is not a StackLayout this cast throws, the empty catch swallows
                // it, and no section is toggled.
                var mi = (StackLayout)sender;
                string file = (imgMoreForDbSkills.Source as FileImageSource).File;
                if (file == "ic_action_arrow_up.png")
                {
                    imgMoreForDbSkills.Source = "ic_action_arrow_down.png";
                    ViewModel.IsSkillsDB1 = false;
                }
                else
                {
                    imgMoreForDbSkills.Source = "ic_action_arrow_up.png";
                    imgMoreCatagory.Source = "ic_action_arrow_down.png";
                    imgMore.Source = "ic_action_arrow_down.png";
                    ViewModel.IsSkillsDB1 = true;
                    ViewModel.IsCatgorySkills1 = false;
                    ViewModel.IsRelatedSkills1 = false;
                    ViewModel.IsRelatedSkills2 = false;

                }
            }
            catch (Exception)
            {

            }
        }

        async void SkillInfoClicked(System.Object sender, System.EventArgs e)
        {
            // The label starts one page width to the left, off screen, and slides to its normal
            // position over one second.
            lblSkill.TranslationX = -Application.Current.MainPage.Width;
            lblSkill.IsVisible = true;
            lblSkill.Text = "Entries to the skills field will be used to find projects that match your skillset.";
            await lblSkill.TranslateTo(0, 0, 1000);
            // After a five-second pause, the second TranslateTo targets the position the label
            // already has, so it takes one more second without moving before the label is hidden.
            await Task.Delay(5000);
            await lblSkill.TranslateTo(0, 0, 1000);
            lblSkill.IsVisible = false;
        }
        public bool CheckUrl(string value)
        {
            // An empty or null value counts as valid, so the social-link fields are optional.
            if (value == "" || value == null)
            {
                return true;
            }
            string input = value;
            Regex regex = new Regex(@"^(((ht|f)tp(s?))\://)?(www.|[a-zA-Z].)[a-zA-Z0-9\-\.]+\.(com|in)(\:[0-9]+)*(/($|[a-zA-Z0-9\.\,\;\?\'\\\+&amp;%\$#\=~_\-]+))*$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            Match match = regex.Match(input);
            if (match.Success) { return true; }
            else { return false; }
        }

        async void Save_ButtonClick(System.Object sender, System.EventArgs e)
        {
            // These page fields keep the current entry text so the no-changes check below can
            // compare it with the stored master record.
            ZipCode = Zipcode.Text;
            FacebookUrl = Facebook.Text;
            TwitterUrl = Twitter.Text;
            LinkedlnUrl = Linkedln.Text;
            InstagramUrl = Instagram.Text;
            // The checks run in order and only the first failing one shows its alert. For example,
            // an experience of "120" passes parsing but fails the limit of 99 with the "below 100"
            // message.
            if (string.IsNullOrWhiteSpace(Experience.Text))
            {
                await DisplayAlert("Alert", "Please enter your total experience", "OK");
            }
            else if (!float.TryParse(Experience.Text, out float expValue))
            {
                await DisplayAlert("Alert", "Please enter your total experience", "OK");
            }
            else if(expValue > 99)
            {
                await DisplayAlert("Alert", "Please enter your total experience below 100", "OK");
            }
            else if (ViewModel.TRN_EMP_SKILL_MAPPING.Count == 0 && ViewModel.TempSkillInsertDeleteList.Count == 0)
            {
                await DisplayAlert("Alert", "Please add your skills", "OK");
            }
            else if (ViewModel.EMP_WORK_ELIGIBLE_COUNTRY.Count == 0&& ViewModel.TempEmpDeletInsertCountryList.Count==0)
            {
                await DisplayAlert("Alert", "Please enter countries", "OK");
            }
            else if (ViewModel.CountryTempView.Count == 0)
            {
                await DisplayAlert("Alert", "Please select eligible countries", "OK");
            }
            else if (ViewModel.SkillTempView.Count == 0)
            {
                await DisplayAlert("Alert", "Please select your skills", "OK");
            }
            else if (string.IsNullOrWhiteSpace(lblSkillName.Text))
            {
                await DisplayAlert("Alert", "Please add primary skill", "OK");
            }
            else if (string.IsNullOrWhiteSpace(Designation.Text))
            {
                await DisplayAlert("Alert", "Please add role", "OK");
            }
            else if (string.IsNullOrWhiteSpace(resumelink) || (string.IsNullOrEmpty(resumelink)))
            {
                await DisplayAlert("Alert", "Please upload your resume", "OK");
            }
            else if(!CheckUrl(Twitter.Text)||!CheckUrl(Instagram.Text)|| !CheckUrl(Facebook.Text)|| !CheckUrl(Linkedln.Text))
            {
                await DisplayAlert("Alert", "Please enter a valid url", "OK");
            }
            else if (ViewModel.TempEmpDeletInsertRole.Count == 0 && ViewModel.TempSkillInsertDeleteList.Count == 0 && ViewModel.TempEmpDeletInsertCountryList.Count == 0 && ZipCode == ViewModel.EMP_SKILL_MASTER.EMP_ZIP && PrimaryTechId == ViewModel.EMP_SKILL_MASTER.EMP_PRIMARY_TECH_ID && PrimaryTech == ViewModel.EMP_SKILL_MASTER.EMP_PRIMARY_TECH && PrimarySkillExp == ViewModel.EMP_SKILL_MASTER.EMP_PRIMARY_EXP && PrimarySkillRating == ViewModel.EMP_SKILL_MASTER.EMP_PRIMARY_RATING && PrimarySkillExp == ViewModel.EMP_SKILL_MASTER.EMP_PRIMARY_EXP && PrimaryTech == ViewModel.EMP_SKILL_MASTER.EMP_PRIMARY_TECH && !uploadresume.successflag && ViewModel.CertificationInsertDelete.Count == 0 && FacebookUrl == ViewModel.EMP_SKILL_MASTER.FACEBOOK_URL && TwitterUrl == ViewModel.EMP_SKILL_MASTER.TWITTER_URL && LinkedlnUrl == ViewModel.EMP_SKILL_MASTER.LINKEDIN_URL && InstagramUrl == ViewModel.EMP_SKILL_MASTER.INSTAGRAM_URL)
            {
                await DisplayAlert("Alert", "No modifications made to save", "OK");
            }
            else
            {
                if (await DisplayAlert("", "Are you sure, you want to submit this form ?", "YES", "NO"))
                {
                    string CurrentLocation = CurrentLoc.Text;
                    string Pincode = Zipcode.Text;
                    string CountryEnteredSelected = CountryEntered.Text;
                    // Parse cannot fail here, because TryParse on the same text passed in the
                    // checks above.
                    float EmpExp = float.Parse(Experience.Text);
                    string FbUrl = Facebook.Text;
                    string TwtUrl = Twitter.Text;
                    string LkdlnUrl = Linkedln.Text;
                    string InstaUrl = Instagram.Text;

                    // A blank resume URL is sent as an empty string instead of null or whitespace.
                    if (!string.IsNullOrWhiteSpace(resumeurl))
                    {
                        DOC_LINK = resumeurl;
                    }
                    else
                    {
                        DOC_LINK = "";
                    }
                    // The result is only checked for null, and both branches swap MainView for
                    // DoneView, so the confirmation screen shows either way.
                    var response = ViewModel.SkillSetAddorDeleteorUpdateSubmit(CurrentLocation, Pincode, CountryEnteredSelected, EmpExp, DOC_LINK, FbUrl, TwtUrl, LkdlnUrl, InstaUrl);
                    if (response != null)
                    {
                        MainView.IsVisible = false;
                        DoneView.IsVisible = true;
                    }
                    else
                    {
                        MainView.IsVisible = false;
                        DoneView.IsVisible = true;
                    }
                }
            }
        }
        void AddCertification(System.Object sender, System.EventArgs e)
        {

            // The entered text is compared exactly and case-sensitively with existing entries; the
            // text itself is not checked for being blank.
            string certification = Certifications.Text;
            emp_certifications = new EMP_CERTIFICATIONS();
            // The limit is checked before the duplicate check, so a sixth entry is refused even if
            // it would be a duplicate.
            if (ViewModel.CertificationList.Count >= 5)
            {
                DisplayAlert("", "Can't add more than 5", "OK");
                return;
            }
            else if (ViewModel.CertificationList.Any(x => x.EMP_CERTIFICATION == certification) == false)
            {
                emp_certifications.EMP_CERTIFICATION = certification;
                // ChangeFlag 1 marks an add in the pending list; DeleteCertfClicked uses 2 for a
                // delete. Save_ButtonClick counts these entries as unsaved changes.
                emp_certifications.ChangeFlag = 1;
                emp_certifications.EMP_ID = Config.UserId;
                ViewModel.IsCertf = true;
                ViewModel.IsCertfDB = true;
                ViewModel.IsAddCertification = false;
                // Adding a certification opens the certification section and sets its arrow to up,
                // keeping the arrow state in step with IsCertf.
                imgMoreForDbCertf.Source = "ic_action_arrow_up.png";
                // Inserting at index 0 puts the newest certification at the top of the list.
                ViewModel.CertificationList.Insert(0, emp_certifications);
                ViewModel.CertificationInsertDelete.Add(emp_certifications);
                Certifications.Text = "";
                if (ViewModel.CertificationList.Count <= 5)
                {
                    // Each row is 45 units tall, so three entries give a height of 135. The 225
                    // ceiling is the height of five rows.
                    ViewModel.CertificationHeight = ViewModel.CertificationList.Count * 45;
                }
                else
                {
                    ViewModel.CertificationHeight = 225;
                }
            }
            else
            {
                DisplayAlert("", "Already added", "OK");
                return;
            }
        }
        void DeleteCertfClicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                var image = sender as Image;
                // The image's BindingContext is the certification text itself, and that text is
                // used to find the list entry to remove.
                var data = (string)image.BindingContext;
                emp_certifications = new EMP_CERTIFICATIONS();
                if (data != null)
                {
                    // SingleOrDefault throws if two entries share the same text, and the empty
                    // catch then leaves the list unchanged.
                    var sel = ViewModel.CertificationList.SingleOrDefault(x => x.EMP_CERTIFICATION == data);
                    if (sel != null)
                    {
                        emp_certifications.EMP_CERTIFICATION = sel.EMP_CERTIFICATION;
                        emp_certifications.ChangeFlag = 2;
                        emp_certifications.EMP_ID = Config.UserId;
                        ViewModel.IsCertf = true;
                        ViewModel.IsCertfDB = true;
                        ViewModel.IsAddCertification = false;
                        imgMoreForDbCertf.Source = "ic_action_arrow_up.png";
                        ViewModel.CertificationList.Remove(sel);
                        // The delete is logged as a new record, not by removing an earlier add, so
                        // adding and then deleting the same certification leaves two pending
                        // entries.
                        ViewModel.CertificationInsertDelete.Add(emp_certifications);
                        if (ViewModel.CertificationList.Count <= 5)
                        {
                            ViewModel.CertificationHeight = ViewModel.CertificationList.Count * 45;
                        }
                        else
                        {
                            ViewModel.CertificationHeight = 225;
                        }
                    }
                    // When the list becomes empty, the certification list view is hidden while the
                    // section itself stays open.
                    if (ViewModel.CertificationList.Count == 0)
                    {
                        ViewModel.IsCertfDB = false;
                    }

                }
            }
            catch (Exception)
            {

            }
        }
        void StackCertfHideRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                StackMyCertf.Opacity = 0;
                StackMyCertf.FadeTo(1, 2000);
                var mi = (StackLayout)sender;
                // The open or closed state is read from imgMoreForDbCertf, not from the sender, so
                // a tap anywhere on the header stack toggles the section.
                string file = (imgMoreForDbCertf.Source as FileImageSource).File;
                if (file == "ic_action_arrow_up.png")
                {
                    imgMoreForDbCertf.Source = "ic_action_arrow_down.png";
                    ViewModel.IsCertf = false;
                }
                else
                {
                    imgMoreForDbCertf.Source = "ic_action_arrow_up.png";
                    ViewModel.IsCertf = true;

                }
            }
            catch (Exception)
            {

            }
        }
        void DbCertfHideRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                StackMyCertf.Opacity = 0;
                StackMyCertf.FadeTo(1, 2000);
                // A tap on the arrow image reads its own Source; an up arrow closes the section
                // and any other arrow opens it.
                string file = (((Image)sender).Source as FileImageSource).File;
                if (file == "ic_action_arrow_up.png")
                {
                    imgMoreForDbCertf.Source = "ic_action_arrow_down.png";
                    ViewModel.IsCertf = false;
                }
                else
                {
                    imgMoreForDbCertf.Source = "ic_action_arrow_up.png";
                    ViewModel.IsCertf = true;

                }
            }
            catch (Exception)
            {

            }
        }

        void DBCetfList_Tapped(System.Object sender, System.EventArgs e)
        {
            (sender as View).IsEnabled = false;
            // Clearing SelectedItem removes the highlight after a tap, so the same row can be
            // tapped again. The sender is disabled while the selection is cleared.
            CertfLView.SelectedItem = null;
            (sender as View).IsEnabled = true;
        }
        /// <summary>
        /// This hides the overlay and turns the HomePage gesture back on before normal back
        /// navigation; under the shell, where MainPage is not a HomePage, there is no gesture to turn on.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            overlay.IsVisible = false;
         
            (Xamarin.Forms.Application.Current.MainPage as HomePage)?.IsGestureEnabled = true;
            return base.OnBackButtonPressed();
        }
        void Handle_Focused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
            CustomFeedbackEditor editor = sender as CustomFeedbackEditor;

            // On iOS an empty editor first gets its placeholder as text, and the next check clears
            // it again at once, so focus always leaves the editor empty.
            if (string.IsNullOrEmpty(editor.Text) && Device.RuntimePlatform == "iOS")  // (ios)textchange was not firering for .text value change so 
            {
                editor.Text = editor.Placeholder;
                editor.TextColor = editor.PlaceholderColor;
            }

            // Text equal to the placeholder means nothing has been typed yet, so it is cleared
            // before the user types. Assigning TextColor to itself keeps whatever color it already
            // had.
            if (editor.Text == editor.Placeholder)
            {
                editor.Text = "";
                editor.TextColor = editor.TextColor;
            }
        }

        void Handle_Unfocused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
            CustomFeedbackEditor editor = sender as CustomFeedbackEditor;

            // On iOS an editor left empty gets its placeholder back as text, in the placeholder
            // color, so the next focus sees Text equal to Placeholder and clears it.
            if (string.IsNullOrEmpty(editor.Text) && Device.RuntimePlatform == "iOS")  // (ios)textchange was not firering for .text value change so 
            {
                editor.Text = editor.Placeholder;
                editor.TextColor = editor.PlaceholderColor;
            }
        }
    }
}

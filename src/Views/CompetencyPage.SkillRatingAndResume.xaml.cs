/*
 * Handles the competency page's skill-entry overlay, its resume upload and its resume viewing.
 * MoreClicked and PrimaryMoreClicked open the overlay and set the shared fields isPrimary,
 * skillname and starRating, which AddButton_Clicked and CancelButton_Clicked read later, so one of
 * the More handlers has to run first. AddButton_Clicked validates the rating and the experience.
 * It then either writes the single primary skill into ViewModel.EMP_SKILL_MASTER and redraws that
 * row, or inserts or updates a secondary skill in ViewModel.SkillTempView and records it in
 * TempSkillInsertDeleteList. BtnResume_Clicked uploads a picked doc, docx or pdf as base64 and
 * stores the returned link in EMP_DOC_LINK, which ViewResume later fetches and opens through the
 * IFileViewer dependency service. The tap handlers toggle the comments box and the related-skill
 * sections by swapping arrow images.
 */
using System;
using Xamarin.Auth;
using System.Linq;
using JalveTo.Models;
using JalveTo.Services;
using System.Net.Http;
using LiteDB;
using Plugin.SecureStorage;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using System.Threading.Tasks;
using System.Net.Security;
using Plugin.FilePicker;
using System.IO;
using JalveTo.Services.DependencyServices;
using Xamarin.Forms;
using System.Net.Http.Headers;
using Plugin.FilePicker.Abstractions;

namespace JalveTo.Views
{
    public partial class CompetencyPage : KeyboardResizingContentPage
    {

        /// <summary>
        /// Takes its path from isPrimary, which PrimaryMoreClicked sets to true and MoreClicked
        /// sets to false, so the same overlay serves both the primary skill and secondary skills.
        /// </summary>
        private void AddButton_Clicked(object sender, EventArgs e)
        {
           if (isPrimary == true)
            {
                // The comment box is hidden and cleared before validation runs, so even an entry
                // that is rejected below closes the comments area.
                isComments = false;
                lblRatingText.Text = string.Empty;
                lblRatingText.IsVisible = false;
                addComments.IsVisible = false;
                try
                {
                    // An index of "0" means no star was chosen; returning leaves the overlay open
                    // so the user can rate and press Add again.
                    if (starRating.index == "0")
                    {
                        DisplayAlert("Alert","Please rate your skills","OK");
                        return;
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(SkillExperience.Text) || SkillExperience.Text == null)
                        {
                            DisplayAlert("Alert", "Please give relevant experience", "OK");
                            return;
                        }
                        else
                        {
                            // Primary experience must be 99 or less: "99" passes and "99.5" is
                            // rejected. Text that isn't a number, such as "abc", makes float.Parse
                            // throw, and the catch below closes the overlay without saving.
                            if (float.Parse(SkillExperience.Text) > 99)
                            {
                                DisplayAlert("Alert", "Please give relevant experience below 100 ", "OK");
                                return;
                            }
                        }
                        (Application.Current.MainPage as HomePage)?.IsGestureEnabled = true;
                        var experience = SkillExperience.Text;
                        var skill = skillname;
                        // Replaces the page-level obj field with a fresh record on each save, so
                        // nothing from an earlier primary entry carries over.
                        obj = new Emp_Skill_Master();
                        obj.EMP_ID = Config.UserId;
                        obj.EMP_PRIMARY_TECH = skillname;
                        obj.EMP_PRIMARY_RATING = Convert.ToInt32(starRating.index);
                        obj.EMP_PRIMARY_EXP = float.Parse(SkillExperience.Text);
                        // An existing id is reused so the same primary skill keeps its identity.
                        // Without one, a new GUID string is made, so EMP_PRIMARY_TECH_ID is never
                        // left null.
                        if (id != null)
                        {
                            obj.EMP_PRIMARY_TECH_ID = id;
                        }
                        else
                        {
                            Guid g = Guid.NewGuid();
                            obj.EMP_PRIMARY_TECH_ID = g.ToString();
                        }
                        // IsNewApiSkill is set by the More handlers for a skill the user typed in.
                        // Such a skill is marked IsAPI = 1 and added to SkillAPIMaster, and the
                        // flag is cleared so the next entry is not marked as well.
                        if (ViewModel.IsNewApiSkill)
                        {
                            obj.IsAPI = 1;
                            ViewModel.SkillAPIMaster.Add(new SKILL_API_MASTER { SKILL_NAME = skillname});
                            ViewModel.IsNewApiSkill = false;
                        }
                        // The primary skill is kept in ViewModel.EMP_SKILL_MASTER, so the values
                        // are copied there; obj itself is not handed to the view model in this
                        // method.
                        ViewModel.EMP_SKILL_MASTER.EMP_ID = obj.EMP_ID;
                        ViewModel.EMP_SKILL_MASTER.EMP_PRIMARY_EXP = obj.EMP_PRIMARY_EXP;
                        ViewModel.EMP_SKILL_MASTER.EMP_PRIMARY_TECH = obj.EMP_PRIMARY_TECH;
                        ViewModel.EMP_SKILL_MASTER.EMP_PRIMARY_RATING = obj.EMP_PRIMARY_RATING;
                        ViewModel.EMP_SKILL_MASTER.EMP_PRIMARY_TECH_ID = obj.EMP_PRIMARY_TECH_ID;
                        obj.EMP_PRIMARY_EXP = float.Parse(experience);
                        // Only phones truncate the name, and only past 10 characters:
                        // "Microservices" (13 characters) shows as "Microservi...", while "Java"
                        // shows unchanged.
                        if (Device.Idiom == TargetIdiom.Phone)
                        {
                            if (skillname.Length > 10)
                            {
                                string condefName = skillname.Substring(0, 10) + "...";
                                lblSkillName.Text = condefName;
                            }
                            else
                            {
                                lblSkillName.Text = skillname;
                            }
                        }
                        else
                        {
                            lblSkillName.Text = skillname;
                        }                        
                        // Shows the raw experience text with a " y" suffix, for example "3.5 y".
                        relevantexp.Text = experience + " y";
                        delimage.IsVisible = true;
                        // The row's star display is rebuilt. The static StarRating.isComptency
                        // flag is set to true before this control is built, and the More handlers
                        // set it back to false before they build the overlay's input control.
                        StarView1.Children.Clear();
                        StarRating.isComptency = true;
                        // From here the starRating field points at this display control inside
                        // StarView1 rather than at the overlay's input, until the next More
                        // handler replaces it.
                        starRating = new StarRating(obj.EMP_PRIMARY_RATING.ToString(),false,true);
                        starRating.StartWidth = 15;
                        starRating.StarHeight = 15;
                        StarView1.Children.Add(starRating);
                        PrimarySkilltype.Text = "";
                        // These view-model flags switch the page from the primary-skill entry
                        // state to showing the saved primary row.
                        ViewModel.IsPrimarySkillsDB = true;
                        ViewModel.IsPRSkills = false;
                        obj.ChangeFlag = 1;
                        overlay.IsVisible = false;
                        starRating.currentIndex = "0";
                        isPrimary = false;
                    }
                }
                catch (Exception)
                {
                    overlay.IsVisible = false;
                }
            }
            else
            {
                // Secondary skills repeat the same checks as the primary branch, but with their
                // own messages and a lower experience limit.
                isComments = false;
                lblRatingText.Text = string.Empty;
                lblRatingText.IsVisible = false;
                addComments.IsVisible = false;
                try
                {
                    if (starRating.index == "0")
                    {
                        DisplayAlert("Alert", "Please give rating for the skill selected", "OK");
                        return;
                    }
                    else if (SkillExperience.Text == "" || SkillExperience.Text == null)
                    {
                        DisplayAlert("Alert", "Please give relevant experience", "OK");
                        return;
                    }
                    else if (float.Parse(SkillExperience.Text) > 50)
                    {
                        DisplayAlert("Alert", "Please give relevant experience below 50 ", "OK");
                        return;
                    }
                    (Application.Current.MainPage as HomePage)?.IsGestureEnabled = true;
                    var experience = SkillExperience.Text;
                    var skill = skillname;
                    // This local obj hides the page-level obj field, so secondary entries never
                    // touch the primary record.
                    Trn_Emp_Skill_Mapping obj = new Trn_Emp_Skill_Mapping();
                    // Skill names are matched exactly and case-sensitively against the list, so
                    // "java" and "Java" count as different skills.
                    if (!(ViewModel.SkillTempView.Any(x => x.SKILL_NAME == skillname)))
                    {
                        obj.EMP_ID = Config.UserId;
                        obj.COMMENTS = addComments.Text;
                        obj.SKILL_EXPERIENCE = float.Parse(SkillExperience.Text);
                        // The category and parent ids come from one of three sources: a category
                        // suggestion, a related-skill suggestion, or the typed name used for every
                        // id. Each selection flag is cleared after use so it applies only once.
                        if (isCatSelected && CatgorySkillResult != null)
                        {
                            isCatSelected = false;
                            obj.CAT_ID = CatgorySkillResult.category_id;
                            obj.CAT_NAME = CatgorySkillResult.category_name;
                            // If several related skills share the name, the last match wins. If
                            // none match, SKILL_ID and PARENT_SKILL_ID stay unset.
                            foreach (var rs in CatgorySkillResult.related_skills)
                            {
                                if (rs.skill_name == skillname)
                                {
                                    obj.PARENT_SKILL_ID = rs.parent_id;
                                    obj.SKILL_ID = rs.id;
                                }
                            }
                            obj.PARENT_SKILL_NAME = CatgorySkillResult.skill_name;
                        }
                        else if (isRelatedSelected && result != null)
                        {
                            isRelatedSelected = false;
                            obj.CAT_ID = result.category_id;
                            obj.CAT_NAME = result.category_name;
                            obj.COMMENTS = addComments.Text;
                            obj.SKILL_EXPERIENCE = float.Parse(SkillExperience.Text);
                            foreach (var rs in result.related_skills)
                            {
                                if (rs.skill_name == skillname)
                                {
                                    // Unlike the category path above, which uses rs.parent_id, the
                                    // related path stores rs.id as both the parent id and the
                                    // skill id.
                                    obj.PARENT_SKILL_ID = rs.id;
                                    obj.SKILL_ID = rs.id;
                                }
                            }
                            obj.PARENT_SKILL_NAME = result.skill_name;
                        }
                        else
                        {
                            obj.CAT_ID = skillname;
                            obj.CAT_NAME = skillname;
                            obj.COMMENTS = addComments.Text;
                            obj.SKILL_EXPERIENCE = float.Parse(SkillExperience.Text);
                            obj.PARENT_SKILL_ID = skillname;
                            obj.SKILL_ID = skillname;
                            obj.PARENT_SKILL_NAME = skillname;
                        }
                        if (ViewModel.IsNewApiSkill)
                        {
                            ViewModel.IsMoreEnable = false;
                            Skilltype.Text = "";
                            obj.IsAPI = 1;
                            ViewModel.SkillAPIMaster.Add(new SKILL_API_MASTER { SKILL_NAME = skillname});
                            ViewModel.IsNewApiSkill = false;
                        }
                        // The name, rating, comments and experience are set after the
                        // source-specific block, so every path ends with the same four values.
                        obj.SKILL_NAME = skillname;
                        obj.RATING = Convert.ToInt32(starRating.index);
                        obj.COMMENTS = addComments.Text;
                        obj.SKILL_EXPERIENCE = float.Parse(SkillExperience.Text);
                        // Inserting at index 0 puts the newest skill at the top of the list.
                        ViewModel.SkillTempView.Insert(0, obj);
                        SkillLView.ItemsSource = ViewModel.SkillTempView;
                        // The list grows by 45 per row up to five rows and is then capped: 3
                        // skills give 135, while 7 skills give 225.
                        if (ViewModel.SkillTempView.Count <= 5)
                        {
                            ViewModel.SkillHeight = (ViewModel.SkillTempView.Count) * 45;
                        }
                        else
                        {
                            ViewModel.SkillHeight = 225;
                        }

                        starRating.index = "0";
                        ViewModel.IsSkillsDB = true;
                        ViewModel.IsSkillsDB1 = true;
                        imgMoreForDbSkills.Source = "ic_action_arrow_up.png";
                        obj.ChangeFlag = 1;
                        // Only one pending change is kept per id: an entry whose SKILL_ID equals
                        // the new PARENT_SKILL_ID is replaced. SingleOrDefault throws if two
                        // entries match, and that ends in the catch, which closes the overlay.
                        var temp = ViewModel.TempSkillInsertDeleteList.SingleOrDefault(x => x.SKILL_ID == obj.PARENT_SKILL_ID);
                        if (temp != null)
                        {
                            ViewModel.TempSkillInsertDeleteList.Remove(temp);
                        }
                        ViewModel.TempSkillInsertDeleteList.Add(obj);
                    }
                    else
                    {
                        // An already-listed skill is updated only when its rating differs from
                        // ratingchanged; otherwise the user sees "Already added" and the skills
                        // section is expanded.
                        if (ViewModel.SkillTempView.Any(x => x.SKILL_NAME == skillname && (x.RATING != Convert.ToInt32(ratingchanged))))
                        {
                            var data = ViewModel.SkillTempView.FirstOrDefault(i => i.SKILL_NAME == skillname);
                            if (data != null)
                            {
                                // When the skill already has a pending change, obj and data are
                                // the same instance. Editing it and moving it to the top therefore
                                // also updates the entry already in TempSkillInsertDeleteList, and
                                // nothing new is added.
                                if (ViewModel.TempSkillInsertDeleteList != null && ViewModel.TempSkillInsertDeleteList.Any(x => x.SKILL_NAME == skillname))
                                {
                                    obj = data;
                                    ViewModel.SkillTempView.Remove(data);
                                    // A ratingchanged of "0" means the rating was not touched, so
                                    // the current rating is kept.
                                    if (Convert.ToInt32(ratingchanged) != 0)
                                    {
                                        obj.RATING = Convert.ToInt32(ratingchanged);
                                    }
                                    data.RATING = obj.RATING;
                                    data.COMMENTS = addComments.Text;
                                    data.SKILL_EXPERIENCE = float.Parse(SkillExperience.Text);
                                    ViewModel.SkillTempView.Insert(0, data);
                                    obj.ChangeFlag = 1;
                                    obj.COMMENTS = addComments.Text;
                                    obj.SKILL_EXPERIENCE = float.Parse(SkillExperience.Text);
                                }
                                else
                                {
                                    // obj and data are the same instance here, so the RATING taken
                                    // from ratingchanged is overwritten by starRating.index a few
                                    // lines later. The edited item is then queued as a new pending
                                    // change.
                                    obj = data;
                                    ViewModel.SkillTempView.Remove(data);
                                    obj.RATING = Convert.ToInt32(ratingchanged);
                                    obj.COMMENTS = addComments.Text;
                                    obj.SKILL_EXPERIENCE = float.Parse(SkillExperience.Text);
                                    obj.EMP_ID = data.EMP_ID;
                                    data.RATING = Convert.ToInt32(starRating.index);
                                    data.COMMENTS = addComments.Text;
                                    data.SKILL_EXPERIENCE = float.Parse(SkillExperience.Text);
                                    ViewModel.SkillTempView.Insert(0, data);
                                    obj.ChangeFlag = 1;
                                    ViewModel.TempSkillInsertDeleteList.Add(obj);
                                }
                            }
                            // Reassigns the source after the remove-and-insert so the list view
                            // shows the moved item.
                            SkillLView.ItemsSource = ViewModel.SkillTempView;
                        }
                        else
                        {
                            DisplayAlert("Alert", "Already added", "OK");
                            ViewModel.IsSkillsDB = true;
                            ViewModel.IsSkillsDB1 = true;
                            imgMoreForDbSkills.Source = "ic_action_arrow_up.png";
                        }
                    }
                    // Closing the overlay and resetting ratingchanged to "0" here means the next
                    // edit starts without a leftover rating change.
                    overlay.IsVisible = false;
                    starRating.currentIndex = "0";
                    ratingchanged = "0";
                }
                catch (Exception)
                {
                    overlay.IsVisible = false;
                }
            }
        }

        /// <summary>
        /// Throws away the overlay entry without saving anything to the lists or to
        /// EMP_SKILL_MASTER.
        /// </summary>
        private void CancelButton_Clicked(object sender, EventArgs e)
        {
            lblRatingText.IsVisible = false;
            lblRatingText.Text = string.Empty;
            starRating.currentIndex = "0";
            if (isPrimary == true)
            {
                ViewModel.IsPrimaryMoreEnable = false;
                // Typed text is cleared only when the skill came from free entry (IsNewApiSkill);
                // otherwise the field is left as it was.
                if (ViewModel.IsNewApiSkill)
                {
                    PrimarySkilltype.Text = "";
                }
            }
            else
            {
                ViewModel.IsMoreEnable = false;
                if (ViewModel.IsNewApiSkill)
                {
                    Skilltype.Text = "";
                }
            }
            overlay.IsVisible = false;
            (Application.Current.MainPage as HomePage)?.IsGestureEnabled = true;
            isComments = false;
            addComments.IsVisible = false;
            addComments.Text = string.Empty;
            // Clearing IsNewApiSkill here keeps a cancelled typed skill from being marked IsAPI on
            // a later save.
            ViewModel.IsNewApiSkill = false;
            // btnchangeColor may never have been set, so the highlight is reset only when one
            // exists.
            if (btnchangeColor != null)
            {
                btnchangeColor.BackgroundColor = Color.White;
            }
            isPrimary = false;
        }

        /// <summary>
        /// Clears only the on-screen primary row and the IsPrimarySkillsDB flag; the values already
        /// copied into ViewModel.EMP_SKILL_MASTER are left as they are.
        /// </summary>
        private void DeletePrimarySkillClicked(object sender, EventArgs e)
        {
            try
            {
                var skill = lblSkillName.Text;
                var exp = relevantexp.Text;
                delimage.IsVisible = false;
                lblSkillName.Text = "";
                relevantexp.Text = "";
                StarView1.Children.Clear();
                ViewModel.IsPrimarySkillsDB = false;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Picks a file, checks its type, uploads it, and then shows a sliding status label with
        /// the result.
        /// </summary>
        async void BtnResume_Clicked(object sender, EventArgs e)
        {
            try
            {
                FileData fileData = await CrossFilePicker.Current.PickFile();
                if (fileData != null)
                {
                    // The whole file is held in memory and sent as one base64 string.
                    string base64 = System.Convert.ToBase64String(fileData.DataArray);
                    // The extension is lowercased, so "CV.PDF" matches the ".pdf" case below.
                    var extension = System.IO.Path.GetExtension(fileData.FileName).ToLower();
                    var contentType = string.Empty;

                    //set content type for docx formats else it wont open
                    switch (extension)
                    {
                        case ".doc":
                            contentType = "application/msword";
                            break;
                        case ".docx":
                            contentType = "application/vnd.openxmlformats-officedocument.wordprocessingml.document";
                            break;
                        case ".pdf":
                            contentType = "application/pdf";
                            break;
                        // Any other extension is rejected before any upload call is made.
                        default:
                            await DisplayAlert("Alert",
                                "Please upload files of type docx,doc or pdf ", "OK");
                            return;
                    }
                    // The result carries successflag, and on success its message holds the stored
                    // file's URL.
                    uploadresume = await ViewModel.UploadResume(base64, extension,contentType);
                    if (uploadresume != null)
                    {
                        if (uploadresume.successflag == true)
                        {
                            resumeurl = uploadresume.message;
                            obj = new Emp_Skill_Master();
                            if (!string.IsNullOrWhiteSpace(resumeurl))
                            {
                                obj.EMP_DOC_LINK = resumeurl;
                                if (!string.IsNullOrWhiteSpace(resumeurl))
                                {
                                    // Takes the text after the last slash as the displayed name,
                                    // so ".../docs/cv.pdf" shows "cv.pdf". With no slash,
                                    // LastIndexOf returns -1, start becomes 0 and the whole string
                                    // is shown.
                                    var start = resumeurl.LastIndexOf('/') + 1;
                                    var end = resumeurl.Length;
                                    resumelink = resumeurl.Substring(start, (end - start));
                                    resume.Text = resumelink;
                                    resume.IsVisible = true;
                                }

                                // EMP_DOC_LINK is the value ViewResume reads later, so a
                                // successful upload is what makes viewing possible.
                                ViewModel.EMP_SKILL_MASTER.EMP_DOC_LINK = obj.EMP_DOC_LINK;
                            }
                            #region Toast push
                            // The label starts one page width off to the left, slides into place
                            // over one second, stays for five seconds and is then hidden.
                            lblResume.TranslationX = -Application.Current.MainPage.Width;
                            lblResume.IsVisible = true;
                            lblResume.Text = "Your file has been selected for upload";
                            await lblResume.TranslateTo(0, 0, 1000);

                            await Task.Delay(5000);
                            await lblResume.TranslateTo(0, 0, 1000);
                            lblResume.IsVisible = false;
                            #endregion

                        }
                        else
                        {
                            #region Toast push
                            lblResume.TranslationX = -Application.Current.MainPage.Width;
                            lblResume.IsVisible = true;
                            lblResume.Text = "Unable to upload resume";
                            await lblResume.TranslateTo(0, 0, 1000);

                            await Task.Delay(5000);
                            await lblResume.TranslateTo(0, 0, 1000);
                            lblResume.IsVisible = false;
                            #endregion
                        }
                    }
                    else
                    {
                        #region Toast push
                        lblResume.TranslationX = -Application.Current.MainPage.Width;
                        lblResume.IsVisible = true;
                        lblResume.Text = "Unable to upload resume";
                        await lblResume.TranslateTo(0, 0, 1000);

                        await Task.Delay(5000);
                        await lblResume.TranslateTo(0, 0, 1000);
                        lblResume.IsVisible = false;
                        #endregion
                    }
                }
                else
                {
                    // No file came back from the picker, so nothing is uploaded.
                    await DisplayAlert("", "Unable to upload resume", "");
                }
            }
            catch (Exception ex)
            {
                // Every exception during picking or uploading is reported as a storage-permission
                // problem.
                await DisplayAlert("", "Please enable storage permissions", "OK");
            }


        }
        /// <summary>
        /// Downloads the stored resume, saves it on the device and opens it, falling back to the
        /// in-app PDF viewer where needed.
        /// </summary>
        public async void ViewResume(object sender, EventArgs e)
        {
            try
            {
                // Uses the link set by BtnResume_Clicked or already loaded in the view model's
                // skill record.
                var source = ViewModel.EMP_SKILL_MASTER.EMP_DOC_LINK;
                var response = await ViewModel.GetResume(source);
                if (response == null)
                {
                    await DisplayAlert("Error", "Unable to retrieve the file", "Ok");
                    return;
                }
                    var content = response.Content;
                    string filetype = response.ContentType;
                  string DocName = response.FileName.ToLower();
                    Stream Target = new MemoryStream(content);

                    // filetype is taken from the text after the first dot, so "cv.docx" gives
                    // ".docx". A name with no dot keeps the response's content type, which is why
                    // the switch below also lists MIME types.
                    var duplicateFileName = DocName.Split('.');
                    if (duplicateFileName.Length > 1)
                    {
                        filetype = "." + duplicateFileName[1];
                    }
                    // The file must be saved under "Attachment" before OpenFile or PDFViewer can
                    // open it by name.
                    await DependencyService.Get<JalveTo.Services.DependencyServices.IFileViewer>().SaveFile("Attachment", DocName, Target);
                    // On iOS, Word documents always go to the in-app PDFViewer and are never
                    // passed to OpenFile.
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        if (filetype == ".docx" || filetype == ".doc")
                        {
                            await Navigation.PushAsync(new PDFViewer(DocName, null, filetype));
                            return;
                        }
                    }
                    // If the platform can't open the file, Word files show a message and PDFs open
                    // in PDFViewer; any other type gets no feedback.
                    if (!(await DependencyService.Get<JalveTo.Services.DependencyServices.IFileViewer>().OpenFile(DocName)))
                    {
                        string strMessage = string.Empty;
                        switch (filetype)
                        {
                            case ".doc":
                            case ".docx":
                            case "application/doc":
                            case "application/docx":
                            case "application/msword":
                            case "application/vnd.openxmlformats-officedocument.wordprocessingml.document":
                                strMessage = "Please enable storage permissions or Please install Word app and try again";
                                await DisplayAlert("", strMessage, "OK");
                                break;
                            case ".pdf":
                            case "application/pdf":
                                await Navigation.PushAsync(new PDFViewer(DocName, null, ".pdf"));
                                break;
                        }
                    }
            }
            catch (Exception)
            {


            }
        }

        /// <summary>
        /// Opens the overlay for a secondary skill typed into Skilltype, with the comments option
        /// offered.
        /// </summary>
        void MoreClicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                var skillname = Skilltype.Text;

                #region n
                commentimage.IsVisible = true;
                lblAddComments.IsVisible = true;
                addComments.IsVisible = false;
                isComments = false;
                // isPrimary is cleared so AddButton_Clicked takes the secondary path.
                isPrimary = false;
                starRating.currentIndex = "0";
                SkillExperience.Text = "";
                overlay.IsVisible = true;
                StarRating.isComptency = false;
                // A fresh input star control at rating "0" replaces whatever starRating referred
                // to, which may be the primary row's display control.
                starRating = new StarRating("0", false, false);
                starRating.currentIndex = "0";
                stacRatingView.Children.Clear();
                stacRatingView.Children.Add(starRating);
                starRating.index = "0";
                SkillName.Text = skillname;
                // The page-level skillname field is what AddButton_Clicked saves; the local
                // variable only feeds it and the overlay title.
                this.skillname = skillname;
                // Marks the entry as typed by the user, so saving it sets IsAPI and adds it to
                // SkillAPIMaster.
                ViewModel.IsNewApiSkill = true;
                #endregion

            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Opens the same overlay for the primary skill typed into PrimarySkilltype; the comments
        /// controls are hidden because primary skills store no comments.
        /// </summary>
        void PrimaryMoreClicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                // isPrimary is set first so AddButton_Clicked and CancelButton_Clicked take the
                // primary path.
                isPrimary = true;

                var skillname = PrimarySkilltype.Text;

                commentimage.IsVisible = false;
                lblAddComments.IsVisible = false;
                addComments.IsVisible = false;
                isComments = false;
                starRating.currentIndex = "0";
                SkillExperience.Text = "";
                overlay.IsVisible = true;
                starRating.index = "0";
                StarRating.isComptency = false;
                starRating = new StarRating("0", false, false);
                starRating.currentIndex = "0";
                stacRatingView.Children.Clear();
                stacRatingView.Children.Add(starRating);
                SkillName.Text = skillname;
                this.skillname = skillname;
                ViewModel.IsNewApiSkill = true;
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Leaves the page; this handler saves nothing itself.
        /// </summary>
        void DoneButton_Clicked(System.Object sender, System.EventArgs e)
        {
            Navigation.PopAsync();

        }
        /// <summary>
        /// Each tap shows the comments box if it is hidden and hides it if it is shown, with
        /// isComments tracking the state.
        /// </summary>
        void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            if (!isComments)
            {
                addComments.IsVisible = true;
                isComments = true;
            }

            else
            {
                addComments.IsVisible = false;
                isComments = false;
            }

        }
        /// <summary>
        /// The tapped Image's current arrow decides the action. Expanding the related skills also
        /// collapses the category and saved-skill sections, so only one of them is open at a time.
        /// </summary>
        void RelatedSkillsHideRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // The section is faded in from opacity 0 over two seconds on every tap, whether it
                // is opening or closing.
                StackOtherSkills.Opacity = 0;
                StackOtherSkills.FadeTo(1, 2000);
                isComments = false;
                addComments.IsVisible = false;
                // This cast assumes the sender is an Image whose source is a file image; if it
                // isn't, the cast or the .File access throws inside the main-thread callback.
                if ((((Image)sender).Source as FileImageSource).File == "ic_action_arrow_up.png")
                {
                    imgMore.Source = "ic_action_arrow_down.png";
                    ViewModel.IsRelatedSkills1 = false;
                    ViewModel.IsRelatedSkills2 = false;

                }
                else
                {
                    imgMore.Source = "ic_action_arrow_up.png";
                    imgMoreCatagory.Source = "ic_action_arrow_down.png";
                    imgMoreForDbSkills.Source = "ic_action_arrow_down.png";
                    ViewModel.IsRelatedSkills1 = true;
                    ViewModel.IsRelatedSkills2 = true;
                    ViewModel.IsCatgorySkills1 = false;
                    ViewModel.IsSkillsDB1 = false;
                }

            });

        }

        /// <summary>
        /// Does the same toggle but reads imgMore's source instead of the sender's, so it can be
        /// attached to a container that isn't the arrow image.
        /// </summary>
        void StackRelatedSkillsHideRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {

            Device.BeginInvokeOnMainThread(() =>
            {
                StackOtherSkills.Opacity = 0;
                StackOtherSkills.FadeTo(1, 2000);
                isComments = false;
                addComments.IsVisible = false;

                if ((imgMore.Source as FileImageSource).File == "ic_action_arrow_up.png")
                {
                    imgMore.Source = "ic_action_arrow_down.png";
                    ViewModel.IsRelatedSkills1 = false;
                    ViewModel.IsRelatedSkills2 = false;

                }
                else
                {
                    imgMore.Source = "ic_action_arrow_up.png";
                    imgMoreCatagory.Source = "ic_action_arrow_down.png";
                    imgMoreForDbSkills.Source = "ic_action_arrow_down.png";
                    ViewModel.IsRelatedSkills1 = true;
                    ViewModel.IsRelatedSkills2 = true;
                    ViewModel.IsCatgorySkills1 = false;
                    ViewModel.IsSkillsDB1 = false;
                }
            });
        }
    }
}

/*
 * Code-behind for a page that edits an employee's competency profile: experience, primary and
 * secondary skill areas with proficiency and last-used dates, preferred locations, and lists of
 * skills, domains and visas. The constructor wraps the passed data in a CompetencyCornerViewModal
 * and binds the three lists to layouts. It then listens on MessagingCenter so that child pages can
 * hand back replaced lists. Each of the two skill sections has hand-built dropdowns that are
 * toggled by one flag per section. Save checks the inputs, writes domains, skills and visas
 * through the view model, updates the tracker record, broadcasts "EmpDataSave" and pops the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using JalveTo.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.Models;
using Rg.Plugins.Popup.Extensions;
using System.Collections.ObjectModel;
using JalveTo.Services;
using JalveTo.Helper;
using System.Linq.Expressions;
using Newtonsoft.Json;
using Xamarin.Auth;
using System.Net.Http;
using System.IO;
using System.Net.Http.Headers;

namespace JalveTo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CompetencyCornerDetails : ContentPage
    {
        ObservableCollection<VisaDetails> objvisa = new ObservableCollection<VisaDetails>();
        List<Locations> Objlocations = new List<Locations>();
        public CompetencyCornerViewModal ViewModel => BindingContext as CompetencyCornerViewModal;
        /// <summary>
        /// Open state of the primary section's dropdowns. Downtap_p and DownClick1_Click share this
        /// flag, so either toggle closes whatever list is open in that section.
        /// </summary>
        bool IsP_Clicked = false;
        /// <summary>
        /// Same role as IsP_Clicked, but for the secondary section, shared by Downtap_s and
        /// DownClick2_Click.
        /// </summary>
        bool IsS_Clicked = false;
        /// <summary>
        /// Becomes true only after a successful save. It is handed to the skills page as its save
        /// indicator.
        /// </summary>
        bool clicked = false;
        /// <summary>
        /// Guard that stops a second skills page from being pushed while one is already opening.
        /// OnAppearing clears it when this page shows again.
        /// </summary>
        bool addclick;
        int currentPosition; string locationfullname;
        public CompetencyCornerDetails(int id, Employeedetials details, ObservableCollection<EmployeeSkills> skills, ObservableCollection<Domain> domain, ObservableCollection<VisaDetails> visa, bool refresh)
        {
          InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            // The ViewModel property casts BindingContext, so this assignment must come before any
            // use of ViewModel below.
            BindingContext = new CompetencyCornerViewModal()
            {
                EmpID = id,
                Empdetails = details,
                EmployeeSkills = skills,
                DomainList = domain,
                VisaList = visa,
                isrefresh = refresh
            };
            BtnSave.Clicked += BtnSave_Clicked;
            BtnResume.Clicked += BtnResume_Clicked;
            LV_PKRprimary.ItemTapped += LV_PKRprimary_ItemTapped;
            LV_PKRsecondary.ItemTapped += LV_PKRsecondary_ItemTapped;
            LV_PKRprof1.ItemTapped += LV_PKRprof1_ItemTapped;
            LV_PKRprof2.ItemTapped += LV_PKRprof2_ItemTapped;
            // Child pages send whole new collections rather than changing the bound ones. Each
            // handler therefore stores the new instance and sets the layout's items source again,
            // or the layout would keep showing the old collection.
            MessagingCenter.Subscribe<CmpConrner_Visalist, ObservableCollection<VisaDetails>>(this, "EmpVisaUpdated", (sender, arg) =>
            {
                ViewModel.VisaList = arg;
                BindableLayout.SetItemsSource(VisaView, ViewModel.VisaList);
            });

            MessagingCenter.Subscribe<CmpCornerEmpOtherSkills,ObservableCollection<JalveTo.Models.EmployeeSkills>>(this, "EmpSkillsUpdated",(sender,arg) =>
            {
                ViewModel.EmployeeSkills = arg;
                BindableLayout.SetItemsSource(SkillsView, ViewModel.EmployeeSkills);
            });
            MessagingCenter.Subscribe<CmpCorner_DomainList, ObservableCollection<Domain>>(this, "EmpDomainUpdated", (sender, arg) =>
            {
                ViewModel.DomainList = arg;
                BindableLayout.SetItemsSource(DomainView, ViewModel.DomainList) ;
            });
            // Initial binding of the three lists. They are replaced later only through the
            // subscriptions above.
            BindableLayout.SetItemsSource(SkillsView, ViewModel.EmployeeSkills);         
            BindableLayout.SetItemsSource(DomainView, ViewModel.DomainList);
            BindableLayout.SetItemsSource(VisaView, ViewModel.VisaList);
        }
        private async void Downtap_p(object sender, EventArgs e)
        {          
            // Opening the primary-skill list hides the experience, date and proficiency rows
            // beneath it. It also makes the scroll content input-transparent, so taps reach only
            // the open list.
            if (IsP_Clicked == false)
            {
                this.IsP_Clicked = true;
                this.LV_PKRprimary.IsVisible = true;
                this.LblPrimaryExp.IsVisible = false;
                this.LblLastUsed.IsVisible = false;
                this.G_date1.IsVisible = false;
                this.G_Proficiency1.IsVisible = false;
                this.LV_PKRprof1.IsVisible = false;
                this.ScrollContent.InputTransparent = true;
            }
            else
            {
                // Closing restores the hidden rows and always leaves the proficiency list hidden
                // as well.
                this.IsP_Clicked = false;
                this.LV_PKRprimary.IsVisible = false;
                this.LblPrimaryExp.IsVisible = true;
                this.LblLastUsed.IsVisible = true;
                this.G_date1.IsVisible = true;
                this.G_Proficiency1.IsVisible = true;
                this.LV_PKRprof1.IsVisible = false;
                this.ScrollContent.InputTransparent = false;
            }
        }
        /// <summary>
        /// Mirror of Downtap_p for the secondary section, using IsS_Clicked and the secondary
        /// controls.
        /// </summary>
        private async void Downtap_s(object sender, EventArgs e)
        {
            if (IsS_Clicked == false)
            {
                this.IsS_Clicked = true;
                this.LV_PKRsecondary.IsVisible = true;
                this.LblSecondaryExp.IsVisible = false;
                this.LblLastused2.IsVisible = false;
                this.G_Date2.IsVisible = false;
                this.G_proficiency2.IsVisible = false;
                this.LV_PKRprof2.IsVisible = false;
                this.ScrollContent.InputTransparent = true;
            }
            else
            {
                this.IsS_Clicked = false;
                this.LV_PKRsecondary.IsVisible = false;
                this.LblSecondaryExp.IsVisible = true;
                this.LblLastused2.IsVisible = true;
                this.G_Date2.IsVisible = true;
                this.G_proficiency2.IsVisible = true;
                this.LV_PKRprof2.IsVisible = false;
                this.ScrollContent.InputTransparent = false;
            }
        }
        private async void DownClick1_Click(object sender, EventArgs e)
        {
          
            // Opens the primary proficiency list. Unlike Downtap_p, it leaves the proficiency row
            // (G_Proficiency1) visible, since that row holds the control that opened the list.
            if (IsP_Clicked == false)
            {
                this.IsP_Clicked = true;
                this.LV_PKRprof1.IsVisible = true;
                this.LblPrimaryExp.IsVisible = false;
                this.LblLastUsed.IsVisible = false;
                this.G_date1.IsVisible = false;
                this.LV_PKRprimary.IsVisible = false;
                this.ScrollContent.InputTransparent = true;
            }
            else
            {
                this.IsP_Clicked = false;
                this.LV_PKRprof1.IsVisible = false;
                this.LblPrimaryExp.IsVisible = true;
                this.LblLastUsed.IsVisible = true;
                this.G_date1.IsVisible = true;
                this.LV_PKRprimary.IsVisible = false;
                this.ScrollContent.InputTransparent = false;
            }
        }

        /// <summary>
        /// Mirror of DownClick1_Click for the secondary section. G_proficiency2 stays visible and
        /// the secondary skill list is hidden.
        /// </summary>
        private async void DownClick2_Click(object sender, EventArgs e)
        {
           
            if (IsS_Clicked == false)
            {
                this.IsS_Clicked = true;
                this.LV_PKRprof2.IsVisible = true;
                this.LblSecondaryExp.IsVisible = false;
                this.LblLastused2.IsVisible = false;
                this.G_Date2.IsVisible = false;
                this.LV_PKRsecondary.IsVisible = false;
                this.ScrollContent.InputTransparent = true;
            }
            else
            {
                this.IsS_Clicked = false;
                this.LV_PKRprof2.IsVisible = false;
                this.LblSecondaryExp.IsVisible = true;
                this.LblLastused2.IsVisible = true;
                this.G_Date2.IsVisible = true;
                this.LV_PKRsecondary.IsVisible = false;
                this.ScrollContent.InputTransparent = false;
            }
        }
        /// <summary>
        /// The tapped list is disabled while the handler runs and enabled again at the end. The
        /// choice is read from SelectedItem, cast to Pkr_Profitems.
        /// </summary>
        private void LV_PKRprof2_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ((View)sender).IsEnabled = false;
            var choice = (Pkr_Profitems)LV_PKRprof2.SelectedItem;
            string text = choice.Proficiency.ToString();
            LblPkrProf2.Text = text;
            // Only the rows that DownClick2_Click hid are restored, and the shared flag is reset
            // so the next toggle opens the list again.
            this.LV_PKRprof2.IsVisible = false;
            this.LblSecondaryExp.IsVisible = true;
            this.LblLastused2.IsVisible = true;
            this.G_Date2.IsVisible = true;
            this.IsS_Clicked = false;
            this.ScrollContent.InputTransparent = false;
            // Clearing the selection removes the highlight, so the list shows no stale choice when
            // it next opens.
            LV_PKRprof2.SelectedItem = null;
            ((View)sender).IsEnabled = true;
        }

        /// <summary>
        /// Same flow as LV_PKRprof2_ItemTapped, writing to LblPkrProf1 and resetting IsP_Clicked.
        /// </summary>
        private void LV_PKRprof1_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ((View)sender).IsEnabled = false;
            var choice = (Pkr_Profitems)LV_PKRprof1.SelectedItem;
            string text = choice.Proficiency.ToString();
            LblPkrProf1.Text = text;
            this.LV_PKRprof1.IsVisible = false;
            this.LblPrimaryExp.IsVisible = true;
            this.LblLastUsed.IsVisible = true;
            this.G_date1.IsVisible = true;
            this.IsP_Clicked = false;
            this.ScrollContent.InputTransparent = false;
            LV_PKRprof1.SelectedItem = null;
            ((View)sender).IsEnabled = true;
        }

        /// <summary>
        /// Writes the chosen secondary skill into LblPkrSecondary and closes the list. The rows
        /// that Downtap_s hid, including the proficiency row, are restored.
        /// </summary>
        private void LV_PKRsecondary_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ((View)sender).IsEnabled = false;
            var choice = (PkrSecondaryitems)LV_PKRsecondary.SelectedItem;
            string text = choice.S_Skill.ToString();
            LblPkrSecondary.Text = text;
            // Choosing "Other" leaves the field empty with "Other" as its placeholder, so the user
            // types their own area. An empty field then fails the required-field check in
            // BtnSave_Clicked until it is filled.
            if (text == "Other") { LblPkrSecondary.Text = "" ; LblPkrSecondary.Placeholder = "Other"; }
            this.LV_PKRsecondary.IsVisible = false;
            this.LblSecondaryExp.IsVisible = true;
            this.LblLastused2.IsVisible = true;
            this.G_Date2.IsVisible = true;
            this.G_proficiency2.IsVisible = true;
            this.IsS_Clicked = false;
            this.ScrollContent.InputTransparent = false;
            LV_PKRsecondary.SelectedItem = null;
            ((View)sender).IsEnabled = true;          
        }

        /// <summary>
        /// Primary counterpart of LV_PKRsecondary_ItemTapped. It writes to LblPkrArea, handles
        /// "Other" the same way and resets IsP_Clicked.
        /// </summary>
        private void LV_PKRprimary_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ((View)sender).IsEnabled = false;
            var choice = (PkrPrimaryitems)LV_PKRprimary.SelectedItem;
            string text = choice.P_Skill.ToString();
            LblPkrArea.Text = text;
            if (text == "Other") { LblPkrArea.Text = ""; LblPkrArea.Placeholder = "Other"; }
            this.LV_PKRprimary.IsVisible = false;
            this.LblPrimaryExp.IsVisible = true;
            this.LblLastUsed.IsVisible = true;
            this.G_date1.IsVisible = true;
            this.G_Proficiency1.IsVisible = true;
            this.IsP_Clicked = false;
            this.ScrollContent.InputTransparent = false;
            LV_PKRprimary.SelectedItem = null;
            ((View)sender).IsEnabled = true;
        }
        private async void BtnResume_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The picker returns null when the user cancels, and the method then exits without
                // any message.
                FileData filteredData = await CrossFilePicker.Current.PickFile();
                if (filteredData == null)
                {
                    return;
                }
                var aBytes = filteredData.DataArray;
                string FilePath = filteredData.FileName;
                // The whole file is Base64-encoded before upload. The extension alone, not the
                // full file name, goes to UploadResume.
                var aBase64String = Convert.ToBase64String(aBytes);
                var FileExtn = Path.GetExtension(FilePath);
                var d = DateTime.UtcNow.Date;
                // The upload is stamped with today's UTC date, formatted as two-digit month,
                // two-digit day and four-digit year joined by underscores.
                string currentdate = d.ToString("MM_dd_yyyy");
                var filename = FileExtn;
                var resumeblob = aBase64String;
                if (String.IsNullOrWhiteSpace(resumeblob))
                {
                    await DisplayAlert("Alert", "Please choose correct file", "OK");
                }
                else
                {
                    // Only the exact lowercase or all-uppercase forms of .doc, .docx and .pdf pass
                    // this test. A mixed-case extension such as ".Pdf" falls to the error branch.
                    if (filename != ".doc" && filename != ".docx" && filename != ".pdf" && filename != ".PDF" && filename != ".DOC" && filename != ".DOCX")
                    {
                        await DisplayAlert("Error", "Invalid file format. Only files with the following extensions are allowed: doc , docs , pdf.", "OK");
                    }
                    else
                    {
                        await ViewModel.UploadResume(FileExtn, aBase64String, currentdate);
                        // UploadResume leaves its result text in ViewModel.Message, which is shown
                        // whichever way the upload went.
                        await DisplayAlert("Alert", ViewModel.Message, "OK");
                    }
                }

            }
            catch (Exception ex)
            {
                // Any exception from picking, encoding or uploading is logged through
                // Config.WriteLogInfo and written to the console. The user sees no alert in that
                // case.
                Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "CompetecyCornerDetails", "");
                Console.WriteLine("Error occured ", ex);
            }
        }
        /// <summary>
        /// Ticks each known location whose name exactly matches one ";#"- or comma-separated entry
        /// in the saved preferences. Surrounding spaces stop a match, and nothing is ever unticked here.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            string[] delimiterChar = { ";#", "," };
            // Clearing the guard here lets BtnAddSkills_Clicked push the skills page again once
            // the user comes back to this page.
            addclick = false;
            foreach (var loc in ViewModel.Emplocations)
            {
                if (ViewModel.Empdetails.Preferred_locations != null)
                {
                    // The preferences string is split again for each location. An entry such as
                    // "A;#B" yields "A" and "B", and "A, B" yields "A" and " B", which does not
                    // match "B".
                    string[] words = ViewModel.Empdetails.Preferred_locations.Split(delimiterChar, StringSplitOptions.None);
                    foreach (string w in words)
                    {
                        if (loc.LocationName == w)
                        {
                            loc.IsChecked = true;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Reads every field first and copies the two last-used dates into the view model, where
        /// UpdateEmptracker takes them from. It then validates in a fixed order, and the first
        /// check that fails shows its alert and stops the save.
        /// </summary>
        async void BtnSave_Clicked(object sender, EventArgs e)
        {
            string IT_Exp = Lblitex.Text;
            string OBLELIN_Exp = LblOBLELINEx.Text;
            string certifications = LblCertification.Text;
            string contact = LblContact.Text;
            string PrimaryArea = LblPkrArea.Text;
            string Primary_Proficiency = LblPkrProf1.Text;
            string PrimaryExp = LblPrimaryExp.Text;
            string PrimaryLastUsed = Date_Primary.Date.ToString();
            ViewModel.P_lastuseddate = PrimaryLastUsed;
            string SecondaryArea = LblPkrSecondary.Text;
            string Secondary_Proficency = LblPkrProf2.Text;
            string SecondaryExp = LblSecondaryExp.Text;
            string SecondaryLastUsed = Date_Secondary.Date.ToString();
            ViewModel.S_lastuseddate = SecondaryLastUsed;
            string preferredlocaions_other = Preferred_Locations_Other.Text;
            string preferred_Role = Preferred_role.Text;
            string locs = "";
            // Gathers the ticked locations in list order. They are joined with ";#", the same
            // separator OnAppearing splits on, so ticking A and B gives "A;#B".
            List<Locations> tickedLocations = new List<Locations>();
                foreach (Locations l in ViewModel.Emplocations)
                {
                    if (l.IsChecked)
                    {
                        tickedLocations.Add(l);
                    }
                }


                // Aggregate with no seed throws on an empty sequence, so the join runs only when
                // something is ticked. Otherwise locs stays "".
                if (tickedLocations.Count != 0)
                {
                    locs = (tickedLocations.Select(i => i.LocationName))
                        .Aggregate((i, j) => i + ";#" + j);
                }
                // Certifications, the other preferred locations and the preferred role are not in
                // this check and may be left empty.
                if (String.IsNullOrEmpty(IT_Exp) || String.IsNullOrEmpty(OBLELIN_Exp) || String.IsNullOrEmpty(PrimaryArea) || String.IsNullOrEmpty(Primary_Proficiency) 
                    || String.IsNullOrEmpty(PrimaryExp) || String.IsNullOrEmpty(PrimaryLastUsed) || String.IsNullOrEmpty(SecondaryArea) || String.IsNullOrEmpty(Secondary_Proficency) || String.IsNullOrEmpty(SecondaryExp)
                    || String.IsNullOrEmpty(SecondaryLastUsed) || String.IsNullOrEmpty(contact))
                {
                    await DisplayAlert("Alert", "Please fill all the required fields", "OK");
                }
                else if (string.IsNullOrEmpty(PrimaryArea) || string.IsNullOrEmpty(SecondaryArea))
                {
                    await DisplayAlert("Alert", "Please specify primary area and secondary area", "OK");
                }
                else if (this.ViewModel.EmployeeSkills.Count==4||this.ViewModel.EmployeeSkills.Count<4)
                {
                    await DisplayAlert("Alert !", "Please add 5 or more skills", "OK", "CANCEL");
                }
                else if (this.ViewModel.DomainList.Count <= 0)
                {
                    await DisplayAlert("Alert !", "Please add domain ", "OK", "CANCEL");
                }                
                else
                {                   
                    // The three lists are taken from the view model's Get methods. Each non-empty
                    // list is sent before the tracker update, and every call is awaited in turn.
                    var domainsave = ViewModel.GetDomainSkills();
                    var skills = ViewModel.Getskills();
                    var visa = ViewModel.GetVisa();

                    // OperationInProgress is raised around the network calls and lowered only
                    // after UpdateEmptracker returns.
                    ViewModel.OperationInProgress = true ;

                    if (domainsave.Count != 0)
                    {
                        await ViewModel.AddEmpDomain(domainsave);
                    }
                    if (skills.Count != 0)
                    {
                        await ViewModel.AddEmpSkills(skills);
                    }
                    if (visa.Count != 0)
                    {
                        await ViewModel.AddEmpVisa(visa);
                    }
                    await ViewModel.UpdateEmptracker(IT_Exp, OBLELIN_Exp, certifications, contact, PrimaryArea, Primary_Proficiency, PrimaryExp, ViewModel.P_lastuseddate, SecondaryArea, Secondary_Proficency, SecondaryExp, ViewModel.S_lastuseddate, locs,preferredlocaions_other, preferred_Role);

                    ViewModel.OperationInProgress = false;
                    ViewModel.issaved = true;
                    clicked = true;                     
                    // Listeners receive the issaved flag (true here) just before the page is
                    // popped.
                    MessagingCenter.Send(this, "EmpDataSave", ViewModel.issaved);
                    await Navigation.PopAsync();
                }             
        }
        /// <summary>
        /// Opens the skills page with the current skills collection, the employee id, a refresh
        /// flag that is first forced to false, and the save indicator.
        /// </summary>
        void BtnAddSkills_Clicked(object sender, EventArgs e)
        {
            if (addclick == false)
            {
                addclick = true;
                var txtdata = this.ViewModel.EmpID;
                ViewModel.isrefresh = false;
                var refresh = ViewModel.isrefresh;
                var temp = this.ViewModel.EmployeeSkills;
                var issave = clicked;
                // PushAsync is not awaited. The addclick guard set above is what blocks repeat
                // pushes until OnAppearing runs again.
                Navigation.PushAsync(new CmpCornerEmpOtherSkills(temp, txtdata, refresh, issave));
            }
        }        
    }
}

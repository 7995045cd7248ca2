/*
 * Lets the user add one skill to an employee's skill list. The constructor puts the employee id
 * and the passed collection into a new view model. OnAppearing loads the skill catalogue into
 * SkillSet, which the text handler filters as the user types. Typing hides the detail fields and
 * shows matching skills, and tapping a match fills the entry and brings the details back. Save
 * checks the fields, builds an EmployeeSkills, adds it unless that name is already present, sends
 * the collection under "Empskills" and closes the page.
 */
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.Models;
using JalveTo.ViewModels;
using System.Collections.ObjectModel;

namespace JalveTo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CmpCorner_AddSkills : ContentPage
    {
        /// <summary>
        /// Casts BindingContext on each read, so it yields null if BindingContext is set to some
        /// other type.
        /// </summary>
        public CompetencyCornerViewModal ViewModel
        {
            get { return BindingContext as CompetencyCornerViewModal; }
        }

       
        private string Area = "";
        private string proficiency = "";
        private string Exp = "";
        private string seleceddate = "";
        private string date = "";

        public CmpCorner_AddSkills(int id, ObservableCollection<EmployeeSkills> skills)
        {
            InitializeComponent();
                NavigationPage.SetBackButtonTitle(this, "");
                BindingContext = new CompetencyCornerViewModal
                {
                    EmpID = id,
                    EmployeeSkills = skills

                };
            // The lambda captures the constructor's collection, so Save adds to the caller's own
            // list.
            BtnSave.Clicked += (s, e) => { BtnSave_Clicked(s, skills); };
            AreaEntry.TextChanged += AreaEntry_TextChanged;
            LvOtherskills.ItemTapped += LvOtherskills_ItemTapped;
            
        }

    

        /// <summary>
        /// The text filter reads SkillSet, so matches appear only after this load finishes.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            var data =await ViewModel.GetSkillData();
             ViewModel.SkillSet = data;
        }

        private async void LvOtherskills_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            (sender as View).IsEnabled = false;
            // Setting AreaEntry.Text fires TextChanged, which shows the list and hides the details
            // for non-empty text; the lines below undo that.
            string text = (LvOtherskills.SelectedItem as Skills).Skill.ToString();
            AreaEntry.Text = text;
            LvOtherskills.IsVisible = false;
            PkrProficiency.IsVisible = true;
            ExpEntry.IsVisible = true;
            DatePicker_LastUsed.IsVisible = true;
            ImgDown.IsVisible = true;
            LblLastUsed.IsVisible = true;
            BtnSave.IsVisible = true;
            BtnSave.IsEnabled = true;
            calendericon.IsVisible = true;
            // Clearing the selection lets the same item be tapped again later.
            LvOtherskills.SelectedItem = null;
            (sender as View).IsEnabled = true;
        }

        

        private void AreaEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.NewTextValue))
            {
                LvOtherskills.IsVisible = false;
                PkrProficiency.IsVisible = true;
                ExpEntry.IsVisible = true;
                DatePicker_LastUsed.IsVisible = true;
                ImgDown.IsVisible = true;
                BtnSave.IsVisible = true;
                BtnSave.IsEnabled = true;
                LblLastUsed.IsVisible = true;
                calendericon.IsVisible = true;


            }
            else
            {
                LvOtherskills.IsVisible = true;
                PkrProficiency.IsVisible = false;
                ExpEntry.IsVisible = false;
                DatePicker_LastUsed.IsVisible = false;
                ImgDown.IsVisible = false;
                BtnSave.IsVisible = false;
                BtnSave.IsEnabled = false;
                LblLastUsed.IsVisible = false;
                calendericon.IsVisible = false;
                // The match ignores case and looks for the text anywhere in the name, so "java"
                // matches "JavaScript".
                string keyword = e.NewTextValue.ToLower();
                LvOtherskills.ItemsSource = ViewModel.SkillSet.Where(x => x.Skill.ToLower().Contains(keyword)); 
            }
        }

        private async void BtnSave_Clicked(object sender, ObservableCollection<EmployeeSkills> skills)
        {
            // The date is not checked because the picker always holds a value.
            if (string.IsNullOrWhiteSpace(AreaEntry.Text) || PkrProficiency.SelectedIndex == -1 || string.IsNullOrWhiteSpace(ExpEntry.Text))
            {
                await DisplayAlert("Alert", "Please fill all the required fields", "OK");
                return;
            }

            Area = AreaEntry.Text;
            proficiency = PkrProficiency.SelectedItem.ToString();
            Exp = ExpEntry.Text;
            // DateTime.ToString uses the current culture's format, so the stored text depends on
            // device settings.
            seleceddate = this.DatePicker_LastUsed.Date.ToString();
            ViewModel.lastuseddate = seleceddate;
            EmployeeSkills d = new EmployeeSkills();
            d.SkillName = Area;
            d.Proficiency = proficiency;
            d.MonthsWorked = Exp;
            d.LastUsedDate = ViewModel.lastuseddate;
            d.Employee = Config.UserId;
            d.LookupID = ViewModel.EmpID;
            ViewModel.isnew = true;
            d.IsNew = ViewModel.isnew;

            // Adding is allowed while the list holds 0 to 19 entries, so it can reach at most 20.
            // At 20 the alert shows and the page stays open.
            if (ViewModel.EmployeeSkills.Count <= 19)
            {
                
                    // Names are compared exactly and with case, so "Java" and "java" count as
                    // different skills.
                    bool isDuplicate = skills.Where(P => P.SkillName == d.SkillName).ToList().Count > 0;
                if (!isDuplicate)
                {
                    skills.Add(d);
                }
                else
                {
                    await DisplayAlert("Duplicate entry ! ", "Remove duplicate and try submitting again ", "OK","CANCEL");
                }

                // This runs whether or not the skill was added, and then the page closes.
                MessagingCenter.Send<CmpCorner_AddSkills, ObservableCollection<EmployeeSkills>>(this, "Empskills", skills);
                await Navigation.PopAsync();
            }
            else
            {
                await DisplayAlert("Alert", "Can not add more than 20 skills", "OK");
            }
        }
    }
}

/*
 * Shows an employee's skills in a list, where skills are added on a separate page and deleted by
 * swiping. The constructor wraps the passed skills in a CompetencyCornerViewModal and, when
 * isclick is set, reloads them from the server. The view model's EmployeeSkills is the shared
 * state, and myskillist mirrors it as the list's ItemsSource. OnAppearing rebinds the list and
 * listens for "Empskills" messages from CmpCorner_AddSkills that replace the collection.
 * OnDisappearing broadcasts the current list as "EmpSkillsUpdated".
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using JalveTo.Models;
using JalveTo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CmpCornerEmpOtherSkills : ContentPage
    {
        public ICommand DeleteCommand { get; private set; }
        /// <summary>
        /// Casts BindingContext, so it is null if BindingContext is later set to another type.
        /// </summary>
        public CompetencyCornerViewModal ViewModel => BindingContext as CompetencyCornerViewModal;
        public CmpCornerEmpOtherSkills(ObservableCollection<EmployeeSkills> skills, int id , bool refresh ,bool isclick)
        {
            myskillist = new ObservableCollection<EmployeeSkills>();
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = new CompetencyCornerViewModal
            {
                EmployeeSkills = skills,
                EmpID= id,
                isrefresh=refresh,
            };
           
           LvOtherskills.ItemTapped += LvOtherskills_ItemTapped;
      if (isclick)
            {
                ViewModel.OperationInProgress = true;
                getskills();
                   ViewModel.OperationInProgress = false;
                isclick = false;
            }
        }

        /// <summary>
        /// Fetches skills for Config.UserId, not the id given to the constructor, then replaces the
        /// view model's collection, rebinds the list and flags an empty result.
        /// </summary>
        private async void getskills()
        {
            ObservableCollection<EmployeeSkills> empskilllist = await ViewModel.GetEmployeeSkills(Config.UserId);
            ViewModel.EmployeeSkills = empskilllist;
            myskillist = ViewModel.EmployeeSkills;
            LvOtherskills.ItemsSource = myskillist;
            ViewModel.IsCountNull = myskillist.Count == 0;
        }
        /// <summary>
        /// Checked by plusclicked and reset to false every time the page appears.
        /// </summary>
        bool clicked;
        void plusclicked(object sender, EventArgs e)
        {
            if (!clicked)
            {
                
                    int Empid = ViewModel.EmpID;
                    ObservableCollection<EmployeeSkills> empskilllist = ViewModel.EmployeeSkills;
                    // Hands the add page the same collection instance, and its edits come back
                    // through the "Empskills" message handled in OnAppearing.
                    Navigation.PushAsync(new CmpCorner_AddSkills(Empid, empskilllist));
                


            }
        }

        private void LvOtherskills_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            (sender as View).IsEnabled = false;
            // Clears the selection so the tapped row does not stay selected.
            LvOtherskills.SelectedItem = null;
            (sender as View).IsEnabled = true;
        }
      
        ObservableCollection<EmployeeSkills> myskillist = new ObservableCollection<EmployeeSkills>();
        protected override void OnAppearing()
        {
            base.OnAppearing();
            clicked = false;
            myskillist = ViewModel.EmployeeSkills;
            LvOtherskills.ItemsSource = myskillist;

            if(myskillist.Count==0)
            {
                ViewModel.IsCountNull = true;
            }
            else { ViewModel.IsCountNull = false; }
            // Each message replaces the whole collection instead of merging, and the empty flag is
            // recomputed from the new list.
            MessagingCenter.Subscribe<CmpCorner_AddSkills, ObservableCollection<EmployeeSkills>>(this, "Empskills", (sender, arg) => {

                ViewModel.EmployeeSkills = arg;
                myskillist = ViewModel.EmployeeSkills;
                LvOtherskills.ItemsSource = myskillist;
                if(myskillist.Count==0)
                {
                    ViewModel.IsCountNull = true;
                }
                else
                { ViewModel.IsCountNull = false; }
            });


        }
        /// <summary>
        /// The swipe item's CommandParameter carries a skill name, and the first skill with that
        /// SkillName is the one deleted.
        /// </summary>
        public async void DeleteClicked(object sender, EventArgs e)
        {
            var item = (SwipeItem)sender;
            var res = await DisplayAlert("Alert", "Do you want to delete this ?", "Yes", "NO");
            if (res)
            {
                // Disables the list while the confirmation and deletion run, and every branch
                // below re-enables it after its alert.
                LvOtherskills.IsEnabled = false;
                var listitem = ViewModel.EmployeeSkills.Where(itm => itm.SkillName == ((Xamarin.Forms.MenuItem)item).CommandParameter.ToString()).FirstOrDefault();
                var id = Convert.ToInt32(listitem.ID);
                // A skill with ID 0 is removed only from the local collection, without calling
                // DeleteSkill.
                if (Convert.ToInt32(listitem.ID) == 0)
                {
                    ViewModel.EmployeeSkills.Remove(listitem);
                    myskillist = ViewModel.EmployeeSkills;
                    await DisplayAlert("Alert", "Skill deleted successfully", "OK");
                    LvOtherskills.IsEnabled = true;
                }
                else
                {

                    if(ViewModel.EmployeeSkills.Count >= 6)
            {
                        // Saved skills are those where IsNew is false, and deleting one needs at
                        // least six of them so that five remain. For example, six saved skills
                        // plus one new skill passes. Five saved skills plus two new ones gives a
                        // total of seven but is rejected.
                        if (ViewModel.EmployeeSkills.Where(P => P.IsNew == false).ToList().Count >= 6)
                        {
                            await ViewModel.DeleteSkill(id);

                            ViewModel.EmployeeSkills.Remove(listitem);
                            myskillist = ViewModel.EmployeeSkills;

                            await DisplayAlert("Alert", "Skill deleted successfully", "OK");
                            LvOtherskills.IsEnabled = true;
                        }
                        else
                        {
                            await DisplayAlert("Alert ", "Unable to delete . Minimum 5 skills required ! Please save the changes and try again ", "OK");
                            LvOtherskills.IsEnabled = true;
                        }
            }
                    else
            {
                        await DisplayAlert("Alert ", "Unable to delete . Minimum 5 skills required ! Please save the changes and try again ", "OK");
                        LvOtherskills.IsEnabled = true;

            }
                }


            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Publishes the current list so any subscriber to "EmpSkillsUpdated" receives the
            // edits made on this page.
            MessagingCenter.Send<CmpCornerEmpOtherSkills, ObservableCollection<EmployeeSkills>>(this, "EmpSkillsUpdated", myskillist);
        }
    }
}

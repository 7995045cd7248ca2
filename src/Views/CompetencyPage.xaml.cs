/*
 * Code-behind for a competency editing page that handles the employee's role, work-eligible
 * countries and skills. Role and country edits are not saved directly: each one becomes a pending
 * record in a ViewModel list, with ChangeFlag 1 for an addition and 2 for a removal. A visible
 * country list (CountryTempView) and its computed height are kept in step with those pending
 * records. Tapping a skill opens an overlay that shows its name, experience and a freshly built
 * StarRating control, and turns off HomePage gestures while it is open. The handlers share page
 * fields such as countries, roles, isPrimary, skillname, starRating and id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Plugin.Media;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using JalveTo.Models;
using System.Net.Http.Headers;
using JalveTo.ViewModels;
using Xamarin.Forms.Internals;
using Rg.Plugins.Popup.Services;
using Xamarin.Auth;

namespace JalveTo.Views
{
    public partial class CompetencyPage : KeyboardResizingContentPage
    {
        /// <summary>
        /// Shows the chosen designation and records it as the pending role. If a record with the
        /// same DESIGNATION_ID is already pending, the code tries to take it out instead of adding
        /// it. Because emp is a new object, whether Remove finds a match depends on how
        /// EMP_DESIGNATION_MAPPING defines equality.
        /// </summary>
        private void AddRoles(BANDDESIGNATION item)
        {
            try
            {
                

                EMP_DESIGNATION_MAPPING emp = new EMP_DESIGNATION_MAPPING();

                emp.DESIGNATION_ID = item.DESIGNATION_ID;
                // Stores the selected id on the ViewModel as well, so code that reads DesigntionId
                // gets the current choice.
                ViewModel.DesigntionId = emp.DESIGNATION_ID;
                emp.EMP_ID = Config.UserId;
                emp.ChangeFlag = 1;

                Designation.Text = item.DESIGNATION;
                if (ViewModel.TempEmpDeletInsertRole.Any(x => x.DESIGNATION_ID == item.DESIGNATION_ID))
                {
                    ViewModel.TempEmpDeletInsertRole.Remove(emp);
                }
                else
                {
                    ViewModel.TempEmpDeletInsertRole.Add(emp);
                }

                // Shows the delete icon, and IsRole marks that a role is now set.
                delrole.IsVisible = true;
                ViewModel.IsRole = true;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Adds a country only when its code is not already in CountryTempView, so picking the same
        /// country twice changes nothing.
        /// </summary>
        private void AddCountry(CountryData item)
        {
            try
            {
                // The same wc instance goes into both CountryTempView and the pending list, and
                // CountryDeleteClicked depends on finding that shared reference later.
                EMP_WORK_ELIGIBLE_COUNTRY wc = new EMP_WORK_ELIGIBLE_COUNTRY();
                if (!ViewModel.CountryTempView.Any(x => x.EMP_PREF_COUNTRY_CODE == item.COUNTRY_CODE))
                {
                    wc.EMP_PREF_COUNTRY_CODE = item.COUNTRY_CODE;
                    wc.EMP_PREF_COUNTRY_NAME = item.COUNTRY_NAME;
                    wc.EMP_ID = Config.UserId;
                    wc.ChangeFlag = 1;

                    ViewModel.CountryTempView.Add(wc);
                    // Sets the list height to 45 per row, up to five rows. For example, 3
                    // countries give 135, while 7 countries stay at 225, which is 5 × 45.
                    if (ViewModel.CountryTempView.Count <= 5)
                    {
                        ViewModel.CountryHeight = ViewModel.CountryTempView.Count * 45;
                    }
                    else
                    {
                        ViewModel.CountryHeight = 225;
                    }

                    ViewModel.IsCountry = true;

                    if (ViewModel.TempEmpDeletInsertCountryList.Any(x => x.EMP_PREF_COUNTRY_CODE == item.COUNTRY_CODE))
                    {
                        ViewModel.TempEmpDeletInsertCountryList.Remove(wc);
                    }
                    else
                    {
                        ViewModel.TempEmpDeletInsertCountryList.Add(wc);
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Runs as async void, so countries stays null until the ViewModel call finishes, and any
        /// exception from it is not seen by the caller.
        /// </summary>
        private async void GetCountries()
        {
            countries = await ViewModel.GetCountryList();
        }

        private void CountryTxt_Focused(object sender, FocusEventArgs e)
        {
            // Focusing the field before the countries have loaded opens no search page.
            if (countries != null)
            {
                Navigation.PushAsync(new CompCountrySearch(countries));
            }
        }

        /// <summary>
        /// The image's BindingContext must hold a boxed int designation id. Any other type makes
        /// the cast throw, and the catch block absorbs it.
        /// </summary>
        void RoleDeleteClicked(object sender, EventArgs e)
        {
            try
            {

                Image image = (Image)sender;
                int ID = (int)image.BindingContext;

                // Clears the role on screen right away, before the removal is recorded.
                delrole.IsVisible = false;

                Designation.Text = "";
                ViewModel.IsRole = false;

                EMP_DESIGNATION_MAPPING emp = new EMP_DESIGNATION_MAPPING();
                emp.DESIGNATION_ID = Convert.ToInt32(ID);
                emp.EMP_ID = Config.UserId;
                // ChangeFlag 2 marks this record as a removal. If a record with this id is already
                // pending, the code tries to remove it instead of adding a new one.
                emp.ChangeFlag = 2;
                if (ViewModel.TempEmpDeletInsertRole.Any(x => x.DESIGNATION_ID == ID))
                {
                    ViewModel.TempEmpDeletInsertRole.Remove(emp);
                }
                else
                {
                    ViewModel.TempEmpDeletInsertRole.Add(emp);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Removes a country from the visible list and records a pending delete. The image's
        /// BindingContext is the list row.
        /// </summary>
        void CountryDeleteClicked(object sender, EventArgs e)
        {
            try
            {
                Image image = (Image)sender;
                EMP_WORK_ELIGIBLE_COUNTRY wc = image.BindingContext as EMP_WORK_ELIGIBLE_COUNTRY;
                // SingleOrDefault throws if two rows share a code, which AddCountry's duplicate
                // check prevents.
                EMP_WORK_ELIGIBLE_COUNTRY dc = ViewModel.CountryTempView.SingleOrDefault(x => x.EMP_PREF_COUNTRY_CODE == wc.EMP_PREF_COUNTRY_CODE);
                if (dc != null)
                {
                    ViewModel.CountryTempView.Remove(dc);
                    ViewModel.CountryTxtEnable = true;
                    dc.EMP_ID = Config.UserId;
                    // The flag is changed on the object that was taken off the view. If this
                    // country was added earlier in the session, that same object is the one in the
                    // pending list, so it is removed there and the add is cancelled rather than a
                    // delete being recorded.
                    dc.ChangeFlag = 2;
                    if (ViewModel.TempEmpDeletInsertCountryList.Any(x => x.EMP_PREF_COUNTRY_CODE == wc.EMP_PREF_COUNTRY_CODE))
                    {
                        ViewModel.TempEmpDeletInsertCountryList.Remove(dc);
                    }
                    else
                    {
                        ViewModel.TempEmpDeletInsertCountryList.Add(dc);
                    }
                }

                // When no countries are left, the country section is hidden.
                if(ViewModel.CountryTempView.Count == 0)
                {
                    ViewModel.IsCountry = false;
                    ViewModel.CountryTxtEnable = true;
                }

                // Recalculates the height after a removal, using the same 45-per-row rule capped
                // at 225.
                if (ViewModel.CountryTempView.Count <= 5)
                {
                    ViewModel.CountryHeight = ViewModel.CountryTempView.Count * 45;
                }
                else
                {
                    ViewModel.CountryHeight = 225;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Clears the selection so the same row can be tapped again. The sender is disabled while
        /// this happens.
        /// </summary>
        void CountryList_Tapped(object sender, EventArgs e)
        {
            (sender as View).IsEnabled = false;
            CountryListView.SelectedItem = null;
            (sender as View).IsEnabled = true;
        }

        private void RoleTxt_Focused(object sender, FocusEventArgs e)
        {
            if (roles != null)
            {
                Navigation.PushAsync(new SearchRoles(roles));
            }
        }

        /// <summary>
        /// Opens the overlay for the primary skill stored in EMP_SKILL_MASTER. The comment controls
        /// are hidden for it.
        /// </summary>
        void DbPrimarySkills_Tapped(object sender, EventArgs e)
        {
            (sender as View).IsEnabled = false;
            isPrimary = true;
            commentimage.IsVisible = false;
            lblAddComments.IsVisible = false;
            overlay.IsVisible = true;
            (App.Current.MainPage as HomePage)?.IsGestureEnabled = false;
            isComments = false;
            addComments.IsVisible = false;
            SkillName.Text = ViewModel.EMP_SKILL_MASTER.EMP_PRIMARY_TECH;
            skillname = ViewModel.EMP_SKILL_MASTER.EMP_PRIMARY_TECH;
            SkillExperience.Text = ViewModel.EMP_SKILL_MASTER.EMP_PRIMARY_EXP.ToString();
            // The static isComptency flag is set before the StarRating is built, because it
            // applies to every instance.
            StarRating.isComptency = false;
            starRating = new StarRating(ViewModel.EMP_SKILL_MASTER.EMP_PRIMARY_RATING.ToString(), false, false);
            starRating.currentIndex = ViewModel.EMP_SKILL_MASTER.EMP_PRIMARY_RATING.ToString();
            // Clears the container so the overlay holds only one rating control.
            stacRatingView.Children.Clear();
            stacRatingView.Children.Add(starRating);
            (sender as View).IsEnabled = true;
        }

        /// <summary>
        /// Does the same as DbPrimarySkills_Tapped, for a tap on the skill label.
        /// </summary>
        void DbPrimarySkills_LabelTapped(object sender, EventArgs e)
        {
            (sender as View).IsEnabled = false;
            
            isPrimary = true;
            commentimage.IsVisible = false;
            lblAddComments.IsVisible = false;
            overlay.IsVisible = true;
            (App.Current.MainPage as HomePage)?.IsGestureEnabled = false;
            isComments = false;
            addComments.IsVisible = false;
            SkillName.Text = ViewModel.EMP_SKILL_MASTER.EMP_PRIMARY_TECH;
            skillname = ViewModel.EMP_SKILL_MASTER.EMP_PRIMARY_TECH;
            SkillExperience.Text = ViewModel.EMP_SKILL_MASTER.EMP_PRIMARY_EXP.ToString();
            StarRating.isComptency = false;
            starRating = new StarRating(ViewModel.EMP_SKILL_MASTER.EMP_PRIMARY_RATING.ToString(), false, false);
            starRating.currentIndex = ViewModel.EMP_SKILL_MASTER.EMP_PRIMARY_RATING.ToString();
            stacRatingView.Children.Clear();
            stacRatingView.Children.Add(starRating);
            (sender as View).IsEnabled = true;
        }

        /// <summary>
        /// Does the same as DbPrimarySkills_Tapped, for a tap on the experience value.
        /// </summary>
        void DbPrimarySkills_ExpTapped(object sender, EventArgs e)
        {
            (sender as View).IsEnabled = false;
            isPrimary = true;
            commentimage.IsVisible = false;
            lblAddComments.IsVisible = false;
            overlay.IsVisible = true;
            (App.Current.MainPage as HomePage)?.IsGestureEnabled = false;
            isComments = false;
            addComments.IsVisible = false;
            SkillName.Text = ViewModel.EMP_SKILL_MASTER.EMP_PRIMARY_TECH;
            skillname = ViewModel.EMP_SKILL_MASTER.EMP_PRIMARY_TECH;
            SkillExperience.Text = ViewModel.EMP_SKILL_MASTER.EMP_PRIMARY_EXP.ToString();
            StarRating.isComptency = false;
            starRating = new StarRating(ViewModel.EMP_SKILL_MASTER.EMP_PRIMARY_RATING.ToString(), false, false);
            starRating.currentIndex = ViewModel.EMP_SKILL_MASTER.EMP_PRIMARY_RATING.ToString();
            stacRatingView.Children.Clear();
            stacRatingView.Children.Add(starRating);
            (sender as View).IsEnabled = true;
        }

        /// <summary>
        /// Opens the overlay for a secondary skill, read from the list's SelectedItem. If nothing
        /// is selected when the handler runs, temp is null and the next access throws.
        /// </summary>
        void DBSkillList_Tapped(object sender, EventArgs e)
        {
            (sender as View).IsEnabled = false;
            overlay.IsVisible = true;
            (App.Current.MainPage as HomePage)?.IsGestureEnabled = false;
            isComments = false;
            // This is only a starting value. Whether addComments is finally shown depends on the
            // comment text checked below.
            addComments.IsVisible = true;
            commentimage.IsVisible = true;

            Trn_Emp_Skill_Mapping temp = (Trn_Emp_Skill_Mapping)SkillLView.SelectedItem;

            SkillName.Text = temp.SKILL_NAME;
            skillname = temp.SKILL_NAME;
            StarRating.isComptency = false;
            // RATING1 is a string, so it goes straight into the control and into currentIndex.
            starRating = new StarRating(temp.RATING1, false, false);
            starRating.currentIndex = temp.RATING1;
            stacRatingView.Children.Clear();
            stacRatingView.Children.Add(starRating);
            addComments.Text = temp.COMMENTS;
            SkillExperience.Text = temp.SKILL_EXPERIENCE.ToString();

            if (!string.IsNullOrEmpty(addComments.Text))
            {
                addComments.IsVisible = true;
            }
            else
            {
                addComments.IsVisible = false;
            }

            // Clearing the selection lets the same skill be opened again.
            SkillLView.SelectedItem = null;

            (sender as View).IsEnabled = true;
        }

        /// <summary>
        /// Begins adding a new primary skill chosen from search results. The rating starts at "0"
        /// and the experience is blank.
        /// </summary>
        void PrimarySkillList_Tapped(object sender, EventArgs e)
        {
            (sender as View).IsEnabled = false;
            // The Skill is the tapped row of the search results.
            Skill skill = (e as ItemTappedEventArgs).Item as Skill;
            // Keeps the tapped skill's id in a page field for later use.
            id = skill.id;

            isPrimary = true;
            PrimarySkillListView.SelectedItem = null;
            isComments = false;
            commentimage.IsVisible = false;
            lblAddComments.IsVisible = false;
            addComments.IsVisible = false;
            SkillExperience.Text = "";


            overlay.IsVisible = true;
            if (overlay.IsVisible)
            {
                (App.Current.MainPage as HomePage)?.IsGestureEnabled = false;
            }

            StarRating.isComptency = false;
            starRating = new StarRating("0", false, false);
            starRating.currentIndex = "0";
            stacRatingView.Children.Clear();
            stacRatingView.Children.Add(starRating);

            Skill temp = skill;

            skillname = temp.skill_name;
            SkillName.Text = temp.skill_name;
            // Shows the name in both the overlay title and lblSkillName.
            lblSkillName.Text = temp.skill_name;

            (sender as View).IsEnabled = true;
        }
    }
}

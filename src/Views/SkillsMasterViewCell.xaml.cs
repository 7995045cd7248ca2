/*
 * A list cell that shows one competency skill with a read-only star rating and lets the user
 * remove that skill from a view model's working list. Setting the RATING1 bindable property builds
 * a fixed-size, non-interactive StarRating and appends it to StarView1, and turns on the static
 * StarRating.isComptency flag, which OnDisappearing turns off again. The delete handler removes
 * the skill and any child skills from SkillTempView, then updates TempSkillInsertDeleteList, the
 * list height and the empty-state flag on the shared CompetencyVM.
 */
using System;
using JalveTo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.Models;
using System.Collections.Generic;

using System.Linq;
using System.Windows.Input;

namespace JalveTo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SkillsMasterViewCell : ViewCell
    {

        private int i;
        /// <summary>
        /// One-way string property whose change callback draws the star rating; it defaults to an
        /// empty string.
        /// </summary>
        public static readonly BindableProperty RATING1Property = BindableProperty.Create("RATING1", typeof(string), typeof(SkillsMasterViewCell), "", BindingMode.OneWay, propertyChanged: OnTextPropertyChanged);


        public string RATING1
        {
            get { return (string)GetValue(RATING1Property); }
            set { SetValue(RATING1Property, value); }
        }

        StarRating starRating;


        /// <summary>
        /// Shared view model whose skill lists and layout values the delete handler changes.
        /// </summary>
        public CompetencyVM ViewModel;

        public SkillsMasterViewCell(CompetencyVM _viewModel)
        {
            InitializeComponent();
            ViewModel = _viewModel;
            i = i + 1;
        }


        private static StarRating star;
        /// <summary>
        /// Runs on every change of RATING1, and each run adds one more StarRating to StarView1
        /// rather than replacing an earlier one.
        /// </summary>
        static void OnTextPropertyChanged(BindableObject bindableObject, object oldValue, object newValue)
        {

            SkillsMasterViewCell categoryTag = bindableObject as SkillsMasterViewCell;
            StarRating.isComptency = true;
            star = new StarRating(newValue.ToString(), false, true);
            star.StartWidth = 15;
            star.StarHeight = 15;
            // Disabling the control and clearing gesture recognizers on it, its inner star and the
            // host layout keeps the rating display-only.
            star.IsEnabled = false;
            star.GestureRecognizers.Clear();
            star.star.GestureRecognizers.Clear();
            star.star.IsEnabled = false;
            categoryTag.StarView1.Children.Add(star);
            categoryTag.StarView1.GestureRecognizers.Clear();

        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            // Tablets get a wider skill label, and phones also get a fixed width for the rating
            // label.
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                lblSkillName.WidthRequest = 100;
            }
            else
            {
                lblSkillName.WidthRequest = 80;
                lblrating.WidthRequest = 40;
            }

        }


        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            StarRating.isComptency = false;
        }

        /// <summary>
        /// The tapped image's BindingContext holds the MAP_ID, and the first child of its parent
        /// StackLayout is the label with the skill name, so the pair identifies the skill.
        /// </summary>
        void DeleteSkillClicked(object sender, EventArgs e)
        {
            try
            {

                var tap = sender as Image;
                int MapId = (int)tap.BindingContext;
                StackLayout layout = (StackLayout)((Image)sender).Parent;
                Label lblSkillName = (Label)layout.Children[0];

                var skill = ViewModel.SkillTempView.SingleOrDefault(x => x.MAP_ID == Convert.ToInt32(MapId) && x.SKILLNAME == lblSkillName.Text);
                if (skill != null)
                {
                    // A skill with a non-empty SKILL_ID may own child skills, found through
                    // PARENT_SKILL_ID, and those are removed along with it.
                    if (skill.SKILL_ID != "")
                    {
                        var List = ViewModel.SkillTempView.Where(x => x.PARENT_SKILL_ID == skill.SKILL_ID).ToList();
                        skill.EMP_ID = Config.UserId;
                        ViewModel.SkillTempView.Remove(skill);
                        if (List != null && List.Count() > 0)
                        {
                            // ChangeFlag 2 marks an entry as a deletion.
                            skill.ChangeFlag = 2;
                            ViewModel.TempSkillInsertDeleteList.Add(skill);
                            foreach (var item in List)
                            {
                                ViewModel.SkillTempView.Remove(item);
                                item.ChangeFlag = 2;
                                // With MAP_ID 0 the child is taken out of the pending list, and
                                // otherwise it is queued as a deletion.
                                if (Convert.ToInt32(MapId) == 0)
                                {
                                    ViewModel.TempSkillInsertDeleteList.Remove(item);
                                }
                                else
                                {
                                    ViewModel.TempSkillInsertDeleteList.Add(item);
                                }

                            }

                        }
                        else
                        {
                            skill.ChangeFlag = 2;
                            if (Convert.ToInt32(MapId) == 0)
                            {
                                ViewModel.TempSkillInsertDeleteList.Remove(skill);
                            }
                            else
                            {
                                ViewModel.TempSkillInsertDeleteList.Add(skill);
                            }

                        }
                    }
                    else
                    {
                        skill.EMP_ID = Config.UserId;
                        ViewModel.SkillTempView.Remove(skill);
                        skill.ChangeFlag = 2;
                        if (Convert.ToInt32(MapId) == 0)
                        {
                            ViewModel.TempSkillInsertDeleteList.Remove(skill);
                        }
                        else
                        {
                            ViewModel.TempSkillInsertDeleteList.Add(skill);
                        }


                    }


                }
                // Each row is 45 units high, up to five rows: 3 skills give 135, and 6 or more
                // stay at 225.
                if (ViewModel.SkillTempView.Count <= 5)
                {
                    ViewModel.SkillHeight = ViewModel.SkillTempView.Count * 45;
                }
                else
                {
                    ViewModel.SkillHeight = 225;
                }

                // With no skills left, IsSkillsDB is cleared.
                if (ViewModel.SkillTempView.Count == 0)
                {
                    ViewModel.IsSkillsDB = false;
                }
            }

            catch (Exception)
            {

            }

        }


    }
}

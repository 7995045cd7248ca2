/*
 * Handles taps in the competency page's skill list. For a tapped skill it fetches category skills
 * and related skills through the view model, then rebuilds two flex layouts of buttons on the main
 * thread, sizing each container from item counts per platform and idiom. Buttons whose name is
 * already in SkillTempView are shown light gray. Tapping one of those buttons runs one of two
 * click handlers, which reset the comment and star-rating controls, show the overlay, and store
 * the chosen skill name and button in page fields.
 */
using System;
using System.Linq;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.ViewModels;
using Xamarin.Auth;
using Xamarin.Essentials;
using LiteDB;
using Naxam.Layouts;
using Xamarin.Forms;
using Newtonsoft.Json;
using System.Timers;
using Rg.Plugins.Popup.Extensions;
using Application = Xamarin.Forms.Application;
namespace JalveTo.Views
{
    public partial class CompetencyPage : KeyboardResizingContentPage
    {
        /// <summary>
        /// The category search is awaited first. The related search and both layout rebuilds then
        /// run in two blocks queued on the main thread. The first block awaits inside itself, so
        /// the second block may run before the related results are drawn, and both blocks write
        /// IsSkills and IsRelatedSkills.
        /// </summary>
        private async void SkillList_Tapped(object sender, ItemTappedEventArgs e)
        {
            ((View)sender).IsEnabled = false;
            // If the tapped item is not a Skill, the cast gives null and nothing is fetched or
            // rebuilt.
            var data = e.Item as Skill;

            // Clearing the selection removes the row highlight, so the list shows no lasting
            // selection after a tap.
            SkillListView.SelectedItem = null;
            if (data != null)
            {
                // The tapped skill's name is stored on the view model before either search runs.
                ViewModel.ParentSkillName = data.skill_name;

                // The tapped skill's id drives both searches. This result is fetched fresh on each
                // tap, so the entry appended to it further down does not build up across taps.
                CatgorySkillResult = await ViewModel.GetCategorySkillsearch(data.id);
                Console.WriteLine("Test");
                Device.BeginInvokeOnMainThread(async () => {
                result = await ViewModel.GetRelatedSkillsearch(data.id);
             
                if (result != null)
                {
                    // Related content is shown if either list came back non-null. Otherwise the
                    // else branch switches the page to its IsSkillsDB state.
                    if (result.related_skills != null || result.related_categories != null)
                    {
                        ViewModel.IsSkills = false;
                        ViewModel.IsRelatedSkills = true;
                        ViewModel.IsRelatedSkills1 = false;
                        // The arrow is reset and the old buttons are removed before new ones are
                        // added. Without the Clear, buttons from earlier taps would pile up in the
                        // layout.
                        imgMore.Source = "ic_action_arrow_down.png";
                        flexLayoutOtherSkills.Children.Clear();
                        // A missing related_skills list counts as zero, so the height formulas
                        // below still work when only categories came back.
                        int relatedSkillCount = result.related_skills?.Count ?? 0;
                        // Both lists are missing or empty, so the related section is hidden.
                        if (relatedSkillCount == 0 && (result.related_categories?.Count ?? 0) == 0)
                        {
                            ViewModel.IsRelatedSkills = false;
                        }
                        // Heights use integer division, so partial rows are dropped. For example,
                        // 10 related skills on an Android phone give 10 / 7 = 1, so 1 * 45 + 30 =
                        // 75. On an Android tablet they give 10 / 3 = 3, so 135 + 30 = 165.
                        if (Device.RuntimePlatform == "Android")
                        {
                           
                            if (Device.Idiom == TargetIdiom.Tablet)
                            {
                                ViewModel.RSkillHeight = (relatedSkillCount / 3 * 45) + 30;
                            }
                            else
                            {
                                ViewModel.RSkillHeight = (relatedSkillCount / 7 * 45) + 30;
                            }
                        }
                        else
                        {
                            if (Device.Idiom == TargetIdiom.Tablet)
                            {
                                // With 10 skills on a non-Android tablet this gives 3 * 40 + 15 *
                                // 3 = 165. With fewer than 3 skills it gives 0.
                                ViewModel.RSkillHeight = (relatedSkillCount / 3 * 40) + (15 * (relatedSkillCount / 3));
                            }
                            else
                            {
                                // On non-Android phones the height goes by count bands. A count
                                // from 8 to 13 gives 150. A count of 15 or more gives count / 7 *
                                // 48, so 21 gives 144. Any other count, including exactly 14,
                                // falls to 70.
                                if (relatedSkillCount > 7 && relatedSkillCount < 14)
                                {
                                    ViewModel.RSkillHeight = 150;
                                }
                                else if (relatedSkillCount > 14)
                                {
                                    ViewModel.RSkillHeight = (relatedSkillCount / 7 * 48);
                                }
                                else
                                {
                                    ViewModel.RSkillHeight = 70;
                                }
                            }
                        }
                        
                        // This if has no braces and guards only the foreach below, so a null
                        // related_skills list adds no skill buttons.
                        if (result.related_skills != null)
                        foreach (var resp in result.related_skills)
                        {
                            // Names longer than 14 characters are cut to their first 11 characters
                            // plus "...", which makes 14. The full name stays in CommandParameter,
                            // so the click handlers get the untruncated name.
                            string text = resp.skill_name;
                            if (text.Length > 14)
                                text = text.Substring(0, 11) + "...";

                            // Android buttons use font size 9 and no fixed width. Other platforms
                            // use font size 12, a width of 80 and a margin of 5.
                            if (Device.RuntimePlatform == "Android")
                            {
                                Button btn;
                                flexLayoutOtherSkills.Children.Add(btn = new Button
                                {
                                    Text = text,
                                    
                                    BackgroundColor = Color.White,
                                    BorderColor = Color.LightGray,
                                    BorderRadius = 4,
                                    BorderWidth = 1,
                                    TextColor = Color.Black,
                                    FontSize = 9,
                                    HeightRequest = 44,
                                    CommandParameter = resp.skill_name

                                });
                                // A skill already in SkillTempView starts light gray. The match is
                                // an exact, case-sensitive string comparison on the name.
                                if (ViewModel.SkillTempView != null)
                                {
                                    if (ViewModel.SkillTempView.Any(x => x.SKILL_NAME == resp.skill_name))
                                    {
                                        btn.BackgroundColor = Color.LightGray;
                                    }
                                }
                                // Related-skill buttons open the rating overlay through
                                // Label_Clicked, which sets isRelatedSelected.
                                btn.Clicked += Label_Clicked;
                            }
                            else
                            {
                                Button btn;
                                flexLayoutOtherSkills.Children.Add(btn = new Button
                                {
                                    Text = text,

                                    BackgroundColor = Color.White,
                                    BorderColor = Color.LightGray,
                                    BorderRadius = 4,
                                    BorderWidth = 1,
                                    TextColor = Color.Black,
                                    FontSize = 12,
                                    HeightRequest = 44,
                                    CommandParameter = resp.skill_name,
                                    WidthRequest = 80,
                                    Margin = new Thickness(5, 5)
                                });
                                // The layout's padding and margin are set only on the non-Android
                                // path. They are reassigned for every button, with the same values
                                // each time.
                                flexLayoutOtherSkills.Padding = new Thickness(15, 15);
                                flexLayoutOtherSkills.Margin = new Thickness(10, 10);
                                if (ViewModel.SkillTempView != null)
                                {
                                    if (ViewModel.SkillTempView.Any(x => x.SKILL_NAME == resp.skill_name))
                                    {
                                        btn.BackgroundColor = Color.LightGray;
                                    }
                                }
                                btn.Clicked += Label_Clicked;
                            }



                        }


                        // Category rows are added on top of the height already computed for the
                        // skills. On an Android phone, 10 categories add 10 / 7 * 45 - 15 = 30.
                        if (result.related_categories != null)
                        {

                            if (Device.RuntimePlatform == "Android")
                            {
                                if (Device.Idiom == TargetIdiom.Tablet)
                                {
                                    ViewModel.RSkillHeight = ViewModel.RSkillHeight + (result.related_categories.Count / 3 * 45) - 15;
                                }
                                else
                                {
                                    ViewModel.RSkillHeight = ViewModel.RSkillHeight + (result.related_categories.Count / 7 * 45) - 15;
                                }
                            }
                            else
                            {
                                if (Device.Idiom == TargetIdiom.Tablet)
                                {
                                    // This uses the same per-row formula as the skills. With 6
                                    // categories on a non-Android tablet it adds 2 * 40 + 15 * 2 =
                                    // 110.
                                    ViewModel.RSkillHeight = ViewModel.RSkillHeight + ((result.related_categories.Count / 3 * 40) + (15 * (result.related_categories.Count / 3)));
                                }
                                else
                                {
                                    // These are the same bands as for skills, but the amount is
                                    // added instead of assigned. A count from 8 to 13 adds 150, a
                                    // count of 15 or more adds count / 7 * 48, and any other count
                                    // adds 70.
                                    if (result.related_categories.Count > 7 && result.related_categories.Count < 14)
                                    {
                                        ViewModel.RSkillHeight = ViewModel.RSkillHeight + 150;
                                    }
                                    else if (result.related_categories.Count > 14)
                                    {
                                        ViewModel.RSkillHeight = ViewModel.RSkillHeight +(result.related_categories.Count / 7 * 48);
                                    }
                                    else
                                    {
                                        ViewModel.RSkillHeight = ViewModel.RSkillHeight + 70;
                                    }
                                }
                            }

                            // Category buttons go into the same flexLayoutOtherSkills, after the
                            // skill buttons. They also use Label_Clicked, so choosing one here
                            // sets isRelatedSelected, not isCatSelected.
                            foreach (var resp in result.related_categories)
                            {
                                string text = resp.skill_name;
                                if (text.Length > 14)
                                    text = text.Substring(0, 11) + "...";

                                if (Device.RuntimePlatform == "Android")
                                {
                                    Button btn;
                                    flexLayoutOtherSkills.Children.Add(btn = new Button
                                    {
                                        Text = text,
                                        BackgroundColor = Color.White,
                                        BorderColor = Color.LightGray,
                                        BorderRadius = 4,
                                        BorderWidth = 1,
                                        TextColor = Color.Black,
                                        FontSize = 9,
                                        HeightRequest = 44,
                                        CommandParameter = resp.skill_name


                                    });
                                    if (ViewModel.SkillTempView != null)
                                    {
                                        if (ViewModel.SkillTempView.Any(x => x.SKILL_NAME == resp.skill_name))
                                        {
                                            btn.BackgroundColor = Color.LightGray;
                                        }
                                    }
                                    btn.Clicked += Label_Clicked;
                                }
                                else
                                {
                                    Button btn;
                                    flexLayoutOtherSkills.Children.Add(btn = new Button
                                    {
                                        Text = text,

                                        BackgroundColor = Color.White,
                                        BorderColor = Color.LightGray,
                                        BorderRadius = 4,
                                        BorderWidth = 1,
                                        TextColor = Color.Black,
                                        FontSize = 12,
                                        HeightRequest = 44,
                                        WidthRequest = 80,
                                        Margin = new Thickness(5, 5),
                                        CommandParameter = resp.skill_name
                                    });
                                    flexLayoutOtherSkills.Padding = new Thickness(15, 15);
                                    flexLayoutOtherSkills.Margin = new Thickness(10, 10);

                                    if (ViewModel.SkillTempView != null)
                                    {
                                        if (ViewModel.SkillTempView.Any(x => x.SKILL_NAME == resp.skill_name))
                                        {
                                            btn.BackgroundColor = Color.LightGray;
                                        }
                                    }
                                    btn.Clicked += Label_Clicked;
                                }



                            }
                        }
                    }
                    else
                    {
                        // The response held neither list, so the page switches to its IsSkillsDB
                        // state and hides both skill sections.
                        ViewModel.IsSkillsDB = true;
                        ViewModel.IsSkills = false;
                        ViewModel.IsRelatedSkills = false;
                    }
                }
                else
                {
                    // A null response from the related search leads to the same state as one with
                    // both lists missing.
                    ViewModel.IsSkillsDB = true;
                    ViewModel.IsSkills = false;
                    ViewModel.IsRelatedSkills = false;
                }
                    
                
            });


                // This block builds the category layout from CatgorySkillResult, which was fetched
                // before either block was queued. Its buttons use LabelCatagoryButton_Clicked.
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (CatgorySkillResult.related_skills != null)
                    {
                        // These flags show the related and category sections and hide the others.
                        // This block can run before or after the first block sets its own values
                        // for IsSkills and IsRelatedSkills.
                        ViewModel.IsSkills = false;
                        ViewModel.IsRelatedSkills = true;
                        ViewModel.IsRelatedSkills1 = false;
                        ViewModel.IsRelatedSkills2 = false;
                        ViewModel.IsCategorySkills = true;
                        ViewModel.IsCatgorySkills1 = true;
                        // The category arrow is set to point up, and the category layout is
                        // emptied before it is refilled.
                        imgMoreCatagory.Source = "ic_action_arrow_up.png";
                        flexLayoutForCatgory.Children.Clear();
                        // The category itself is appended to its own list as a RelatedSkill, with
                        // parent_id set to the tapped skill's id. It therefore gets a button, and
                        // it counts in the height below.
                        CatgorySkillResult.related_skills.Add(new RelatedSkill { id = CatgorySkillResult.id, skill_name = CatgorySkillResult.skill_name ,parent_id = data.id});
                        if (Device.RuntimePlatform == "Android")
                        {
                            if (Device.Idiom == TargetIdiom.Tablet)
                            {
                                // The count includes the appended category. For example, 4 related
                                // skills plus the category make 5, so an Android tablet gets 5 / 3
                                // * 45 + 30 = 75.
                                ViewModel.RCSkillHeight = (CatgorySkillResult.related_skills.Count / 3 * 45) + 30;
                            }
                            else
                            {
                                ViewModel.RCSkillHeight = (CatgorySkillResult.related_skills.Count / 7 * 45) + 30;
                            }
                        }
                        else
                        {
                            if (Device.Idiom == TargetIdiom.Tablet)
                            {
                                // Non-Android tablets use 52 per row here instead of 45. For
                                // example, 7 items give 2 * 52 + 30 = 134.
                                ViewModel.RCSkillHeight = (CatgorySkillResult.related_skills.Count / 3 * 52) + 30;
                            }
                            else
                            {
                                ViewModel.RCSkillHeight = (CatgorySkillResult.related_skills.Count / 7 * 45) + 30;
                            }
                        }
                        
                        // Each entry, including the appended category, gets a button. Names are
                        // truncated the same way as above.
                        foreach (var resp in CatgorySkillResult.related_skills)
                        {
                            string text = resp.skill_name;
                            if (text.Length > 14)
                                text = text.Substring(0, 11) + "...";

                            if (Device.RuntimePlatform == "Android")
                            {

                                Button btn;
                                flexLayoutForCatgory.Children.Add(btn = new Button
                                {
                                    Text = text,
                                    BackgroundColor = Color.White,
                                    BorderColor = Color.LightGray,
                                    BorderRadius = 4,
                                    BorderWidth = 1,
                                    TextColor = Color.Black,
                                    FontSize = 9,
                                    CommandParameter = resp.skill_name,
                                    HeightRequest = 44

                                });
                                if (ViewModel.SkillTempView != null)
                                {
                                    if (ViewModel.SkillTempView.Any(x => x.SKILL_NAME == resp.skill_name))
                                    {
                                        btn.BackgroundColor = Color.LightGray;
                                    }
                                }
                                // Buttons in the category layout set isCatSelected when clicked.
                                btn.Clicked += LabelCatagoryButton_Clicked;
                            }
                            else
                            {
                                Button btn;
                                flexLayoutForCatgory.Children.Add(btn = new Button
                                {
                                    Text = text,
                                    BackgroundColor = Color.White,
                                    BorderColor = Color.LightGray,
                                    BorderRadius = 4,
                                    BorderWidth = 1,
                                    TextColor = Color.Black,
                                    FontSize = 12,
                                    CommandParameter = resp.skill_name,
                                    HeightRequest = 44,
                                    WidthRequest = 80,
                                    Margin = new Thickness(5, 5)
                                });
                                // As in the related layout, padding and margin are set only off
                                // Android and are repeated for each button.
                                flexLayoutForCatgory.Padding = new Thickness(15, 15);
                                flexLayoutForCatgory.Margin = new Thickness(10, 10);
                                if (ViewModel.SkillTempView != null)
                                {
                                    if (ViewModel.SkillTempView.Any(x => x.SKILL_NAME == resp.skill_name))
                                    {
                                        btn.BackgroundColor = Color.LightGray;
                                    }
                                }
                                btn.Clicked += LabelCatagoryButton_Clicked;
                            }
                          

                        }
                    }
                    else
                    {
                        // A null related_skills list in the category result hides the category
                        // section and switches to IsSkillsDB.
                        ViewModel.IsSkillsDB = true;
                        ViewModel.IsSkills = false;
                        ViewModel.IsRelatedSkills = false;
                        ViewModel.IsCategorySkills = false;
                    }
                });
                
            }
            ((View)sender).IsEnabled = true;


        }

        /// <summary>
        /// Clearing both comment fields and hiding the comment box resets the overlay from any
        /// earlier entry before the new skill's rating opens.
        /// </summary>
        private void LabelCatagoryButton_Clicked(object sender, EventArgs e)
        {
            isComments = false;
            addComments.IsVisible = false;
            commentimage.IsVisible = true;
            lblAddComments.IsVisible = true;
            SkillExperience.Text = "";
            addComments.Text = "";

            // While the overlay is visible, swipe gestures on the HomePage are turned off. The
            // main page is cast to HomePage; under the shell it is not one, and nothing is turned off.
            overlay.IsVisible = true;
            if (overlay.IsVisible == true)
            {
                (Application.Current.MainPage as HomePage)?.IsGestureEnabled = false;
            }
            // The static flag is set before the StarRating is built. The new control starts at
            // index "0" and replaces whatever rating view was there before.
            StarRating.isComptency = false;
            starRating = new StarRating("0", false, false);
            starRating.currentIndex = "0";
            stacRatingView.Children.Clear();
            stacRatingView.Children.Add(starRating);
            // The full skill name comes from CommandParameter, not from the button text, which may
            // be truncated. It is stored in skillname and shown in the SkillName label.
            skillname = ((Button)((View)sender)).CommandParameter.ToString();
            SkillName.Text = ((Button)((View)sender)).CommandParameter.ToString();

            // The clicked button is kept in btnchangeColor and turned light gray at once.
            // isCatSelected records that the choice came from the category layout.
            btnchangeColor = (Button)sender;
            btnchangeColor.BackgroundColor = Color.LightGray;
            isCatSelected = true;
        }

        /// <summary>
        /// This handler does the same as the category one, except that it sets isRelatedSelected.
        /// It is used by both skill and category buttons in flexLayoutOtherSkills.
        /// </summary>
        private void Label_Clicked(object sender, EventArgs e)
        {
            isComments = false;
            addComments.IsVisible = false;
            commentimage.IsVisible = true;
            lblAddComments.IsVisible = true;
            SkillExperience.Text = "";
            addComments.Text = "";
            overlay.IsVisible = true;
            // The overlay was made visible just above, so this block runs each time and turns off
            // HomePage gestures when the main page is one.
            if (overlay.IsVisible == true)
            {
                (Application.Current.MainPage as HomePage)?.IsGestureEnabled = false;
            }
            StarRating.isComptency = false;
            // A new zero-index StarRating replaces the previous one in stacRatingView, so no
            // earlier rating carries over to the next skill.
            starRating = new StarRating("0", false, false);
            starRating.currentIndex = "0";
            stacRatingView.Children.Clear();
            stacRatingView.Children.Add(starRating);
            // The cast chain expects a Button sender. Only Buttons wired up in this file attach
            // this handler.
            skillname = ((Button)((View)sender)).CommandParameter.ToString();
           SkillName.Text = ((Button)((View)sender)).CommandParameter.ToString();

            // The clicked button is kept in btnchangeColor and turned light gray.
            // isRelatedSelected records that the choice came from the related layout.
            btnchangeColor = (Button)sender;
            btnchangeColor.BackgroundColor = Color.LightGray;
            isRelatedSelected = true;
        }

        /// <summary>
        /// The sender is disabled and re-enabled right away with no work in between, so the view
        /// ends up enabled and the tap has no other effect here.
        /// </summary>
        private void RelatedSkillList_Tapped(object sender, ItemTappedEventArgs e)
        {
            ((View)sender).IsEnabled = false;
            ((View)sender).IsEnabled = true;
          

        }
    }
}

/*
 * Builds the competency page's view tree from its XAML markup at runtime and stores each named
 * element in a page field, so the page's handlers can reach entries, lists, overlays and buttons
 * directly. For list rows it also supplies cells built in code. One country row shows a name label
 * with a delete icon. One certification row does the same with a certification label. A skills
 * cell receives the page's ViewModel and a per-row rating binding. The delete icons on both row
 * kinds send taps back to the page's own handlers, with the tapped row's data attached.
 */
using Xamarin.Forms;
using JalveTo;
using JalveTo.Shared;
using JalveTo.Modal;
using JalveTo.Modal.Table;
using JalveTo.Helpers;



#pragma warning disable CS1591

namespace JalveTo.Views {
    public partial class CompetencyPage : KeyboardResizingContentPage {
        
        /// <summary>
        /// Returns object rather than a cell type so it can serve as a parameterless factory for a
        /// DataTemplate, which calls it once for every row it renders.
        /// </summary>
        private object CreateSkillsMasterCell()
        {
            // The cell gets the page-wide ViewModel through its constructor. The row-specific data
            // arrives later through the cell's BindingContext, which the list sets to the row
            // item.
            SkillsMasterViewCell sp = new SkillsMasterViewCell(ViewModel);
            // The path is resolved against each row item. For example, a row whose RATING1 is 3
            // pushes 3 into the cell's RATING1Property, and the cell reads that value instead of
            // querying the ViewModel.
            sp.SetBinding(SkillsMasterViewCell.RATING1Property, "RATING1");
            return sp;
        }
        
        /// <summary>
        /// The load must come first because element names are registered in the page's name scope
        /// while the XAML is parsed. Every FindByName call after it depends on that scope already
        /// being filled.
        /// </summary>
        void __InitComponentRuntime() {
            // Parses the markup associated with CompetencyPage and applies it to this instance,
            // creating the whole view hierarchy before any field below is assigned.
            Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(CompetencyPage));
				// Each lookup is typed, so a field's declared type has to agree with the element
				// the XAML declares under the same name.
				DetailView = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Grid>(this, "DetailView");
				Background = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Image>(this, "Background");
				MainView = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Grid>(this, "MainView");
				CurrentLoc = Xamarin.Forms.NameScopeExtensions.FindByName<JalveTo.Modal.Table.CustomEntry>(this, "CurrentLoc");
				CountryEntered = Xamarin.Forms.NameScopeExtensions.FindByName<JalveTo.Modal.Table.CustomEntry>(this, "CountryEntered");
				Zipcode = Xamarin.Forms.NameScopeExtensions.FindByName<JalveTo.Modal.Table.CustomEntry>(this, "Zipcode");
				Experience = Xamarin.Forms.NameScopeExtensions.FindByName<JalveTo.Modal.Table.CustomEntry>(this, "Experience");
				Band = Xamarin.Forms.NameScopeExtensions.FindByName<JalveTo.Modal.Table.CustomEntry>(this, "Band");
				Role = Xamarin.Forms.NameScopeExtensions.FindByName<JalveTo.Modal.Table.CustomEntry>(this, "Role");
				RoleView = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Grid>(this, "RoleView");
				Designation = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Label>(this, "Designation");
				delrole = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Image>(this, "delrole");
				CountryName = Xamarin.Forms.NameScopeExtensions.FindByName<JalveTo.Modal.Table.CustomEntry>(this, "CountryName");
				AddCountryView = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.StackLayout>(this, "AddCountryView");
				CountryListView = Xamarin.Forms.NameScopeExtensions.FindByName<JalveTo.Modal.Table.CustomListView>(this, "CountryListView");
				BtnResume = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Button>(this, "BtnResume");
				resume = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Label>(this, "resume");
				lblResume = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Label>(this, "lblResume");
				Facebook = Xamarin.Forms.NameScopeExtensions.FindByName<JalveTo.Modal.Table.CustomEntry>(this, "Facebook");
				Twitter = Xamarin.Forms.NameScopeExtensions.FindByName<JalveTo.Modal.Table.CustomEntry>(this, "Twitter");
				Linkedln = Xamarin.Forms.NameScopeExtensions.FindByName<JalveTo.Modal.Table.CustomEntry>(this, "Linkedln");
				Instagram = Xamarin.Forms.NameScopeExtensions.FindByName<JalveTo.Modal.Table.CustomEntry>(this, "Instagram");
				Certifications = Xamarin.Forms.NameScopeExtensions.FindByName<JalveTo.Modal.Table.CustomEntry>(this, "Certifications");
				addcertf = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Image>(this, "addcertf");
				MyCertifications = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.StackLayout>(this, "MyCertifications");
				StackMyCertf = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.StackLayout>(this, "StackMyCertf");
				imgMoreForDbCertf = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Image>(this, "imgMoreForDbCertf");
				CertfLView = Xamarin.Forms.NameScopeExtensions.FindByName<JalveTo.Modal.Table.CustomListView>(this, "CertfLView");
				PrimarySkilltype = Xamarin.Forms.NameScopeExtensions.FindByName<JalveTo.Modal.Table.CustomEntry>(this, "PrimarySkilltype");
				primarysearch = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Image>(this, "primarysearch");
				lblSkillName = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Label>(this, "lblSkillName");
				relevantexp = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Label>(this, "relevantexp");
				StarView1 = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.StackLayout>(this, "StarView1");
				delimage = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Image>(this, "delimage");
				AddPrimarySkillView = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.StackLayout>(this, "AddPrimarySkillView");
				PrimarySkillListView = Xamarin.Forms.NameScopeExtensions.FindByName<JalveTo.Modal.Table.CustomListView>(this, "PrimarySkillListView");
				skillinfo = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Image>(this, "skillinfo");
				lblSkill = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Label>(this, "lblSkill");
				Skilltype = Xamarin.Forms.NameScopeExtensions.FindByName<JalveTo.Modal.Table.CustomEntry>(this, "Skilltype");
				search = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Image>(this, "search");
				SkillView = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.StackLayout>(this, "SkillView");
				StackMySkills = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.StackLayout>(this, "StackMySkills");
				imgMoreForDbSkills = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Image>(this, "imgMoreForDbSkills");
				SkillLView = Xamarin.Forms.NameScopeExtensions.FindByName<JalveTo.Modal.Table.CustomListView>(this, "SkillLView");
				AddSkillView = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.StackLayout>(this, "AddSkillView");
				SkillListView = Xamarin.Forms.NameScopeExtensions.FindByName<JalveTo.Modal.Table.CustomListView>(this, "SkillListView");
				StackCategory = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.StackLayout>(this, "StackCategory");
				imgMoreCatagory = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Image>(this, "imgMoreCatagory");
				// These two lookups use a flex layout from a third-party Naxam library instead of
				// Xamarin.Forms, so the XAML must declare that same type under these names.
				flexLayoutForCatgory = Xamarin.Forms.NameScopeExtensions.FindByName<Naxam.Layouts.FlexLayout>(this, "flexLayoutForCatgory");
				OtherSkills = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.StackLayout>(this, "OtherSkills");
				StackOtherSkills = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.StackLayout>(this, "StackOtherSkills");
				imgMore = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Image>(this, "imgMore");
				flexLayoutOtherSkills = Xamarin.Forms.NameScopeExtensions.FindByName<Naxam.Layouts.FlexLayout>(this, "flexLayoutOtherSkills");
				submit_button = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Button>(this, "submit_button");
				DoneView = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Grid>(this, "DoneView");
				DoneMessage = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Label>(this, "DoneMessage");
				DoneButton = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Button>(this, "DoneButton");
				SpinnerMessage = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Label>(this, "SpinnerMessage");
				Spinner = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.ActivityIndicator>(this, "Spinner");
				overlay = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.ContentView>(this, "overlay");
				commentimage = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Image>(this, "commentimage");
				lblAddComments = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Label>(this, "lblAddComments");
				SkillName = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Label>(this, "SkillName");
				stacRatingView = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.StackLayout>(this, "stacRatingView");
				lblRatingText = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Label>(this, "lblRatingText");
				SkillExperience = Xamarin.Forms.NameScopeExtensions.FindByName<JalveTo.Modal.Table.CustomEntry>(this, "SkillExperience");
				// The comments editor is the only element here typed as CustomFeedbackEditor. The
				// entries above all resolve to CustomEntry, and the lists resolve to
				// CustomListView.
				addComments = Xamarin.Forms.NameScopeExtensions.FindByName<JalveTo.Modal.Table.CustomFeedbackEditor>(this, "addComments");
				lblCancel = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Label>(this, "lblCancel");
				AddClicked = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Label>(this, "AddClicked");
            }

        /// <summary>
        /// Builds one row cell for the country list each time the list needs a new row.
        /// </summary>
        private sealed class CountryCellTemplate {
            internal object[] parentValues;
            /// <summary>
            /// Must point at the owning page before LoadDataTemplate runs, because the delete
            /// handler is taken from it. A null root makes the handler subscription throw.
            /// </summary>
            internal CompetencyPage root;
            public CountryCellTemplate() {}
            /// <summary>
            /// Every call produces a fresh label, icon, tap recognizer and cell, so no view objects
            /// are shared between rows.
            /// </summary>
            internal object LoadDataTemplate() {
                global::Xamarin.Forms.Label countryLabel = new global::Xamarin.Forms.Label();
                // Binds against the row item set as the cell's BindingContext, so the label shows
                // that item's EMP_PREF_COUNTRY_NAME.
                countryLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, "EMP_PREF_COUNTRY_NAME");
                countryLabel.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.StartAndExpand);
                countryLabel.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
                // The icon is fixed at 25 by 25 and sits right after the label, because the
                // label's StartAndExpand option takes up the remaining width.
                global::Xamarin.Forms.Image deleteImage = new global::Xamarin.Forms.Image {Source = global::Xamarin.Forms.ImageSource.FromFile("delete.png"), WidthRequest = 25, IsVisible = true, HeightRequest = 25, VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center, HorizontalOptions = global::Xamarin.Forms.LayoutOptions.Start};
                	global::Xamarin.Forms.TapGestureRecognizer deleteTap = new global::Xamarin.Forms.TapGestureRecognizer();
                		// Each rendered row subscribes the page's handler, so every live row cell
                		// holds a reference to the page.
                		deleteTap.Tapped += root.CountryDeleteClicked;
                		// The "." path passes the whole row item as the parameter. The handler can
                		// read it from the tap event arguments to know which country to remove.
                		deleteTap.SetBinding(global::Xamarin.Forms.TapGestureRecognizer.CommandParameterProperty, ".");
                	deleteImage.GestureRecognizers.Add(deleteTap);
                // A horizontal layout keeps the label and the icon on one line, in that order.
                global::Xamarin.Forms.StackLayout rowLayout = new global::Xamarin.Forms.StackLayout {Orientation = global::Xamarin.Forms.StackOrientation.Horizontal, Children = {countryLabel, deleteImage}};
                global::Xamarin.Forms.ViewCell cell = new global::Xamarin.Forms.ViewCell {View = rowLayout};
                return cell;
            }
        }
        /// <summary>
        /// Builds one row cell for the certification list, following the same pattern as the
        /// country row but with different bindings and sizing.
        /// </summary>
        private sealed class CertificationCellTemplate {
            internal object[] parentValues;
            internal CompetencyPage root;
            public CertificationCellTemplate() {}
            internal object LoadDataTemplate() {
                global::Xamarin.Forms.Label certificationLabel = new global::Xamarin.Forms.Label();
                // Shows the row item's EMP_CERTIFICATION value.
                certificationLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, "EMP_CERTIFICATION");
                certificationLabel.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.StartAndExpand);
                certificationLabel.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.CenterAndExpand);
                // The label's style is looked up by resource key at runtime, so a later change to
                // that resource restyles every row that is already shown.
                certificationLabel.SetDynamicResource(global::Xamarin.Forms.VisualElement.StyleProperty, "FontSize_Options_black_Normal");
                // The icon is 20 by 20 and aligned to End, which pushes it to the far right of the
                // row.
                global::Xamarin.Forms.Image deleteImage = new global::Xamarin.Forms.Image {Source = global::Xamarin.Forms.ImageSource.FromFile("delete.png"), WidthRequest = 20, IsVisible = true, HeightRequest = 20, VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center, HorizontalOptions = global::Xamarin.Forms.LayoutOptions.End};
                	global::Xamarin.Forms.TapGestureRecognizer deleteTap = new global::Xamarin.Forms.TapGestureRecognizer();
                		// As with the country row, the page reference in root must already be set
                		// when this line runs.
                		deleteTap.Tapped += root.DeleteCertfClicked;
                		// Unlike the country row, only the EMP_CERTIFICATION value is passed, not
                		// the whole item. DeleteCertfClicked therefore receives that value as its
                		// parameter.
                		deleteTap.SetBinding(global::Xamarin.Forms.TapGestureRecognizer.CommandParameterProperty, "EMP_CERTIFICATION");
                	deleteImage.GestureRecognizers.Add(deleteTap);
                // The right padding of 10 keeps the end-aligned delete icon away from the row's
                // edge.
                global::Xamarin.Forms.StackLayout rowLayout = new global::Xamarin.Forms.StackLayout {Orientation = global::Xamarin.Forms.StackOrientation.Horizontal, Padding = new global::Xamarin.Forms.Thickness(0, 0, 10, 0), Children = {certificationLabel, deleteImage}};
                global::Xamarin.Forms.ViewCell cell = new global::Xamarin.Forms.ViewCell {View = rowLayout};
                return cell;
            }
        }
        private sealed partial class bbt {
            /// <summary>
            /// Holds the same two fields as the two template classes above: an object array, and a
            /// page reference in root.
            /// </summary>
            internal object[] parentValues;
            internal CompetencyPage root;
            public bbt() {}
        }
	}
}

/*
 * The handlers take a collection sent by a child control, store it on the view model and rebind
 * the matching layout to it. The two static builders create item templates in code: one for
 * locations, with a check box beside a name, and one for skills, as a single fixed-height row
 * inside a ViewCell.
 */
using System.Collections.ObjectModel;
using JalveTo.Helper.Controls;
using JalveTo.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CompetencyCornerDetails : ContentPage
    {
        private void VisaListChange(CmpConrner_Visalist sender, ObservableCollection<VisaDetails> arg)
        {
            // Setting the items source again after the assignment makes the layout show the new
            // collection instance, not the one it was bound to before.
            ViewModel.VisaList = arg;
            BindableLayout.SetItemsSource(VisaView, ViewModel.VisaList);
        }

        /// <summary>
        /// Same pattern as the visa handler, applied to the skills layout.
        /// </summary>
        private void SkillListChange(
            CmpCornerEmpOtherSkills sender,
            ObservableCollection<Models.EmployeeSkills> arg)
        {
            ViewModel.EmployeeSkills = arg;
            BindableLayout.SetItemsSource(SkillsView, ViewModel.EmployeeSkills);
        }

        /// <summary>
        /// Same pattern again, for the domain layout.
        /// </summary>
        private void DomainListchange(CmpCorner_DomainList sender, ObservableCollection<Domain> arg)
        {
            ViewModel.DomainList = arg;
            BindableLayout.SetItemsSource(DomainView, ViewModel.DomainList);
        }

        /// <summary>
        /// Column 0 is sized Auto to fit the check box, and the star column 1 gives the name all
        /// remaining width.
        /// </summary>
        private static View LoadLocationItemTemplate()
        {
            var grid = new Grid
            {
                ColumnSpacing = 0
            };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            var checkBox = new CheckBox
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(checkBox, 0);
            // TwoWay means ticking the box writes back to IsChecked on the bound item.
            checkBox.SetBinding(CheckBox.IsCheckedProperty, "IsChecked", BindingMode.TwoWay);
            // A dynamic resource lets the colour follow the theme when the resource changes at
            // runtime.
            checkBox.SetDynamicResource(CheckBox.ColorProperty, "ThemeBrandColor");
            grid.Children.Add(checkBox);

            var label = new Label();
            Grid.SetColumn(label, 1);
            label.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
            label.SetBinding(Label.TextProperty, "LocationName");
            label.HorizontalOptions = LayoutOptions.StartAndExpand;
            label.VerticalOptions = LayoutOptions.CenterAndExpand;
            grid.Children.Add(label);

            return grid;
        }

        /// <summary>
        /// Unlike the location builder, this one returns a ViewCell wrapping a single 40-unit row.
        /// </summary>
        private static ViewCell LoadSkillItemTemplate()
        {
            var grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            var label = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            Grid.SetRow(label, 0);
            label.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
            label.VerticalOptions = LayoutOptions.CenterAndExpand;
            // Each row shows the item's P_Skill value.
            label.SetBinding(Label.TextProperty, "P_Skill");
            grid.Children.Add(label);

            return new ViewCell { View = grid };
        }
    }
}

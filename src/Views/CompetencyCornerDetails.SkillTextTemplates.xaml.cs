/*
 * Builds list-cell templates that each show one bound text property in a single styled label; the
 * proficiency and skill templates differ only in their binding path.
 */
using JalveTo.ViewModel;
using JalveTo.Views.Controls;
using Xamarin.Auth;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo.Views
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	[global::Xamarin.Forms.Xaml.XamlFilePathAttribute(@"CompetencyCornerDetails.xaml")]
	public partial class CompetencyCornerDetails : global::Xamarin.Forms.ContentPage
	{
		/// <summary>
		/// Each read of this property creates a new template.
		/// </summary>
		private DataTemplate ProficiencyTemplate => CreateTextTemplate("Proficiency");

		private DataTemplate SkillTemplate => CreateTextTemplate("S_Skill");

		private static DataTemplate CreateTextTemplate(string bindingPath)
		{
			return new DataTemplate(() => CreateTextCell(bindingPath));
		}

		/// <summary>
		/// The template's factory calls this each time a cell is created, and the 40-unit row fixes
		/// every cell's height.
		/// </summary>
		private static ViewCell CreateTextCell(string bindingPath)
		{
			var grid = new Grid();
			grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

			var label = new Label
			{
				HorizontalOptions = LayoutOptions.StartAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand
			};
			Grid.SetRow(label, 0);
			// Set as a dynamic resource so later changes to the Label_Normal entry also reach
			// cells that already exist.
			label.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
			label.SetBinding(Label.TextProperty, bindingPath);

			grid.Children.Add(label);
			return new ViewCell { View = grid };
		}
	}
}

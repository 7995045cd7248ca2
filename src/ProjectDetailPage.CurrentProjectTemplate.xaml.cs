/*
 * Builds, in code, a list cell that shows twelve captioned project details inside a rounded frame.
 * LoadDataTemplate makes the frame and a two-column grid with one auto-height row per detail,
 * draws a thin colored strip down the narrow column, then fills each row with AddDetailRow. Colors
 * and label styles come from dynamic resources.
 */
using Xamarin.Forms;

namespace JalveTo
{
	public partial class ProjectDetailPage : ContentPage
	{
		private sealed partial class CurrentProjectTemplate
		{
			internal ProjectDetailPage root;

			/// <summary>
			/// Must match the AddDetailRow calls (rows 0 to 11), since it sets both the number of
			/// rows and the strip's row span.
			/// </summary>
			private const int RowCount = 12;

			internal object LoadDataTemplate()
			{
				Frame frame = new Frame
				{
					HasShadow = false,
					Padding = new Thickness(0),
					Margin = new Thickness(10, 5, 10, 5),
					CornerRadius = 5f,
					IsClippedToBounds = true
				};
				frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageSecondaryColor");

				Grid grid = new Grid
				{
					Padding = new Thickness(0, 10, 10, 10),
					RowSpacing = 20d
				};
				for (int row = 0; row < RowCount; row++)
				{
					grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				}
				// Star widths split the width 0.5 to 99.5, so a 400-unit-wide area gives the strip
				// column 2 units.
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(99.5, GridUnitType.Star) });

				// The negative vertical margins cancel the grid's 10-unit top and bottom padding,
				// so the strip reaches the frame's edges.
				BoxView line = new BoxView
				{
					Margin = new Thickness(0, -10, 0, -10)
				};
				line.SetDynamicResource(BoxView.ColorProperty, "ListLineColor");
				Grid.SetColumn(line, 0);
				Grid.SetRow(line, 0);
				Grid.SetRowSpan(line, RowCount);
				grid.Children.Add(line);

				AddDetailRow(grid, 0, "Project Name", "projectName");
				AddDetailRow(grid, 1, "Allocation", "AllocationPercentage");
				AddDetailRow(grid, 2, "Project ID", "projectID");
				AddDetailRow(grid, 3, "Project Vertical", "verticalName");
				AddDetailRow(grid, 4, "Department", "empDepartment");
				AddDetailRow(grid, 5, "Project Onshore PM", "projectOnPmName");
				AddDetailRow(grid, 6, "Project Offshore PM", "projectOffPmName");
				AddDetailRow(grid, 7, "Project Onshore AM", "projectOnAmName");
				AddDetailRow(grid, 8, "Project Offshore AM", "projectOffAmName");
				AddDetailRow(grid, 9, "Project POC Onsite", "projectPocOn");
				AddDetailRow(grid, 10, "Project POC Offshore", "projectPocOff");
				AddDetailRow(grid, 11, "Start Date", "StartDate");

				frame.Content = grid;
				// It is wrapped in a ViewCell so the result can serve as a list item.
				ViewCell cell = new ViewCell();
				cell.View = frame;
				return cell;
			}

			private static void AddDetailRow(Grid grid, int row, string caption, string bindingPath)
			{
				Label captionLabel = new Label
				{
					Margin = new Thickness(5, 0, 0, 0),
					Text = caption,
					VerticalOptions = LayoutOptions.Start,
					HorizontalOptions = LayoutOptions.Start
				};
				Grid.SetRow(captionLabel, row);
				Grid.SetColumn(captionLabel, 1);
				captionLabel.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
				grid.Children.Add(captionLabel);

				// Both labels share column 1, and the 150-unit left margin with end alignment
				// keeps the value to the right of its caption.
				Label valueLabel = new Label
				{
					Margin = new Thickness(150, 0, 0, 0),
					HorizontalOptions = LayoutOptions.EndAndExpand,
					HorizontalTextAlignment = TextAlignment.End,
					VerticalOptions = LayoutOptions.Start
				};
				Grid.SetRow(valueLabel, row);
				Grid.SetColumn(valueLabel, 1);
				// The path resolves against the cell's binding context, so each list item supplies
				// its own values.
				valueLabel.SetBinding(Label.TextProperty, new Binding(bindingPath));
				valueLabel.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
				grid.Children.Add(valueLabel);
			}
		}
	}
}

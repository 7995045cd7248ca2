/*
 * Builds, in code, a list cell that shows a card with a thin colored stripe down its left side and
 * a three-row grid of caption, colon and bound value for project id, approver id and approver
 * name. LoadDataTemplate assembles the card and calls AddDetailRow once per row, and AddDetailRow
 * uses CreateLabel to place each label and apply a shared style. Styles and colors come from
 * dynamic resources, so they follow resource changes at runtime.
 */
using JalveTo.Model.TimeSheet;
using JalveTo.Resources;
using JalveTo.Strings;
using JalveTo.ViewModels.TimeSheet;
using JalveTo.Views.Controls;
using JalveTo.Views.Main;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo.Views.TimeSheet
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TimeSheetWeekly : ContentPage
    {
		public TimeSheetWeekly ()
		{
            InitializeComponent ();
        }

		private sealed class ApproverCellTemplate
		{
			internal object LoadDataTemplate()
			{
				// The cell is disabled, so it is shown as read-only and cannot be interacted with.
				var cell = new ViewCell { IsEnabled = false };

				var card = new Frame
				{
					Padding = new Thickness(0),
					Margin = new Thickness(0, 5, 0, 5)
				};
				card.SetDynamicResource(VisualElement.StyleProperty, "ListViewCard");

				var content = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					HorizontalOptions = LayoutOptions.Fill,
					BackgroundColor = Color.Transparent,
					Margin = new Thickness(0, 0, 0, 0)
				};

				var line = new BoxView
				{
					Margin = new Thickness(0, 0, 0, 0),
					WidthRequest = 3
				};
				line.SetDynamicResource(BoxView.ColorProperty, "ListLineColor");
				content.Children.Add(line);

				var grid = new Grid { Padding = new Thickness(0, 5, 0, 5) };
				// The first two rows are fixed at 25 units, while the third grows with its
				// content, so a long approver name has room.
				grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
				grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				// The star weights add up to 10, so the caption gets 37%, the colon 3% and the
				// value 60% of the grid width.
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3.7, GridUnitType.Star) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.3, GridUnitType.Star) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(6, GridUnitType.Star) });

				AddDetailRow(grid, 0, "Project Id", "projectId");
				AddDetailRow(grid, 1, "Approver Id", "approverId");
				AddDetailRow(grid, 2, "Approver Name", "approverName");

				content.Children.Add(grid);
				card.Content = content;
				cell.View = card;
				return cell;
			}

			private static void AddDetailRow(Grid grid, int row, string caption, string bindingPath)
			{
				var captionLabel = CreateLabel(0, row, LayoutOptions.StartAndExpand);
				captionLabel.Text = caption;
				grid.Children.Add(captionLabel);

				var separatorLabel = CreateLabel(1, row, LayoutOptions.Center);
				separatorLabel.Text = ":";
				grid.Children.Add(separatorLabel);

				var valueLabel = CreateLabel(2, row, LayoutOptions.StartAndExpand);
				// The path is resolved against the cell's binding context, so the item must expose
				// these exact property names.
				valueLabel.SetBinding(Label.TextProperty, new Binding(bindingPath));
				grid.Children.Add(valueLabel);
			}

			private static Label CreateLabel(int column, int row, LayoutOptions horizontalOptions)
			{
				var label = new Label
				{
					HorizontalOptions = horizontalOptions,
					VerticalOptions = LayoutOptions.CenterAndExpand
				};
				// The label's grid position comes from these attached values.
				Grid.SetColumn(label, column);
				Grid.SetRow(label, row);
				label.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
				return label;
			}
		}
	}
}

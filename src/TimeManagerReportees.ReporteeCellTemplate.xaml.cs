/*
 * Builds, in code, the view for one row of a reportee list: a rounded frame around a two-row,
 * four-column grid whose labels show the bound item's name, project, week start and hours, with a
 * check box at the right. Colours and text styles come from dynamic resources, so they follow
 * resource changes at runtime. A layer over the check box column sends taps to SelectCheckTapped
 * on root, passing the row's item.
 */
using JalveTo.Services.Managers.Leave;
using JalveTo.Services;
using JalveTo.ViewModel;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;
using JalveTo.Helper;
using JalveTo.Models;
using JalveTo.Views;
using Xamarin.Forms;

namespace JalveTo
{
	public partial class TimeManagerReportees : ContentPage
	{
		private sealed partial class ReporteeCellTemplate
		{
			/// <summary>
			/// Builds a new ViewCell on every call, so each row gets its own controls. All bindings
			/// resolve against the binding context the cell is given.
			/// </summary>
			internal object LoadDataTemplate()
			{
				var cell = new ViewCell();

				// Zero padding and clipping let the grid's coloured boxes reach the frame's edges
				// and be cut off by its rounded corners.
				var frame = new Frame
				{
					HasShadow = false,
					Padding = new Thickness(0),
					Margin = new Thickness(10, 5, 10, 5),
					CornerRadius = 5f,
					IsClippedToBounds = true
				};
				frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageSecondaryColor");

				var grid = new Grid
				{
					RowSpacing = 5
				};
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				// The star widths add up to 100, so each reads as a share of the row: 0.5% for the
				// edge strip, 59.5% for name and project, 30% for week and hours, and 10% for the
				// check box.
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(59.5, GridUnitType.Star) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30, GridUnitType.Star) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star) });

				var lineBox = new BoxView();
				lineBox.SetDynamicResource(BoxView.ColorProperty, "ListLineColor");
				Grid.SetColumn(lineBox, 0);
				// Spanning both rows makes the strip run the full height of the row.
				Grid.SetRowSpan(lineBox, 2);
				grid.Children.Add(lineBox);

				var highlightBox = new BoxView();
				highlightBox.SetDynamicResource(BoxView.ColorProperty, "PageHighlited");
				Grid.SetColumn(highlightBox, 2);
				// This box covers columns 2 and 3 behind the week, hours and check box. It is
				// added before them, so it is drawn underneath.
				Grid.SetColumnSpan(highlightBox, 2);
				Grid.SetRowSpan(highlightBox, 2);
				grid.Children.Add(highlightBox);

				var nameLabel = new Label
				{
					HorizontalOptions = LayoutOptions.StartAndExpand,
					VerticalOptions = LayoutOptions.Center
				};
				nameLabel.SetBinding(Label.TextProperty, new Binding("empDisplayName"));
				Grid.SetRow(nameLabel, 0);
				Grid.SetColumn(nameLabel, 1);
				nameLabel.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
				// Only the name is cut off with a trailing ellipsis. The project label keeps the
				// default wrapping.
				nameLabel.LineBreakMode = LineBreakMode.TailTruncation;
				nameLabel.Margin = new Thickness(5, 10, 0, 5);
				grid.Children.Add(nameLabel);

				var projectLabel = new Label
				{
					HorizontalOptions = LayoutOptions.StartAndExpand,
					VerticalOptions = LayoutOptions.Center
				};
				projectLabel.SetBinding(Label.TextProperty, new Binding("projectId"));
				Grid.SetRow(projectLabel, 1);
				Grid.SetColumn(projectLabel, 1);
				projectLabel.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
				projectLabel.Margin = new Thickness(5, 5, 0, 10);
				grid.Children.Add(projectLabel);

				var weekLabel = new Label
				{
					HorizontalOptions = LayoutOptions.EndAndExpand,
					VerticalOptions = LayoutOptions.Center
				};
				weekLabel.SetBinding(Label.TextProperty, new Binding("WeekStartDateValue"));
				Grid.SetRow(weekLabel, 0);
				Grid.SetColumn(weekLabel, 2);
				weekLabel.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
				weekLabel.Margin = new Thickness(0, 10, 0, 5);
				grid.Children.Add(weekLabel);

				var hoursLabel = new Label
				{
					HorizontalOptions = LayoutOptions.EndAndExpand,
					VerticalOptions = LayoutOptions.Center
				};
				Grid.SetRow(hoursLabel, 1);
				Grid.SetColumn(hoursLabel, 2);
				hoursLabel.SetBinding(Label.TextProperty, new Binding("HoursCount"));
				hoursLabel.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
				hoursLabel.Margin = new Thickness(0, 5, 0, 10);
				grid.Children.Add(hoursLabel);

				var selectCheckBox = new CheckBox
				{
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Center
				};
				// Two-way mode writes a tick or untick back to the item's IsChecked.
				selectCheckBox.SetBinding(CheckBox.IsCheckedProperty, new Binding("IsChecked", BindingMode.TwoWay));
				Grid.SetRow(selectCheckBox, 0);
				Grid.SetColumn(selectCheckBox, 3);
				selectCheckBox.Margin = new Thickness(0, 10, 0, 5);
				selectCheckBox.SetDynamicResource(CheckBox.ColorProperty, "ThemeBrandColor");
				grid.Children.Add(selectCheckBox);

				// This layer is added last, so it lies on top of column 3 across both rows. That
				// makes the tap target larger than the check box alone.
				var tapArea = new StackLayout();
				Grid.SetRow(tapArea, 0);
				Grid.SetColumn(tapArea, 3);
				Grid.SetRowSpan(tapArea, 2);
				var tapGesture = new TapGestureRecognizer();
				tapGesture.Tapped += root.SelectCheckTapped;
				// The "." path binds the parameter to the whole binding context, so the handler
				// receives the row's own item.
				tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
				tapArea.GestureRecognizers.Add(tapGesture);
				grid.Children.Add(tapArea);

				frame.Content = grid;
				cell.View = frame;
				return cell;
			}
		}
	}
}

/*
 * Builds, in code, a list row that shows four caption and value pairs for a time entry inside a
 * card with a thin colored line down its left edge. CreateTimeEntryCell assembles the card, the
 * side line and a four-row, three-column grid, then calls AddEntryRow once for each row. Styles
 * and colors are set as dynamic resources by key, so they follow resource changes at runtime.
 * Value labels are bound against the cell's binding context.
 */
using Xamarin.Forms;

using SegmentedControl.FormsPlugin.Abstractions;

namespace JalveTo.Views.TimeSheet
{
    public partial class TimeSheetWeekly : ContentPage
    {
        private const string EntryLabelStyleKey = "LableWhiteColor";

        private ViewCell CreateTimeEntryCell()
        {
            // Disabled so the row cannot be selected in the list.
            var cell = new ViewCell { IsEnabled = false };

            var card = new Frame
            {
                Padding = new Thickness(0),
                Margin = new Thickness(0, 5, 0, 5)
            };
            // A dynamic resource rather than a fixed style, so the card restyles if the
            // "ListViewCard" resource is replaced.
            card.SetDynamicResource(VisualElement.StyleProperty, "ListViewCard");

            var container = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Fill,
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(0, 0, 0, 0)
            };

            // The 3-unit-wide box forms the colored stripe at the card's left edge, before the
            // grid in the horizontal stack.
            var sideLine = new BoxView
            {
                Margin = new Thickness(0, 0, 0, 0),
                WidthRequest = 3
            };
            sideLine.SetDynamicResource(BoxView.ColorProperty, "ListLineColor");
            container.Children.Add(sideLine);

            var grid = new Grid { Padding = new Thickness(0, 3, 0, 3) };
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // Star widths 3.7, 0.3 and 6 add up to 10, so the caption column gets 37%, the colon
            // 3% and the value 60% of the grid width.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3.7, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.3, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(6, GridUnitType.Star) });

            // Only the Day row passes true, so it is the only bold row.
            AddEntryRow(grid, 0, "Day", "Day", true);
            AddEntryRow(grid, 1, "Date", "timeEntryDate", false);
            AddEntryRow(grid, 2, "Project Id", "projectId", false);
            AddEntryRow(grid, 3, "Category", "SelectedCategory", false);

            container.Children.Add(grid);
            card.Content = container;
            cell.View = card;
            return cell;
        }

        /// <summary>
        /// Puts a caption, a colon and a bound value into columns 0, 1 and 2 of the given row. The
        /// bold flag applies to the caption and the value but never to the colon.
        /// </summary>
        private static void AddEntryRow(Grid grid, int row, string caption, string bindingPath, bool bold)
        {
            var captionLabel = new Label
            {
                Text = caption,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            if (bold)
                captionLabel.FontAttributes = FontAttributes.Bold;
            captionLabel.SetDynamicResource(VisualElement.StyleProperty, EntryLabelStyleKey);
            Grid.SetColumn(captionLabel, 0);
            Grid.SetRow(captionLabel, row);
            grid.Children.Add(captionLabel);

            var separatorLabel = new Label
            {
                Text = ":",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            separatorLabel.SetDynamicResource(VisualElement.StyleProperty, EntryLabelStyleKey);
            Grid.SetColumn(separatorLabel, 1);
            Grid.SetRow(separatorLabel, row);
            grid.Children.Add(separatorLabel);

            var valueLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // The binding has no source, so the path resolves against the binding context the
            // label inherits from its cell.
            valueLabel.SetBinding(Label.TextProperty, new Binding(bindingPath));
            if (bold)
                valueLabel.FontAttributes = FontAttributes.Bold;
            valueLabel.SetDynamicResource(VisualElement.StyleProperty, EntryLabelStyleKey);
            Grid.SetColumn(valueLabel, 2);
            Grid.SetRow(valueLabel, row);
            grid.Children.Add(valueLabel);
        }
    }
}

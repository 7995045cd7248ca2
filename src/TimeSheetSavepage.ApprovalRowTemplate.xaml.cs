using Xamarin.Forms;

namespace JalveTo
{
    public partial class TimeSheetSavepage : ContentPage
    {
        private sealed partial class ApprovalTemplateLoader
        {
            internal object[] parentValues;
            internal TimeSheetSavepage root;

            /// <summary>
            /// Builds one approval card: a thin coloured line on the left, then three "caption :
            /// value" rows bound to projectId, approverId and approverName of the cell's item.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // The cell is display-only, so tapping it does not select it.
                var cell = new ViewCell { IsEnabled = false };

                var frame = new Frame
                {
                    Padding = new Thickness(0),
                    Margin = new Thickness(0, 5, 0, 5)
                };
                // A dynamic resource, so the style follows the resource dictionary at run time; an
                // unknown key leaves the default look.
                frame.SetDynamicResource(VisualElement.StyleProperty, "ListViewCard");

                var stack = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Fill,
                    BackgroundColor = Color.Transparent,
                    Margin = new Thickness(0, 0, 0, 0)
                };

                var line = new BoxView
                {
                    Margin = new Thickness(0, 0, 0, 0),
                    WidthRequest = 3d
                };
                line.SetDynamicResource(BoxView.ColorProperty, "ListLineColor");
                stack.Children.Add(line);

                var grid = new Grid { Padding = new Thickness(5, 10, 5, 10) };
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
                // The first two rows are fixed at 25; the third sizes to its content, so a long
                // approver name can take more height.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // Star widths 3.7 : 0.3 : 6.0 add up to 10, so the caption gets 37%, the colon 3%
                // and the value 60% of the width inside the padding.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3.7, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.3, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(6.0, GridUnitType.Star) });

                AddRow(grid, 0, "Project Id", "projectId");
                AddRow(grid, 1, "Approver Id", "approverId");
                AddRow(grid, 2, "Approver Name", "approverName");

                stack.Children.Add(grid);
                frame.Content = stack;
                cell.View = frame;
                return cell;
            }

            /// <summary>
            /// The row must be 0 to 2, the rows defined above. The binding path is matched by name
            /// against the item's property; a misspelled path shows an empty value rather than
            /// raising an error.
            /// </summary>
            private static void AddRow(Grid grid, int row, string caption, string bindingPath)
            {
                var captionLabel = CreateLabel(0, row, LayoutOptions.StartAndExpand);
                captionLabel.Text = caption;
                grid.Children.Add(captionLabel);

                var separatorLabel = CreateLabel(1, row, LayoutOptions.Center);
                separatorLabel.Text = ":";
                grid.Children.Add(separatorLabel);

                var valueLabel = CreateLabel(2, row, LayoutOptions.StartAndExpand);
                valueLabel.SetBinding(Label.TextProperty, bindingPath);
                grid.Children.Add(valueLabel);
            }

            private static Label CreateLabel(int column, int row, LayoutOptions horizontalOptions)
            {
                var label = new Label
                {
                    HorizontalOptions = horizontalOptions,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                Grid.SetColumn(label, column);
                Grid.SetRow(label, row);
                label.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
                return label;
            }
        }
    }
}

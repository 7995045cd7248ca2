/*
 * Builds in code a list cell that shows one project record: a rounded, theme-colored frame holding
 * a seven-row grid. The narrow left column holds a vertical line, and the wide right column pairs
 * a fixed caption with a bound value in each row. LoadDataTemplate assembles the cell and calls
 * AddCaption and AddValue once per row. Both helpers place their label in column 1, so the two
 * labels of a row share one grid cell and are kept apart only by margin and alignment.
 */
using Xamarin.Forms;

namespace JalveTo
{
    public partial class ProjectDetailPage : ContentPage
    {
        private sealed partial class PreviousProjectTemplate
        {
            internal ProjectDetailPage root;

            /// <summary>
            /// Creates a fresh ViewCell and view tree on each call, so every list item gets its own
            /// controls.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var cell = new ViewCell();

                var frame = new Frame
                {
                    HasShadow = false,
                    Padding = new Thickness(0),
                    Margin = new Thickness(10, 5, 10, 10),
                    CornerRadius = 5f,
                    IsClippedToBounds = true
                };
                // Dynamic resources let the color follow theme changes at runtime instead of being
                // fixed at build time.
                frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageSecondaryColor");

                // Holds one Auto row per field. The 0.5 and 99.5 star widths give column 0 half a
                // percent of the width, so a 400-unit grid gets a 2-unit line.
                var grid = new Grid
                {
                    Padding = new Thickness(0, 10, 10, 10),
                    RowSpacing = 20,
                    RowDefinitions = new RowDefinitionCollection
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto }
                    },
                    ColumnDefinitions = new ColumnDefinitionCollection
                    {
                        new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(99.5, GridUnitType.Star) }
                    }
                };

                // The -10 top and bottom margins cancel the grid's 10-unit vertical padding, so
                // the line runs across the padding as well as the rows.
                var line = new BoxView
                {
                    Margin = new Thickness(0, -10, 0, -10)
                };
                line.SetDynamicResource(BoxView.ColorProperty, "ListLineColor");
                Grid.SetColumn(line, 0);
                Grid.SetRow(line, 0);
                // The span of 7 matches the row count and must change if a row is added or
                // removed.
                Grid.SetRowSpan(line, 7);
                grid.Children.Add(line);

                // Each caption and value pair must use the same row index to line up.
                AddCaption(grid, 0, "Project Name");
                AddValue(grid, 0, "projectName");
                AddCaption(grid, 1, "Project ID");
                AddValue(grid, 1, "projectID");
                AddCaption(grid, 2, "Project Vertical");
                AddValue(grid, 2, "verticalName");
                AddCaption(grid, 3, "Project Onshore Manager");
                AddValue(grid, 3, "projectPocOn");
                AddCaption(grid, 4, "Project Offshore Manager");
                AddValue(grid, 4, "projectPocOff");
                AddCaption(grid, 5, "Start Date");
                AddValue(grid, 5, "StartDate");
                AddCaption(grid, 6, "End Date");
                AddValue(grid, 6, "EndDate");

                frame.Content = grid;
                cell.View = frame;
                return cell;
            }

            private static void AddCaption(Grid grid, int row, string text)
            {
                var label = new Label
                {
                    Margin = new Thickness(5, 0, 0, 0),
                    Text = text,
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Start
                };
                Grid.SetRow(label, row);
                Grid.SetColumn(label, 1);
                label.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
                grid.Children.Add(label);
            }

            private static void AddValue(Grid grid, int row, string path)
            {
                // The 150-unit left margin keeps long values clear of the caption text, and end
                // alignment pins them to the right edge.
                var label = new Label
                {
                    Margin = new Thickness(150, 0, 0, 0),
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    HorizontalTextAlignment = TextAlignment.End
                };
                Grid.SetRow(label, row);
                Grid.SetColumn(label, 1);
                // Resolves the property name against the cell's binding context, so a name that
                // doesn't match leaves this label empty.
                label.SetBinding(Label.TextProperty, new Binding(path));
                label.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
                grid.Children.Add(label);
            }
        }
    }
}

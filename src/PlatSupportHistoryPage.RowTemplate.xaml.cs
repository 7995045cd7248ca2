/*
 * Builds the list cell for one history entry. The cell is a rounded card with a two-column grid.
 * The fixed 80-unit left column holds a vertical line and a circle that shows the request type and
 * is colored by it. The star column stacks the description, number, creation time and state. Text
 * comes from bindings on the cell's binding context, and styles and colors come from dynamic
 * resources, so theme changes reach existing cells. The circle's converter is looked up through
 * FindResource, which checks parentValues first and then the application resources.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace JalveTo {
    public partial class PlatSupportHistoryPage : ContentPage {

        private sealed partial class HistoryItemTemplate {

            /// <summary>
            /// Elements that FindResource searches in array order; when null, the search goes
            /// straight to the application resources.
            /// </summary>
            internal object[] parentValues;
            internal PlatSupportHistoryPage root;

            /// <summary>
            /// Each call builds a fresh ViewCell tree with no shared views between cells. Building
            /// throws if "colorconverter" cannot be found, and the cast throws InvalidCastException
            /// if the found resource is not an IValueConverter.
            /// </summary>
            internal object LoadDataTemplate() {
                var cell = new ViewCell();

                var card = new Frame {
                    IsClippedToBounds = true,
                    HasShadow = false,
                    Padding = new Thickness(0),
                    Margin = new Thickness(10, 5, 10, 5),
                };
                card.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageHighlited");
                card.CornerRadius = 5f;

                var cardGrid = new Grid {
                    Padding = new Thickness(0, 10, 10, 10),
                };
                cardGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                cardGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80) });
                cardGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                // The -10 top and bottom margins cancel cardGrid's 10-unit vertical padding, so
                // the line runs to the card's top and bottom edges.
                var listLine = new BoxView {
                    WidthRequest = 2,
                    Margin = new Thickness(0, -10, 0, -10),
                };
                Grid.SetRow(listLine, 0);
                Grid.SetColumn(listLine, 0);
                listLine.SetDynamicResource(BoxView.ColorProperty, "ListLineColor");
                listLine.HorizontalOptions = LayoutOptions.StartAndExpand;
                cardGrid.Children.Add(listLine);

                // A corner radius of 30, half of the 60-unit size, turns the frame into a circle.
                var statusCircle = new Frame {
                    CornerRadius = 30f,
                    HeightRequest = 60,
                    WidthRequest = 60,
                };
                // The circle has no row set, so it takes row 0 and shares column 0 with the line.
                // Its 10-unit left margin places it at 10 to 70 of the 80-unit column, clear of
                // the 2-unit line.
                Grid.SetColumn(statusCircle, 0);
                // The converter maps the request_type value to the circle's background color,
                // while the label inside shows the same value as text.
                statusCircle.SetBinding(VisualElement.BackgroundColorProperty,
                    new Binding("request_type", converter: (IValueConverter)FindResource("colorconverter")));
                statusCircle.HorizontalOptions = LayoutOptions.Start;
                statusCircle.VerticalOptions = LayoutOptions.Center;
                statusCircle.HasShadow = false;
                statusCircle.Margin = new Thickness(10, 0, 0, 0);
                statusCircle.Padding = new Thickness(0);

                var statusText = new Label();
                Grid.SetColumn(statusText, 0);
                statusText.SetBinding(Label.TextProperty, "request_type");
                statusText.SetDynamicResource(VisualElement.StyleProperty, "LableMediumWhite");
                statusText.TextColor = Color.White;
                statusText.HorizontalOptions = LayoutOptions.CenterAndExpand;
                statusText.VerticalOptions = LayoutOptions.CenterAndExpand;
                statusCircle.Content = statusText;
                cardGrid.Children.Add(statusCircle);

                // The -5 left padding pulls the text block 5 units closer to the circle column.
                var historyBody = new Grid {
                    Padding = new Thickness(-5, 0, 5, 0),
                    VerticalOptions = LayoutOptions.FillAndExpand,
                };
                Grid.SetColumn(historyBody, 1);
                historyBody.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                historyBody.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                historyBody.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var description = new Label();
                Grid.SetRow(description, 0);
                description.SetBinding(Label.TextProperty, "short_description");
                description.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
                description.LineBreakMode = LineBreakMode.TailTruncation;
                historyBody.Children.Add(description);

                var number = new Label();
                Grid.SetRow(number, 1);
                number.SetBinding(Label.TextProperty, "number");
                number.Margin = new Thickness(0, 5, 0, 0);
                number.VerticalOptions = LayoutOptions.CenterAndExpand;
                number.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
                historyBody.Children.Add(number);

                var createdOn = new Label();
                Grid.SetRow(createdOn, 2);
                createdOn.SetBinding(Label.TextProperty, "sys_created_on");
                createdOn.Margin = new Thickness(0, 5, 0, 0);
                createdOn.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
                historyBody.Children.Add(createdOn);

                // The state label shares row 1 with the number label. EndAndExpand pushes it to
                // the right end, so both sit on one line without overlapping.
                var state = new Label();
                state.SetBinding(Label.TextProperty, "state");
                Grid.SetRow(state, 1);
                state.HorizontalOptions = LayoutOptions.EndAndExpand;
                state.Margin = new Thickness(0, 5, 0, 0);
                state.SetDynamicResource(VisualElement.StyleProperty, "LableGrayColor");
                state.VerticalOptions = LayoutOptions.CenterAndExpand;
                historyBody.Children.Add(state);

                cardGrid.Children.Add(historyBody);
                card.Content = cardGrid;
                cell.View = card;
                return cell;
            }

            /// <summary>
            /// Returns the first match: each VisualElement in parentValues whose Resources holds
            /// the key, in order, then Application.Current.Resources. Entries that are not
            /// VisualElements, or have null Resources, are skipped.
            /// </summary>
            private object FindResource(string key) {
                if (parentValues != null) {
                    foreach (object parent in parentValues) {
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out object value))
                            return value;
                    }
                }
                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out object appValue))
                    return appValue;
                // Reached only when no parent and no application resource holds the key.
                throw new KeyNotFoundException(key);
            }
        }
    }
}

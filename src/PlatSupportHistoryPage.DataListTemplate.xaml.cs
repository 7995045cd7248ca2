/*
 * Builds the row template for the history list. Each item becomes a rounded card: the left column
 * holds a round badge showing request_type over a thin vertical line, and the right column stacks
 * short_description, number with state beside it, and sys_created_on. Every control binds by
 * property name to the row's binding context, so items need those names. Colors and styles are set
 * as dynamic resources, so they follow runtime changes to the resource dictionaries.
 */
using Newtonsoft.Json.Linq;
using JalveTo.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlatSupportHistoryPage : ContentPage
    {
        private void initDataTemplate()
        {
            // The factory runs each time the list creates a cell, so every row gets its own
            // controls. The "colorconverter" lookup below also happens then, so it must be in the
            // page resources before rows render.
            dataList.ItemTemplate = new DataTemplate(() =>
            {
                // The 10-unit negative top and bottom margins cancel the content grid's 10-unit
                // vertical padding, so the line reaches both card edges. The card's clipping trims
                // anything beyond them.
                var lineBox = new BoxView
                {
                    Margin = new Thickness(0, -10, 0, -10),
                    WidthRequest = 2,
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };
                // Shares row 0 and column 0 with the badge frame, which is added after it in the
                // grid's children and so draws over the line.
                Grid.SetRow(lineBox, 0);
                Grid.SetColumn(lineBox, 0);
                lineBox.SetDynamicResource(BoxView.ColorProperty, "ListLineColor");

                var typeLabel = new Label
                {
                    TextColor = Color.White,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                Grid.SetColumn(typeLabel, 0);
                typeLabel.SetBinding(Label.TextProperty, "request_type");
                typeLabel.SetDynamicResource(VisualElement.StyleProperty, "LableMediumWhite");

                // A 30 corner radius on a 60 by 60 frame makes a circle. With the 10-unit left
                // margin it spans 70 units, inside the 80-unit first column.
                var typeFrame = new Frame
                {
                    HasShadow = false,
                    CornerRadius = 30,
                    WidthRequest = 60,
                    HeightRequest = 60,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(10, 0, 0, 0),
                    Padding = 0,
                    Content = typeLabel
                };
                Grid.SetColumn(typeFrame, 0);
                // The same request_type value supplies both the badge text and, through the
                // converter, its background color.
                typeFrame.SetBinding(VisualElement.BackgroundColorProperty, new Binding("request_type", converter: (IValueConverter)Resources["colorconverter"]));

                // Tail truncation cuts long descriptions at the end instead of letting them grow
                // the row.
                var descriptionLabel = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                Grid.SetRow(descriptionLabel, 0);
                descriptionLabel.SetBinding(Label.TextProperty, "short_description");
                descriptionLabel.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");

                var numberLabel = new Label
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Margin = new Thickness(0, 5, 0, 0)
                };
                Grid.SetRow(numberLabel, 1);
                numberLabel.SetBinding(Label.TextProperty, "number");
                numberLabel.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");

                var createdLabel = new Label
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Margin = new Thickness(0, 5, 0, 0)
                };
                Grid.SetRow(createdLabel, 2);
                createdLabel.SetBinding(Label.TextProperty, "sys_created_on");
                createdLabel.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");

                var stateLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.End,
                    Margin = new Thickness(0, 5, 0, 0),
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                // Row 1 is shared with the number label. The detail grid has no column
                // definitions, so both span its full width and End alignment pushes the state to
                // the right edge. Long values can overlap.
                Grid.SetRow(stateLabel, 1);
                stateLabel.SetBinding(Label.TextProperty, "state");
                stateLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteBold");

                // Three auto rows size to their content: description, number with state, then
                // created date. The -5 left padding pulls the text slightly toward the badge.
                var detailGrid = new Grid
                {
                    Padding = new Thickness(-5, 0, 5, 0),
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("auto") },
                        new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("auto") },
                        new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("auto") },
                    },
                    Children =
                    {
                        descriptionLabel,
                        numberLabel,
                        createdLabel,
                        stateLabel
                    }
                };
                Grid.SetColumn(detailGrid, 1);

                // The first column is fixed at 80 units for the badge and line. The star column
                // takes the remaining width for the details.
                var contentGrid = new Grid
                {
                    Padding = new Thickness(0, 10, 10, 10),
                    RowDefinitions =
                        {
                            new RowDefinition { Height = GridLength.Auto }
                        },
                    ColumnDefinitions =
                        {
                            new ColumnDefinition { Width = new GridLength(80) },
                            new ColumnDefinition { Width = GridLength.Star }
                        },
                    Children =
                        {
                            lineBox,
                            typeFrame,
                            detailGrid
                        }
                };

                var cardFrame = new Frame
                {
                    IsClippedToBounds = true,
                    HasShadow = false,
                    Padding = 0,
                    Margin = new Thickness(10, 5),
                    CornerRadius = 5,
                    Content = contentGrid
                };
                cardFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageHighlited");

                // List item templates must produce cells, so the card is wrapped in a ViewCell.
                return new ViewCell
                {
                    View = cardFrame
                };
            });
        }
    }
}

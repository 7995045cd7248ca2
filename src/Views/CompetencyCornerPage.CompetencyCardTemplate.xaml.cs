/*
 * Builds the visual tree for one competency card: a rounded frame holding a two-row grid, with
 * fixed captions at the left of each row and bound values right-aligned over the same rows.
 * LoadDataTemplate creates each label and passes it to AddCardLabel, which styles it, places it
 * and adds it to the grid. Each call returns a new frame.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo.Views
{
    public partial class CompetencyCornerPage : ContentPage
    {
        object LoadDataTemplate()
        {
            // Zero padding with clipping keeps the grid's contents inside the rounded corners.
            var frame = new Frame()
            {
                HasShadow = false,
                CornerRadius = 5,
                WidthRequest = 220,
                Padding = new Thickness(0),
                IsClippedToBounds = true
            };
            // A dynamic resource, unlike a fixed color, follows later changes to "PageHighlited".
            frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageHighlited");

            // Star widths split the width 50:60, so at the requested 220 the columns get 100 and
            // 120; both rows are fixed at 35.
            var grid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = 35 },
                    new RowDefinition { Height = 35 }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(60, GridUnitType.Star) }
                }
            };

            var statusCaption = new Label()
            {
                Text = "Status",
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(10, 5, 0, 0)
            };
            AddCardLabel(grid, statusCaption, 0, 1);

            var validTillCaption = new Label()
            {
                Text = "Valid till",
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(10, 0, 0, 5)
            };
            AddCardLabel(grid, validTillCaption, 1, 1);

            // Spanning both columns, the value shares its row with the caption; end alignment and
            // the 50 left margin keep it to the right, and long text is cut at the tail.
            var statusValue = new Label()
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(50, 5, 10, 5),
                LineBreakMode = LineBreakMode.TailTruncation
            };
            // The binding resolves against the card's BindingContext, so the property name must
            // match the item's.
            statusValue.SetBinding(Label.TextProperty, "Status");
            AddCardLabel(grid, statusValue, 0, 2);

            var validTillValue = new Label()
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(100, 0, 10, 5)
            };
            validTillValue.SetBinding(Label.TextProperty, "Validtill_date");
            AddCardLabel(grid, validTillValue, 1, 2);

            frame.Content = grid;
            return frame;
        }

        static void AddCardLabel(Grid grid, Label label, int row, int columnSpan)
        {
            label.SetDynamicResource(VisualElement.StyleProperty, "Label_CardNormal");
            Grid.SetRow(label, row);
            Grid.SetColumn(label, 0);
            // Span 1 is the grid default, so only wider spans are set.
            if (columnSpan > 1)
                Grid.SetColumnSpan(label, columnSpan);
            grid.Children.Add(label);
        }
    }
}

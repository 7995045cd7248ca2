using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpenseListPage : ContentPage
    {
        public ExpenseListPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds one card per list item; each call returns a new cell whose labels bind to the
        /// item's SheetID, SheetStatus, SheetName, SubmissionDt and Amount, and missing properties
        /// leave labels empty.
        /// </summary>
        private static ViewCell CreateExpenseCell()
        {
            var frame = new Frame
            {
                HasShadow = false,
                Padding = new Thickness(0),
                Margin = new Thickness(10, 5, 10, 5),
                CornerRadius = 5,
                IsClippedToBounds = true
            };
            // SetDynamicResource keeps watching the resource key, so swapping the theme's resource
            // dictionary recolours existing cards; a plain assignment would freeze the colour at
            // creation.
            frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageSecondaryColor");

            var grid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(60, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(39.5, GridUnitType.Star) }
                }
            };

            var lineBox = new BoxView();
            lineBox.SetDynamicResource(BoxView.ColorProperty, "ListLineColor");
            Grid.SetColumn(lineBox, 0);
            Grid.SetRow(lineBox, 0);
            // Spanning all three rows makes the thin first column a full-height accent strip down
            // the card's left edge.
            Grid.SetRowSpan(lineBox, 3);
            grid.Children.Add(lineBox);

            var highlightBox = new BoxView();
            highlightBox.SetDynamicResource(BoxView.ColorProperty, "PageHighlited");
            Grid.SetColumn(highlightBox, 2);
            Grid.SetRow(highlightBox, 0);
            // Added before the labels, so it draws beneath the text that shares the third column.
            Grid.SetRowSpan(highlightBox, 3);
            grid.Children.Add(highlightBox);

            var sheetIdLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(5, 10, 0, 0)
            };
            Grid.SetRow(sheetIdLabel, 0);
            Grid.SetColumn(sheetIdLabel, 1);
            // Spans the middle and right columns, the same cells as amountLabel; the two share row
            // 0, separated only by start and end alignment, so a long number and amount can
            // overlap.
            Grid.SetColumnSpan(sheetIdLabel, 2);
            sheetIdLabel.SetBinding(Label.TextProperty, "SheetID");
            sheetIdLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
            grid.Children.Add(sheetIdLabel);

            var statusLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(5, 0, 0, 0)
            };
            Grid.SetRow(statusLabel, 1);
            Grid.SetColumn(statusLabel, 1);
            // Binds only to the middle column, leaving the right column of row 1 for the
            // submission date.
            statusLabel.SetBinding(Label.TextProperty, "SheetStatus");
            statusLabel.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
            grid.Children.Add(statusLabel);

            var nameLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(5, 0, 10, 10)
            };
            Grid.SetRow(nameLabel, 2);
            Grid.SetColumn(nameLabel, 1);
            Grid.SetColumnSpan(nameLabel, 2);
            nameLabel.SetBinding(Label.TextProperty, "SheetName");
            nameLabel.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
            grid.Children.Add(nameLabel);

            var submissionLabel = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                Margin = new Thickness(0, 0, 10, 0)
            };
            Grid.SetRow(submissionLabel, 1);
            Grid.SetColumn(submissionLabel, 2);
            submissionLabel.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
            submissionLabel.SetBinding(Label.TextProperty, "SubmissionDt");
            grid.Children.Add(submissionLabel);

            var amountLabel = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                Margin = new Thickness(0, 10, 10, 0)
            };
            Grid.SetRow(amountLabel, 0);
            Grid.SetColumn(amountLabel, 1);
            Grid.SetColumnSpan(amountLabel, 2);
            amountLabel.SetBinding(Label.TextProperty, "Amount");
            amountLabel.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
            grid.Children.Add(amountLabel);

            frame.Content = grid;

            return new ViewCell { View = frame };
        }
    }
}

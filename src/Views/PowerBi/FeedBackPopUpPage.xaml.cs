/*
 * Shows a popup page whose report list rows are built in code rather than in markup. The
 * constructor gives the list a template that makes a three-column row for each item, then binds
 * the page to a new FeedBackViewModel. Each row binds its item's Title, AvgRating and RatingImage.
 */
using Rg.Plugins.Popup.Pages;
using JalveTo.ViewModels.PowerBi;
using Xamarin.Forms;

namespace JalveTo.Views.PowerBi
{
    public partial class FeedBackPopUpPage : PopupPage
    {
        public FeedBackPopUpPage()
        {
            InitializeComponent();
            // This must come after InitializeComponent, because that call is what creates
            // reportList.
            reportList.ItemTemplate = new DataTemplate(CreateReportCell);
            BindingContext = new FeedBackViewModel();
        }

        private static ViewCell CreateReportCell()
        {
            // On iOS a row is inset 10 on the left, 5 on the right and 10 at the bottom; other
            // platforms get no margin.
            var grid = new Grid
            {
                Margin = Device.RuntimePlatform == Device.iOS ? new Thickness(10, 0, 5, 10) : new Thickness(0)
            };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            // The rating text and image get fixed widths of 20 and 12, and the title takes the
            // remaining width.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(12) });

            var titleLabel = new Label
            {
                Margin = new Thickness(3, 0, 0, 0),
                HeightRequest = 35,
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            titleLabel.SetBinding(Label.TextProperty, "Title");
            // The colour follows the resource with this key and updates whenever that resource
            // changes.
            titleLabel.SetDynamicResource(Label.TextColorProperty, "LableTextWhiteColor");
            Grid.SetColumn(titleLabel, 0);
            grid.Children.Add(titleLabel);

            var ratingLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.End
            };
            ratingLabel.SetBinding(Label.TextProperty, "AvgRating");
            ratingLabel.SetDynamicResource(Label.TextColorProperty, "LableTextWhiteColor");
            Grid.SetColumn(ratingLabel, 1);
            grid.Children.Add(ratingLabel);

            var ratingImage = new Image
            {
                Margin = new Thickness(-4, 0, 0, 0),
                HeightRequest = 12,
                HorizontalOptions = LayoutOptions.Start,
                WidthRequest = 12,
                Aspect = Aspect.AspectFit
            };
            ratingImage.SetBinding(Image.SourceProperty, "RatingImage");
            Grid.SetColumn(ratingImage, 2);
            grid.Children.Add(ratingImage);

            return new ViewCell { View = grid };
        }
    }
}

/*
 * Builds two Xamarin.Forms list row templates in code for HomePageTiles: one shows a name beside a
 * round count button, the other a bullet beside a bold description. Each template's factory lambda
 * runs once per cell the list creates. It builds a fresh single-row grid wrapped in a ViewCell,
 * whose controls bind by property name to that row's item. Styles are applied as dynamic
 * resources, so the named keys must be reachable in a resource dictionary, and later changes to
 * those entries restyle existing cells.
 */
using Xamarin.Forms;

namespace JalveTo
{
    public partial class HomePageTiles
    {
        /// <summary>
        /// Returns a template rather than a cell, so every row gets its own controls instead of
        /// sharing one view.
        /// </summary>
        private static DataTemplate CreateCountItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    Padding = new Thickness(10, 0, 10, 0)
                };
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
                // The 8:2 star split gives the name four fifths of the width; a 300-wide row minus
                // 20 padding leaves 280, so 224 for the name and 56 for the button.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(8, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });

                var nameLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetColumn(nameLabel, 0);
                nameLabel.SetBinding(Label.TextProperty, "Name");
                nameLabel.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
                grid.Children.Add(nameLabel);

                // A corner radius of 15, half of the 30 by 30 size, rounds the button into a
                // circle that fits the 30-high row.
                var countButton = new Button
                {
                    Padding = new Thickness(0),
                    WidthRequest = 30,
                    HeightRequest = 30,
                    CornerRadius = 15,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                countButton.SetBinding(Button.TextProperty, "Count", BindingMode.TwoWay);
                Grid.SetColumn(countButton, 1);
                countButton.SetDynamicResource(VisualElement.StyleProperty, "ButtonCircleColor");
                grid.Children.Add(countButton);

                return new ViewCell { View = grid };
            });
        }

        private static DataTemplate CreateDescriptionItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    Padding = new Thickness(5)
                };
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
                // The bullet gets a fixed 50-wide column, and its 20 left margin indents it inside
                // that column, while the description takes all remaining width.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var bulletLabel = new Label
                {
                    Text = "●",
                    Margin = new Thickness(20, 0, 0, 0),
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalTextAlignment = TextAlignment.Center
                };
                Grid.SetRow(bulletLabel, 0);
                Grid.SetColumn(bulletLabel, 0);
                // No colour is set here, so the bullet's colour comes only from this style.
                bulletLabel.SetDynamicResource(VisualElement.StyleProperty, "NotificationLabelColor");
                grid.Children.Add(bulletLabel);

                var descriptionLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Start,
                    FontAttributes = FontAttributes.Bold,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                Grid.SetColumn(descriptionLabel, 1);
                descriptionLabel.SetBinding(Label.TextProperty, "Description");
                descriptionLabel.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
                grid.Children.Add(descriptionLabel);

                return new ViewCell { View = grid };
            });
        }
    }
}

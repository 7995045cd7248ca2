/*
 * Builds the apps list's row template in code. Each row holds a two-tile phone grid and a
 * three-tile tablet grid, and the page's own BindingContext flags IsPhone and IsTab decide which
 * one shows. Each tile binds to a member of the row item named by its slot (Left, Middle or
 * Right), from which it reads visibility, groupIcon, appName, count and ShowNotificationIcon. Taps
 * on every tile go to App_Selected, and converters and styles are looked up on the page first and
 * then on the application.
 */
using Xamarin.Forms;

namespace JalveTo
{
    public partial class AppsListPage : ContentPage
    {
        private DataTemplate CreateAppItemTemplate()
        {
            // The lambda runs for each new cell, so every row gets its own grids and tiles. Both
            // layouts are always built, and only their visibility switches between them.
            return new DataTemplate(() =>
            {
                var viewCellGrid = new Grid { StyleId = "viewCellGrid" };

                var phoneGrid = new Grid { ColumnSpacing = 10, HeightRequest = 125 };
                // The source is the page, so this path reads the page's view model, while the
                // tiles inside keep the row item as their context.
                phoneGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.IsPhone", source: this));
                phoneGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                phoneGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                phoneGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                phoneGrid.Children.Add(CreateAppTile("Left", 35), 0, 0);
                phoneGrid.Children.Add(CreateAppTile("Right", 35), 1, 0);
                viewCellGrid.Children.Add(phoneGrid);

                var tabletGrid = new Grid { ColumnSpacing = 10, HeightRequest = 200 };
                tabletGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.IsTab", source: this));
                tabletGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                tabletGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                tabletGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                tabletGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                // Tablet tiles get 45-unit icons instead of 35, to suit the taller 200-unit row.
                tabletGrid.Children.Add(CreateAppTile("Left", 45), 0, 0);
                tabletGrid.Children.Add(CreateAppTile("Middle", 45), 1, 0);
                tabletGrid.Children.Add(CreateAppTile("Right", 45), 2, 0);
                viewCellGrid.Children.Add(tabletGrid);

                return new ViewCell { View = viewCellGrid };
            });
        }

        private Grid CreateAppTile(string position, double iconSize)
        {
            var tile = new Grid
            {
                Margin = new Thickness(0, 0, 0, 10),
                BackgroundColor = Color.Transparent
            };
            // The path is relative to the row item, so position "Right" gives "Right.visibility",
            // which lets a row hide any slot it has no app for.
            tile.SetBinding(VisualElement.IsVisibleProperty, position + ".visibility");

            var tap = new TapGestureRecognizer();
            // All tiles share one handler, and the sender is this tile Grid, whose inherited
            // BindingContext is the whole row item rather than just this slot.
            tap.Tapped += App_Selected;
            tile.GestureRecognizers.Add(tap);

            var background = new CurvedLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Gray,
                Opacity = 0.4
            };
            background.SetValue(CurvedLayout.CurvedCornerRadiusProperty, 15d);
            background.SetValue(CurvedLayout.HasStrokeProperty, true);
            background.SetValue(CurvedLayout.StrokeColorProperty, Color.White);
            // The translucent background is added before the content grid, so the icon and text
            // draw over it.
            tile.Children.Add(background);

            var content = new Grid();
            content.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });
            content.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            content.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            content.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var icon = new Image
            {
                WidthRequest = iconSize,
                HeightRequest = iconSize,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFill
            };
            icon.SetBinding(Image.SourceProperty, new Binding(position + ".groupIcon", converter: (IValueConverter)FindStaticResource("Base64ToImage")));
            // The icon spans both columns and both rows, so it is centred on the whole tile, and
            // the name label overlaps its lower third.
            content.Children.Add(icon, 0, 2, 0, 2);

            var name = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 0, 0, 5),
                VerticalTextAlignment = TextAlignment.Center
            };
            name.SetBinding(Label.TextProperty, position + ".appName");
            name.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options");
            content.Children.Add(name, 0, 2, 1, 2);

            var badge = new RoundedLabel();
            badge.SetDynamicResource(VisualElement.StyleProperty, "RoundedLabelStyle");
            badge.SetBinding(Label.TextProperty, position + ".count");
            badge.SetBinding(VisualElement.IsVisibleProperty, position + ".ShowNotificationIcon");
            // The badge sits alone in the top-right cell, over the icon, and shows only when
            // ShowNotificationIcon is true.
            content.Children.Add(badge, 1, 0);

            tile.Children.Add(content);
            return tile;
        }

        private object FindStaticResource(string key)
        {
            // The page dictionary is checked first, so a page entry overrides an application entry
            // with the same key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            // If neither dictionary has the key, this indexer throws while the tile is being
            // built.
            return Application.Current.Resources[key];
        }
    }
}

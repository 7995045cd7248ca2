/*
 * Builds, in code, the cell shown for each row of an app list. The cell is a ViewCell holding two
 * grids: one with two tiles, shown when the root element's binding context has IsPhone set, and
 * one with three tiles, shown when it has IsTab set. Each tile binds its visibility, icon and name
 * to a "Left", "Middle" or "Right" sub-object of the row's own binding context. LoadDataTemplate
 * first looks up the element named "root" and the "Base64ToImage" converter by walking
 * parentValues, then hands that converter to each CreateTile call.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace JalveTo
{
    public partial class AppsListPage : global::Xamarin.Forms.ContentPage
    {
        private sealed partial class AppRowTemplate
        {
            internal object LoadDataTemplate()
            {
                // The device-type flags come from the root element's BindingContext, not from the
                // row item, so the page decides which grid shows.
                var root = FindRoot();
                // Looked up once per cell and shared by every tile's icon binding; if it is null,
                // icons bind with no converter.
                var imageConverter = FindConverter("Base64ToImage");

                var viewCellGrid = new Grid();
                var viewCell = new ViewCell();
                var nameScope = new NameScope();
                // The name scope belongs to this ViewCell, so each cell instance registers its own
                // "viewCellGrid".
                NameScope.SetNameScope(viewCell, nameScope);
                ((INameScope)nameScope).RegisterName("viewCellGrid", viewCellGrid);
                // Keeps any StyleId already present and only fills it in when empty.
                if (viewCellGrid.StyleId == null)
                {
                    viewCellGrid.StyleId = "viewCellGrid";
                }

                // Phone layout uses two equal columns, a height of 125 and 35-unit icons; the
                // tablet grid below uses three columns, a height of 200 and 45-unit icons.
                var phoneGrid = new Grid { ColumnSpacing = 10, HeightRequest = 125 };
                phoneGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.IsPhone", source: root));
                phoneGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                phoneGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                phoneGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                // The side string becomes the prefix of every binding path in the tile, so "Right"
                // yields paths like "Right.appName".
                phoneGrid.Children.Add(CreateTile("Left", 0, 35, imageConverter));
                phoneGrid.Children.Add(CreateTile("Right", 1, 35, imageConverter));
                // Both grids sit in the same cell, so if both flags are true they overlap, and if
                // both are false the row is empty.
                viewCellGrid.Children.Add(phoneGrid);

                var tabletGrid = new Grid { ColumnSpacing = 10, HeightRequest = 200 };
                tabletGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.IsTab", source: root));
                tabletGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                tabletGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                tabletGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                tabletGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                tabletGrid.Children.Add(CreateTile("Left", 0, 45, imageConverter));
                tabletGrid.Children.Add(CreateTile("Middle", 1, 45, imageConverter));
                tabletGrid.Children.Add(CreateTile("Right", 2, 45, imageConverter));
                viewCellGrid.Children.Add(tabletGrid);

                viewCell.View = viewCellGrid;
                return viewCell;
            }

            /// <summary>
            /// Builds one tile, with a translucent rounded background and, on top, an icon and a
            /// name.
            /// </summary>
            private static Grid CreateTile(string side, int column, double iconSize, IValueConverter imageConverter)
            {
                var tile = new Grid
                {
                    Margin = new Thickness(0, 0, 0, 10),
                    BackgroundColor = Color.Transparent
                };
                Grid.SetRow(tile, 0);
                Grid.SetColumn(tile, column);
                // The path is relative to the row's BindingContext, so "Middle" gives
                // "Middle.visibility", which lets a row hide tiles it has no item for.
                tile.SetBinding(VisualElement.IsVisibleProperty, side + ".visibility");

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
                tile.Children.Add(background);

                var content = new Grid();
                // A 2:1 row split: in a 125-high phone row with the 10-unit bottom margin, about
                // 115 remains, giving rows of roughly 77 and 38.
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
                Grid.SetRow(icon, 0);
                Grid.SetColumn(icon, 0);
                // The icon spans both rows and both columns, so it is centered over the whole tile
                // and the name label in row 1 sits over its lower part.
                Grid.SetRowSpan(icon, 2);
                Grid.SetColumnSpan(icon, 2);
                icon.SetBinding(Image.SourceProperty, new Binding(side + ".groupIcon", converter: imageConverter));
                content.Children.Add(icon);

                var name = new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Start,
                    Margin = new Thickness(0, 0, 0, 5),
                    VerticalTextAlignment = TextAlignment.Center
                };
                name.SetBinding(Label.TextProperty, side + ".appName");
                // A dynamic resource reference, so the label picks up the style if the
                // "FontSize_Options" resource changes.
                name.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options");
                Grid.SetRow(name, 1);
                Grid.SetColumn(name, 0);
                Grid.SetColumnSpan(name, 2);
                content.Children.Add(name);

                tile.Children.Add(content);
                return tile;
            }

            private object FindRoot()
            {
                // Returns the first non-null match in parentValues order, or null if no element
                // has a "root" name.
                foreach (var value in parentValues)
                {
                    if (value is Element element)
                    {
                        var found = element.FindByName<object>("root");
                        if (found != null)
                        {
                            return found;
                        }
                    }
                }
                return null;
            }

            private IValueConverter FindConverter(string key)
            {
                foreach (var value in parentValues)
                {
                    // The search stops at the first element whose Resources hold the key; if that
                    // value is not an IValueConverter, the result is null and application
                    // resources are not checked.
                    if (value is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var resource))
                    {
                        return resource as IValueConverter;
                    }
                }
                // Application-level resources are used only when no element in parentValues
                // defines the key.
                if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var appResource))
                {
                    return appResource as IValueConverter;
                }
                return null;
            }
        }
    }
}

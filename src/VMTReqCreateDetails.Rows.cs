/*
 * Builds two Xamarin.Forms item templates for list rows, each returning a ViewCell whose controls
 * bind to properties of the row's item. One lays out two text labels side by side in a
 * fixed-height, two-column grid. The other shows a name with a delete image, and tapping the image
 * raises EscortDeleteClicked on this instance. Both templates use the "Label_Normal" style
 * resource, and their bindings expect items with the property names they list.
 */
namespace JalveTo
{
    using Xamarin.Forms;

    public partial class VMTReqCreateDetails
    {
        #region Item Templates

        /// <summary>
        /// Each row is 40 units tall and split into two equal star columns, so each label gets half
        /// of the row width.
        /// </summary>
        private DataTemplate CreateDateDescriptionTemplate()
        {
            // The lambda runs once for each cell the list creates, so every row gets its own
            // controls, and its bindings resolve against that row's item.
            return new DataTemplate(
                () =>
                {
                    var grid = new Grid
                    {
                        RowDefinitions =
                        {
                            new RowDefinition { Height = new GridLength(40) }
                        },
                        ColumnDefinitions =
                        {
                            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                        }
                    };

                    var dateLabel = new Label
                    {
                        Margin = new Thickness(10, 0, 0, 0),
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand
                    };
                    Grid.SetRow(dateLabel, 0);
                    Grid.SetColumn(dateLabel, 0);
                    // A dynamic resource is looked up by key and re-applied if the resource
                    // changes later; if the key is absent, the label keeps its default style.
                    dateLabel.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
                    // Binding paths are case-sensitive and have no converter or format, so the
                    // value is shown as its ToString text.
                    dateLabel.SetBinding(Label.TextProperty, "NewDate");
                    grid.Children.Add(dateLabel);

                    var descriptionLabel = new Label
                    {
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand
                    };
                    Grid.SetRow(descriptionLabel, 0);
                    Grid.SetColumn(descriptionLabel, 1);
                    descriptionLabel.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
                    // The lowercase path must match the item's property name exactly, or the label
                    // stays empty.
                    descriptionLabel.SetBinding(Label.TextProperty, "description");
                    grid.Children.Add(descriptionLabel);

                    return new ViewCell { View = grid };
                });
        }

        /// <summary>
        /// Each row lays out a name and a delete icon horizontally, with 10 units of padding on
        /// both sides.
        /// </summary>
        private DataTemplate CreateEscortTemplate()
        {
            return new DataTemplate(
                () =>
                {
                    var stackLayout = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Padding = new Thickness(10, 0, 10, 0)
                    };

                    var nameLabel = new Label();
                    nameLabel.SetBinding(Label.TextProperty, "empName");
                    nameLabel.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
                    nameLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
                    nameLabel.VerticalOptions = LayoutOptions.Center;
                    stackLayout.Children.Add(nameLabel);

                    var deleteImage = new Image
                    {
                        Source = "delete.png",
                        WidthRequest = 30,
                        IsVisible = true,
                        HeightRequest = 30,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.Start
                    };

                    var deleteTap = new TapGestureRecognizer();
                    // A new subscription is added for every cell created, each pointing at this
                    // instance's handler.
                    deleteTap.Tapped += this.EscortDeleteClicked;
                    // The tapped row's name becomes the recognizer's CommandParameter, so two rows
                    // with the same name carry the same value.
                    deleteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "empName");
                    deleteImage.GestureRecognizers.Add(deleteTap);
                    stackLayout.Children.Add(deleteImage);

                    return new ViewCell { View = stackLayout };
                });
        }

        #endregion
    }
}

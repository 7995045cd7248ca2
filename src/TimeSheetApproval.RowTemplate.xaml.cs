/*
 * Builds in code the list row for one time entry on the approval page: a ViewCell whose content is
 * a four-row, three-column grid. LoadDataTemplate creates each view, places it by grid row and
 * column, and binds its text or visibility to properties of the row's binding context. Colours,
 * styles and the icon come from dynamic resources, so later resource changes also reach rows that
 * are already built. Converters are looked up first in root's resources, then in the
 * application's. A tap on the comment area goes to root's Comments_Tapped with the row's item
 * attached.
 */
namespace JalveTo {
    
    
    public partial class TimeSheetApproval : global::Xamarin.Forms.ContentPage {
        
        private sealed partial class EntryRowTemplate {
            
            /// <summary>
            /// Each call builds a new ViewCell and view tree, so no row shares views with another;
            /// the result is returned typed as object.
            /// </summary>
            internal object LoadDataTemplate() {
                // Looks the key up in root.Resources first and falls back to the application
                // dictionary, whose indexer throws KeyNotFoundException when the key is missing
                // there too; the hard cast throws InvalidCastException if the resource is not an
                // IValueConverter.
                global::Xamarin.Forms.IValueConverter FindConverter(string key) {
                    if (root.Resources != null && root.Resources.TryGetValue(key, out object value)) {
                        return (global::Xamarin.Forms.IValueConverter)value;
                    }
                    return (global::Xamarin.Forms.IValueConverter)global::Xamarin.Forms.Application.Current.Resources[key];
                }

                global::Xamarin.Forms.ViewCell viewCell = new global::Xamarin.Forms.ViewCell();
                global::Xamarin.Forms.Grid grid = new global::Xamarin.Forms.Grid();
                // All four rows are Auto, so each is only as tall as its content: row 0 holds date
                // and hours, row 1 the description and comment icon, row 2 the entry type, and row
                // 3 the Billable caption and value.
                grid.RowDefinitions = new global::Xamarin.Forms.RowDefinitionCollection {
                        new global::Xamarin.Forms.RowDefinition {
                            Height = new global::Xamarin.Forms.GridLength(1.0, global::Xamarin.Forms.GridUnitType.Auto)
                        },
                        new global::Xamarin.Forms.RowDefinition {
                            Height = new global::Xamarin.Forms.GridLength(1.0, global::Xamarin.Forms.GridUnitType.Auto)
                        },
                        new global::Xamarin.Forms.RowDefinition {
                            Height = new global::Xamarin.Forms.GridLength(1.0, global::Xamarin.Forms.GridUnitType.Auto)
                        },
                        new global::Xamarin.Forms.RowDefinition {
                            Height = new global::Xamarin.Forms.GridLength(1.0, global::Xamarin.Forms.GridUnitType.Auto)
                        }
                    };
                // Star weights 0.5, 79.5 and 20 add up to 100, so they split the width left after
                // column spacing by percent; on 400 units that is 2, 318 and 80 units for the
                // strip, text and right-hand columns.
                grid.ColumnDefinitions = new global::Xamarin.Forms.ColumnDefinitionCollection {
                        new global::Xamarin.Forms.ColumnDefinition {
                            Width = new global::Xamarin.Forms.GridLength(0.5, global::Xamarin.Forms.GridUnitType.Star)
                        },
                        new global::Xamarin.Forms.ColumnDefinition {
                            Width = new global::Xamarin.Forms.GridLength(79.5, global::Xamarin.Forms.GridUnitType.Star)
                        },
                        new global::Xamarin.Forms.ColumnDefinition {
                            Width = new global::Xamarin.Forms.GridLength(20.0, global::Xamarin.Forms.GridUnitType.Star)
                        }
                    };
                // A dynamic resource, not a one-time value, so the background follows any later
                // change to PageSecondaryColor.
                grid.SetDynamicResource(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, "PageSecondaryColor");

                // Column 0 with a row span of 4 makes this box a thin coloured strip down the full
                // height of the row.
                global::Xamarin.Forms.BoxView boxView = new global::Xamarin.Forms.BoxView();
                boxView.SetDynamicResource(global::Xamarin.Forms.BoxView.ColorProperty, "ListLineColor");
                boxView.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 0);
                boxView.SetValue(global::Xamarin.Forms.Grid.RowSpanProperty, 4);
                grid.Children.Add(boxView);

                global::Xamarin.Forms.Label label = new global::Xamarin.Forms.Label();
                label.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.StartAndExpand;
                label.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
                label.Margin = new global::Xamarin.Forms.Thickness(10.0, 10.0, 0.0, 0.0);
                // Binding paths such as DateValues resolve against the cell's BindingContext,
                // which is the list item for this row.
                label.SetBinding(global::Xamarin.Forms.Label.TextProperty, "DateValues");
                label.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 1);
                label.SetValue(global::Xamarin.Forms.Grid.RowProperty, 0);
                label.SetDynamicResource(global::Xamarin.Forms.VisualElement.StyleProperty, "Label_Normal");
                grid.Children.Add(label);

                global::Xamarin.Forms.Label label1 = new global::Xamarin.Forms.Label();
                // EndAndExpand pushes the hours to the right edge of column 2, across from the
                // date on row 0.
                label1.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.EndAndExpand;
                label1.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
                label1.Margin = new global::Xamarin.Forms.Thickness(0.0, 10.0, 10.0, 0.0);
                label1.SetBinding(global::Xamarin.Forms.Label.TextProperty, "HoursValue");
                label1.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 2);
                label1.SetValue(global::Xamarin.Forms.Grid.RowProperty, 0);
                label1.SetDynamicResource(global::Xamarin.Forms.VisualElement.StyleProperty, "Label_Normal");
                grid.Children.Add(label1);

                global::Xamarin.Forms.Label label2 = new global::Xamarin.Forms.Label();
                label2.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.StartAndExpand;
                label2.VerticalOptions = global::Xamarin.Forms.LayoutOptions.CenterAndExpand;
                // A long description is cut at the end to fit, so it cannot push the row wider
                // than its column.
                label2.LineBreakMode = global::Xamarin.Forms.LineBreakMode.TailTruncation;
                label2.Margin = new global::Xamarin.Forms.Thickness(10.0, 10.0, 0.0, 0.0);
                label2.SetBinding(global::Xamarin.Forms.Label.TextProperty, "taskDesc");
                label2.SetValue(global::Xamarin.Forms.Grid.RowProperty, 1);
                label2.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 1);
                // Visibility uses the same taskDesc path passed through the stringconverter
                // resource; FindConverter runs while the template is being built, so that resource
                // has to exist by then or the lookup throws.
                label2.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.Binding("taskDesc", converter: FindConverter("stringconverter")));
                label2.SetDynamicResource(global::Xamarin.Forms.VisualElement.StyleProperty, "Label_Normal");
                grid.Children.Add(label2);

                global::Xamarin.Forms.Label label3 = new global::Xamarin.Forms.Label();
                label3.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.StartAndExpand;
                label3.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
                label3.Margin = new global::Xamarin.Forms.Thickness(10.0, 10.0, 0.0, 0.0);
                label3.SetBinding(global::Xamarin.Forms.Label.TextProperty, "timeEntryType");
                label3.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 1);
                label3.SetValue(global::Xamarin.Forms.Grid.RowProperty, 2);
                label3.SetDynamicResource(global::Xamarin.Forms.VisualElement.StyleProperty, "Label_Normal");
                grid.Children.Add(label3);

                // Spans rows 1 and 2 of the right column; its IsComments binding shows or hides
                // the whole tappable area, icon included.
                global::Xamarin.Forms.StackLayout stackLayout = new global::Xamarin.Forms.StackLayout();
                stackLayout.VerticalOptions = global::Xamarin.Forms.LayoutOptions.CenterAndExpand;
                stackLayout.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.Fill;
                stackLayout.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 2);
                stackLayout.SetValue(global::Xamarin.Forms.Grid.RowProperty, 1);
                stackLayout.SetValue(global::Xamarin.Forms.Grid.RowSpanProperty, 2);
                stackLayout.Margin = new global::Xamarin.Forms.Thickness(0.0, 0.0, 10.0, 0.0);
                stackLayout.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, "IsComments");
                // The recognizer sits on the stack layout, not the image, so the whole bounds of
                // the layout respond to a tap.
                global::Xamarin.Forms.TapGestureRecognizer tapGestureRecognizer = new global::Xamarin.Forms.TapGestureRecognizer();
                // A new subscription is made for each built row, but all of them point to the same
                // handler on root.
                tapGestureRecognizer.Tapped += new global::System.EventHandler(root.Comments_Tapped);
                // The path "." binds the parameter to the whole binding context, so the handler
                // can find which item was tapped.
                tapGestureRecognizer.SetBinding(global::Xamarin.Forms.TapGestureRecognizer.CommandParameterProperty, ".");
                stackLayout.GestureRecognizers.Add(tapGestureRecognizer);

                global::Xamarin.Forms.Image image = new global::Xamarin.Forms.Image();
                image.SetDynamicResource(global::Xamarin.Forms.Image.SourceProperty, "commentIcon");
                // A fixed 35 by 35 request keeps the icon the same size whatever the image source
                // is.
                image.HeightRequest = 35.0;
                image.WidthRequest = 35.0;
                image.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.EndAndExpand;
                image.VerticalOptions = global::Xamarin.Forms.LayoutOptions.CenterAndExpand;
                stackLayout.Children.Add(image);
                grid.Children.Add(stackLayout);

                global::Xamarin.Forms.Label label4 = new global::Xamarin.Forms.Label();
                label4.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.StartAndExpand;
                label4.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
                // A fixed caption; only the value in column 2 of the same row depends on the item.
                label4.Text = "Billable";
                label4.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 1);
                label4.SetValue(global::Xamarin.Forms.Grid.RowProperty, 3);
                label4.Margin = new global::Xamarin.Forms.Thickness(10.0, 10.0, 0.0, 10.0);
                label4.SetDynamicResource(global::Xamarin.Forms.VisualElement.StyleProperty, "Label_Normal");
                grid.Children.Add(label4);

                global::Xamarin.Forms.Label label5 = new global::Xamarin.Forms.Label();
                label5.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.EndAndExpand;
                label5.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
                label5.Margin = new global::Xamarin.Forms.Thickness(0.0, 10.0, 10.0, 10.0);
                label5.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 2);
                label5.SetValue(global::Xamarin.Forms.Grid.RowProperty, 3);
                // The displayed text is isBillable run through the Intboolconvert resource, found
                // the same way as the visibility converter above.
                label5.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("isBillable", converter: FindConverter("Intboolconvert")));
                label5.SetDynamicResource(global::Xamarin.Forms.VisualElement.StyleProperty, "Label_Normal");
                grid.Children.Add(label5);

                // The grid becomes the cell's only view; the box, labels and stack layout reach
                // the screen through it.
                viewCell.View = grid;
                return viewCell;
            }
        }
    }
}

/*
 * Builds the row template for an asset list in code. The result is a ViewCell holding a rounded
 * Frame, whose Grid shows five title/value label pairs and a thin colored strip down the left
 * edge. Each value label has a relative binding (assetId, IssuedDate, empProjectName,
 * empAccountName, assetDescription), so it reads from whatever BindingContext the cell gets.
 * Colors and label styles are dynamic resources, so they come from the resource dictionaries in
 * scope and follow later changes to those entries.
 */
namespace JalveTo
{
    using Xamarin.Forms;

    public partial class AssetPage : ContentPage
    {
        private sealed partial class AssetItemTemplateLoader
        {
            /// <summary>
            /// Each call builds a new, separate tree of views, and nothing is cached or shared
            /// between the cells it returns. The object return type matches the Func&lt;object&gt;
            /// content loader that a Xamarin.Forms DataTemplate accepts.
            /// </summary>
            internal object LoadDataTemplate()
            {
                ViewCell viewCell = new ViewCell();
                {
                    // Zero padding lets the grid decide all inner spacing. The 5-unit top and
                    // bottom margins give 10 units between two stacked rows (5 + 5).
                    Frame frame = new Frame
                    {
                        HasShadow = false,
                        Padding = new Thickness(0),
                        Margin = new Thickness(10, 5, 10, 5)
                    };
                    frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageSecondaryColor");
                    // The corner radius is set as a float because Frame.CornerRadiusProperty holds
                    // a float, not a CornerRadius struct.
                    frame.SetValue(Frame.CornerRadiusProperty, 5f);
                    // Clipping keeps the edge strip inside the rounded corners. The strip is
                    // stretched to the frame's full height, so without clipping its square ends
                    // would show past the 5-unit radius.
                    frame.SetValue(Xamarin.Forms.Layout.IsClippedToBoundsProperty, true);
                    {
                        // There is one Auto row for each field, so each row is as tall as its
                        // tallest label. The star columns split the width 0.5 : 99.5 after padding
                        // and spacing. For example, with 200 units left, the strip gets 1 and the
                        // content column gets 199. Left padding is 0 so the strip touches the
                        // frame's left edge.
                        Grid grid = new Grid
                        {
                            Padding = new Thickness(0, 10, 10, 10),
                            RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto,Auto,Auto,Auto,Auto"),
                            ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("0.5*,99.5*"),
                            RowSpacing = 20
                        };
                        {
                            // The -10 top and bottom margins cancel the grid's 10-unit top and
                            // bottom padding. This lets the strip run the full height of the
                            // frame, not just the padded area.
                            BoxView boxView = new BoxView
                            {
                                Margin = new Thickness(0, -10, 0, -10)
                            };
                            boxView.SetDynamicResource(BoxView.ColorProperty, "ListLineColor");
                            boxView.SetValue(Grid.ColumnProperty, 0);
                            boxView.SetValue(Grid.RowProperty, 0);
                            // A span of 5 covers every row defined above. If rows are added or
                            // removed, this span must change with them or the strip will stop
                            // short.
                            boxView.SetValue(Grid.RowSpanProperty, 5);
                            grid.Children.Add(boxView);
                            // Each title and its value share the same cell (here row 0, column 1)
                            // and are kept apart only by margins. The title's 170-unit right
                            // margin keeps it out of the right side. The value's 170-unit left
                            // margin keeps it out of the left side.
                            Label AssetId = new Label
                            {
                                Text = "Asset ID "
                            };
                            AssetId.SetValue(Grid.RowProperty, 0);
                            AssetId.SetValue(Grid.ColumnProperty, 1);
                            AssetId.SetValue(View.VerticalOptionsProperty, LayoutOptions.Start);
                            AssetId.SetValue(View.HorizontalOptionsProperty, LayoutOptions.StartAndExpand);
                            AssetId.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
                            AssetId.SetValue(Label.MarginProperty, new Thickness(5, 0, 170, 0));
                            grid.Children.Add(AssetId);
                            // This label is pushed to the right edge by EndAndExpand and End text
                            // alignment. Its 170-unit left margin leaves it the part of the column
                            // to the right of the title area.
                            Label AssetIdContent = new Label();
                            AssetIdContent.SetValue(Grid.RowProperty, 0);
                            AssetIdContent.SetValue(Grid.ColumnProperty, 1);
                            AssetIdContent.SetValue(Label.MarginProperty, new Thickness(170, 0, 0, 0));
                            // The path is resolved against the cell's BindingContext, so the row
                            // item needs a property with exactly this name and case.
                            AssetIdContent.SetBinding(Label.TextProperty, new Binding("assetId"));
                            AssetIdContent.SetValue(View.VerticalOptionsProperty, LayoutOptions.Start);
                            AssetIdContent.SetValue(View.HorizontalOptionsProperty, LayoutOptions.EndAndExpand);
                            // The converter turns the string "End" into TextAlignment.End, just as
                            // the XAML attribute would. Right-aligned text keeps values flush with
                            // the card's right padding.
                            AssetIdContent.SetValue(Label.HorizontalTextAlignmentProperty, (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("End"));
                            AssetIdContent.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
                            grid.Children.Add(AssetIdContent);
                            // Unlike the other rows, this title and its value set no
                            // VerticalOptions, so they keep the default vertical layout.
                            Label DateTitle = new Label
                            {
                                Text = "Date Issued "
                            };
                            DateTitle.SetValue(Grid.RowProperty, 1);
                            DateTitle.SetValue(Grid.ColumnProperty, 1);
                            DateTitle.SetValue(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
                            DateTitle.SetValue(Label.MarginProperty, new Thickness(5, 0, 170, 0));
                            DateTitle.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
                            grid.Children.Add(DateTitle);
                            Label DateContent = new Label();
                            DateContent.SetValue(Grid.RowProperty, 1);
                            DateContent.SetValue(Grid.ColumnProperty, 1);
                            DateContent.SetValue(Label.MarginProperty, new Thickness(170, 0, 0, 0));
                            // No StringFormat or converter is set, so the label shows IssuedDate
                            // in whatever form the bound value gives.
                            DateContent.SetBinding(Label.TextProperty, new Binding("IssuedDate"));
                            DateContent.SetValue(View.HorizontalOptionsProperty, LayoutOptions.EndAndExpand);
                            DateContent.SetValue(Label.HorizontalTextAlignmentProperty, (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("End"));
                            DateContent.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
                            grid.Children.Add(DateContent);
                            // Row 2 follows the same title/value layout as rows 0 and 1, but binds
                            // to empProjectName.
                            Label ProjectAllocateTitle = new Label
                            {
                                Text = "Project Asset Allocated To"
                            };
                            ProjectAllocateTitle.SetValue(Grid.RowProperty, 2);
                            ProjectAllocateTitle.SetValue(Grid.ColumnProperty, 1);
                            ProjectAllocateTitle.SetValue(View.VerticalOptionsProperty, LayoutOptions.Start);
                            ProjectAllocateTitle.SetValue(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
                            ProjectAllocateTitle.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
                            ProjectAllocateTitle.SetValue(Label.MarginProperty, new Thickness(5, 0, 170, 0));
                            grid.Children.Add(ProjectAllocateTitle);
                            Label ProjectAllocateContent = new Label();
                            ProjectAllocateContent.SetValue(Grid.RowProperty, 2);
                            ProjectAllocateContent.SetValue(Grid.ColumnProperty, 1);
                            ProjectAllocateContent.SetValue(Label.MarginProperty, new Thickness(170, 0, 0, 0));
                            ProjectAllocateContent.SetBinding(Label.TextProperty, new Binding("empProjectName"));
                            ProjectAllocateContent.SetValue(View.VerticalOptionsProperty, LayoutOptions.Start);
                            ProjectAllocateContent.SetValue(View.HorizontalOptionsProperty, LayoutOptions.EndAndExpand);
                            ProjectAllocateContent.SetValue(Label.HorizontalTextAlignmentProperty, (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("End"));
                            ProjectAllocateContent.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
                            grid.Children.Add(ProjectAllocateContent);
                            // Row 3 uses the same layout, bound to empAccountName.
                            Label AccAllocateTitle = new Label
                            {
                                Text = "Account Asset Allocated To"
                            };
                            AccAllocateTitle.SetValue(Grid.RowProperty, 3);
                            AccAllocateTitle.SetValue(Grid.ColumnProperty, 1);
                            AccAllocateTitle.SetValue(View.VerticalOptionsProperty, LayoutOptions.Start);
                            AccAllocateTitle.SetValue(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
                            AccAllocateTitle.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
                            AccAllocateTitle.SetValue(Label.MarginProperty, new Thickness(5, 0, 170, 0));
                            grid.Children.Add(AccAllocateTitle);
                            Label AccAllocateContent = new Label();
                            AccAllocateContent.SetValue(Grid.RowProperty, 3);
                            AccAllocateContent.SetValue(Grid.ColumnProperty, 1);
                            AccAllocateContent.SetValue(Label.MarginProperty, new Thickness(170, 0, 0, 0));
                            AccAllocateContent.SetBinding(Label.TextProperty, new Binding("empAccountName"));
                            AccAllocateContent.SetValue(View.VerticalOptionsProperty, LayoutOptions.Start);
                            AccAllocateContent.SetValue(View.HorizontalOptionsProperty, LayoutOptions.EndAndExpand);
                            AccAllocateContent.SetValue(Label.HorizontalTextAlignmentProperty, (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("End"));
                            AccAllocateContent.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
                            grid.Children.Add(AccAllocateContent);
                            // Row 4 is the last row that the edge strip's span of 5 covers. Long
                            // descriptions wrap inside the value label's area, and the Auto row
                            // grows to fit them.
                            Label AssetDesTitle = new Label
                            {
                                Text = "Asset Description"
                            };
                            AssetDesTitle.SetValue(Grid.RowProperty, 4);
                            AssetDesTitle.SetValue(Grid.ColumnProperty, 1);
                            AssetDesTitle.SetValue(View.VerticalOptionsProperty, LayoutOptions.Start);
                            AssetDesTitle.SetValue(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
                            AssetDesTitle.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
                            AssetDesTitle.SetValue(Label.MarginProperty, new Thickness(5, 0, 170, 0));
                            grid.Children.Add(AssetDesTitle);
                            Label AssetDesContent = new Label();
                            AssetDesContent.SetValue(Grid.RowProperty, 4);
                            AssetDesContent.SetValue(Grid.ColumnProperty, 1);
                            AssetDesContent.SetValue(Label.MarginProperty, new Thickness(170, 0, 0, 0));
                            AssetDesContent.SetBinding(Label.TextProperty, new Binding("assetDescription"));
                            AssetDesContent.SetValue(View.VerticalOptionsProperty, LayoutOptions.Start);
                            AssetDesContent.SetValue(View.HorizontalOptionsProperty, LayoutOptions.EndAndExpand);
                            AssetDesContent.SetValue(Label.HorizontalTextAlignmentProperty, (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("End"));
                            AssetDesContent.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
                            grid.Children.Add(AssetDesContent);
                        }
                        // The grid becomes the frame's single content view. It is set through
                        // ContentProperty, which is the same as assigning frame.Content.
                        frame.SetValue(ContentView.ContentProperty, grid);
                    }
                    // The frame is the cell's only view. The returned cell carries no
                    // BindingContext of its own, so its bindings stay unresolved until one is
                    // supplied.
                    viewCell.View = frame;
                    return viewCell;
                }
            }
        }
    }
}

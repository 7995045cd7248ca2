/*
 * Builds the view for one distribution item in code: a 9-row, 4-column grid with a title and
 * "current / total" counter on top, caption/value pairs in the middle columns, and left and right
 * arrow images on the outer columns. LoadDataTemplate is the entry point; CreateLabel, AddCaption,
 * AddValue and AddArrow each create one element, position it with Grid attached properties and add
 * it to the grid. Item fields bind through the template's inherited binding context, while the
 * total count and the arrows bind to `root` with paths prefixed "BindingContext.", so they read
 * page-level state rather than the item's.
 */
using Xamarin.Forms;
namespace JalveTo {
    
    
    public partial class SOFinDetailPage : global::Xamarin.Forms.ContentPage {
        
        private sealed partial class DistributionItemTemplate {
            
            /// <summary>
            /// Returns a new Grid on every call, so each item gets its own element tree. Rows 0–7
            /// are fixed at 20 units with 10 units of spacing, so row 8 starts 8×20 + 8×10 = 240
            /// units down. Row 8 (Employee Type) is Auto so it can grow. Columns 0 and 3 are Auto
            /// for the arrows, and columns 1 and 2 share the remaining width equally for captions
            /// and values.
            /// </summary>
            internal object LoadDataTemplate() {
                global::Xamarin.Forms.Grid grid = new global::Xamarin.Forms.Grid();
                grid.RowSpacing = 10d;
                for (int row = 0; row < 8; row++) {
                    grid.RowDefinitions.Add(new global::Xamarin.Forms.RowDefinition { Height = new global::Xamarin.Forms.GridLength(20d) });
                }
                grid.RowDefinitions.Add(new global::Xamarin.Forms.RowDefinition { Height = global::Xamarin.Forms.GridLength.Auto });
                grid.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition { Width = global::Xamarin.Forms.GridLength.Auto });
                grid.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition { Width = global::Xamarin.Forms.GridLength.Star });
                grid.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition { Width = global::Xamarin.Forms.GridLength.Star });
                grid.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition { Width = global::Xamarin.Forms.GridLength.Auto });
                
                // The title spans columns 0 and 1 of row 0, so it sits above both the left arrow
                // column and the caption column.
                global::Xamarin.Forms.StackLayout titleLayout = new global::Xamarin.Forms.StackLayout();
                titleLayout.Orientation = global::Xamarin.Forms.StackOrientation.Horizontal;
                titleLayout.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.Start;
                global::Xamarin.Forms.Grid.SetRow(titleLayout, 0);
                global::Xamarin.Forms.Grid.SetColumnSpan(titleLayout, 2);
                global::Xamarin.Forms.Label titleLabel = CreateLabel("FontSize_Options_black");
                titleLabel.Text = "Distribution Item";
                titleLayout.Children.Add(titleLabel);
                global::Xamarin.Forms.Label numberLabel = CreateLabel("FontSize_Options_black");
                numberLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, "DistNumber");
                titleLayout.Children.Add(numberLabel);
                grid.Children.Add(titleLayout);
                
                // Counter in row 0, column 3, rendered as DistNumber, "/", DistNumCount, e.g. "2 /
                // 5".
                global::Xamarin.Forms.StackLayout countLayout = new global::Xamarin.Forms.StackLayout();
                countLayout.Orientation = global::Xamarin.Forms.StackOrientation.Horizontal;
                countLayout.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.EndAndExpand;
                global::Xamarin.Forms.Grid.SetRow(countLayout, 0);
                global::Xamarin.Forms.Grid.SetColumn(countLayout, 3);
                global::Xamarin.Forms.Label currentLabel = CreateLabel("FontSize_Options_Normal_gray");
                currentLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, "DistNumber");
                countLayout.Children.Add(currentLabel);
                global::Xamarin.Forms.Label separatorLabel = CreateLabel("FontSize_Options_Normal_gray");
                separatorLabel.Text = "/";
                countLayout.Children.Add(separatorLabel);
                global::Xamarin.Forms.Label totalLabel = CreateLabel("FontSize_Options_Normal_gray");
                // Setting BindingContext to root makes "BindingContext.DistNumCount" resolve on
                // root's own binding context. The item's context, which the other labels inherit,
                // is not used here.
                totalLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, "BindingContext.DistNumCount");
                totalLabel.BindingContext = root;
                countLayout.Children.Add(totalLabel);
                grid.Children.Add(countLayout);
                
                // Each side gets two overlapping arrows in the same cell: a tappable one shown
                // while IsDistNum is true and a disabled one, with no tap handler, shown while
                // IsNotDistNum is true. The two visibility bindings decide which arrow appears.
                AddArrow(grid, 0, "BindingContext.IsDistNum", "BindingContext.LeftArrow", global::Xamarin.Forms.LayoutOptions.Center, root.OnTappedDistLeft);
                AddArrow(grid, 0, "BindingContext.IsNotDistNum", "BindingContext.LeftArrowDisabled", global::Xamarin.Forms.LayoutOptions.Center, null);
                
                AddCaption(grid, 1, "SO ID");
                AddValue(grid, 1, "SOIDLnDisView");
                AddCaption(grid, 2, "Resource");
                AddValue(grid, 2, "ReqCount");
                AddCaption(grid, 3, "Location");
                AddValue(grid, 3, "Location");
                AddCaption(grid, 4, "Start Date");
                AddValue(grid, 4, "AllocationStartDate");
                AddCaption(grid, 5, "End Date");
                AddValue(grid, 5, "AllocationEndDate");
                AddCaption(grid, 6, "Allocation Percentage");
                AddValue(grid, 6, "FTE");
                AddCaption(grid, 7, "Order Reason");
                AddValue(grid, 7, "ReasonCode");
                AddCaption(grid, 8, "Employee Type");
                // AddValue returns the label so this row alone can change its alignment.
                global::Xamarin.Forms.Label employeeTypeLabel = AddValue(grid, 8, "EmployeeType");
                employeeTypeLabel.HorizontalTextAlignment = global::Xamarin.Forms.TextAlignment.Start;
                
                // Unlike the left arrow, the enabled right arrow's image uses EndAndExpand, which
                // pushes it to the outer edge of column 3.
                AddArrow(grid, 3, "BindingContext.IsDistNum", "BindingContext.RightArrow", global::Xamarin.Forms.LayoutOptions.EndAndExpand, root.OnTappedDistRight);
                AddArrow(grid, 3, "BindingContext.IsNotDistNum", "BindingContext.RightArrowDisabled", global::Xamarin.Forms.LayoutOptions.Center, null);
                
                return grid;
            }
            
            /// <summary>
            /// The style is attached with SetDynamicResource instead of being assigned once. The
            /// label therefore follows later changes to the resource with this key. If no resource
            /// has the key, the label keeps its default style.
            /// </summary>
            private static global::Xamarin.Forms.Label CreateLabel(string styleKey) {
                global::Xamarin.Forms.Label label = new global::Xamarin.Forms.Label();
                label.SetDynamicResource(global::Xamarin.Forms.VisualElement.StyleProperty, styleKey);
                return label;
            }
            
            /// <summary>
            /// Captions always go in column 1, so rows passed here should be 1–8 to line up with
            /// the value added by AddValue for the same row.
            /// </summary>
            private static void AddCaption(global::Xamarin.Forms.Grid grid, int row, string text) {
                global::Xamarin.Forms.Label caption = CreateLabel("FontSize_Options_Normal_gray");
                caption.Text = text;
                global::Xamarin.Forms.Grid.SetRow(caption, row);
                global::Xamarin.Forms.Grid.SetColumn(caption, 1);
                grid.Children.Add(caption);
            }
            
            /// <summary>
            /// Wraps the label in an EndAndExpand horizontal StackLayout, which right-aligns each
            /// value inside column 2.
            /// </summary>
            private static global::Xamarin.Forms.Label AddValue(global::Xamarin.Forms.Grid grid, int row, string path) {
                global::Xamarin.Forms.StackLayout layout = new global::Xamarin.Forms.StackLayout();
                layout.Orientation = global::Xamarin.Forms.StackOrientation.Horizontal;
                layout.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.EndAndExpand;
                global::Xamarin.Forms.Grid.SetRow(layout, row);
                global::Xamarin.Forms.Grid.SetColumn(layout, 2);
                global::Xamarin.Forms.Label value = CreateLabel("FontSize_Options_black_Normal");
                value.SetBinding(global::Xamarin.Forms.Label.TextProperty, path);
                layout.Children.Add(value);
                grid.Children.Add(layout);
                return value;
            }
            
            /// <summary>
            /// Always places the arrow in row 5, whatever column is given. visiblePath and
            /// imagePath are bound against root, so they must be written relative to root, hence
            /// the "BindingContext." prefix at call sites. A null tapped argument produces a
            /// non-interactive image.
            /// </summary>
            private void AddArrow(global::Xamarin.Forms.Grid grid, int column, string visiblePath, string imagePath, global::Xamarin.Forms.LayoutOptions imageHorizontalOptions, global::System.EventHandler tapped) {
                global::Xamarin.Forms.StackLayout layout = new global::Xamarin.Forms.StackLayout();
                layout.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, visiblePath);
                layout.BindingContext = root;
                global::Xamarin.Forms.Grid.SetRow(layout, 5);
                global::Xamarin.Forms.Grid.SetColumn(layout, column);
                layout.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
                layout.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.EndAndExpand;
                
                global::Xamarin.Forms.Image image = new global::Xamarin.Forms.Image();
                // The converter is resolved again for every arrow built, so each LoadDataTemplate
                // call performs four lookups.
                image.SetBinding(global::Xamarin.Forms.Image.SourceProperty, new global::Xamarin.Forms.Binding(imagePath, converter: GetImageConverter()));
                image.BindingContext = root;
                image.HeightRequest = 20d;
                image.WidthRequest = 20d;
                image.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
                image.HorizontalOptions = imageHorizontalOptions;
                // Only a non-null handler gets a TapGestureRecognizer. This keeps the disabled
                // arrows inert while they still take up the same 20×20 space.
                if (tapped != null) {
                    global::Xamarin.Forms.TapGestureRecognizer tap = new global::Xamarin.Forms.TapGestureRecognizer();
                    tap.Tapped += tapped;
                    image.GestureRecognizers.Add(tap);
                }
                layout.Children.Add(image);
                grid.Children.Add(layout);
            }
            
            /// <summary>
            /// Looks for "Base64ToImage" first in root's resources and then in the application's
            /// resources, so a converter defined on root wins. It returns null if neither
            /// dictionary has the key, or if the found object is not an IValueConverter. A Binding
            /// with a null converter passes the bound value to Image.Source unconverted.
            /// </summary>
            private global::Xamarin.Forms.IValueConverter GetImageConverter() {
                object converter;
                if (root.Resources != null && root.Resources.TryGetValue("Base64ToImage", out converter)) {
                    return converter as global::Xamarin.Forms.IValueConverter;
                }
                if (global::Xamarin.Forms.Application.Current != null && global::Xamarin.Forms.Application.Current.Resources != null
                    && global::Xamarin.Forms.Application.Current.Resources.TryGetValue("Base64ToImage", out converter)) {
                    return converter as global::Xamarin.Forms.IValueConverter;
                }
                return null;
            }
        }
    }
}

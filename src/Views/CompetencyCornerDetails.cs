/*
 * Builds one card view: a borderless, rounded Frame holding a two-row, two-column Grid with fixed
 * captions on the left and values on the right. The values come from bindings on the Status and
 * Validtill_date properties of whatever BindingContext the card receives. Each call creates a
 * fresh set of controls, so the returned tree is not shared between callers. Styles and the
 * background colour are dynamic resource lookups, so the card follows resource changes made after
 * it is built.
 */
#pragma warning disable 1591

namespace JalveTo.Views {
    public partial class CompetencyCornerDetails : global::Xamarin.Forms.ContentPage {
        
        /// <summary>
        /// Declared as object, but the value returned is always the Frame built below, with the
        /// Grid as its content.
        /// </summary>
        private object __rootTemplate() {
            global::Xamarin.Forms.Frame __frameRootTemplate = new global::Xamarin.Forms.Frame();
            global::Xamarin.Forms.Grid __gridRootTemplate = new global::Xamarin.Forms.Grid();
            global::Xamarin.Forms.Label __labelcell1 = new global::Xamarin.Forms.Label();
            global::Xamarin.Forms.Label __labelcell1_1 = new global::Xamarin.Forms.Label();
            global::Xamarin.Forms.Label __labelcell2 = new global::Xamarin.Forms.Label();
            global::Xamarin.Forms.Label __labelcell2_1 = new global::Xamarin.Forms.Label();
            // These bindings set only a Path and no Source, so they resolve against the
            // BindingContext inherited through the Frame and Grid.
            global::Xamarin.Forms.Binding __binding11 = new global::Xamarin.Forms.Binding();
            global::Xamarin.Forms.Binding __binding12 = new global::Xamarin.Forms.Binding();
            __labelcell1.Text = "Status";
            __labelcell1.SetValue(global::Xamarin.Forms.Grid.RowProperty, (object)0);
            __labelcell1.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, (object)0);
            // Dynamic resource: if no resource has this key yet, the label keeps its default style
            // until one is added.
            __labelcell1.SetDynamicResource(global::Xamarin.Forms.VisualElement.StyleProperty, "Label_CardNormal");
            __labelcell1.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.StartAndExpand);
            __labelcell1.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.CenterAndExpand);
            __labelcell1.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(10, 5, 0, 0));
            __gridRootTemplate.Children.Add(__labelcell1);
            __labelcell1_1.Text = "Valid till";
            __labelcell1_1.SetValue(global::Xamarin.Forms.Grid.RowProperty, (object)1);
            __labelcell1_1.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, (object)0);
            __labelcell1_1.SetDynamicResource(global::Xamarin.Forms.VisualElement.StyleProperty, "Label_CardNormal");
            __labelcell1_1.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.StartAndExpand);
            __labelcell1_1.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.CenterAndExpand);
            __labelcell1_1.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(10, 0, 0, 5));
            __gridRootTemplate.Children.Add(__labelcell1_1);
            __binding11.Path = "Status";
            __labelcell2.SetBinding(global::Xamarin.Forms.Label.TextProperty, __binding11);
            __labelcell2.SetValue(global::Xamarin.Forms.Grid.RowProperty, (object)0);
            __labelcell2.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, (object)0);
            // Spanning both columns from column 0 lets the value use the full card width. End
            // alignment keeps it on the right side of the caption in the same row.
            __labelcell2.SetValue(global::Xamarin.Forms.Grid.ColumnSpanProperty, (object)2);
            __labelcell2.SetDynamicResource(global::Xamarin.Forms.VisualElement.StyleProperty, "Label_CardNormal");
            __labelcell2.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.EndAndExpand);
            __labelcell2.SetValue(global::Xamarin.Forms.Label.HorizontalTextAlignmentProperty, global::Xamarin.Forms.TextAlignment.End);
            __labelcell2.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.CenterAndExpand);
            // The 50-unit left margin keeps right-aligned status text clear of the caption. With
            // the requested 220 width and zero frame padding, about 160 units remain.
            __labelcell2.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(50, 5, 10, 5));
            // A long status is cut with an ellipsis at the end instead of wrapping, so the row
            // keeps its 35-unit height.
            __labelcell2.SetValue(global::Xamarin.Forms.Label.LineBreakModeProperty, global::Xamarin.Forms.LineBreakMode.TailTruncation);
            __gridRootTemplate.Children.Add(__labelcell2);
            __binding12.Path = "Validtill_date";
            __labelcell2_1.SetBinding(global::Xamarin.Forms.Label.TextProperty, __binding12);
            __labelcell2_1.SetValue(global::Xamarin.Forms.Grid.RowProperty, (object)1);
            __labelcell2_1.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, (object)0);
            __labelcell2_1.SetValue(global::Xamarin.Forms.Grid.ColumnSpanProperty, (object)2);
            __labelcell2_1.SetDynamicResource(global::Xamarin.Forms.VisualElement.StyleProperty, "Label_CardNormal");
            __labelcell2_1.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.EndAndExpand);
            __labelcell2_1.SetValue(global::Xamarin.Forms.Label.HorizontalTextAlignmentProperty, global::Xamarin.Forms.TextAlignment.End);
            __labelcell2_1.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.CenterAndExpand);
            // The larger left margin of 100 leaves 220 - 100 - 10 = 110 units for the date text in
            // the second row.
            __labelcell2_1.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(100, 0, 10, 5));
            __gridRootTemplate.Children.Add(__labelcell2_1);
            __frameRootTemplate.SetDynamicResource(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, "PageHighlited");
            __frameRootTemplate.HasShadow = false;
            __frameRootTemplate.CornerRadius = 5;
            __frameRootTemplate.WidthRequest = 220;
            // Zero padding lets the Grid fill the Frame exactly, so the label margins above set
            // all the spacing.
            __frameRootTemplate.Padding = new global::Xamarin.Forms.Thickness(0, 0, 0, 0);
            // Content is clipped to the Frame's bounds, so nothing draws outside the rounded card.
            __frameRootTemplate.IsClippedToBounds = true;
            // Two fixed rows of 35 units each give a 70-unit-high card; caption and value in the
            // same row share that height.
            __gridRootTemplate.RowDefinitions = (global::Xamarin.Forms.RowDefinitionCollection)new global::Xamarin.Forms.RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("35, 35");
            // Star sizing splits the width 50:60. At 220 units, column 0 gets 220 × 50/110 = 100
            // and column 1 gets 120. The value labels ignore this split because they span both
            // columns.
            __gridRootTemplate.ColumnDefinitions = (global::Xamarin.Forms.ColumnDefinitionCollection)new global::Xamarin.Forms.ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("50*, 60*");
            // Row and column definitions are assigned after the children were added. This works
            // because the Grid applies them only when it lays out.
            __frameRootTemplate.Content = __gridRootTemplate;
            return __frameRootTemplate;
        }
    }
}

#pragma warning restore 1591

/*
 * Builds the visual tree for one row of a list on the reportee page. The row is a cell wrapping a
 * rounded, borderless frame, and the frame holds a two-row grid. The grid has a thin coloured bar
 * down its left side. Each row of the grid pairs a fixed caption with a bound value: employee ID
 * on the first row, employee name on the second. Colours and label styles come from dynamic
 * resource keys, so they follow changes to the app's resources. Data comes only from the `empId`
 * and `displayName` paths on each row's binding context.
 */
namespace JalveTo {
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Views\\ITOnboardingPages\\ReporteePage.xaml")]
    public partial class ReporteePage : global::Xamarin.Forms.ContentPage {
        private sealed partial class RowTemplate {
            /// <summary>
            /// Each call builds and returns a new, independent cell. The list can therefore call it
            /// once per realised row without rows sharing any view objects.
            /// </summary>
            internal object LoadDataTemplate() {
                global::Xamarin.Forms.ViewCell __ViewCell_1 = new global::Xamarin.Forms.ViewCell();
                global::Xamarin.Forms.Internals.NameScope __nameScope = new global::Xamarin.Forms.Internals.NameScope();
#pragma warning disable 0612, 0618
                global::Xamarin.Forms.Internals.NameScope.SetNameScope(__ViewCell_1, __nameScope);
#pragma warning restore 0612, 0618
                global::Xamarin.Forms.Frame __Frame_2 = new global::Xamarin.Forms.Frame();
                __Frame_2.SetValue(global::Xamarin.Forms.Frame.HasShadowProperty, false);
                // Zero frame padding lets the grid and its accent bar reach the frame's edges, and
                // the margin spaces cards 10 apart horizontally and 5 vertically.
                __Frame_2.SetValue(global::Xamarin.Forms.Layout.PaddingProperty, new global::Xamarin.Forms.Thickness(0));
                __Frame_2.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(10, 5, 10, 5));
                global::Xamarin.Forms.Internals.DynamicResource __TmpRef0 = new global::Xamarin.Forms.Internals.DynamicResource(
                "PageSecondaryColor");
                // Binding by resource key rather than by a fixed colour means a later change to
                // `PageSecondaryColor` recolours rows that already exist.
                __Frame_2.SetDynamicResource(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, __TmpRef0.Key);
                __Frame_2.SetValue(global::Xamarin.Forms.Frame.CornerRadiusProperty, 5f);
                // Clipping keeps the bar and labels inside the 5-unit rounded corners instead of
                // drawing square edges over them.
                __Frame_2.SetValue(global::Xamarin.Forms.Layout.IsClippedToBoundsProperty, true);
                global::Xamarin.Forms.Grid __Grid_3 = new global::Xamarin.Forms.Grid();
                // Left padding is zero so the bar sits flush against the frame. The 10-unit top
                // and bottom padding is undone for the bar by its own negative margin.
                __Grid_3.SetValue(global::Xamarin.Forms.Layout.PaddingProperty, new global::Xamarin.Forms.Thickness(0, 10, 10, 10));
                __Grid_3.SetValue(global::Xamarin.Forms.Grid.RowDefinitionsProperty, ((global::Xamarin.Forms.RowDefinitionCollection)((new global::Xamarin.Forms.RowDefinitionCollectionTypeConverter()).ConvertFromInvariantString("Auto,Auto"))));
                // The star weights total 100, so the bar column gets 0.5 percent of the usable
                // width. For example, a 400-wide grid with 10 right padding leaves 390, giving the
                // bar about 1.95 and the content about 388, before any column spacing.
                __Grid_3.SetValue(global::Xamarin.Forms.Grid.ColumnDefinitionsProperty, ((global::Xamarin.Forms.ColumnDefinitionCollection)((new global::Xamarin.Forms.ColumnDefinitionCollectionTypeConverter()).ConvertFromInvariantString("0.5*,99.5*"))));
                __Grid_3.SetValue(global::Xamarin.Forms.Grid.RowSpacingProperty, 10d);
                global::Xamarin.Forms.BoxView __BoxView_4 = new global::Xamarin.Forms.BoxView();
                global::Xamarin.Forms.Internals.DynamicResource __TmpRef1 = new global::Xamarin.Forms.Internals.DynamicResource(
                "ListLineColor");
                __BoxView_4.SetDynamicResource(global::Xamarin.Forms.BoxView.ColorProperty, __TmpRef1.Key);
                // The -10 top and bottom margins cancel the grid's vertical padding, so the bar
                // runs the full height of the card.
                __BoxView_4.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0, -10, 0, -10));
                __BoxView_4.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 0);
                __BoxView_4.SetValue(global::Xamarin.Forms.Grid.RowProperty, 0);
                // Spanning both rows keeps the bar continuous across the 10-unit row gap as well.
                __BoxView_4.SetValue(global::Xamarin.Forms.Grid.RowSpanProperty, 2);
                __Grid_3.Children.Add(__BoxView_4);
                global::Xamarin.Forms.Label __Label_5 = new global::Xamarin.Forms.Label();
                __Label_5.SetValue(global::Xamarin.Forms.Grid.RowProperty, 0);
                __Label_5.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 1);
                // The caption and its value share column 1 in the same row. The 5-unit margin
                // separates the caption from the bar.
                __Label_5.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(5, 0, 0, 0));
                __Label_5.SetValue(global::Xamarin.Forms.Label.TextProperty, "Employee ID ");
                __Label_5.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Start);
                __Label_5.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Start);
                global::Xamarin.Forms.Internals.DynamicResource __TmpRef2 = new global::Xamarin.Forms.Internals.DynamicResource(
                "Label_Normal");
                __Label_5.SetDynamicResource(global::Xamarin.Forms.VisualElement.StyleProperty, __TmpRef2.Key);
                __Grid_3.Children.Add(__Label_5);
                global::Xamarin.Forms.Label __Label_6 = new global::Xamarin.Forms.Label();
                __Label_6.SetValue(global::Xamarin.Forms.Grid.RowProperty, 0);
                __Label_6.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 1);
                // The 150 left margin reserves room for the caption in the same cell. A caption
                // rendered wider than 150 would run under the value.
                __Label_6.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(150, 0, 0, 0));
                global::Xamarin.Forms.Binding __Binding_7 = new global::Xamarin.Forms.Binding();
                // A path with no source resolves against the cell's binding context, which is the
                // list item this row shows.
                __Binding_7.Path = "empId";
                __Label_6.SetBinding(global::Xamarin.Forms.Label.TextProperty, __Binding_7);
                __Label_6.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Start);
                // `EndAndExpand` pushes the value to the right edge, and end text alignment keeps
                // wrapped lines right-aligned too.
                __Label_6.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.EndAndExpand);
                __Label_6.SetValue(global::Xamarin.Forms.Label.HorizontalTextAlignmentProperty, ((global::Xamarin.Forms.TextAlignment)((new global::Xamarin.Forms.TextAlignmentConverter()).ConvertFromInvariantString("End"))));
                global::Xamarin.Forms.Internals.DynamicResource __TmpRef3 = new global::Xamarin.Forms.Internals.DynamicResource(
                "Label_Normal");
                __Label_6.SetDynamicResource(global::Xamarin.Forms.VisualElement.StyleProperty, __TmpRef3.Key);
                __Grid_3.Children.Add(__Label_6);
                global::Xamarin.Forms.Label __Label_8 = new global::Xamarin.Forms.Label();
                __Label_8.SetValue(global::Xamarin.Forms.Grid.RowProperty, 1);
                __Label_8.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 1);
                __Label_8.SetValue(global::Xamarin.Forms.Label.TextProperty, "Employee Name");
                __Label_8.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(5, 0, 0, 0));
                __Label_8.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Start);
                __Label_8.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Start);
                global::Xamarin.Forms.Internals.DynamicResource __TmpRef4 = new global::Xamarin.Forms.Internals.DynamicResource(
                "Label_Normal");
                __Label_8.SetDynamicResource(global::Xamarin.Forms.VisualElement.StyleProperty, __TmpRef4.Key);
                __Grid_3.Children.Add(__Label_8);
                global::Xamarin.Forms.Label __Label_9 = new global::Xamarin.Forms.Label();
                __Label_9.SetValue(global::Xamarin.Forms.Grid.RowProperty, 1);
                __Label_9.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 1);
                __Label_9.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(150, 0, 0, 0));
                global::Xamarin.Forms.Binding __Binding_10 = new global::Xamarin.Forms.Binding();
                // Same layout as the ID row: the caption sits at margin 5 and the bound value is
                // offset 150 and right-aligned in the second grid row.
                __Binding_10.Path = "displayName";
                __Label_9.SetBinding(global::Xamarin.Forms.Label.TextProperty, __Binding_10);
                __Label_9.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.EndAndExpand);
                __Label_9.SetValue(global::Xamarin.Forms.Label.HorizontalTextAlignmentProperty, ((global::Xamarin.Forms.TextAlignment)((new global::Xamarin.Forms.TextAlignmentConverter()).ConvertFromInvariantString("End"))));
                __Label_9.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Start);
                global::Xamarin.Forms.Internals.DynamicResource __TmpRef5 = new global::Xamarin.Forms.Internals.DynamicResource(
                "Label_Normal");
                __Label_9.SetDynamicResource(global::Xamarin.Forms.VisualElement.StyleProperty, __TmpRef5.Key);
                __Grid_3.Children.Add(__Label_9);
                // The frame takes the whole grid as its single content. The cell's root view is
                // the frame, so the card's margin and background apply to the full row.
                __Frame_2.SetValue(global::Xamarin.Forms.ContentView.ContentProperty, __Grid_3);
                __ViewCell_1.View = __Frame_2;
                // The result is returned as `object`, so callers must cast it to the cell type
                // themselves.
                return __ViewCell_1;
            }
        }
    }
}

/*
 * Builds the row shown for each item of a list on the OAR page: a bullet marker followed by the
 * item's own text, laid out side by side and wrapped in a cell that cannot be selected. Each call
 * to LoadDataTemplate creates new views, so no view is shared between cells.
 */
namespace JalveTo.Views.OAR {
    
    
    public partial class OAR : global::Xamarin.Forms.ContentPage {
        private sealed class DeclarationTemplate {
            internal object[] parentValues;
            internal OAR root;

            internal object LoadDataTemplate() {
                global::Xamarin.Forms.Span bulletSpan = new global::Xamarin.Forms.Span();
                bulletSpan.Text = "* ";
                global::Xamarin.Forms.FormattedString bulletText = new global::Xamarin.Forms.FormattedString();
                bulletText.Spans.Add(bulletSpan);

                global::Xamarin.Forms.Label bulletLabel = new global::Xamarin.Forms.Label();
                // Margins are left, top, right, bottom: 5 before the bullet and 2 between it and
                // the item text.
                bulletLabel.Margin = new global::Xamarin.Forms.Thickness(5, 0, 2, 0);
                // A dynamic resource looks up the style by key and reapplies it if that resource
                // is replaced later.
                bulletLabel.SetDynamicResource(global::Xamarin.Forms.VisualElement.StyleProperty, "Lablebullets");
                bulletLabel.VerticalTextAlignment = global::Xamarin.Forms.TextAlignment.Start;
                bulletLabel.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.StartAndExpand;
                bulletLabel.FormattedText = bulletText;

                global::Xamarin.Forms.Span itemSpan = new global::Xamarin.Forms.Span();
                // Path "." binds to the binding context itself, so the item is shown through its
                // string form rather than through one of its properties.
                itemSpan.SetBinding(global::Xamarin.Forms.Span.TextProperty, new global::Xamarin.Forms.Binding("."));
                global::Xamarin.Forms.FormattedString itemText = new global::Xamarin.Forms.FormattedString();
                itemText.Spans.Add(itemSpan);

                global::Xamarin.Forms.Label itemLabel = new global::Xamarin.Forms.Label();
                itemLabel.Margin = new global::Xamarin.Forms.Thickness(0, 0, 3, 0);
                itemLabel.SetDynamicResource(global::Xamarin.Forms.VisualElement.StyleProperty, "LableNormalWhiteColor");
                itemLabel.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.StartAndExpand;
                itemLabel.FormattedText = itemText;

                global::Xamarin.Forms.StackLayout rowLayout = new global::Xamarin.Forms.StackLayout();
                rowLayout.Orientation = global::Xamarin.Forms.StackOrientation.Horizontal;
                // A top padding of 5 spaces consecutive rows apart.
                rowLayout.Padding = new global::Xamarin.Forms.Thickness(0, 5, 0, 0);
                rowLayout.Children.Add(bulletLabel);
                rowLayout.Children.Add(itemLabel);

                global::Xamarin.Forms.ViewCell cell = new global::Xamarin.Forms.ViewCell();
                // A disabled cell does not respond to selection, so the list reads as static
                // bullet text.
                cell.IsEnabled = false;
                cell.View = rowLayout;
                return cell;
            }
        }
    }
}

/*
 * Builds the row template for the history list as a two-by-two grid. The requested date sits
 * top-left, the approval status sits below it, and a cancel icon sits in the bottom-right cell.
 * Each control binds to a property of the row's item. The icon's visibility follows the item's
 * Cancel value, and its enabled state comes from OperationInProgress passed through the converter
 * that FindConverter looks up under cnvInvert. Tapping the icon runs Cancel_Tapped.
 */
using Xamarin.Forms;

namespace JalveTo
{
    public partial class WFHHistory
    {
        private DataTemplate CreateHistoryItemTemplate()
        {
            // The factory runs once for each row created, so every row gets its own grid, labels
            // and tap recognizer.
            return new DataTemplate(() =>
            {
                var grid = new Grid { Margin = new Thickness(5) };
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
                // Two equal star widths split the row into halves.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });

                var requestedDateLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.Center
                };
                requestedDateLabel.SetBinding(Label.TextProperty, "RequestedDate");
                Grid.SetRow(requestedDateLabel, 0);
                Grid.SetColumn(requestedDateLabel, 0);
                requestedDateLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_gray");
                grid.Children.Add(requestedDateLabel);

                var statusLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.Center
                };
                statusLabel.SetBinding(Label.TextProperty, "approvalStatus");
                Grid.SetRow(statusLabel, 1);
                Grid.SetColumn(statusLabel, 0);
                statusLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_gray");
                grid.Children.Add(statusLabel);

                var cancelImage = new Image
                {
                    Source = "ic_action_cancel.png",
                    Opacity = 0.5,
                    HeightRequest = 30,
                    WidthRequest = 30,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    Margin = new Thickness(0, 0, 5, 5),
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                // If FindConverter returns null, the binding applies OperationInProgress without
                // any conversion.
                cancelImage.SetBinding(VisualElement.IsEnabledProperty, new Binding("OperationInProgress", converter: FindConverter("cnvInvert")));
                cancelImage.SetBinding(VisualElement.IsVisibleProperty, "Cancel");
                Grid.SetRow(cancelImage, 1);
                Grid.SetColumn(cancelImage, 1);

                var cancelTap = new TapGestureRecognizer();
                cancelTap.Tapped += Cancel_Tapped;
                // The "." path binds the parameter to the row's whole binding context, so the tap
                // handler can tell which item was tapped.
                cancelTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                cancelImage.GestureRecognizers.Add(cancelTap);
                grid.Children.Add(cancelImage);

                return new ViewCell { View = grid };
            });
        }

        private IValueConverter FindConverter(string key)
        {
            object value;
            // Page resources are checked first, so they win over an application resource with the
            // same key. A found value that is not a converter returns null instead of falling
            // through to the application resources.
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value as IValueConverter;
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as IValueConverter;
            // Reached only when neither dictionary holds the key.
            return null;
        }
    }
}

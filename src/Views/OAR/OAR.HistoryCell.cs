/*
 * Builds, in code, the row template for a history list. Each row is a styled card holding a swipe
 * view, and the swipe view's content is a grid. The grid shows a start and end date, a project id,
 * a colored status dot with the status text, and a delete panel that starts hidden. Every binding
 * resolves against the cell's BindingContext, which is the row item. Each tap and swipe action
 * passes that item as its parameter to a handler on the page. Styles and colors are dynamic
 * resources, so they follow later resource changes.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace JalveTo.Views.OAR
{
    public partial class OAR : ContentPage
    {
        /// <summary>
        /// Builds a new, independent cell tree on each call. The binding paths (CustStartDate,
        /// CustEndDate, projectId, status, IsCancel) must match property names on the row item, or
        /// the fields stay empty.
        /// </summary>
        private ViewCell LoadHistoryCell()
        {
            var cell = new ViewCell();
            // Each cell gets its own name scope. That lets every row register the name "Svhistory"
            // without clashing, and name lookups resolve inside that one cell.
            var nameScope = new NameScope();
            NameScope.SetNameScope(cell, nameScope);

            var card = new Frame
            {
                Padding = new Thickness(0),
                Margin = new Thickness(10, 5, 10, 5)
            };
            // A dynamic resource is looked up by key and applied again whenever the resource under
            // that key is replaced.
            card.SetDynamicResource(VisualElement.StyleProperty, "ListViewCard");

            var swipeView = new SwipeView
            {
                StyleId = "Svhistory",
                Padding = new Thickness(0),
                Margin = new Thickness(0)
            };
            ((INameScope)nameScope).RegisterName("Svhistory", swipeView);
            swipeView.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageSecondaryColor");

            var swipeTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            // The "." path binds the whole row item. The tap handler can read that item from the
            // recognizer's CommandParameter instead of searching the list.
            swipeTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            swipeTap.Tapped += Swipe_Tapped;
            swipeView.GestureRecognizers.Add(swipeTap);

            var rightItems = new SwipeItems { SwipeBehaviorOnInvoked = SwipeBehaviorOnInvoked.Auto };
            var cancelItem = new SwipeItem
            {
                IconImageSource = "ic_action_cancel.png",
                Text = "Cancel"
            };
            cancelItem.SetDynamicResource(SwipeItem.BackgroundColorProperty, "NavigationBarColor");
            cancelItem.SetBinding(Xamarin.Forms.MenuItem.CommandParameterProperty, new Binding("."));
            // The cancel action appears only for items whose IsCancel is true. Because the binding
            // is TwoWay, a change to the item's visibility is also written back to IsCancel.
            cancelItem.SetBinding(SwipeItem.IsVisibleProperty, new Binding("IsCancel", BindingMode.TwoWay));
            cancelItem.Invoked += Cancel_Clicked;
            rightItems.Add(cancelItem);
            swipeView.RightItems = rightItems;

            // Uses four auto-height rows and three columns: a 2-unit accent line, a star-width
            // content column, and an auto column for the delete panel.
            var grid = new Grid { Padding = new Thickness(0, 5, 0, 0) };
            grid.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageSecondaryColor");
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var line = new BoxView { Margin = new Thickness(0, -10, 0, -10) };
            line.SetDynamicResource(BoxView.ColorProperty, "ListLineColor");
            Grid.SetColumn(line, 0);
            Grid.SetRowSpan(line, 3);
            grid.Children.Add(line);

            // The date labels sit side by side in this horizontal stack, not directly in the grid.
            // That places the start date, the dash and the end date on one line in row 0.
            var datePanel = new StackLayout
            {
                Margin = new Thickness(5, 0, 0, 0),
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            Grid.SetRow(datePanel, 0);
            Grid.SetColumn(datePanel, 1);

            var startDateLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold
            };
            startDateLabel.SetBinding(Label.TextProperty, new Binding("CustStartDate"));
            Grid.SetRow(startDateLabel, 0);
            Grid.SetColumn(startDateLabel, 1);
            startDateLabel.SetDynamicResource(VisualElement.StyleProperty, "Label_Highlighted");
            datePanel.Children.Add(startDateLabel);

            var separatorLabel = new Label
            {
                Text = "-",
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(5, 0, 5, 0)
            };
            Grid.SetRow(separatorLabel, 0);
            Grid.SetColumn(separatorLabel, 1);
            separatorLabel.SetDynamicResource(VisualElement.StyleProperty, "Label_Highlighted");
            datePanel.Children.Add(separatorLabel);

            var endDateLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                FontAttributes = FontAttributes.Bold
            };
            endDateLabel.SetBinding(Label.TextProperty, new Binding("CustEndDate"));
            Grid.SetRow(endDateLabel, 0);
            Grid.SetColumn(endDateLabel, 1);
            endDateLabel.SetDynamicResource(VisualElement.StyleProperty, "Label_Highlighted");
            datePanel.Children.Add(endDateLabel);
            grid.Children.Add(datePanel);

            // The panel starts hidden and spans all four rows in the auto column. While it is
            // hidden, that column takes no width, so the content column gets the full row.
            var deletePanel = new StackLayout
            {
                IsVisible = false,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(20, 0, 10, 0),
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            Grid.SetRow(deletePanel, 0);
            Grid.SetRowSpan(deletePanel, 4);
            Grid.SetColumn(deletePanel, 2);
            // Both the panel and its image raise Cancel_Tapped with the row item as parameter, so
            // a tap on either one reaches the same handler.
            var panelTap = new TapGestureRecognizer();
            panelTap.Tapped += Cancel_Tapped;
            panelTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            deletePanel.GestureRecognizers.Add(panelTap);

            var deleteImage = new Image
            {
                Source = "delete",
                HeightRequest = 20,
                WidthRequest = 20,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            var imageTap = new TapGestureRecognizer();
            imageTap.Tapped += Cancel_Tapped;
            imageTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            deleteImage.GestureRecognizers.Add(imageTap);
            deletePanel.Children.Add(deleteImage);
            grid.Children.Add(deletePanel);

            var projectLabel = new Label
            {
                Margin = new Thickness(5, 0, 0, 0),
                HorizontalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            projectLabel.SetBinding(Label.TextProperty, new Binding("projectId"));
            Grid.SetRow(projectLabel, 1);
            Grid.SetColumn(projectLabel, 1);
            projectLabel.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
            grid.Children.Add(projectLabel);

            // Looks for the converter first in the page's resources and then in the application's.
            // If the key is missing from both, the application indexer throws. If the value found
            // is not an IValueConverter, the cast at the binding below throws.
            object statusConverter;
            if (!Resources.TryGetValue("NameBGColorConverter", out statusConverter))
                statusConverter = Application.Current.Resources["NameBGColorConverter"];

            var statusMarker = new Frame
            {
                HeightRequest = 15,
                WidthRequest = 15,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(5, 2, 0, 0),
                HasShadow = false,
                Padding = new Thickness(0),
                CornerRadius = Device.RuntimePlatform == Device.iOS ? 8 : 30
            };
            Grid.SetColumn(statusMarker, 1);
            Grid.SetRow(statusMarker, 2);
            // The same status value drives two things: this marker's color, through the converter,
            // and the text of the label next to it.
            statusMarker.SetBinding(VisualElement.BackgroundColorProperty, new Binding("status", converter: (IValueConverter)statusConverter));
            grid.Children.Add(statusMarker);

            // The status label shares row 2 and column 1 with the marker. Its 25-unit left margin
            // clears the marker's 5-unit margin plus its 15-unit width, which leaves a 5-unit gap
            // before the text.
            var statusLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(25, 0, 0, 0)
            };
            statusLabel.SetBinding(Label.TextProperty, new Binding("status"));
            Grid.SetRow(statusLabel, 2);
            Grid.SetColumn(statusLabel, 1);
            statusLabel.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
            grid.Children.Add(statusLabel);

            // The views nest as card, then swipe view, then grid. The finished card becomes the
            // cell's view only after every child is in place.
            swipeView.Content = grid;
            card.Content = swipeView;
            cell.View = card;
            return cell;
        }
    }
}

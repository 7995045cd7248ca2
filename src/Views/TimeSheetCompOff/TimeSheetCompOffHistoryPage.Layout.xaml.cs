/*
 * Builds the comp-off history page's visual tree in code: a navigation bar above an AbsoluteLayout
 * that stacks the history list, an add button, a loading spinner, a no-data label and a cancel
 * popup. Every bound value is looked up by name on the page's BindingContext, so flags such as
 * IsOperationProgress, IsNoData and IsCancelPopup decide which layer shows. Each list row comes
 * from the nested template, which routes its taps and swipes to handlers on the page.
 */
using JalveTo.Models.CompOffModels;
using JalveTo.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo.Views.TimeSheetCompOff
{
    public partial class TimeSheetCompOffHistoryPage : ContentPage
    {
        private ListView lst_History;
        private Image More;
        private ActivityIndicator Spinner;
        private ContentView Cancel_View;
        private Label lblConfirmation;
        private ActivityIndicator activityIndicator;
        private Image imgLogo;
        private Label lblMessageText;
        private Label lblYes;
        private Label lblNo;

        private void InitializeComponent()
        {
            Resources = new ResourceDictionary();
            Resources.Add("NameBGColorConverter", new StatusCircleColor());
            NavigationPage.SetHasNavigationBar(this, false);
            Title = "Comp Off Approval";
            SetDynamicResource(BackgroundColorProperty, "PageBackgroundColorPrimary");
            NavigationPage.SetHasBackButton(this, false);
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this, true);
            Shell.SetNavBarIsVisible(this, false);

            var rootGrid = new Grid();
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var contentLayout = new AbsoluteLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, -5, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(contentLayout, 1);

            // History list
            var listGrid = new Grid();
            AbsoluteLayout.SetLayoutBounds(listGrid, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(listGrid, AbsoluteLayoutFlags.All);

            lst_History = new ListView
            {
                StyleId = "lst_History",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                SeparatorVisibility = SeparatorVisibility.None,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HasUnevenRows = true
            };
            lst_History.ItemTapped += ListView_ItemTapped;
            lst_History.SetBinding(ListView.ItemsSourceProperty, "CompOffHistoryList");
            lst_History.SetDynamicResource(BackgroundColorProperty, "PageBackgroundColorPrimary");
            var historyTemplate = new HistoryItemTemplate { root = this };
            lst_History.ItemTemplate = new DataTemplate(historyTemplate.LoadDataTemplate);
            lst_History.Footer = new BoxView { HeightRequest = 0 };
            listGrid.Children.Add(lst_History);
            contentLayout.Children.Add(listGrid);

            // Apply comp off button
            More = new Image
            {
                StyleId = "More",
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(10),
                HeightRequest = 50,
                IsVisible = true
            };
            More.SetDynamicResource(Image.SourceProperty, "AddmoreIcon");
            AbsoluteLayout.SetLayoutFlags(More, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(More, new Rectangle(1, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            var applyTap = new TapGestureRecognizer();
            applyTap.Tapped += ApplyCompOff_Tapped;
            More.GestureRecognizers.Add(applyTap);
            contentLayout.Children.Add(More);

            // Page loading indicator
            Spinner = new ActivityIndicator
            {
                StyleId = "Spinner",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            AbsoluteLayout.SetLayoutBounds(Spinner, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(Spinner, AbsoluteLayoutFlags.All);
            Spinner.SetBinding(ActivityIndicator.IsRunningProperty, "IsOperationProgress");
            Spinner.SetBinding(IsVisibleProperty, "IsOperationProgress");
            Spinner.SetDynamicResource(StyleProperty, "ActivityColor");
            contentLayout.Children.Add(Spinner);

            // No data message
            var errorLabel = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            errorLabel.SetBinding(Label.TextProperty, "ErrorMessage");
            errorLabel.SetBinding(IsVisibleProperty, "IsNoData");
            AbsoluteLayout.SetLayoutBounds(errorLabel, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(errorLabel, AbsoluteLayoutFlags.All);
            errorLabel.SetDynamicResource(StyleProperty, "NoDataLabel");
            contentLayout.Children.Add(errorLabel);

            // Cancel popup
            Cancel_View = new ContentView
            {
                StyleId = "Cancel_View",
                Padding = new Thickness(10, 0)
            };
            Cancel_View.SetDynamicResource(BackgroundColorProperty, "OverlayBackgroundColor");
            Cancel_View.SetBinding(IsVisibleProperty, "IsCancelPopup");
            AbsoluteLayout.SetLayoutBounds(Cancel_View, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(Cancel_View, AbsoluteLayoutFlags.All);

            var popupLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            var popupFrame = new Frame
            {
                HasShadow = false,
                CornerRadius = 5f,
                Margin = new Thickness(20, 10, 20, 0),
                Padding = new Thickness(10)
            };
            popupFrame.SetDynamicResource(BackgroundColorProperty, "PageBackgroundColorPrimary");
            popupFrame.SetDynamicResource(Frame.BorderColorProperty, "FrameBorderColor");

            var popupStack = new StackLayout { Orientation = StackOrientation.Vertical };

            var popupGrid = new Grid();
            popupGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            popupGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            popupGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            popupGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            popupGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            popupGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            lblConfirmation = new Label
            {
                StyleId = "lblConfirmation",
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 0, 1, 0)
            };
            lblConfirmation.SetBinding(Label.TextProperty, "PopupViewHeader");
            Grid.SetRow(lblConfirmation, 0);
            Grid.SetColumn(lblConfirmation, 0);
            Grid.SetColumnSpan(lblConfirmation, 2);
            lblConfirmation.SetDynamicResource(StyleProperty, "LableWhiteBold");
            popupGrid.Children.Add(lblConfirmation);

            activityIndicator = new ActivityIndicator
            {
                StyleId = "activityIndicator",
                Margin = new Thickness(0, 2, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 30,
                HeightRequest = 30,
                IsRunning = true
            };
            Grid.SetColumn(activityIndicator, 0);
            Grid.SetColumnSpan(activityIndicator, 2);
            Grid.SetRow(activityIndicator, 1);
            activityIndicator.SetDynamicResource(StyleProperty, "ActivityColor");
            activityIndicator.SetBinding(IsVisibleProperty, "PopupIndicator");
            popupGrid.Children.Add(activityIndicator);

            imgLogo = new Image
            {
                StyleId = "imgLogo",
                HeightRequest = 25,
                WidthRequest = 25,
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 2, 0, 0)
            };
            imgLogo.SetBinding(Image.SourceProperty, "PopupImageSource");
            imgLogo.SetBinding(IsVisibleProperty, "PopupImage");
            Grid.SetColumn(imgLogo, 0);
            Grid.SetColumnSpan(imgLogo, 2);
            Grid.SetRow(imgLogo, 1);
            popupGrid.Children.Add(imgLogo);

            var separatorLabel = new Label
            {
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.Fill
            };
            Grid.SetRow(separatorLabel, 2);
            separatorLabel.SetDynamicResource(BackgroundColorProperty, "LineGrayColor");
            Grid.SetColumn(separatorLabel, 0);
            Grid.SetColumnSpan(separatorLabel, 2);
            popupGrid.Children.Add(separatorLabel);

            lblMessageText = new Label
            {
                StyleId = "lblMessageText",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            lblMessageText.SetBinding(Label.TextProperty, "CancelResponseMsg");
            Grid.SetRow(lblMessageText, 3);
            Grid.SetColumn(lblMessageText, 0);
            Grid.SetColumnSpan(lblMessageText, 2);
            lblMessageText.SetDynamicResource(StyleProperty, "Label_Normal");
            popupGrid.Children.Add(lblMessageText);

            popupStack.Children.Add(popupGrid);

            // Confirmation buttons
            var confirmationLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            confirmationLayout.SetBinding(IsVisibleProperty, "CancelConfiramtion");

            lblYes = new Label
            {
                StyleId = "lblYes",
                Text = "YES",
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.End,
                FontAttributes = FontAttributes.Bold,
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(0, 0, 15, 10)
            };
            lblYes.SetDynamicResource(Label.TextColorProperty, "ButtonBgBitterSweetColor");
            var yesTap = new TapGestureRecognizer();
            yesTap.Tapped += YesLabel_Clicked;
            lblYes.GestureRecognizers.Add(yesTap);
            confirmationLayout.Children.Add(lblYes);

            lblNo = new Label
            {
                StyleId = "lblNo",
                Text = "NO",
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.End,
                FontAttributes = FontAttributes.Bold,
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(0, 0, 15, 10)
            };
            lblNo.SetDynamicResource(Label.TextColorProperty, "ButtonBgBitterSweetColor");
            var noTap = new TapGestureRecognizer();
            noTap.Tapped += NoLabel_Clicked;
            lblNo.GestureRecognizers.Add(noTap);
            confirmationLayout.Children.Add(lblNo);

            popupStack.Children.Add(confirmationLayout);

            var closeButton = new Button
            {
                Text = "Close",
                Padding = new Thickness(10, 5, 10, 5),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            closeButton.SetBinding(IsVisibleProperty, "BtnCancel");
            closeButton.SetDynamicResource(StyleProperty, "OKButtonStyle");
            closeButton.Clicked += BtnCancel_Clicked;
            popupStack.Children.Add(closeButton);

            popupFrame.Content = popupStack;
            popupLayout.Children.Add(popupFrame);
            Cancel_View.Content = popupLayout;
            contentLayout.Children.Add(Cancel_View);

            rootGrid.Children.Add(contentLayout);

            var navigationBar = new CustomNavigationBar();
            Grid.SetRow(navigationBar, 0);
            navigationBar.SetValue(CustomNavigationBar.TitleProperty, "Comp off History");
            rootGrid.Children.Add(navigationBar);

            Content = rootGrid;
        }

        /// <summary>
        /// The row of the history list: project, dates and status of a request; a tap opens its
        /// details, and a pending one can be swiped or tapped away (cancelled).
        /// </summary>
        private sealed class HistoryItemTemplate
        {
            /// <summary>
            /// Must be set before LoadDataTemplate runs, because the row handlers subscribe to its
            /// methods.
            /// </summary>
            internal TimeSheetCompOffHistoryPage root;

            internal object LoadDataTemplate()
            {
                var grid = new Grid { Padding = new Thickness(10, 5) };
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                var project = new Label();
                project.SetBinding(Label.TextProperty, "projectId");
                var date = new Label();
                date.SetBinding(Label.TextProperty, "compOffReqDate");
                var status = new Label();
                status.SetBinding(Label.TextProperty, "approvalStatus");
                // The arguments are column 0 and row 0.
                grid.Children.Add(new StackLayout { Children = { project, date, status } }, 0, 0);
                var delete = new Image { Source = "delete.png", HeightRequest = 25, WidthRequest = 25 };
                delete.SetBinding(VisualElement.IsVisibleProperty, "IsPending");
                var deleteTap = new TapGestureRecognizer();
                // "." binds the parameter to the row's own item, so the handler receives the
                // tapped request.
                deleteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                deleteTap.Tapped += root.Delete_Tapped;
                delete.GestureRecognizers.Add(deleteTap);
                grid.Children.Add(delete, 1, 0);
                var rowTap = new TapGestureRecognizer();
                rowTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                rowTap.Tapped += root.ListView_Tapped;
                grid.GestureRecognizers.Add(rowTap);
                var deleteItem = new SwipeItem { IconImageSource = "delete.png", Text = "Cancel" };
                // Bound to IsPending like the delete image, so non-pending rows offer no cancel.
                deleteItem.SetBinding(SwipeItem.IsVisibleProperty, "IsPending");
                deleteItem.SetBinding(SwipeItem.CommandParameterProperty, ".");
                deleteItem.Invoked += root.Delete_Invoked;
                var swipe = new SwipeView { Content = grid, RightItems = new SwipeItems { deleteItem } };
                return new ViewCell { View = swipe };
            }
        }
    }
}

using System.Linq;

using Plugin.SecureStorage;
using JalveTo;
using JalveTo.Helper;
using JalveTo.Helper.Controls;
using JalveTo.Models;
using JalveTo.Resources;
using JalveTo.Views.Controls;
using JalveTo.Views.ViewUtilities;
using JalveTo.Views.ViewUtilities.Converter;
using JalveTo.Views.ViewUtilities.Messages;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;

namespace JalveTo.Views
{
    public partial class ExpenseListPage : ContentPage
    {
		public ExpenseListPage()
		{
			InitializeComponent();
		}

        /// <summary>
        /// Builds the whole page in code; RatingPopUp is added after mainLayout in an
        /// AbsoluteLayout, so when visible it overlays everything.
        /// </summary>
        private void InitializeComponent()
        {
            var listItemFontLabelStyle = new Style(typeof(Label));
            listItemFontLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Fonts.FontSize_Options });
            listItemFontLabelStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = Fonts.DefaultFontFamily });
            Resources = new ResourceDictionary
            {
                { "ListItemFontLabelStyle", listItemFontLabelStyle },
                { "currencyConv", new DoubleToCurrencyConverter() }
            };

            NavigationPage.SetHasNavigationBar(this, false);
            SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackgroundColorPrimary");
            Shell.SetNavBarIsVisible(this, false);
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);

            // Navigation bar and toolbar
            NavbarControl = new CustomNavigationBar();
            Grid.SetRow(NavbarControl, 0);
            NavbarControl.SetValue(CustomNavigationBar.TitleProperty, "Expenses");

            var refreshButton = new ImageButton
            {
                Margin = new Thickness(10, 10, 10, 0),
                HeightRequest = 20,
                WidthRequest = 20,
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.Transparent
            };
            refreshButton.SetDynamicResource(ImageButton.SourceProperty, "refreshIcon");
            refreshButton.SetDynamicResource(VisualElement.StyleProperty, "ImageButtonStyle");
            refreshButton.Clicked += OnRefreshClicked;
            Grid.SetColumn(refreshButton, 0);

            var filterTapArea = new BoxView
            {
                Color = Color.Transparent,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
            Grid.SetColumn(filterTapArea, 1);
            var filterTapAreaTap = new TapGestureRecognizer();
            filterTapAreaTap.Tapped += OnFilterIcon_Tapped;
            filterTapArea.GestureRecognizers.Add(filterTapAreaTap);

            var filterButton = new ImageButton
            {
                Margin = new Thickness(10, 10, 20, 0),
                HeightRequest = 20,
                WidthRequest = 20,
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.Transparent
            };
            filterButton.SetDynamicResource(ImageButton.SourceProperty, "filterIcon");
            filterButton.SetDynamicResource(VisualElement.StyleProperty, "ImageButtonStyle");
            filterButton.Clicked += OnFilterIcon_Tapped;
            Grid.SetColumn(filterButton, 1);

            ToolbarList = new Grid
            {
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.Transparent,
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto } },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 50 },
                    new ColumnDefinition { Width = 50 }
                }
            };
            Grid.SetRow(ToolbarList, 0);
            ToolbarList.Children.Add(refreshButton);
            ToolbarList.Children.Add(filterTapArea);
            ToolbarList.Children.Add(filterButton);

            // Expense list
            var statusLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            statusLabel.SetBinding(Label.TextProperty, "PageStatusMessage");
            statusLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_gray_1");

            var statusGrid = new Grid { Padding = new Thickness(0, 30, 0, 10) };
            statusGrid.SetBinding(VisualElement.IsVisibleProperty, "IsHistoryAvailable");
            statusGrid.Children.Add(statusLabel);

            var footer = new StackLayout();
            footer.Children.Add(statusGrid);
            footer.Children.Add(new BoxView { HeightRequest = 0 });

            expenseList = new ListView
            {
                SeparatorVisibility = SeparatorVisibility.None,
                HasUnevenRows = true,
                IsGroupingEnabled = true
            };
            expenseList.SetDynamicResource(VisualElement.StyleProperty, "ListViewBackgroundColor");
            expenseList.SetBinding(ListView.ItemsSourceProperty, "SubmittedExpenses");
            expenseList.ItemTapped += Handle_ExpenseTapped;
            expenseList.GroupHeaderTemplate = new DataTemplate(CreateGroupHeaderTemplate);
            expenseList.ItemTemplate = new DataTemplate(CreateExpenseItemTemplate);
            expenseList.Footer = footer;

            var listContainer = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(listContainer, 1);
            listContainer.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackgroundColorPrimary");
            listContainer.Children.Add(expenseList);

            // Message shown when the profile does not allow mobile expenses
            var noProfileLabel = new Label
            {
                Text = "Your profile does not permit mobile expense creation. Please utilize the web version to proceed",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(10)
            };
            noProfileLabel.SetDynamicResource(VisualElement.StyleProperty, "NoDataLabel");

            var noProfileLayout = new StackLayout
            {
                Margin = new Thickness(10, 10, 10, 0),
                Padding = new Thickness(5, 5, 5, 5)
            };
            AbsoluteLayout.SetLayoutFlags(noProfileLayout, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(noProfileLayout, new Rectangle(0, 0, 1, 1));
            noProfileLayout.Children.Add(noProfileLabel);

            NoProfileGrid = new Grid { IsVisible = false };
            Grid.SetRow(NoProfileGrid, 1);
            NoProfileGrid.Children.Add(noProfileLayout);

            var pageGrid = new Grid
            {
                RowSpacing = 7,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                }
            };
            pageGrid.Children.Add(NavbarControl);
            pageGrid.Children.Add(ToolbarList);
            pageGrid.Children.Add(listContainer);
            pageGrid.Children.Add(NoProfileGrid);

            var busyIndicator = new OverlayActivityIndicator
            {
                HeightRequest = 50,
                WidthRequest = 50,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            busyIndicator.SetDynamicResource(ActivityIndicator.ColorProperty, "ThemeBrandColor");
            busyIndicator.SetBinding(VisualElement.IsVisibleProperty, "OperationInProgress");
            busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "OperationInProgress");

            More = new Image
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                HeightRequest = 50,
                Margin = MarginsAndPaddings.AddIconPadding
            };
            More.SetDynamicResource(Image.SourceProperty, "moreIcon");
            var createTap = new TapGestureRecognizer();
            createTap.Tapped += Handle_CreateClicked;
            More.GestureRecognizers.Add(createTap);

            var contentGrid = new Grid();
            contentGrid.Children.Add(pageGrid);
            contentGrid.Children.Add(busyIndicator);
            contentGrid.Children.Add(More);

            // Expense profile selection
            var profileSelectionBackground = new Grid { VerticalOptions = LayoutOptions.FillAndExpand };
            profileSelectionBackground.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor_Black");

            ProfileSelector = new ExpenseProfileSelector { VerticalOptions = LayoutOptions.Center };
            ProfileSelector.ProfileSelected += OnProfileSelected;
            ProfileSelector.ProfileSelectionCancelled += OnProfileSelectionCancelled;

            ProfileSelectionView = new Grid { IsVisible = false };
            ProfileSelectionView.Children.Add(profileSelectionBackground);
            ProfileSelectionView.Children.Add(ProfileSelector);

            // Template name dialog
            var nameSelectorBackground = new Grid { VerticalOptions = LayoutOptions.FillAndExpand };
            nameSelectorBackground.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor_Black");

            var nameTitleLabel = new Label
            {
                Text = "Name your template",
                Margin = new Thickness(0, 0, 0, 20)
            };
            nameTitleLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");

            _nameEntry = new EntryControl
            {
                Placeholder = "Name can not be empty",
                FontSize = 14,
                HeightRequest = 35
            };
            _nameEntry.SetDynamicResource(VisualElement.StyleProperty, "Entry_Normal");
            _nameEntry.SetDynamicResource(Entry.PlaceholderColorProperty, "LabelSnowWhite");
            _nameEntry.SetDynamicResource(EntryControl.LineColorProperty, "EntryLineColor");

            var doneLabel = new Label
            {
                Text = "Done",
                Margin = MarginsAndPaddings.ActionButtonMargins,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.End,
                FontSize = 14
            };
            doneLabel.SetDynamicResource(Label.TextColorProperty, "LabelBrandColor");
            var doneTap = new TapGestureRecognizer();
            doneTap.Tapped += OnProfileNameSelected;
            doneLabel.GestureRecognizers.Add(doneTap);

            var nameLayout = new StackLayout { Spacing = 5 };
            nameLayout.Children.Add(nameTitleLabel);
            nameLayout.Children.Add(_nameEntry);
            nameLayout.Children.Add(doneLabel);

            ProileNameSelectorFrame = new ShadowFrame
            {
                HasShadow = false,
                CornerRadius = 5f,
                IsClippedToBounds = true,
                Padding = new Thickness(30, 30, 30, 10),
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(25, -20, 25, 0),
                Content = nameLayout
            };
            ProileNameSelectorFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageHighlited");

            var nameSelectorGrid = new Grid();
            nameSelectorGrid.Children.Add(nameSelectorBackground);
            nameSelectorGrid.Children.Add(ProileNameSelectorFrame);

            ProfleNameSelector = new ScrollView
            {
                IsVisible = false,
                Opacity = 0,
                Content = nameSelectorGrid
            };

            var mainGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            mainGrid.SetDynamicResource(VisualElement.StyleProperty, "GridBackgroundColor_Primary");
            mainGrid.Children.Add(contentGrid);
            mainGrid.Children.Add(ProfileSelectionView);
            mainGrid.Children.Add(ProfleNameSelector);

            var mainLayout = new StackLayout();
            AbsoluteLayout.SetLayoutBounds(mainLayout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(mainLayout, AbsoluteLayoutFlags.All);
            mainLayout.Children.Add(mainGrid);

            // Rating popup
            var ratingTitleLabel = new Label
            {
                Text = "Please rate your experience!",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(5)
            };
            Grid.SetRow(ratingTitleLabel, 0);
            Grid.SetColumn(ratingTitleLabel, 0);
            Grid.SetColumnSpan(ratingTitleLabel, 2);
            ratingTitleLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
            ratingTitleLabel.SetDynamicResource(Label.TextColorProperty, "ThemeBrandColor");

            var likeGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(likeGrid, 1);
            Grid.SetColumn(likeGrid, 0);
            var likeTap = new TapGestureRecognizer();
            likeTap.Tapped += Grid_Tapped;
            likeGrid.GestureRecognizers.Add(likeTap);

            Imgliked = new Image { IsVisible = true };
            Imgliked.SetDynamicResource(Image.SourceProperty, "likedIcon");
            likeGrid.Children.Add(Imgliked);

            Imgliked_Colored = new Image { IsVisible = false };
            Imgliked_Colored.SetDynamicResource(Image.SourceProperty, "likedColorIcon");
            likeGrid.Children.Add(Imgliked_Colored);

            var dislikeGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(dislikeGrid, 1);
            Grid.SetColumn(dislikeGrid, 1);
            var dislikeTap = new TapGestureRecognizer();
            dislikeTap.Tapped += Grid_Tapped2;
            dislikeGrid.GestureRecognizers.Add(dislikeTap);

            ImgDislike = new Image { IsVisible = true };
            ImgDislike.SetDynamicResource(Image.SourceProperty, "dislikeIcon");
            dislikeGrid.Children.Add(ImgDislike);

            ImgDislike_Colored = new Image { IsVisible = false };
            ImgDislike_Colored.SetDynamicResource(Image.SourceProperty, "dislikeColorIcon");
            dislikeGrid.Children.Add(ImgDislike_Colored);

            EtComments = new EntryControl
            {
                Placeholder = "Your Comments",
                HeightRequest = 35,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(20, 10, 20, 0)
            };
            Grid.SetRow(EtComments, 2);
            Grid.SetColumn(EtComments, 0);
            Grid.SetColumnSpan(EtComments, 2);
            EtComments.SetDynamicResource(Entry.PlaceholderColorProperty, "LabelSnowWhite");
            EtComments.SetBinding(Entry.TextProperty, "Comments");
            EtComments.SetDynamicResource(VisualElement.StyleProperty, "Entry_Normal");
            EtComments.SetDynamicResource(EntryControl.LineColorProperty, "EntryLineColor");

            BtnOK = new Button
            {
                Text = "OK",
                Margin = new Thickness(5),
                WidthRequest = 80,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(BtnOK, 3);
            Grid.SetColumn(BtnOK, 0);
            Grid.SetColumnSpan(BtnOK, 2);
            BtnOK.SetDynamicResource(VisualElement.StyleProperty, "OKButtonStyle");

            var ratingBusyIndicator = new OverlayActivityIndicator
            {
                HeightRequest = 50,
                WidthRequest = 50,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(ratingBusyIndicator, 2);
            Grid.SetColumn(ratingBusyIndicator, 0);
            Grid.SetColumnSpan(ratingBusyIndicator, 2);
            ratingBusyIndicator.SetDynamicResource(ActivityIndicator.ColorProperty, "ThemeBrandColor");
            ratingBusyIndicator.SetBinding(VisualElement.IsVisibleProperty, "OperationInProgress");
            ratingBusyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "OperationInProgress");

            var ratingGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) }
                }
            };
            ratingGrid.Children.Add(ratingTitleLabel);
            ratingGrid.Children.Add(likeGrid);
            ratingGrid.Children.Add(dislikeGrid);
            ratingGrid.Children.Add(EtComments);
            ratingGrid.Children.Add(BtnOK);
            ratingGrid.Children.Add(ratingBusyIndicator);

            var ratingLayout = new CurvedLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            ratingLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageHighlited");
            ratingLayout.SetValue(CurvedLayout.CurvedCornerRadiusProperty, 5d);
            ratingLayout.Children.Add(ratingGrid);

            RatingPopUp = new ContentView
            {
                IsVisible = false,
                Padding = new Thickness(10, 20, 10, 0),
                Content = ratingLayout
            };
            AbsoluteLayout.SetLayoutBounds(RatingPopUp, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(RatingPopUp, AbsoluteLayoutFlags.All);
            RatingPopUp.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor_Black");

            var rootLayout = new AbsoluteLayout();
            rootLayout.Children.Add(mainLayout);
            rootLayout.Children.Add(RatingPopUp);

            Content = rootLayout;
        }
    }
}

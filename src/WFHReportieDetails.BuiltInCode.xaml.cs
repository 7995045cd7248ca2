/*
 * Builds the reportee details page in code: a chart header, a date-filtered grouped list, and a
 * hidden date-range popup.
 */
using Xamarin.Forms;

namespace JalveTo
{
    public partial class WFHReportieDetails : global::Xamarin.Forms.ContentPage
    {
        /// <summary>
        /// The popup is added to the root layout last, so it draws above the page once made
        /// visible.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private void InitializeComponent()
        {
            var colConverter = new SwipeFrameColorConv();
            var textColorConv = new DurationColorConv();
            var invertConverter = new NegateBooleanConverter();

            var resources = new ResourceDictionary();
            Resources = resources;
            resources.Add("ColConverter", colConverter);
            resources.Add("TextColorConv", textColorConv);
            resources.Add("cnvInvert", invertConverter);

            Title = "REPORTEE DETAILS";
            SetValue(global::Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            BackgroundColor = global::JalveTo.Style.BackgroundColor_Light;

            var rootLayout = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var pageStack = new StackLayout { Margin = new Thickness(0, 0, 0, 5) };
            AbsoluteLayout.SetLayoutBounds(pageStack, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(pageStack, AbsoluteLayoutFlags.All);

            var pageGrid = new Grid();
            AbsoluteLayout.SetLayoutBounds(pageGrid, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(pageGrid, AbsoluteLayoutFlags.All);
            pageGrid.RowDefinitions.Add(new RowDefinition
            {
                Height = Device.RuntimePlatform == Device.iOS
                    ? new GridLength(0.4, GridUnitType.Star)
                    : new GridLength(0.5, GridUnitType.Star)
            });
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            // Header: background image, chart area and user details
            var headerGrid = new Grid();
            Grid.SetRow(headerGrid, 0);

            Background = new Image
            {
                BackgroundColor = Color.Gray,
                Aspect = Aspect.AspectFill,
                Opacity = 1
            };
            Background.SetBinding(Image.SourceProperty, "Background");
            headerGrid.Children.Add(Background);

            var chartScroll = new ScrollView
            {
                IsClippedToBounds = true,
                Orientation = ScrollOrientation.Horizontal
            };

            stckChatbar = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(16, 5, 5, 5),
                BackgroundColor = new Color(0, 0, 0, 0.4),
                VerticalOptions = LayoutOptions.Fill
            };
            stckChatbar.SetBinding(VisualElement.IsVisibleProperty, new Binding("NoData", converter: invertConverter));
            AbsoluteLayout.SetLayoutFlags(stckChatbar, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(stckChatbar, new Rectangle(1, 1, 1, 1));

            mainGrid = new Grid
            {
                Margin = new Thickness(1),
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            AbsoluteLayout.SetLayoutFlags(mainGrid, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(mainGrid, new Rectangle(1, 1, 1, 1));
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(9.9, GridUnitType.Star) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.1, GridUnitType.Star) });

            lblYaxis = new Label
            {
                WidthRequest = 2,
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.Start,
                BackgroundColor = Color.WhiteSmoke
            };
            Grid.SetRow(lblYaxis, 0);
            lblYaxis.SetBinding(VisualElement.HeightRequestProperty, "yAxisLineItemHeight");
            Grid.SetRowSpan(lblYaxis, 2);
            mainGrid.Children.Add(lblYaxis);

            stckChat = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Color.Transparent
            };
            Grid.SetRow(stckChat, 0);
            Grid.SetRowSpan(stckChat, 2);
            AbsoluteLayout.SetLayoutFlags(stckChat, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(stckChat, new Rectangle(1, 1, 1, 1));
            Grid.SetColumnSpan(stckChat, 2);
            mainGrid.Children.Add(stckChat);

            lblxAxis = new Label
            {
                HeightRequest = 2,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.WhiteSmoke,
                Margin = new Thickness(0, 0, 0, 0)
            };
            Grid.SetRowSpan(lblxAxis, 2);
            Grid.SetColumn(lblxAxis, 0);
            Grid.SetColumnSpan(lblxAxis, 2);
            mainGrid.Children.Add(lblxAxis);

            stckDate = new StackLayout
            {
                HeightRequest = 25,
                Margin = new Thickness(0, 0, 5, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(stckDate, 0);
            AbsoluteLayout.SetLayoutFlags(stckDate, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(stckDate, new Rectangle(1, 1, 1, 1));
            Grid.SetRowSpan(stckDate, 2);
            Grid.SetColumnSpan(stckDate, 2);
            mainGrid.Children.Add(stckDate);

            stckChatbar.Children.Add(mainGrid);
            chartScroll.Content = stckChatbar;
            headerGrid.Children.Add(chartScroll);

            var userStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, -20, 0, 0),
                Padding = new Thickness(10, 20, 10, 10)
            };

            var photoStack = new StackLayout { HorizontalOptions = LayoutOptions.Center };
            var userPhoto = new CircularImage
            {
                Aspect = Aspect.AspectFill,
                Margin = new Thickness(10, 10, 5, 10),
                HeightRequest = 60,
                WidthRequest = 60,
                IsVisible = false
            };
            Grid.SetColumn(userPhoto, 0);
            userPhoto.SetBinding(Image.SourceProperty, "UserPhoto");
            userPhoto.SetBinding(CircularImage.ImgSourceProperty, "UserPhotoStream");
            photoStack.Children.Add(userPhoto);
            userStack.Children.Add(photoStack);

            var userNameLabel = new Label { HorizontalTextAlignment = TextAlignment.Center };
            userNameLabel.SetBinding(Label.TextProperty, "UserName");
            userNameLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Heading");
            userNameLabel.LineBreakMode = LineBreakMode.TailTruncation;
            userStack.Children.Add(userNameLabel);

            var userIdLabel = new Label { HorizontalTextAlignment = TextAlignment.Center };
            userIdLabel.SetBinding(Label.TextProperty, "UserId");
            userIdLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_norm");
            userIdLabel.IsVisible = false;
            userStack.Children.Add(userIdLabel);

            headerGrid.Children.Add(userStack);
            pageGrid.Children.Add(headerGrid);

            // Main view: date range selection and reportee list
            MainView = new Grid();
            Grid.SetRow(MainView, 1);

            var mainStack = new StackLayout();
            var listCard = new CurvedLayout
            {
                BackgroundColor = Color.White,
                Margin = new Thickness(10, 10, 10, 0),
                Padding = new Thickness(5, 5, 5, 5)
            };

            var dateRangeGrid = new Grid { Padding = new Thickness(5) };
            dateRangeGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            dateRangeGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            dateRangeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4, GridUnitType.Star) });
            dateRangeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(6, GridUnitType.Star) });

            var selectRangeLabel = new Label
            {
                Text = "Select Date Range",
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(selectRangeLabel, 0);
            Grid.SetColumn(selectRangeLabel, 0);
            selectRangeLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_black");
            dateRangeGrid.Children.Add(selectRangeLabel);

            lblDateRange = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(lblDateRange, 0);
            Grid.SetColumn(lblDateRange, 1);
            lblDateRange.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_gray");
            var dateRangeTap = new TapGestureRecognizer();
            dateRangeTap.Tapped += OnTappedCalender;
            lblDateRange.GestureRecognizers.Add(dateRangeTap);
            dateRangeGrid.Children.Add(lblDateRange);

            var calendarIcon = new Image
            {
                Source = ImageSource.FromFile("calender_icon.png"),
                HeightRequest = 20,
                WidthRequest = 20,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 0, 0, 10)
            };
            Grid.SetRow(calendarIcon, 0);
            Grid.SetColumn(calendarIcon, 1);
            var calendarIconTap = new TapGestureRecognizer();
            calendarIconTap.Tapped += OnTappedCalender;
            calendarIcon.GestureRecognizers.Add(calendarIconTap);
            dateRangeGrid.Children.Add(calendarIcon);

            listCard.Children.Add(dateRangeGrid);

            var noDataLabel = new Label { Text = "No Data Available" };
            noDataLabel.SetBinding(VisualElement.IsVisibleProperty, "NoData");
            noDataLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_gray_1");
            noDataLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
            noDataLabel.TextColor = Color.Gray;
            noDataLabel.HorizontalTextAlignment = TextAlignment.Center;
            noDataLabel.Margin = new Thickness(10);
            listCard.Children.Add(noDataLabel);

            reporteeList = new ListView
            {
                HasUnevenRows = true,
                VerticalOptions = LayoutOptions.Start,
                SeparatorVisibility = SeparatorVisibility.None,
                IsGroupingEnabled = true
            };
            reporteeList.ItemTapped += HistoryTappeed;
            var groupHeaderTemplate = new ReporteeGroupHeaderTemplate { root = this };
            reporteeList.GroupHeaderTemplate = new DataTemplate(groupHeaderTemplate.LoadDataTemplate);
            var itemTemplate = new ReporteeItemTemplate { root = this };
            reporteeList.ItemTemplate = new DataTemplate(itemTemplate.LoadDataTemplate);
            listCard.Children.Add(reporteeList);

            mainStack.Children.Add(listCard);
            MainView.Children.Add(mainStack);
            pageGrid.Children.Add(MainView);

            // No internet message
            var noInternetGrid = new Grid();
            Grid.SetRow(noInternetGrid, 1);
            noInternetGrid.SetBinding(VisualElement.IsVisibleProperty, "NoInternet");

            var noInternetCard = new CurvedLayout
            {
                BackgroundColor = Color.White,
                Margin = new Thickness(10, 10, 10, 0),
                Padding = new Thickness(5, 5, 5, 5)
            };
            var noInternetLabel = new Label { Text = "No Internet Available" };
            noInternetLabel.SetBinding(VisualElement.IsVisibleProperty, "NoInternet");
            noInternetLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_gray_1");
            noInternetLabel.VerticalOptions = LayoutOptions.Center;
            noInternetLabel.HorizontalTextAlignment = TextAlignment.Center;
            noInternetLabel.Margin = new Thickness(0, 30, 0, 10);
            noInternetCard.Children.Add(noInternetLabel);
            noInternetGrid.Children.Add(noInternetCard);
            pageGrid.Children.Add(noInternetGrid);

            Spinner = new ActivityIndicator();
            Grid.SetRowSpan(Spinner, 2);
            Spinner.SetBinding(ActivityIndicator.IsRunningProperty, "OperationInProgress");
            Spinner.SetBinding(VisualElement.IsVisibleProperty, "OperationInProgress");
            Spinner.Color = global::JalveTo.Style.BrandColor;
            Spinner.HorizontalOptions = LayoutOptions.Center;
            Spinner.VerticalOptions = LayoutOptions.Center;
            pageGrid.Children.Add(Spinner);

            pageStack.Children.Add(pageGrid);
            rootLayout.Children.Add(pageStack);

            // Date range popup
            AlertPopupView = new ContentView
            {
                BackgroundColor = Color.FromHex("#C0808080"),
                Padding = new Thickness(10, 0),
                IsVisible = false
            };
            AbsoluteLayout.SetLayoutBounds(AlertPopupView, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(AlertPopupView, AbsoluteLayoutFlags.All);

            var popupStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            var popupCard = new CurvedLayout
            {
                BackgroundColor = Color.White,
                Margin = new Thickness(20, 10, 20, 0),
                Padding = new Thickness(5, 5, 5, 5)
            };
            var popupContent = new StackLayout { Orientation = StackOrientation.Vertical };

            var popupGrid = new Grid { Padding = new Thickness(5, 5, 5, 5) };
            for (int row = 0; row < 6; row++)
            {
                popupGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }
            popupGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
            popupGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(6, GridUnitType.Star) });
            popupGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            var closeIcon = new Image
            {
                Source = ImageSource.FromFile("ic_action_Fail.png"),
                HeightRequest = 20,
                WidthRequest = 20,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(0, -5, -5, 10)
            };
            Grid.SetRow(closeIcon, 0);
            Grid.SetColumn(closeIcon, 0);
            Grid.SetColumnSpan(closeIcon, 3);
            var closeTap = new TapGestureRecognizer();
            closeTap.Tapped += btnClose_Clicked;
            closeIcon.GestureRecognizers.Add(closeTap);
            popupGrid.Children.Add(closeIcon);

            var startDateLabel = new Label
            {
                Text = "Start Date",
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(startDateLabel, 1);
            Grid.SetColumn(startDateLabel, 0);
            startDateLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_black");
            popupGrid.Children.Add(startDateLabel);

            startDatePicker = new DatePicker
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.End,
                BackgroundColor = Color.Transparent,
                Format = "dd/MM/yyyy"
            };
            Grid.SetRow(startDatePicker, 1);
            Grid.SetColumn(startDatePicker, 1);
            popupGrid.Children.Add(startDatePicker);

            var startDateArrow = new Image
            {
                Source = ImageSource.FromFile("downarrow.ico"),
                HeightRequest = 20,
                WidthRequest = 20,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(-1, 0, 0, 10)
            };
            Grid.SetRow(startDateArrow, 1);
            Grid.SetColumn(startDateArrow, 2);
            var startDateTap = new TapGestureRecognizer();
            startDateTap.Tapped += OnTappedStartDate;
            startDateArrow.GestureRecognizers.Add(startDateTap);
            popupGrid.Children.Add(startDateArrow);

            var endDateLabel = new Label
            {
                Text = "End Date",
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(endDateLabel, 2);
            Grid.SetColumn(endDateLabel, 0);
            endDateLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_black");
            popupGrid.Children.Add(endDateLabel);

            endDatePicker = new DatePicker
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.End,
                BackgroundColor = Color.Transparent,
                Format = "dd/MM/yyyy"
            };
            Grid.SetRow(endDatePicker, 2);
            Grid.SetColumn(endDatePicker, 1);
            popupGrid.Children.Add(endDatePicker);

            var endDateArrow = new Image
            {
                Source = ImageSource.FromFile("downarrow.ico"),
                HeightRequest = 20,
                WidthRequest = 20,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(-1, 0, 0, 10)
            };
            Grid.SetRow(endDateArrow, 2);
            Grid.SetColumn(endDateArrow, 2);
            var endDateTap = new TapGestureRecognizer();
            endDateTap.Tapped += OnTappedEndDate;
            endDateArrow.GestureRecognizers.Add(endDateTap);
            popupGrid.Children.Add(endDateArrow);

            var separatorLabel = new Label
            {
                HeightRequest = 2,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Gray,
                Margin = new Thickness(0, 0, 0, 0)
            };
            Grid.SetRow(separatorLabel, 4);
            Grid.SetColumn(separatorLabel, 0);
            Grid.SetColumnSpan(separatorLabel, 3);
            popupGrid.Children.Add(separatorLabel);

            var quickRangeStack = new StackLayout { Orientation = StackOrientation.Horizontal };
            Grid.SetRow(quickRangeStack, 3);
            Grid.SetColumn(quickRangeStack, 0);
            Grid.SetColumnSpan(quickRangeStack, 3);

            var oneWeekStack = new StackLayout
            {
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            btnOneWeek = new Label
            {
                Text = "One Week",
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontAttributes = FontAttributes.Bold,
                BackgroundColor = Color.Transparent,
                TextColor = Color.Blue
            };
            var oneWeekTap = new TapGestureRecognizer();
            oneWeekTap.Tapped += btnOneWeek_Clicked;
            btnOneWeek.GestureRecognizers.Add(oneWeekTap);
            oneWeekStack.Children.Add(btnOneWeek);
            oneWeekStack.Children.Add(new BoxView
            {
                BackgroundColor = Color.Blue,
                HeightRequest = 1,
                Margin = new Thickness(0, -8, 0, 0)
            });
            quickRangeStack.Children.Add(oneWeekStack);

            var oneMonthStack = new StackLayout
            {
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            btnOneMonth = new Label
            {
                Text = "One Month",
                VerticalOptions = LayoutOptions.Center,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                HorizontalOptions = LayoutOptions.End,
                FontAttributes = FontAttributes.Bold,
                BackgroundColor = Color.Transparent,
                TextColor = Color.Blue
            };
            var oneMonthTap = new TapGestureRecognizer();
            oneMonthTap.Tapped += btnOneMonth_Clicked;
            btnOneMonth.GestureRecognizers.Add(oneMonthTap);
            oneMonthStack.Children.Add(btnOneMonth);
            oneMonthStack.Children.Add(new BoxView
            {
                BackgroundColor = Color.Blue,
                HeightRequest = 1,
                Margin = new Thickness(0, -8, 0, 0)
            });
            quickRangeStack.Children.Add(oneMonthStack);
            popupGrid.Children.Add(quickRangeStack);

            var searchStack = new StackLayout { Orientation = StackOrientation.Horizontal };
            Grid.SetRow(searchStack, 5);
            Grid.SetColumn(searchStack, 0);
            Grid.SetColumnSpan(searchStack, 3);
            btnAlertSearch = new Label
            {
                Text = "Search",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontAttributes = FontAttributes.Bold,
                BackgroundColor = Color.Transparent,
                TextColor = global::JalveTo.Style.BrandColor
            };
            var searchTap = new TapGestureRecognizer();
            searchTap.Tapped += btnAlertSearch_Clicked;
            btnAlertSearch.GestureRecognizers.Add(searchTap);
            searchStack.Children.Add(btnAlertSearch);
            popupGrid.Children.Add(searchStack);

            popupContent.Children.Add(popupGrid);
            popupCard.Children.Add(popupContent);
            popupStack.Children.Add(popupCard);
            AlertPopupView.Content = popupStack;
            rootLayout.Children.Add(AlertPopupView);

            Content = rootLayout;
        }
    }
}

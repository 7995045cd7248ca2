using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Newtonsoft.Json;
using JalveTo.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WFHHistory : ContentPage
    {
        #region Fields

        ObservableCollection<MyWFHModel> MyView;
        List<MyWFHModel> MyWFHList = new List<MyWFHModel>();
        static bool isFromDatePickerFocused = false;
      

        #endregion
        #region Controls

        Image Background;
        Label lblDateRange;
        ListView LvWFH_History;
        Image More;
        ActivityIndicator Spinner;
        ContentView AlertPopupView;
        DatePicker startDatePicker;
        DatePicker endDatePicker;
        Label btnOneWeek;
        Label btnOneMonth;
        Label btnAlertSearch;
        ContentView Cancel_View;
        Label lblConfirmation;
        ActivityIndicator activityIndicator;
        Image imgLogo;
        Label lblMessageText;
        Label lblYes;
        Label lblNo;
        Button btnClose;

        #endregion
        #region Constructor

        public WFHHistory()
        {
            InitializeComponent();
            MyView = Config.BusinessLayer.GetMyWFH();
            LvWFH_History.ItemsSource = MyView;
            MyWFHList = MyView?.ToList();

            btnOneWeek.TextColor = Color.Blue;
        }


        void LvWFH_History_ItemTapped(Object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;
            var Vw = LvWFH_History.SelectedItem as MyWFHModel;
            var existingPages = Navigation.NavigationStack;
            string AppStatus = Vw.ApprovalStatus.ToLower().Trim();
            if (AppStatus == "pending")
            {
                Models.MyWFHModel.data = Vw;
                Navigation.RemovePage(existingPages[0]);
            }
            else if (AppStatus == "approved")
            {
                Config.BusinessLayer.ShowMessageAlert(Models.AppResource.NoPostApprovedCancellation, "Ok");
                (LvWFH_History as ListView).SelectedItem = null;
            }
            else
            {
                Config.BusinessLayer.ShowMessageAlert(Models.AppResource.CancelledCancellation, "Ok");
            }

        }


        async void OnTappedCalender(object sender, EventArgs e)
        {
            startDatePicker.IsVisible = false;
            endDatePicker.IsVisible = false;
            AlertPopupView.IsVisible = true;
        }
        async void OnTappedStartDate(object sender, EventArgs e)
        {
            isFromDatePickerFocused = true;
            startDatePicker.IsVisible = true;
            endDatePicker.IsVisible = false;
            btnOneMonth.TextColor = Color.Blue;
            btnOneWeek.TextColor = Color.Blue;

#if iOS
     startDatePicker.Focus();
#endif
        }

        async void OnTappedEndDate(object sender, EventArgs e)
        {
            isFromDatePickerFocused = false;
            startDatePicker.IsVisible = false;
            endDatePicker.IsVisible = true;
            btnOneMonth.TextColor = Color.Blue;
            btnOneWeek.TextColor = Color.Blue;

#if iOS
     endDatePicker.Focus();
#endif

        }
        void btnOneWeek_Clicked(object sender, EventArgs e)
        {
            btnOneWeek.TextColor = Color.Blue;
            btnOneMonth.TextColor = Color.Gray;
            startDatePicker.Date = System.DateTime.Now.AddDays(-7);
            endDatePicker.Date = System.DateTime.Now;
        }
        void btnOneMonth_Clicked(object sender, EventArgs e)
        {
            btnOneWeek.TextColor = Color.Gray;
            btnOneMonth.TextColor = Color.Blue;
            startDatePicker.Date = System.DateTime.Now.AddDays(-30);
            endDatePicker.Date = System.DateTime.Now;
        }

        void btnAlertSearch_Clicked(object sender, EventArgs e)
        {
            AlertPopupView.IsVisible = false;
            var startDate = ((DateTime)(startDatePicker.Date)).ToString("dd-MM-yyyy");
            var endDate = ((DateTime)(endDatePicker.Date)).ToString("dd-MM-yyyy");
            Models.AppResource.FromDate = startDate;
            Models.AppResource.ToDate = endDate;
            lblDateRange.Text = startDate + " " + "-" + " " + endDate;
            GetDataFromDateRangeFilter();

        }
        #endregion


        #region method:GetDataFromDateRangeFilter
        async void GetDataFromDateRangeFilter()
        {
            try
            {
                if (Application.Current.Properties.ContainsKey(Config.WFHRequestFilterKey))
                {
                    Application.Current.Properties.Remove(Config.WFHRequestFilterKey);
                }
                var WFHFilterModel = new Dictionary<string, string>
                {
                    { "serverUrl", Config.BusinessLayer.GetServerUrl() },
                    { "UserID", Config.BusinessLayer.GetCurrentUser() },
                    { "tnant", Config.BusinessLayer.GetTenantID() },
                    { "token", Config.BusinessLayer.GetAuthToken() },
                    { "NoInternet", Models.AppResource.NoInternet },
                    { "ErrorMessage", Models.AppResource.ErrorMessage },
                    { "StartDate", startDatePicker.Date.ToString("dd-MM-yyyy") },
                    { "EndDate", endDatePicker.Date.ToString("dd-MM-yyyy") }
                };
                var DataToPass = JsonConvert.SerializeObject(WFHFilterModel);
                Application.Current.Properties.Add(Config.WFHRequestFilterKey, DataToPass);
                await Application.Current.SavePropertiesAsync();
                MyWFHModel._filterWorker.RunWorkerAsync(argument: "Apply");
                startDatePicker.IsVisible = false;
                endDatePicker.IsVisible = false;
                btnOneMonth.TextColor = Color.Blue;
                btnOneWeek.TextColor = Color.Blue;
            }
            catch (Exception ex)
            {
                WriteLogFile(new string[] { ex.Message.ToString(), "MyWFHModel.cs - FilterMoreBtn Method", DateTime.Now.ToString("dd/MM/yyyy, hh:mm tt") });
                System.Diagnostics.Debug.WriteLine(ex.StackTrace);
            }
        }
        #endregion

        void Apply_Tapped(object sender, EventArgs e)
        {
            var existingPages = Navigation.NavigationStack;
            if (existingPages[0].ToString() == "JalveTo.LeavesHistory")
            {
                LeavesHistory LH = new LeavesHistory();
                Navigation.PushAsync(LH, false);
                Navigation.RemovePage(existingPages[0]);
            }
        }

        void btnClose_Clicked(object sender, EventArgs e)
        {
            Cancel_View.IsVisible = false;
        }

        void YesLabel_Clicked(object sender, EventArgs e)
        {
            Cancel_View.IsVisible = false;
            var existingPages = Navigation.NavigationStack;
            Navigation.RemovePage(existingPages[0]);

            var Vw = LvWFH_History.SelectedItem as MyWFHModel;
            lblConfirmation.Text = "Warining!";
            btnClose.IsVisible = true;
            if (Vw.Status == "Pending")
            {
                bool infobool = Config.BusinessLayer.CancelLeaveRequest(Vw.EntityID);
                if (infobool)
                {
                    MyWFHModel.AfterCancel(Vw);
                }
            }
            else
            {
                Config.BusinessLayer.ShowMessageAlert(Models.AppResource.ApprordRequestError, "Ok");
            }

        }

        void NoLabel_Clicked(object sender, EventArgs e)
        {
            Cancel_View.IsVisible = false;
        }

        #region Log Error Message
        public void WriteLogFile(string[] logMessage)
        {
        }
        #endregion



        #region Button Clicked Events

        void BtnCancelclose_Clicked(object sender, System.EventArgs e)
        {
            Cancel_View.IsVisible = false;
            var existingPages = Navigation.NavigationStack;
            Navigation.RemovePage(existingPages[0]);
        }
        #endregion

        #region Layout

        void InitializeComponent()
        {
            Resources = new ResourceDictionary();
            Resources.Add("cnvInvert", new NegateBooleanConverter());
            Title = "Work From Home History";
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            BackgroundColor = JalveTo.Style.BackgroundColor_Light;

            var rootLayout = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var mainStack = new StackLayout { Margin = new Thickness(0, 0, 0, 5) };
            AbsoluteLayout.SetLayoutBounds(mainStack, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(mainStack, AbsoluteLayoutFlags.All);

            var mainGrid = new Grid();
            AbsoluteLayout.SetLayoutBounds(mainGrid, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(mainGrid, AbsoluteLayoutFlags.All);
            mainGrid.RowDefinitions.Add(new RowDefinition
            {
                Height = Device.RuntimePlatform == Device.iOS ? new GridLength(0.4, GridUnitType.Star) : new GridLength(0.5, GridUnitType.Star)
            });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // Profile header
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

            var profileStack = new StackLayout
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
                WidthRequest = 60
            };
            Grid.SetColumn(userPhoto, 0);
            userPhoto.SetBinding(Image.SourceProperty, "UserPhoto");
            userPhoto.SetBinding(CircularImage.ImgSourceProperty, "UserPhotoStream");
            photoStack.Children.Add(userPhoto);
            profileStack.Children.Add(photoStack);

            var userName = new Label { HorizontalTextAlignment = TextAlignment.Center };
            userName.SetBinding(Label.TextProperty, "UserName");
            userName.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Heading");
            profileStack.Children.Add(userName);

            var userId = new Label { HorizontalTextAlignment = TextAlignment.Center };
            userId.SetBinding(Label.TextProperty, "UserId");
            userId.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_norm");
            profileStack.Children.Add(userId);
            headerGrid.Children.Add(profileStack);
            mainGrid.Children.Add(headerGrid);

            // History list
            var contentGrid = new Grid();
            Grid.SetRow(contentGrid, 1);
            var contentCard = new CurvedLayout
            {
                BackgroundColor = Color.White,
                Margin = new Thickness(10, 10, 10, 0),
                Padding = new Thickness(5)
            };
            var contentLayout = new AbsoluteLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            var listStack = new StackLayout();
            AbsoluteLayout.SetLayoutFlags(listStack, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(listStack, new Rectangle(0, 0, 1, 1));

            var dateRangeGrid = new Grid { Padding = new Thickness(5) };
            dateRangeGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            dateRangeGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            dateRangeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4, GridUnitType.Star) });
            dateRangeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(6, GridUnitType.Star) });

            var dateRangeCaption = new Label
            {
                Text = "Select Date Range",
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            dateRangeCaption.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_black");
            dateRangeGrid.Children.Add(dateRangeCaption, 0, 0);

            lblDateRange = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            lblDateRange.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_gray");
            var dateRangeTap = new TapGestureRecognizer();
            dateRangeTap.Tapped += OnTappedCalender;
            lblDateRange.GestureRecognizers.Add(dateRangeTap);
            dateRangeGrid.Children.Add(lblDateRange, 1, 0);

            var calendarIcon = new Image
            {
                Source = "calender_icon.png",
                HeightRequest = 20,
                WidthRequest = 20,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 0, 0, 10)
            };
            var calendarTap = new TapGestureRecognizer();
            calendarTap.Tapped += OnTappedCalender;
            calendarIcon.GestureRecognizers.Add(calendarTap);
            dateRangeGrid.Children.Add(calendarIcon, 1, 0);
            listStack.Children.Add(dateRangeGrid);

            var noDataLabel = new Label
            {
                Text = "No Data Available",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.Gray,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(10)
            };
            noDataLabel.SetBinding(VisualElement.IsVisibleProperty, "IsCountNull");
            noDataLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_gray_1");
            listStack.Children.Add(noDataLabel);

            var noDataImage = new Image
            {
                WidthRequest = 100,
                HeightRequest = 100,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(30)
            };
            noDataImage.SetBinding(VisualElement.IsVisibleProperty, "IsCountNull");
            noDataImage.SetBinding(Image.SourceProperty, new Binding("NoPendingImage", converter: (IValueConverter)Application.Current.Resources["Base64ToImage"]));
            listStack.Children.Add(noDataImage);

            LvWFH_History = new ListView
            {
                VerticalOptions = LayoutOptions.Start,
                HasUnevenRows = true
            };
            LvWFH_History.ItemTapped += LvWFH_History_ItemTapped;
            LvWFH_History.SetBinding(ListView.SeparatorColorProperty, "Seperatercolor");
            LvWFH_History.SetBinding(ListView.ItemsSourceProperty, "MyWFHList");
            var itemTemplateLoader = new HistoryItemTemplate();
            itemTemplateLoader.root = this;
            LvWFH_History.ItemTemplate = new DataTemplate(itemTemplateLoader.LoadDataTemplate);

            var footerStack = new StackLayout();
            var footerGrid = new Grid { Padding = new Thickness(0, 30, 0, 10) };
            var footerLabel = new Label
            {
                Text = "",
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            footerLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_gray_1");
            footerGrid.Children.Add(footerLabel);
            footerStack.Children.Add(footerGrid);
            footerStack.Children.Add(new BoxView { HeightRequest = 0 });
            LvWFH_History.Footer = footerStack;
            listStack.Children.Add(LvWFH_History);
            contentLayout.Children.Add(listStack);

            More = new Image
            {
                Source = "more.png",
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(0, 0, 5, 5),
                HeightRequest = 50
            };
            AbsoluteLayout.SetLayoutFlags(More, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(More, new Rectangle(1, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            var moreTap = new TapGestureRecognizer();
            moreTap.Tapped += Apply_Tapped;
            More.GestureRecognizers.Add(moreTap);
            contentLayout.Children.Add(More);
            contentCard.Children.Add(contentLayout);
            contentGrid.Children.Add(contentCard);
            mainGrid.Children.Add(contentGrid);

            // No internet notice
            var noInternetGrid = new Grid();
            Grid.SetRow(noInternetGrid, 1);
            noInternetGrid.SetBinding(VisualElement.IsVisibleProperty, "NoInternet");
            var noInternetCard = new CurvedLayout
            {
                BackgroundColor = Color.White,
                Margin = new Thickness(10, 10, 10, 0),
                Padding = new Thickness(5)
            };
            var noInternetLabel = new Label
            {
                Text = "No Internet Available",
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 30, 0, 10)
            };
            noInternetLabel.SetBinding(VisualElement.IsVisibleProperty, "NoInternet");
            noInternetLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_gray_1");
            noInternetCard.Children.Add(noInternetLabel);
            noInternetGrid.Children.Add(noInternetCard);
            mainGrid.Children.Add(noInternetGrid);

            Spinner = new ActivityIndicator
            {
                Color = JalveTo.Style.BrandColor,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRowSpan(Spinner, 2);
            Spinner.SetBinding(ActivityIndicator.IsRunningProperty, "OperationInProgress");
            Spinner.SetBinding(VisualElement.IsVisibleProperty, "OperationInProgress");
            mainGrid.Children.Add(Spinner);
            mainStack.Children.Add(mainGrid);
            rootLayout.Children.Add(mainStack);

            // Date range popup
            AlertPopupView = new ContentView
            {
                BackgroundColor = Color.FromHex("#C0808080"),
                Padding = new Thickness(10, 0),
                IsVisible = false
            };
            AbsoluteLayout.SetLayoutBounds(AlertPopupView, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(AlertPopupView, AbsoluteLayoutFlags.All);
            var alertOuterStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            var alertCard = new CurvedLayout
            {
                BackgroundColor = Color.White,
                Margin = new Thickness(20, 10, 20, 0),
                Padding = new Thickness(5)
            };
            var alertStack = new StackLayout { Orientation = StackOrientation.Vertical };
            var alertGrid = new Grid { Padding = new Thickness(5) };
            for (int row = 0; row < 6; row++)
            {
                alertGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }
            alertGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
            alertGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(6, GridUnitType.Star) });
            alertGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            var closeIcon = new Image
            {
                Source = "ic_action_Fail.png",
                HeightRequest = 20,
                WidthRequest = 20,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(0, -5, -5, 10)
            };
            Grid.SetColumnSpan(closeIcon, 3);
            var closeTap = new TapGestureRecognizer();
            closeTap.Tapped += btnClose_Clicked;
            closeIcon.GestureRecognizers.Add(closeTap);
            alertGrid.Children.Add(closeIcon, 0, 0);

            var startDateLabel = new Label
            {
                Text = "Start Date",
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            startDateLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_black");
            alertGrid.Children.Add(startDateLabel, 0, 1);

            startDatePicker = new DatePicker
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.End,
                BackgroundColor = Color.Transparent,
                Format = "dd/MM/yyyy"
            };
            alertGrid.Children.Add(startDatePicker, 1, 1);

            var startDateArrow = new Image
            {
                Source = "downarrow.ico",
                HeightRequest = 20,
                WidthRequest = 20,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(-1, 0, 0, 10)
            };
            var startDateTap = new TapGestureRecognizer();
            startDateTap.Tapped += OnTappedStartDate;
            startDateArrow.GestureRecognizers.Add(startDateTap);
            alertGrid.Children.Add(startDateArrow, 2, 1);

            var endDateLabel = new Label
            {
                Text = "End Date",
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            endDateLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_black");
            alertGrid.Children.Add(endDateLabel, 0, 2);

            endDatePicker = new DatePicker
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.End,
                BackgroundColor = Color.Transparent,
                Format = "dd/MM/yyyy"
            };
            alertGrid.Children.Add(endDatePicker, 1, 2);

            var endDateArrow = new Image
            {
                Source = "downarrow.ico",
                HeightRequest = 20,
                WidthRequest = 20,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(-1, 0, 0, 10)
            };
            var endDateTap = new TapGestureRecognizer();
            endDateTap.Tapped += OnTappedEndDate;
            endDateArrow.GestureRecognizers.Add(endDateTap);
            alertGrid.Children.Add(endDateArrow, 2, 2);

            var separatorLabel = new Label
            {
                HeightRequest = 2,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Gray,
                Margin = new Thickness(0)
            };
            Grid.SetColumnSpan(separatorLabel, 3);
            alertGrid.Children.Add(separatorLabel, 0, 4);

            var rangeStack = new StackLayout { Orientation = StackOrientation.Horizontal };
            Grid.SetColumnSpan(rangeStack, 3);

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
            rangeStack.Children.Add(oneWeekStack);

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
            rangeStack.Children.Add(oneMonthStack);
            alertGrid.Children.Add(rangeStack, 0, 3);

            var searchStack = new StackLayout { Orientation = StackOrientation.Horizontal };
            Grid.SetColumnSpan(searchStack, 3);
            btnAlertSearch = new Label
            {
                Text = "Search",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontAttributes = FontAttributes.Bold,
                BackgroundColor = Color.Transparent,
                TextColor = JalveTo.Style.BrandColor
            };
            var searchTap = new TapGestureRecognizer();
            searchTap.Tapped += btnAlertSearch_Clicked;
            btnAlertSearch.GestureRecognizers.Add(searchTap);
            searchStack.Children.Add(btnAlertSearch);
            alertGrid.Children.Add(searchStack, 0, 5);

            alertStack.Children.Add(alertGrid);
            alertCard.Children.Add(alertStack);
            alertOuterStack.Children.Add(alertCard);
            AlertPopupView.Content = alertOuterStack;
            rootLayout.Children.Add(AlertPopupView);

            // Cancel confirmation popup
            Cancel_View = new ContentView
            {
                BackgroundColor = Color.FromHex("#C0808080"),
                Padding = new Thickness(10, 0)
            };
            Cancel_View.SetBinding(VisualElement.IsVisibleProperty, "CancelPopup");
            AbsoluteLayout.SetLayoutBounds(Cancel_View, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(Cancel_View, AbsoluteLayoutFlags.All);
            var cancelOuterStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            var cancelCard = new CurvedLayout
            {
                BackgroundColor = Color.White,
                Margin = new Thickness(20, 10, 20, 0),
                Padding = new Thickness(5)
            };
            var cancelStack = new StackLayout { Orientation = StackOrientation.Vertical };
            var cancelGrid = new Grid();
            for (int row = 0; row < 4; row++)
            {
                cancelGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }
            cancelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            cancelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            lblConfirmation = new Label
            {
                Text = "Warning!",
                TextColor = Color.Black,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(0, 0, 1, 0)
            };
            lblConfirmation.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options");
            Grid.SetColumnSpan(lblConfirmation, 2);
            cancelGrid.Children.Add(lblConfirmation, 0, 0);

            activityIndicator = new ActivityIndicator
            {
                Margin = new Thickness(0, 2, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Color = JalveTo.Style.BrandColor,
                WidthRequest = 30,
                HeightRequest = 30,
                IsVisible = false
            };
            Grid.SetColumnSpan(activityIndicator, 2);
            cancelGrid.Children.Add(activityIndicator, 0, 1);

            imgLogo = new Image
            {
                IsVisible = false,
                HeightRequest = 30,
                WidthRequest = 30,
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 2, 0, 0)
            };
            Grid.SetColumnSpan(imgLogo, 2);
            cancelGrid.Children.Add(imgLogo, 0, 1);

            var cancelSeparator = new Label
            {
                BackgroundColor = Color.Gray,
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.Fill
            };
            Grid.SetColumnSpan(cancelSeparator, 2);
            cancelGrid.Children.Add(cancelSeparator, 0, 2);

            lblMessageText = new Label
            {
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                Text = "The selected Work from Home request will be cancelled. Do you want to continue?"
            };
            Grid.SetColumnSpan(lblMessageText, 2);
            cancelGrid.Children.Add(lblMessageText, 0, 3);
            cancelStack.Children.Add(cancelGrid);

            var answerStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            lblYes = new Label
            {
                Text = "YES",
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.End,
                FontAttributes = FontAttributes.Bold,
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(0, 0, 15, 10),
                TextColor = JalveTo.Style.BrandColor
            };
            var yesTap = new TapGestureRecognizer();
            yesTap.Tapped += YesLabel_Clicked;
            lblYes.GestureRecognizers.Add(yesTap);
            answerStack.Children.Add(lblYes);

            lblNo = new Label
            {
                Text = "NO",
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.End,
                FontAttributes = FontAttributes.Bold,
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(0, 0, 15, 10),
                TextColor = JalveTo.Style.BrandColor
            };
            var noTap = new TapGestureRecognizer();
            noTap.Tapped += NoLabel_Clicked;
            lblNo.GestureRecognizers.Add(noTap);
            answerStack.Children.Add(lblNo);

            btnClose = new Button
            {
                Text = "Close",
                IsVisible = false,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold,
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(0, 0, 15, 10),
                TextColor = JalveTo.Style.BrandColor
            };
            btnClose.Clicked += BtnCancelclose_Clicked;
            answerStack.Children.Add(btnClose);
            cancelStack.Children.Add(answerStack);

            cancelCard.Children.Add(cancelStack);
            cancelOuterStack.Children.Add(cancelCard);
            Cancel_View.Content = cancelOuterStack;
            rootLayout.Children.Add(Cancel_View);

            Content = rootLayout;
        }
        #endregion

    }
}

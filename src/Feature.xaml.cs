/*
 * Builds the work-from-home form in code, with bound flags such as ColorVisible and Doneview
 * showing or hiding its parts.
 */
using Xamarin.Forms;

namespace JalveTo
{
    public partial class ApplyWorkFromHome : ContentPage
    {
        /// <summary>
        /// The confirmation overlay starts hidden and stacks above the page grid.
        /// </summary>
        private void InitializeComponent()
        {
            var invertConverter = new NegateBooleanConverter();
            Resources = new ResourceDictionary { { "cnvInvert", invertConverter } };

            Title = "Work From Home";
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            BackgroundColor = Color.White;

            Frame CreateDot(float cornerRadius, double size, Color color) => new Frame
            {
                CornerRadius = cornerRadius,
                HeightRequest = size,
                WidthRequest = size,
                BackgroundColor = color,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0),
                HasShadow = false,
                Padding = new Thickness(0)
            };

            // Header with background picture and user details
            Background = new Image
            {
                BackgroundColor = Color.Gray,
                Aspect = Aspect.AspectFill,
                Opacity = 1
            };
            Background.SetBinding(Image.SourceProperty, "Background");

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

            var userNameLabel = new Label { HorizontalTextAlignment = TextAlignment.Center };
            userNameLabel.SetBinding(Label.TextProperty, "UserName");
            userNameLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Heading");

            var userIdLabel = new Label { HorizontalTextAlignment = TextAlignment.Center };
            userIdLabel.SetBinding(Label.TextProperty, "UserId");
            userIdLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_norm");

            var header = new Grid
            {
                Children =
                {
                    Background,
                    new StackLayout
                    {
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center,
                        Margin = new Thickness(0, -20, 0, 0),
                        Padding = new Thickness(10, 20, 10, 10),
                        Children =
                        {
                            new StackLayout { HorizontalOptions = LayoutOptions.Center, Children = { userPhoto } },
                            userNameLabel,
                            userIdLabel
                        }
                    }
                }
            };
            Grid.SetRow(header, 0);

            // Single day / multiple day selector
            var singleDayRing = new Grid
            {
                RowDefinitions = { new RowDefinition { Height = GridLength.Star } },
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star } },
                Children = { CreateDot(8, 16, Color.Gray), CreateDot(7, 14, JalveTo.Style.BackgroundColor_Light) }
            };
            singleDayRing.SetBinding(VisualElement.IsVisibleProperty, "ColorVisible");

            var singleDayDot = CreateDot(8, 16, JalveTo.Style.BrandColor);
            singleDayDot.SetBinding(VisualElement.IsVisibleProperty, new Binding("ColorVisible", converter: invertConverter));

            var singleDayLabel = new Label
            {
                Text = "Single Day",
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            singleDayLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_black_Normal");

            StSingleDay = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { singleDayRing, singleDayDot, singleDayLabel }
            };
            Grid.SetColumn(StSingleDay, 0);
            var singleDayTap = new TapGestureRecognizer();
            singleDayTap.Tapped += SingleColorTapped;
            StSingleDay.GestureRecognizers.Add(singleDayTap);

            var multipleDayRing = new Grid
            {
                RowDefinitions = { new RowDefinition { Height = GridLength.Star } },
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star } },
                Children = { CreateDot(8, 16, Color.Gray), CreateDot(7, 14, JalveTo.Style.BackgroundColor_Light) }
            };
            multipleDayRing.SetBinding(VisualElement.IsVisibleProperty, new Binding("ColorVisible", converter: invertConverter));

            var multipleDayDot = CreateDot(8, 16, JalveTo.Style.BrandColor);
            multipleDayDot.SetBinding(VisualElement.IsVisibleProperty, "ColorVisible");

            var multipleDayLabel = new Label
            {
                Text = "Multiple Day",
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            multipleDayLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_black_Normal");

            StMultipleDay = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { multipleDayRing, multipleDayDot, multipleDayLabel }
            };
            Grid.SetColumn(StMultipleDay, 1);
            var multipleDayTap = new TapGestureRecognizer();
            multipleDayTap.Tapped += MultiColorTappedTapped;
            StMultipleDay.GestureRecognizers.Add(multipleDayTap);

            var dayTypeGrid = new Grid
            {
                Margin = new Thickness(5),
                IsVisible = false,
                RowDefinitions = { new RowDefinition { Height = GridLength.Star } },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) }
                },
                Children = { StSingleDay, StMultipleDay }
            };
            Grid.SetRow(dayTypeGrid, 0);

            // Start and end dates
            var startDateLabel = new Label
            {
                Text = "Start Date",
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(startDateLabel, 0);
            Grid.SetColumn(startDateLabel, 0);
            startDateLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_gray");
            startDateLabel.SetBinding(VisualElement.IsVisibleProperty, "ColorVisible");

            var dateLabel = new Label
            {
                Text = "Date",
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(dateLabel, 0);
            Grid.SetColumn(dateLabel, 0);
            dateLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_gray");
            dateLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ColorVisible", converter: invertConverter));

            var startIcon = new Image
            {
                Margin = new Thickness(5),
                Source = "CalenderIcon.png",
                HeightRequest = 50,
                WidthRequest = 50,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(startIcon, 1);

            DP_Start = new DatePicker { IsVisible = false };
            DP_Start.Unfocused += DP_From_Unfocused;
            DP_Start.DateSelected += DatePicker_DateSelected;
            Grid.SetColumnSpan(DP_Start, 2);

            var startDateText = new Label
            {
                Margin = new Thickness(10),
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            startDateText.SetBinding(VisualElement.IsVisibleProperty, "VisibleControlFrom");
            startDateText.SetBinding(Label.TextProperty, "From_Date");

            Calender_Start = new Frame
            {
                CornerRadius = 5,
                Margin = new Thickness(1),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness(0),
                Content = new Grid
                {
                    RowDefinitions = { new RowDefinition { Height = GridLength.Star } },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(80, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(20, GridUnitType.Star) }
                    },
                    Children = { startIcon, DP_Start, startDateText }
                }
            };
            Grid.SetRow(Calender_Start, 1);
            Grid.SetColumn(Calender_Start, 0);
            var startTap = new TapGestureRecognizer();
            startTap.Tapped += StartTapped;
            Calender_Start.GestureRecognizers.Add(startTap);

            StCalender_Start = new Frame
            {
                CornerRadius = 5,
                Margin = new Thickness(0, 0, 10, 0),
                BackgroundColor = Color.Gray,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness(0),
                Content = Calender_Start
            };
            Grid.SetRow(StCalender_Start, 1);
            Grid.SetColumn(StCalender_Start, 0);

            var endDateLabel = new Label
            {
                Text = "End Date",
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(endDateLabel, 0);
            Grid.SetColumn(endDateLabel, 1);
            endDateLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_gray");
            endDateLabel.SetBinding(VisualElement.IsVisibleProperty, "ColorVisible");

            var endIcon = new Image
            {
                Margin = new Thickness(5),
                Source = "CalenderIcon.png",
                HeightRequest = 50,
                WidthRequest = 50,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(endIcon, 1);

            DP_End = new DatePicker { IsVisible = false };
            DP_End.Unfocused += DP_To_Unfocused;
            DP_End.DateSelected += DatePicker_DateSelected2;
            Grid.SetColumnSpan(DP_End, 2);

            var endDateText = new Label
            {
                Margin = new Thickness(10),
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            endDateText.SetBinding(VisualElement.IsVisibleProperty, "VisibleControlTo");
            endDateText.SetBinding(Label.TextProperty, "To_Date");

            Calender_End = new CurvedLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 0, 10, 0)
            };
            Grid.SetRow(Calender_End, 1);
            Grid.SetColumn(Calender_End, 1);
            Calender_End.SetBinding(VisualElement.IsVisibleProperty, "ColorVisible");
            Calender_End.SetValue(CurvedLayout.CurvedCornerRadiusProperty, 5d);
            Calender_End.SetValue(CurvedLayout.HasStrokeProperty, true);
            Calender_End.SetValue(CurvedLayout.StrokeColorProperty, Color.LightGray);
            var endTap = new TapGestureRecognizer();
            endTap.Tapped += EndTapped;
            Calender_End.GestureRecognizers.Add(endTap);
            Calender_End.Children.Add(new Grid
            {
                RowDefinitions = { new RowDefinition { Height = GridLength.Star } },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(80, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(20, GridUnitType.Star) }
                },
                Children = { endIcon, DP_End, endDateText }
            });

            var datesGrid = new Grid
            {
                Margin = new Thickness(5, 0, 0, 0),
                Children =
                {
                    new Grid
                    {
                        RowDefinitions =
                        {
                            new RowDefinition { Height = new GridLength(40) },
                            new RowDefinition { Height = new GridLength(40) }
                        },
                        ColumnDefinitions =
                        {
                            new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) },
                            new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) }
                        },
                        Children = { startDateLabel, dateLabel, StCalender_Start, endDateLabel, Calender_End }
                    }
                }
            };
            Grid.SetRow(datesGrid, 1);

            // Comments
            var commentsLabel = new Label
            {
                Text = "Comments",
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(commentsLabel, 0);
            commentsLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_gray");

            Et_Comments = new CustomEntry
            {
                IsVisible = false,
                Placeholder = "Enter your comments",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 80,
                BackgroundColor = Color.White,
                MaxLength = 5000
            };
            Et_Comments.Focused += Handle_Focused;
            Et_Comments.Unfocused += Handle_Unfocused;
            Et_Comments.SetBinding(VisualElement.IsEnabledProperty, new Binding("Popenabled", converter: invertConverter));

            Et_Comments2 = new CustomFeedbackEditor
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 80,
                Margin = new Thickness(5),
                BackgroundColor = Color.White,
                MaxLength = 5000
            };
            Et_Comments2.SetValue(CustomFeedbackEditor.PlaceholderProperty, "Enter your comments");
            Et_Comments2.SetBinding(VisualElement.IsEnabledProperty, new Binding("Popenabled", converter: invertConverter));

            st2comments = new Frame
            {
                CornerRadius = 5,
                Margin = new Thickness(1),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Fill,
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness(0),
                Content = new Grid { Children = { Et_Comments, Et_Comments2 } }
            };
            Grid.SetRow(st2comments, 1);

            st_comments = new Frame
            {
                CornerRadius = 5,
                Margin = new Thickness(0, 0, 10, 0),
                BackgroundColor = Color.Gray,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness(0),
                Content = st2comments
            };
            Grid.SetRow(st_comments, 1);

            var commentsGrid = new Grid
            {
                Margin = new Thickness(5, -10, 0, 0),
                Children =
                {
                    new Grid
                    {
                        RowDefinitions =
                        {
                            new RowDefinition { Height = new GridLength(35) },
                            new RowDefinition { Height = GridLength.Auto }
                        },
                        ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star } },
                        Children = { commentsLabel, st_comments }
                    }
                }
            };
            Grid.SetRow(commentsGrid, 2);

            var submitButton = new Button
            {
                CornerRadius = 5,
                Text = "Submit",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                BackgroundColor = JalveTo.Style.BrandColor,
                TextColor = Color.White,
                Margin = new Thickness(10, 20, 10, 10)
            };
            Grid.SetRow(submitButton, 3);
            submitButton.SetBinding(VisualElement.IsEnabledProperty, new Binding("OperationInProgress", converter: invertConverter));
            submitButton.Clicked += SubmitClicked;

            MainView = new ScrollView
            {
                Content = new Grid
                {
                    Margin = new Thickness(5),
                    BackgroundColor = Color.White,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = new GridLength(50, GridUnitType.Star) },
                        new RowDefinition { Height = GridLength.Auto }
                    },
                    ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star } },
                    Children = { dayTypeGrid, datesGrid, commentsGrid, submitButton }
                }
            };
            Grid.SetRow(MainView, 1);
            MainView.SetBinding(VisualElement.IsVisibleProperty, new Binding("Doneview", converter: invertConverter));

            // Result view
            var resultLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 0, 0, 20)
            };
            resultLabel.SetBinding(Label.TextProperty, "Result");
            resultLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Heading_black");

            BtnDone = new Button
            {
                Text = "Done",
                VerticalOptions = LayoutOptions.End,
                BackgroundColor = JalveTo.Style.BrandColor,
                TextColor = Color.White
            };
            BtnDone.Clicked += DoneClicked;
            BtnDone.SetDynamicResource(Button.FontFamilyProperty, "FontFamilyNameNormal");

            var doneCard = new CurvedLayout
            {
                Padding = new Thickness(5),
                Margin = new Thickness(10, 10, 10, 0),
                BackgroundColor = Color.White
            };
            doneCard.Children.Add(resultLabel);
            doneCard.Children.Add(BtnDone);

            DoneView = new Grid { Children = { doneCard } };
            Grid.SetRow(DoneView, 1);
            DoneView.SetBinding(VisualElement.IsVisibleProperty, "Doneview");

            // No internet notice
            var noInternetLabel = new Label
            {
                Text = "No Internet Available",
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 30, 0, 10)
            };
            noInternetLabel.SetBinding(VisualElement.IsVisibleProperty, "NoInternet");
            noInternetLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_gray_1");

            var noInternetCard = new CurvedLayout
            {
                BackgroundColor = Color.White,
                Margin = new Thickness(10, 10, 10, 0),
                Padding = new Thickness(5, 5, 5, 5)
            };
            noInternetCard.Children.Add(noInternetLabel);

            var noInternetView = new Grid { Children = { noInternetCard } };
            Grid.SetRow(noInternetView, 1);
            noInternetView.SetBinding(VisualElement.IsVisibleProperty, "NoInternet");

            Spinner = new ActivityIndicator
            {
                Color = JalveTo.Style.BrandColor,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRowSpan(Spinner, 2);
            Spinner.SetBinding(ActivityIndicator.IsRunningProperty, "OperationInProgress");
            Spinner.SetBinding(VisualElement.IsVisibleProperty, "OperationInProgress");

            var pageGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition
                    {
                        Height = Device.RuntimePlatform == Device.iOS
                            ? new GridLength(0.4, GridUnitType.Star)
                            : new GridLength(0.5, GridUnitType.Star)
                    },
                    new RowDefinition { Height = GridLength.Star }
                },
                Children = { header, MainView, DoneView, noInternetView, Spinner }
            };

            var mainLayout = new StackLayout { Children = { pageGrid } };
            AbsoluteLayout.SetLayoutBounds(mainLayout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(mainLayout, AbsoluteLayoutFlags.All);

            // Submission confirmation overlay
            var confirmationTitle = new Label
            {
                Text = "Submission Confirmation",
                TextColor = JalveTo.Style.BrandColor,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 0, 0, 0)
            };
            confirmationTitle.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options");

            var separator = new Label
            {
                BackgroundColor = Color.Gray,
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(separator, 1);

            lblSubmissionContent = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                LineBreakMode = LineBreakMode.WordWrap,
                Margin = new Thickness(5, 0, 0, 5)
            };

            btnSubmit = new Button
            {
                Text = "Accept & Submit",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontAttributes = FontAttributes.Bold,
                BackgroundColor = JalveTo.Style.BrandColor,
                TextColor = Color.White
            };
            Grid.SetColumn(btnSubmit, 0);
            btnSubmit.Clicked += BtnSubmit_Clicked;

            btnCancel = new Button
            {
                Text = "Cancel",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontAttributes = FontAttributes.Bold,
                BackgroundColor = JalveTo.Style.BrandColor,
                TextColor = Color.White
            };
            Grid.SetColumn(btnCancel, 1);
            btnCancel.Clicked += BtnCancel_Clicked;

            var confirmationCard = new CurvedLayout
            {
                BackgroundColor = Color.White,
                Margin = new Thickness(20, 10, 20, 0),
                Padding = new Thickness(5, 5, 5, 5)
            };
            confirmationCard.Children.Add(new ScrollView
            {
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Children =
                    {
                        new Grid
                        {
                            RowDefinitions =
                            {
                                new RowDefinition { Height = GridLength.Auto },
                                new RowDefinition { Height = GridLength.Auto }
                            },
                            Children = { confirmationTitle, separator }
                        },
                        lblSubmissionContent,
                        new Grid
                        {
                            RowDefinitions = { new RowDefinition { Height = GridLength.Auto } },
                            ColumnDefinitions =
                            {
                                new ColumnDefinition { Width = new GridLength(65, GridUnitType.Star) },
                                new ColumnDefinition { Width = new GridLength(35, GridUnitType.Star) }
                            },
                            Children = { btnSubmit, btnCancel }
                        }
                    }
                }
            });

            overlay = new ContentView
            {
                IsVisible = false,
                Padding = new Thickness(10, 0),
                Content = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Children = { confirmationCard }
                }
            };
            AbsoluteLayout.SetLayoutBounds(overlay, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(overlay, AbsoluteLayoutFlags.All);

            Content = new AbsoluteLayout { Children = { mainLayout, overlay } };
        }
    }
}

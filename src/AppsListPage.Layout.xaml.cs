/*
 * Builds the page's view tree in code. A background image sits under a two-row grid: a news
 * carousel on top and the bound apps list below, with a loading panel spanning both rows. A hidden
 * update dialog lies over everything in an absolute layout. Content comes from bindings, and taps
 * go to handlers elsewhere in the partial class.
 */
using System;
using JalveTo.ViewModels;
using JalveTo.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
	[XamlFilePath("Views\\AppsListPage.xaml")]
    public partial class AppsListPage : ContentPage
    {
        // The elements InitializeComponent builds and the page's code uses.
        private AppsListPage root;
        private Grid innerGrid, mainGrid;
        private CarouselView cv;
        private StackLayout Indicators, Indicators2, StFooter;
        private Frame a, b, c, d, E;
        private Label Your_Apps_Label, View_All_Button, comingsoon_label, lblVersion, lblUpdateDescription, lblCancel;
        private CustomListView list;
        private Image dia, imgLogo;
        private ActivityIndicator Spinner;
        private ContentView overlay;

        /// <summary>
        /// Assigns every field above, so it must run before any other code uses them.
        /// </summary>
        private void InitializeComponent()
        {
            root = this;
            BackgroundColor = Color.Gray;

            var backgroundImage = new Image { Aspect = Aspect.AspectFill };
            backgroundImage.SetBinding(Image.SourceProperty, "Background");

            innerGrid = new Grid();
            innerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.4, GridUnitType.Star) });
            innerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // Top news carousel
            cv = new CarouselView();
            cv.SetBinding(ItemsView.ItemsSourceProperty, "TopNews");
            cv.ItemTemplate = new DataTemplate(LoadTopNewsTemplate);

            var carouselGrid = new Grid { Padding = new Thickness(10, 10, 10, 5) };
            Grid.SetRow(carouselGrid, 0);
            carouselGrid.Children.Add(cv);
            innerGrid.Children.Add(carouselGrid);

            // Placeholder shown over the carousel
            var dummyImage = new Image
            {
                Source = ImageSource.FromFile("Hamburger_logo.png"),
                Aspect = Aspect.AspectFill
            };
            dummyImage.SetBinding(VisualElement.IsVisibleProperty, "ShowDummyImage");

            var dummyBackground = new StackLayout
            {
                BackgroundColor = Color.Gray,
                Opacity = 0.1,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            dummyBackground.Children.Add(dummyImage);

            var dummyLayout = new StackLayout { Padding = new Thickness(10, 10, 10, 5) };
            Grid.SetRow(dummyLayout, 0);
            dummyLayout.SetBinding(VisualElement.IsVisibleProperty, "IsCarouselVisible");
            dummyLayout.SetBinding(VisualElement.IsEnabledProperty, "IsCarouselVisible");
            dummyLayout.Children.Add(dummyBackground);
            innerGrid.Children.Add(dummyLayout);

            // Main grid with the apps list
            mainGrid = new Grid
            {
                ColumnSpacing = 10,
                Padding = new Thickness(10, 0, 10, 10)
            };
            Grid.SetRow(mainGrid, 1);
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(35) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            Indicators = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = 4,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetColumnSpan(Indicators, 2);
            Indicators.SetBinding(VisualElement.IsVisibleProperty, "ShowIndicators");

            a = new Frame { CornerRadius = 2f, HeightRequest = 4, WidthRequest = 4, BackgroundColor = Color.Red, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, Margin = new Thickness(0), Padding = new Thickness(0) };
            Grid.SetColumn(a, 0);
            Indicators.Children.Add(a);

            b = new Frame { CornerRadius = 2f, HeightRequest = 4, WidthRequest = 4, BackgroundColor = Color.Red, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, Margin = new Thickness(0), Padding = new Thickness(0) };
            Grid.SetColumn(b, 0);
            Indicators.Children.Add(b);

            c = new Frame { CornerRadius = 2f, HeightRequest = 4, WidthRequest = 4, BackgroundColor = Color.Red, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, Margin = new Thickness(0), Padding = new Thickness(0) };
            Grid.SetColumn(c, 0);
            Indicators.Children.Add(c);

            mainGrid.Children.Add(Indicators);

            Indicators2 = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = 4,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetColumnSpan(Indicators2, 2);
            Indicators2.SetBinding(VisualElement.IsVisibleProperty, "ShowIndicators2");

            d = new Frame { CornerRadius = 2f, HeightRequest = 4, WidthRequest = 4, BackgroundColor = Color.Red, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, Margin = new Thickness(0), Padding = new Thickness(0) };
            Grid.SetColumn(d, 0);
            Indicators2.Children.Add(d);

            E = new Frame { CornerRadius = 2f, HeightRequest = 4, WidthRequest = 4, BackgroundColor = Color.Red, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, Margin = new Thickness(0), Padding = new Thickness(0) };
            Grid.SetColumn(E, 0);
            Indicators2.Children.Add(E);

            mainGrid.Children.Add(Indicators2);

            Your_Apps_Label = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(Your_Apps_Label, 0);
            Grid.SetColumn(Your_Apps_Label, 0);
            Your_Apps_Label.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Details");
            mainGrid.Children.Add(Your_Apps_Label);

            View_All_Button = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(View_All_Button, 0);
            Grid.SetColumn(View_All_Button, 1);
            View_All_Button.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Details");
            View_All_Button.FontAttributes = FontAttributes.Bold;
            View_All_Button.IsVisible = false;
            mainGrid.Children.Add(View_All_Button);

            var listHostGrid = new Grid { HorizontalOptions = LayoutOptions.End };
            Grid.SetRow(listHostGrid, 1);
            Grid.SetColumn(listHostGrid, 0);
            Grid.SetColumnSpan(listHostGrid, 2);

            var listGrid = new Grid();
            listGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            listGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            listGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            list = new CustomListView();
            list.SetBinding(ListView.ItemsSourceProperty, "Collection");
            list.HasUnevenRows = true;
            list.VerticalOptions = LayoutOptions.Start;
            list.BackgroundColor = Color.Transparent;
            list.SeparatorVisibility = SeparatorVisibility.None;
            list.ItemTapped += listSelected;
            list.IsPullToRefreshEnabled = true;
            list.SetBinding(ListView.RefreshCommandProperty, "RefreshCommand");
            list.SetBinding(ListView.IsRefreshingProperty, "RefreshValue");
            list.SetValue(CustomListView.IsAppListViewEnabledProperty, true);
            Grid.SetRow(list, 0);
            Grid.SetColumn(list, 0);
            Grid.SetColumnSpan(list, 2);
            list.ItemTemplate = CreateAppItemTemplate();

            // Footer with upcoming apps
            StFooter = new StackLayout
            {
                Margin = new Thickness(0, 0, 0, 5),
                IsVisible = false,
                HeightRequest = 1
            };

            comingsoon_label = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.End
            };
            comingsoon_label.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Details");
            StFooter.Children.Add(comingsoon_label);

            var comingSoonList = new ListView();
            comingSoonList.SetBinding(ListView.ItemsSourceProperty, new Binding("BindingContext.ComingsoonCollection", source: this));
            comingSoonList.HasUnevenRows = true;
            comingSoonList.VerticalOptions = LayoutOptions.Start;
            comingSoonList.BackgroundColor = Color.Transparent;
            comingSoonList.SeparatorVisibility = SeparatorVisibility.None;
            comingSoonList.IsEnabled = false;
            comingSoonList.ItemTemplate = new DataTemplate(LoadComingSoonTemplate);
            StFooter.Children.Add(comingSoonList);

            list.Footer = StFooter;
            listGrid.Children.Add(list);

            dia = new Image
            {
                Source = ImageSource.FromFile("diaImage.png"),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(0, 0, 20, 10),
                HeightRequest = 50
            };
            Grid.SetRow(dia, 0);
            Grid.SetColumn(dia, 1);
            listGrid.Children.Add(dia);

            listHostGrid.Children.Add(listGrid);
            mainGrid.Children.Add(listHostGrid);
            innerGrid.Children.Add(mainGrid);

            // Loading indicator
            var progressGrid = new Grid();
            Grid.SetRowSpan(progressGrid, 2);
            progressGrid.SetBinding(VisualElement.IsVisibleProperty, "OperationInProgress");

            var progressLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Center
            };

            var progressLabel = new Label
            {
                Text = "Retrieving your data...",
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.White
            };
            progressLayout.Children.Add(progressLabel);

            Spinner = new ActivityIndicator { VerticalOptions = LayoutOptions.Center };
            Spinner.SetBinding(VisualElement.IsVisibleProperty, "OperationInProgress");
            Spinner.SetBinding(ActivityIndicator.IsRunningProperty, "OperationInProgress");
            Spinner.Color = JalveTo.Style.BrandColor;
            progressLayout.Children.Add(Spinner);

            progressGrid.Children.Add(progressLayout);
            innerGrid.Children.Add(progressGrid);

            var pageGrid = new Grid();
            pageGrid.Children.Add(backgroundImage);
            pageGrid.Children.Add(innerGrid);

            var pageLayout = new StackLayout();
            AbsoluteLayout.SetLayoutBounds(pageLayout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(pageLayout, AbsoluteLayoutFlags.All);
            pageLayout.Children.Add(pageGrid);

            var absoluteLayout = new AbsoluteLayout();
            absoluteLayout.Children.Add(pageLayout);

            // New version overlay
            overlay = new ContentView
            {
                IsVisible = false,
                Padding = new Thickness(10, 0)
            };
            AbsoluteLayout.SetLayoutBounds(overlay, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(overlay, AbsoluteLayoutFlags.All);
            var overlayTap = new TapGestureRecognizer();
            overlayTap.Tapped += TapGestureRecognizer_Tapped;
            overlay.GestureRecognizers.Add(overlayTap);

            var overlayLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            var dialog = new CurvedLayout
            {
                BackgroundColor = Color.White,
                Margin = new Thickness(20, 10, 20, 0),
                Padding = new Thickness(5, 5, 5, 5)
            };

            var dialogContent = new StackLayout { Orientation = StackOrientation.Vertical };

            var headerGrid = new Grid();
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            imgLogo = new Image
            {
                Source = ImageSource.FromFile("logo.png"),
                HeightRequest = 40,
                WidthRequest = 40,
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            headerGrid.Children.Add(imgLogo);

            var titleLabel = new Label
            {
                Text = "New version available",
                TextColor = Color.Black,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(titleLabel, 1);
            titleLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options");
            titleLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            titleLabel.HorizontalTextAlignment = TextAlignment.Center;
            titleLabel.Margin = new Thickness(0, 0, 0, 0);
            headerGrid.Children.Add(titleLabel);

            var separator = new Label
            {
                BackgroundColor = Color.Gray,
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.Fill
            };
            Grid.SetRow(separator, 1);
            Grid.SetColumn(separator, 0);
            Grid.SetColumnSpan(separator, 2);
            headerGrid.Children.Add(separator);

            dialogContent.Children.Add(headerGrid);

            lblVersion = new Label
            {
                Text = "WHAT'S NEW (Version 3.0)",
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                LineBreakMode = LineBreakMode.WordWrap,
                Margin = new Thickness(5, 0, 0, 5)
            };
            dialogContent.Children.Add(lblVersion);

            lblUpdateDescription = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
            };
            lblUpdateDescription.SetBinding(Label.FormattedTextProperty, "VersionDescription", BindingMode.TwoWay);
            lblUpdateDescription.VerticalOptions = LayoutOptions.Center;
            lblUpdateDescription.HorizontalTextAlignment = TextAlignment.Start;
            lblUpdateDescription.LineBreakMode = LineBreakMode.WordWrap;
            lblUpdateDescription.Margin = new Thickness(0, 0, 0, 5);
            dialogContent.Children.Add(lblUpdateDescription);

            var buttonsLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };

            lblCancel = new Label
            {
                Text = "NO,THANKS",
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.End,
                FontAttributes = FontAttributes.Bold,
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(0, 0, 15, 10),
                TextColor = JalveTo.Style.BrandColor
            };
            var cancelTap = new TapGestureRecognizer();
            cancelTap.Tapped += CancelButton_Clicked;
            lblCancel.GestureRecognizers.Add(cancelTap);
            buttonsLayout.Children.Add(lblCancel);

            var updateLabel = new Label
            {
                Text = "UPDATE",
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.End,
                FontAttributes = FontAttributes.Bold,
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(0, 0, 15, 10),
                TextColor = JalveTo.Style.BrandColor
            };
            var updateTap = new TapGestureRecognizer();
            updateTap.Tapped += UpdateButton_Clicked;
            updateLabel.GestureRecognizers.Add(updateTap);
            buttonsLayout.Children.Add(updateLabel);

            dialogContent.Children.Add(buttonsLayout);
            dialog.Children.Add(dialogContent);
            overlayLayout.Children.Add(dialog);
            overlay.Content = overlayLayout;
            absoluteLayout.Children.Add(overlay);

            Content = absoluteLayout;
        }

        /// <summary>
        /// A top news picture; a tap opens the news (OnTap).
        /// </summary>
        private object LoadTopNewsTemplate()
        {
            var image = new Image { Aspect = Aspect.Fill };
            image.SetBinding(Image.SourceProperty, "Base_Image");
            var tap = new TapGestureRecognizer();
            tap.Tapped += OnTap;
            image.GestureRecognizers.Add(tap);
            return new Grid { Children = { image } };
        }

        /// <summary>
        /// A row of apps still to come: their icons and names, two on a phone.
        /// </summary>
        private object LoadComingSoonTemplate()
        {
            var row = new Grid { ColumnSpacing = 10 };
            row.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            row.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            foreach (var (side, column) in new[] { ("Left", 0), ("Right", 1) })
            {
                var tile = new StackLayout();
                // Every binding is prefixed with Left or Right, so each row item carries two apps,
                // and each tile hides on its own visibility value.
                tile.SetBinding(VisualElement.IsVisibleProperty, side + ".visibility");
                var icon = new Image { HeightRequest = 35 };
                // A missing Base64ToImage key in the application resources would throw when a row
                // is built.
                icon.SetBinding(Image.SourceProperty, new Binding(side + ".groupIcon", converter: (IValueConverter)Application.Current.Resources["Base64ToImage"]));
                var name = new Label { HorizontalOptions = LayoutOptions.Center };
                name.SetBinding(Label.TextProperty, side + ".applicationName");
                tile.Children.Add(icon);
                tile.Children.Add(name);
                row.Children.Add(tile, column, 0);
            }
            // ListView item templates must yield a Cell, hence the ViewCell wrapper.
            return new ViewCell { View = row };
        }
    }
}

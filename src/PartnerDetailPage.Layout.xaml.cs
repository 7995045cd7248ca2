/*
 * Builds the partner detail page in code, without XAML, and wires its visible state to
 * binding-context properties. InitializeComponent stacks a custom navigation bar over a content
 * row holding four framed sections: two image sections and two contact sections. The static
 * helpers create each frame, grid and label with fixed grid positions. The no-data and no-internet
 * notices share the content row with the sections and are shown through their own bindings. The
 * loader spans both rows.
 */
using Xamarin.Forms;
using JalveTo.Views.Controls;

namespace JalveTo {
    public partial class PartnerDetailPage : ContentPage {
        private CustomNavigationBar navBar;
        private Grid Grid_data;
        private Frame CoreView, CorparateView, oblelinContactView, PartnerView;
        /// <summary>
        /// The images and the six value labels get no source, text or binding in this layout.
        /// </summary>
        private Image Img1, Img2;
        private Label UContact, UPhone, UEmail, PContact, PPhone, PEmail;
        private ActivityIndicator Loader;

        /// <summary>
        /// Children added later are drawn above earlier ones. So the two notices overlay the
        /// scrolling sections, and the loader, added last, sits on top of everything.
        /// </summary>
        private void InitializeComponent() {
            NavigationPage.SetHasNavigationBar(this, false);
            Shell.SetNavBarIsVisible(this, false);
            NavigationPage.SetHasBackButton(this, false);
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackgroundColorPrimary");

            var rootGrid = new Grid();
            rootGrid.SetDynamicResource(VisualElement.StyleProperty, "GridBackgroundColor_Primary");
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            navBar = new CustomNavigationBar();
            Grid.SetRow(navBar, 0);
            navBar.SetBinding(CustomNavigationBar.TitleProperty, "PageTitle");
            navBar.BackNavigation += BackTapped;
            rootGrid.Children.Add(navBar);

            Grid_data = new Grid();
            Grid.SetRow(Grid_data, 1);
            Grid_data.SetBinding(VisualElement.IsEnabledProperty, "IsDataEnable");

            var scrollView = new ScrollView { IsClippedToBounds = true };
            var sectionsLayout = new StackLayout();

            // Core offering
            CoreView = CreateSectionFrame();
            var coreGrid = CreateImageSectionGrid();
            coreGrid.Children.Add(CreateSectionLine(2, new Thickness(0)));
            coreGrid.Children.Add(CreateSectionTitle("CORE OFFERING", 2, new Thickness(10, 10, 10, 0)));
            Img1 = new Image {
                Margin = new Thickness(10),
                HeightRequest = 250,
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(Img1, 1);
            Grid.SetColumn(Img1, 1);
            Grid.SetColumnSpan(Img1, 2);
            coreGrid.Children.Add(Img1);
            CoreView.Content = coreGrid;
            sectionsLayout.Children.Add(CoreView);

            // Corporate profile
            CorparateView = CreateSectionFrame();
            var corporateGrid = CreateImageSectionGrid();
            corporateGrid.Children.Add(CreateSectionLine(2, new Thickness(0)));
            corporateGrid.Children.Add(CreateSectionTitle("CORPORATE PROFILE", 2, new Thickness(10, 10, 10, 0)));
            Img2 = new Image {
                HeightRequest = 250,
                Aspect = Aspect.AspectFit,
                Margin = new Thickness(10, 10, 10, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(Img2, 1);
            Grid.SetColumn(Img2, 1);
            Grid.SetColumnSpan(Img2, 2);
            corporateGrid.Children.Add(Img2);
            CorparateView.Content = corporateGrid;
            sectionsLayout.Children.Add(CorparateView);

            // Own company contact
            oblelinContactView = CreateSectionFrame();
            var ownContactGrid = CreateContactSectionGrid();
            ownContactGrid.Children.Add(CreateSectionLine(4, new Thickness(0, -10, 0, -10)));
            ownContactGrid.Children.Add(CreateSectionTitle("Northwind Contact Details", 1, new Thickness(5, 0, 0, 0)));
            ownContactGrid.Children.Add(CreateCaptionLabel("Northwind Contact", 1, LayoutOptions.StartAndExpand));
            UContact = CreateValueLabel(1, LayoutOptions.StartAndExpand);
            ownContactGrid.Children.Add(UContact);
            ownContactGrid.Children.Add(CreateCaptionLabel("Phone Number", 2, LayoutOptions.StartAndExpand));
            UPhone = CreateValueLabel(2, LayoutOptions.StartAndExpand);
            ownContactGrid.Children.Add(UPhone);
            ownContactGrid.Children.Add(CreateCaptionLabel("Email", 3, LayoutOptions.StartAndExpand));
            UEmail = CreateValueLabel(3, LayoutOptions.StartAndExpand);
            ownContactGrid.Children.Add(UEmail);
            oblelinContactView.Content = ownContactGrid;
            sectionsLayout.Children.Add(oblelinContactView);

            // Partner contact
            PartnerView = CreateSectionFrame();
            var partnerContactGrid = CreateContactSectionGrid();
            partnerContactGrid.Children.Add(CreateSectionLine(4, new Thickness(0, -10, 0, -10)));
            partnerContactGrid.Children.Add(CreateSectionTitle("Partner Contact Details", 2, new Thickness(5, 0, 0, 0)));
            partnerContactGrid.Children.Add(CreateCaptionLabel("Partner Contact", 1, LayoutOptions.Center));
            PContact = CreateValueLabel(1, LayoutOptions.Center);
            partnerContactGrid.Children.Add(PContact);
            partnerContactGrid.Children.Add(CreateCaptionLabel("Phone Number", 2, LayoutOptions.StartAndExpand));
            PPhone = CreateValueLabel(2, LayoutOptions.StartAndExpand);
            partnerContactGrid.Children.Add(PPhone);
            partnerContactGrid.Children.Add(CreateCaptionLabel("Email", 3, LayoutOptions.StartAndExpand));
            PEmail = CreateValueLabel(3, LayoutOptions.StartAndExpand);
            partnerContactGrid.Children.Add(PEmail);
            PartnerView.Content = partnerContactGrid;
            sectionsLayout.Children.Add(PartnerView);

            scrollView.Content = sectionsLayout;
            Grid_data.Children.Add(scrollView);
            rootGrid.Children.Add(Grid_data);

            // No data notice
            var noDataGrid = new Grid();
            Grid.SetRow(noDataGrid, 1);
            noDataGrid.SetBinding(VisualElement.IsVisibleProperty, "IsCountNull");
            var noDataLayout = new StackLayout {
                Margin = new Thickness(10, 10, 10, 0),
                Padding = new Thickness(5)
            };
            noDataLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackgroundColorPrimary");
            noDataLayout.Children.Add(new Label {
                Text = "No Data Available",
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.Gray,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(10)
            });
            var noDataImage = new Image {
                WidthRequest = 100,
                HeightRequest = 100,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(30)
            };
            noDataImage.SetBinding(Image.SourceProperty, new Binding("NoPendingImage", converter: (IValueConverter)Application.Current.Resources["Base64ToImage"]));
            noDataLayout.Children.Add(noDataImage);
            noDataGrid.Children.Add(noDataLayout);
            rootGrid.Children.Add(noDataGrid);

            // No internet notice
            var noInternetGrid = new Grid();
            Grid.SetRow(noInternetGrid, 1);
            noInternetGrid.SetBinding(VisualElement.IsVisibleProperty, "NoInternet");
            var noInternetLayout = new StackLayout {
                Margin = new Thickness(10, 10, 10, 0),
                Padding = new Thickness(5)
            };
            noInternetLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackgroundColorPrimary");
            var noInternetLabel = new Label {
                Text = "No Internet Available",
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 30, 0, 10)
            };
            noInternetLabel.SetBinding(VisualElement.IsVisibleProperty, "NoInternet");
            noInternetLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_gray_1");
            noInternetLayout.Children.Add(noInternetLabel);
            noInternetGrid.Children.Add(noInternetLayout);
            rootGrid.Children.Add(noInternetGrid);

            // Loading indicator
            Loader = new ActivityIndicator {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRowSpan(Loader, 2);
            Loader.SetBinding(ActivityIndicator.IsRunningProperty, "OperationInProgress");
            Loader.SetBinding(VisualElement.IsVisibleProperty, "OperationInProgress");
            Loader.SetDynamicResource(ActivityIndicator.ColorProperty, "ThemeBrandColor");
            rootGrid.Children.Add(Loader);

            Content = rootGrid;
        }

        /// <summary>
        /// Zero padding plus clipping lets the coloured line strip reach the frame's rounded edge.
        /// </summary>
        private static Frame CreateSectionFrame() {
            var frame = new Frame {
                Margin = new Thickness(10, 5, 10, 5),
                Padding = new Thickness(0),
                HasShadow = false,
                CornerRadius = 5f,
                IsClippedToBounds = true
            };
            frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageSecondaryColor");
            return frame;
        }

        /// <summary>
        /// The star widths 0.5, 39.5 and 60 split the width by percent. At 400 units wide, the line
        /// strip gets about 2, and the title and image share the remaining 158 + 240.
        /// </summary>
        private static Grid CreateImageSectionGrid() {
            var grid = new Grid { RowSpacing = 5 };
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(39.5, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60, GridUnitType.Star) });
            return grid;
        }

        /// <summary>
        /// Caption and value labels share column 1 in the same row. The value's 150 left margin and
        /// end alignment keep it to the right of the caption.
        /// </summary>
        private static Grid CreateContactSectionGrid() {
            var grid = new Grid {
                RowSpacing = 10,
                Padding = new Thickness(0, 10, 10, 10)
            };
            for (int row = 0; row < 4; row++) {
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(99.5, GridUnitType.Star) });
            return grid;
        }

        /// <summary>
        /// In contact grids the -10 vertical margin cancels the grid's 10 top and bottom padding,
        /// so the line runs the full frame height.
        /// </summary>
        private static BoxView CreateSectionLine(int rowSpan, Thickness margin) {
            var line = new BoxView { Margin = margin };
            line.SetDynamicResource(BoxView.ColorProperty, "ListLineColor");
            Grid.SetRow(line, 0);
            Grid.SetColumn(line, 0);
            Grid.SetRowSpan(line, rowSpan);
            return line;
        }

        private static Label CreateSectionTitle(string text, int columnSpan, Thickness margin) {
            var label = new Label {
                Text = text,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Margin = margin
            };
            label.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
            Grid.SetRow(label, 0);
            Grid.SetColumn(label, 1);
            // A span of 1 is the grid default, so it is only set when wider.
            if (columnSpan > 1) {
                Grid.SetColumnSpan(label, columnSpan);
            }
            return label;
        }

        private static Label CreateCaptionLabel(string text, int row, LayoutOptions verticalOptions) {
            var label = new Label {
                Text = text,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = verticalOptions,
                Margin = new Thickness(5, 0, 0, 0)
            };
            label.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
            Grid.SetRow(label, row);
            Grid.SetColumn(label, 1);
            return label;
        }

        private static Label CreateValueLabel(int row, LayoutOptions verticalOptions) {
            var label = new Label {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalOptions = verticalOptions,
                Margin = new Thickness(150, 0, 0, 0)
            };
            label.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
            Grid.SetRow(label, row);
            Grid.SetColumn(label, 1);
            return label;
        }
    }
}

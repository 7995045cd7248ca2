/*
 * Builds the page's visual tree in code: a top bar, then a scrolling body holding a card of
 * caption/value label pairs in nine rows and a horizontal strip of distribution items. A
 * network-unavailable panel and a spinner share the body row and are shown through the
 * "NoInternet" and "OperationInProgress" bindings.
 */
using JalveTo.Views.Controls;
using Xamarin.Forms;

namespace JalveTo.Views
{
    public partial class EsettlementLineDetailPage : ContentPage
    {
        private void InitializeComponent()
        {
            root = this;
            Xamarin.Forms.Internals.NameScope.SetNameScope(this, new Xamarin.Forms.Internals.NameScope());
            Xamarin.Forms.Internals.NameScope.GetNameScope(this).RegisterName("root", this);
            Title = "eSETTLEMENT APPROVAL";
            NavigationPage.SetHasNavigationBar(this, false);
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this, true);
            SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackgroundColorPrimary");
            Shell.SetNavBarIsVisible(this, false);

            var pageGrid = new Grid
            {
                RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto,*")
            };

            NavbarControl = new CustomNavigationBar();
            Grid.SetRow(NavbarControl, 0);
            NavbarControl.SetValue(CustomNavigationBar.TitleProperty, "eSETTLEMENT APPROVAL");
            pageGrid.Children.Add(NavbarControl);

            var detailGrid = new Grid();
            Grid.SetRow(detailGrid, 1);

            var detailScroll = new ScrollView { IsClippedToBounds = true };

            var detailStack = new StackLayout();
            detailStack.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackgroundColorPrimary");

            ClaimView = new Frame
            {
                Margin = new Thickness(10, 5, 10, 0),
                Padding = new Thickness(0),
                HasShadow = false,
                CornerRadius = 5f,
                IsClippedToBounds = true
            };
            ClaimView.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageSecondaryColor");

            var claimGrid = new Grid
            {
                RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto,Auto,Auto,Auto,Auto,Auto,Auto,Auto,Auto"),
                ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("0.5*,39.5*,60*")
            };

            var claimLine = new BoxView();
            claimLine.SetDynamicResource(BoxView.ColorProperty, "ListLineColor");
            Grid.SetRow(claimLine, 0);
            Grid.SetColumn(claimLine, 0);
            Grid.SetRowSpan(claimLine, 9);
            claimGrid.Children.Add(claimLine);

            var captionMargin = new Thickness(5, 10, 0, 0);
            var valueMargin = new Thickness(0, 10, 10, 0);

            LblVendorName = CreateCaptionLabel(0, captionMargin);
            claimGrid.Children.Add(LblVendorName);
            VendorName = CreateValueLabel(0, valueMargin);
            claimGrid.Children.Add(VendorName);

            LblVendorID = CreateCaptionLabel(1, captionMargin);
            claimGrid.Children.Add(LblVendorID);
            VendorID = CreateValueLabel(1, valueMargin);
            claimGrid.Children.Add(VendorID);

            LblInvoiceDate = CreateCaptionLabel(2, captionMargin);
            claimGrid.Children.Add(LblInvoiceDate);
            InvoiceDate = CreateValueLabel(2, valueMargin);
            claimGrid.Children.Add(InvoiceDate);

            LblVoucherID = CreateCaptionLabel(3, captionMargin);
            claimGrid.Children.Add(LblVoucherID);
            VoucherID = CreateValueLabel(3, valueMargin);
            claimGrid.Children.Add(VoucherID);

            LblLineNumber = CreateCaptionLabel(4, captionMargin);
            claimGrid.Children.Add(LblLineNumber);
            VOUCHER_LINE_NUM = CreateValueLabel(4, valueMargin);
            claimGrid.Children.Add(VOUCHER_LINE_NUM);

            LblUnitPrice = CreateCaptionLabel(5, captionMargin);
            claimGrid.Children.Add(LblUnitPrice);
            UNIT_PRICE = CreateValueLabel(5, valueMargin);
            claimGrid.Children.Add(UNIT_PRICE);

            LblQuantity = CreateCaptionLabel(6, captionMargin);
            claimGrid.Children.Add(LblQuantity);
            QTY_VCHR = CreateValueLabel(6, valueMargin);
            claimGrid.Children.Add(QTY_VCHR);

            LblMerchandiseAmount = CreateCaptionLabel(7, captionMargin);
            Grid.SetColumnSpan(LblMerchandiseAmount, 2);
            claimGrid.Children.Add(LblMerchandiseAmount);
            MERCHANDISE_AMT = CreateValueLabel(7, valueMargin);
            claimGrid.Children.Add(MERCHANDISE_AMT);

            LblMerchandiseBSE = CreateCaptionLabel(8, new Thickness(5, 10, 0, 10));
            Grid.SetColumnSpan(LblMerchandiseBSE, 2);
            claimGrid.Children.Add(LblMerchandiseBSE);
            MERCH_AMT_BSE = CreateValueLabel(8, new Thickness(0, 10, 10, 10));
            claimGrid.Children.Add(MERCH_AMT_BSE);

            ClaimView.Content = claimGrid;
            detailStack.Children.Add(ClaimView);

            LineView = new Frame
            {
                Margin = new Thickness(10, 5, 10, 5),
                Padding = new Thickness(0),
                CornerRadius = 5f,
                HasShadow = false,
                IsClippedToBounds = true
            };
            LineView.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageSecondaryColor");

            var lineGrid = new Grid
            {
                RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto,Auto"),
                ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("0.5*,95.5*"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var lineMarker = new BoxView();
            lineMarker.SetDynamicResource(BoxView.ColorProperty, "ListLineColor");
            Grid.SetRow(lineMarker, 0);
            Grid.SetColumn(lineMarker, 0);
            Grid.SetRowSpan(lineMarker, 2);
            lineGrid.Children.Add(lineMarker);

            var distributionHeader = new Label
            {
                Text = "Distribution Items",
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(5, 10, 10, 0),
                FontAttributes = FontAttributes.None
            };
            Grid.SetRow(distributionHeader, 0);
            Grid.SetColumn(distributionHeader, 1);
            distributionHeader.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
            lineGrid.Children.Add(distributionHeader);

            var distributionScroll = new ScrollView
            {
                Orientation = ScrollOrientation.Horizontal,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                Margin = new Thickness(0, 10, 10, 10)
            };
            Grid.SetRow(distributionScroll, 1);
            Grid.SetColumn(distributionScroll, 1);

            StkDistItems = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 10,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(5, 0, 10, 0)
            };
            var itemTemplateLoader = new DistributionItemTemplateLoader
            {
                parentValues = new object[] { StkDistItems, distributionScroll, lineGrid, LineView, detailStack, detailScroll, detailGrid, pageGrid, this },
                root = this
            };
            BindableLayout.SetItemTemplate(StkDistItems, new DataTemplate(itemTemplateLoader.LoadDataTemplate));
            distributionScroll.Content = StkDistItems;
            lineGrid.Children.Add(distributionScroll);

            LineView.Content = lineGrid;
            detailStack.Children.Add(LineView);

            detailScroll.Content = detailStack;
            detailGrid.Children.Add(detailScroll);
            pageGrid.Children.Add(detailGrid);

            var noInternetGrid = new Grid();
            Grid.SetRow(noInternetGrid, 1);
            noInternetGrid.SetBinding(VisualElement.IsVisibleProperty, "NoInternet");

            var noInternetStack = new StackLayout
            {
                Margin = new Thickness(10, 10, 10, 0),
                Padding = new Thickness(5, 5, 5, 5)
            };
            noInternetStack.SetDynamicResource(VisualElement.StyleProperty, "StackPageColor");

            var noInternetLabel = new Label
            {
                Text = "Network Unavailable. Please check your network connection.",
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 30, 0, 10)
            };
            noInternetLabel.SetBinding(VisualElement.IsVisibleProperty, "NoInternet");
            noInternetLabel.SetDynamicResource(VisualElement.StyleProperty, "NoDataLabel");
            noInternetStack.Children.Add(noInternetLabel);
            noInternetGrid.Children.Add(noInternetStack);
            pageGrid.Children.Add(noInternetGrid);

            ImageSpinner = new ActivityIndicator { VerticalOptions = LayoutOptions.Center };
            Grid.SetRowSpan(ImageSpinner, 2);
            ImageSpinner.SetBinding(ActivityIndicator.IsRunningProperty, "OperationInProgress");
            ImageSpinner.SetBinding(VisualElement.IsVisibleProperty, "OperationInProgress");
            ImageSpinner.SetDynamicResource(ActivityIndicator.ColorProperty, "ThemeBrandColor");
            pageGrid.Children.Add(ImageSpinner);

            Content = pageGrid;
        }

        /// <summary>
        /// Puts the caption in column 1, just right of the thin marker bar in column 0.
        /// </summary>
        private static Label CreateCaptionLabel(int row, Thickness margin)
        {
            var label = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = margin
            };
            Grid.SetRow(label, row);
            Grid.SetColumn(label, 1);
            label.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
            return label;
        }

        /// <summary>
        /// Puts the value in column 2 and right-aligns it, so each value lines up against the
        /// card's right edge across all nine rows.
        /// </summary>
        private static Label CreateValueLabel(int row, Thickness margin)
        {
            var label = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = margin
            };
            Grid.SetRow(label, row);
            Grid.SetColumn(label, 2);
            label.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
            return label;
        }
    }
}

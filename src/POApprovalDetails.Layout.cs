/*
 * Builds the purchase-order approval page in code. A card's labels bind to the first
 * PurchaseHeaderDetails entry, a horizontal line-item list sits under it, and Approve and Reject
 * buttons follow. Done, service-down and no-network grids are added later in row 1 and stack over
 * the content. Named elements are registered and kept in fields.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using JalveTo.Helper.Controls;
using JalveTo.Views.Controls;

namespace JalveTo {
    public partial class POApprovalDetails : ContentPage {
        private POApprovalDetails root;
        private CustomNavigationBar NavbarControl;
        private Frame ClaimView;
        private Label PO_label;
        private Button Action_Generate;
        private EntryControl CommentBox;
        private StackLayout AttachmentView;
        private StackLayout StkDistItems;
        /// <summary>
        /// Starts hidden. It holds only the spinner, which runs and shows while OperationInProgress
        /// is true.
        /// </summary>
        private Grid Emptyview;
        private ActivityIndicator Spinner;
        private Grid ActionView;
        private Button Action_Approve;
        private Button Action_Reject;
        /// <summary>
        /// Starts hidden in row 1 and shows the bound Result text with a Done button.
        /// </summary>
        private Grid DoneView;

        /// <summary>
        /// The order-line template: the card that LoadDataTemplate builds.
        /// </summary>
        private sealed class LineTemplate {
            internal object[] parentValues;
            internal POApprovalDetails root;
            /// <summary>
            /// The line-item DataTemplate's LoadTemplate points here, so each bound line item gets
            /// its card from the page's LoadDataTemplate.
            /// </summary>
            internal object LoadDataTemplate() => root.LoadDataTemplate();
        }

        private void InitializeComponent() {
            var pageGrid = new Grid();
            var navbar = new CustomNavigationBar();
            var contentGrid = new Grid();
            var contentScroll = new ScrollView();
            var contentStack = new StackLayout();
            var claimFrame = new Frame();
            var detailsGrid = new Grid();
            var sideLine = new BoxView();
            var commentsHighlight = new BoxView();
            var poLabel = new Label();
            var generateButton = new Button();
            var amountCaption = new Label();
            var amountStack = new StackLayout();
            var currencyLabel = new Label();
            var amountLabel = new Label();
            var businessUnitCaption = new Label();
            var businessUnitLabel = new Label();
            var vendorCaption = new Label();
            var vendorLabel = new Label();
            var transactionCaption = new Label();
            var transactionLabel = new Label();
            var commentsCaption = new Label();
            var commentsLabel = new Label();
            var commentBox = new EntryControl();
            var attachmentScroll = new ScrollView();
            var attachmentStack = new StackLayout();
            var lineItemsStack = new StackLayout();
            var lineItemsCaption = new Label();
            var lineItemsScroll = new ScrollView();
            var lineItemsLayout = new StackLayout();
            var lineItemTemplate = new DataTemplate();
            var emptyGrid = new Grid();
            var spinner = new ActivityIndicator();
            var actionGrid = new Grid();
            var approveButton = new Button();
            var rejectButton = new Button();
            var doneGrid = new Grid();
            var resultLabel = new Label();
            var doneButton = new Button();
            var serviceDownGrid = new Grid();
            var serviceDownStack = new StackLayout();
            var serviceDownLabel = new Label();
            var noPendingImage = new Image();
            var noInternetGrid = new Grid();
            var noInternetStack = new StackLayout();
            var noInternetLabel = new Label();

            INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            void Register(string name, Element element) {
                nameScope.RegisterName(name, element);
                if (element.StyleId == null) {
                    element.StyleId = name;
                }
            }
            Register("root", this);
            Register("NavbarControl", navbar);
            Register("ClaimView", claimFrame);
            Register("PO_label", poLabel);
            Register("Action_Generate", generateButton);
            Register("CommentBox", commentBox);
            Register("AttachmentView", attachmentStack);
            Register("StkDistItems", lineItemsLayout);
            Register("Emptyview", emptyGrid);
            Register("Spinner", spinner);
            Register("ActionView", actionGrid);
            Register("Action_Approve", approveButton);
            Register("Action_Reject", rejectButton);
            Register("DoneView", doneGrid);

            this.root = this;
            this.NavbarControl = navbar;
            this.ClaimView = claimFrame;
            this.PO_label = poLabel;
            this.Action_Generate = generateButton;
            this.CommentBox = commentBox;
            this.AttachmentView = attachmentStack;
            this.StkDistItems = lineItemsLayout;
            this.Emptyview = emptyGrid;
            this.Spinner = spinner;
            this.ActionView = actionGrid;
            this.Action_Approve = approveButton;
            this.Action_Reject = rejectButton;
            this.DoneView = doneGrid;

            SetValue(NavigationPage.HasNavigationBarProperty, false);
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            SetDynamicResource(BackgroundColorProperty, "PageBackgroundColorPrimary");
            SetValue(Shell.NavBarIsVisibleProperty, false);

            pageGrid.SetValue(Grid.RowDefinitionsProperty, new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto,*"));

            navbar.SetValue(Grid.RowProperty, 0);
            navbar.SetValue(CustomNavigationBar.TitleProperty, "PURCHASE ORDER APPROVAL");
            pageGrid.Children.Add(navbar);

            contentGrid.SetValue(Grid.RowProperty, 1);
            contentScroll.IsClippedToBounds = true;

            claimFrame.Margin = new Thickness(10);
            claimFrame.Padding = new Thickness(0);
            claimFrame.IsClippedToBounds = true;
            claimFrame.SetDynamicResource(BackgroundColorProperty, "PageSecondaryColor");
            claimFrame.HasShadow = false;
            claimFrame.CornerRadius = 5f;

            detailsGrid.SetValue(Grid.RowDefinitionsProperty, new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto,Auto,Auto,Auto,Auto,Auto,Auto,Auto,Auto,Auto,Auto,Auto"));
            detailsGrid.SetValue(Grid.ColumnDefinitionsProperty, new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("0.5*,39.5*,60*"));
            detailsGrid.RowSpacing = 5;

            sideLine.SetDynamicResource(BoxView.ColorProperty, "ListLineColor");
            sideLine.SetValue(Grid.RowProperty, 0);
            sideLine.SetValue(Grid.ColumnProperty, 0);
            sideLine.SetValue(Grid.RowSpanProperty, 12);
            sideLine.Margin = new Thickness(0, 0, 0, -10);
            detailsGrid.Children.Add(sideLine);

            commentsHighlight.SetDynamicResource(BoxView.ColorProperty, "PageHighlited");
            commentsHighlight.Margin = new Thickness(5, 10, 10, 0);
            commentsHighlight.SetValue(Grid.RowProperty, 5);
            commentsHighlight.SetValue(Grid.ColumnProperty, 1);
            commentsHighlight.SetValue(Grid.ColumnSpanProperty, 2);
            commentsHighlight.SetValue(Grid.RowSpanProperty, 2);
            detailsGrid.Children.Add(commentsHighlight);

            poLabel.SetValue(Grid.RowProperty, 0);
            poLabel.SetValue(Grid.ColumnProperty, 1);
            poLabel.SetDynamicResource(StyleProperty, "Label_Normal");
            poLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            poLabel.VerticalOptions = LayoutOptions.Center;
            poLabel.Margin = new Thickness(5, 10, 10, 0);
            detailsGrid.Children.Add(poLabel);

            generateButton.Text = "Printable PO";
            generateButton.SetValue(Grid.RowProperty, 0);
            generateButton.SetValue(Grid.ColumnProperty, 2);
            generateButton.HorizontalOptions = LayoutOptions.EndAndExpand;
            generateButton.VerticalOptions = LayoutOptions.Center;
            generateButton.Margin = new Thickness(0, 10, 10, 0);
            generateButton.SetDynamicResource(StyleProperty, "OKButtonStyle");
            generateButton.Clicked += Action_Generate_Clicked;
            detailsGrid.Children.Add(generateButton);

            amountCaption.Text = "PO Amount";
            amountCaption.SetValue(Grid.RowProperty, 1);
            amountCaption.SetValue(Grid.ColumnProperty, 1);
            amountCaption.SetDynamicResource(StyleProperty, "Label_Normal");
            amountCaption.HorizontalOptions = LayoutOptions.StartAndExpand;
            amountCaption.VerticalOptions = LayoutOptions.Center;
            amountCaption.Margin = new Thickness(5, 10, 10, 0);
            detailsGrid.Children.Add(amountCaption);

            amountStack.Orientation = StackOrientation.Horizontal;
            amountStack.SetValue(Grid.RowProperty, 1);
            amountStack.SetValue(Grid.ColumnProperty, 2);
            amountStack.HorizontalOptions = LayoutOptions.EndAndExpand;
            amountStack.VerticalOptions = LayoutOptions.Center;
            amountStack.Margin = new Thickness(0, 10, 10, 0);
            currencyLabel.SetBinding(Label.TextProperty, "PurchaseHeaderDetails[0].CURRENCY_CD");
            currencyLabel.SetDynamicResource(StyleProperty, "Label_Normal");
            amountStack.Children.Add(currencyLabel);
            amountLabel.SetBinding(Label.TextProperty, "PurchaseHeaderDetails[0].PO_TOTAL_VAL");
            amountLabel.SetDynamicResource(StyleProperty, "Label_Normal");
            amountStack.Children.Add(amountLabel);
            detailsGrid.Children.Add(amountStack);

            businessUnitCaption.Text = "Business Unit";
            businessUnitCaption.SetValue(Grid.RowProperty, 2);
            businessUnitCaption.SetValue(Grid.ColumnProperty, 1);
            businessUnitCaption.SetDynamicResource(StyleProperty, "Label_Normal");
            businessUnitCaption.HorizontalOptions = LayoutOptions.StartAndExpand;
            businessUnitCaption.VerticalOptions = LayoutOptions.Center;
            businessUnitCaption.Margin = new Thickness(5, 10, 0, 0);
            detailsGrid.Children.Add(businessUnitCaption);

            businessUnitLabel.SetBinding(Label.TextProperty, "PurchaseHeaderDetails[0].BUSINESS_UNIT");
            businessUnitLabel.SetValue(Grid.RowProperty, 2);
            businessUnitLabel.SetValue(Grid.ColumnProperty, 2);
            businessUnitLabel.SetDynamicResource(StyleProperty, "Label_Normal");
            businessUnitLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
            businessUnitLabel.HorizontalTextAlignment = TextAlignment.End;
            businessUnitLabel.VerticalOptions = LayoutOptions.Center;
            businessUnitLabel.Margin = new Thickness(0, 10, 10, 0);
            detailsGrid.Children.Add(businessUnitLabel);

            vendorCaption.Text = "Vendor ID";
            vendorCaption.SetValue(Grid.RowProperty, 3);
            vendorCaption.SetValue(Grid.ColumnProperty, 1);
            vendorCaption.SetDynamicResource(StyleProperty, "Label_Normal");
            vendorCaption.HorizontalOptions = LayoutOptions.StartAndExpand;
            vendorCaption.VerticalOptions = LayoutOptions.Center;
            vendorCaption.Margin = new Thickness(5, 10, 10, 0);
            detailsGrid.Children.Add(vendorCaption);

            vendorLabel.SetBinding(Label.TextProperty, "PurchaseHeaderDetails[0].VENDOR_ID");
            vendorLabel.SetValue(Grid.RowProperty, 3);
            vendorLabel.SetValue(Grid.ColumnProperty, 2);
            vendorLabel.SetDynamicResource(StyleProperty, "Label_Normal");
            vendorLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
            vendorLabel.HorizontalTextAlignment = TextAlignment.End;
            vendorLabel.VerticalOptions = LayoutOptions.Center;
            vendorLabel.Margin = new Thickness(0, 10, 10, 0);
            detailsGrid.Children.Add(vendorLabel);

            transactionCaption.Text = "Transaction ID";
            transactionCaption.SetValue(Grid.RowProperty, 4);
            transactionCaption.SetValue(Grid.ColumnProperty, 1);
            transactionCaption.SetDynamicResource(StyleProperty, "Label_Normal");
            transactionCaption.HorizontalOptions = LayoutOptions.StartAndExpand;
            transactionCaption.VerticalOptions = LayoutOptions.Center;
            transactionCaption.Margin = new Thickness(5, 10, 10, 0);
            detailsGrid.Children.Add(transactionCaption);

            transactionLabel.SetBinding(Label.TextProperty, "PurchaseHeaderDetails[0].TRANSACTIONID");
            transactionLabel.SetValue(Grid.RowProperty, 4);
            transactionLabel.SetValue(Grid.ColumnProperty, 2);
            transactionLabel.SetDynamicResource(StyleProperty, "Label_Normal");
            transactionLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
            transactionLabel.HorizontalTextAlignment = TextAlignment.End;
            transactionLabel.VerticalOptions = LayoutOptions.Center;
            transactionLabel.Margin = new Thickness(0, 10, 10, 0);
            detailsGrid.Children.Add(transactionLabel);

            commentsCaption.Text = "Comments";
            commentsCaption.SetValue(Grid.RowProperty, 5);
            commentsCaption.SetValue(Grid.ColumnProperty, 1);
            commentsCaption.SetValue(Grid.ColumnSpanProperty, 2);
            commentsCaption.SetDynamicResource(StyleProperty, "Label_Normal");
            commentsCaption.HorizontalOptions = LayoutOptions.StartAndExpand;
            commentsCaption.VerticalOptions = LayoutOptions.Center;
            commentsCaption.Margin = new Thickness(5, 10, 10, 10);
            detailsGrid.Children.Add(commentsCaption);

            commentsLabel.SetBinding(Label.TextProperty, "PurchaseHeaderDetails[0].COMMENTS");
            commentsLabel.SetValue(Grid.RowProperty, 6);
            commentsLabel.SetValue(Grid.ColumnProperty, 1);
            commentsLabel.SetValue(Grid.ColumnSpanProperty, 2);
            commentsLabel.SetDynamicResource(StyleProperty, "Label_Normal");
            commentsLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            commentsLabel.VerticalOptions = LayoutOptions.Center;
            commentsLabel.Margin = new Thickness(5, 10, 10, 0);
            commentsLabel.LineHeight = 1.5;
            detailsGrid.Children.Add(commentsLabel);

            commentBox.SetValue(Grid.RowProperty, 7);
            commentBox.SetValue(Grid.ColumnProperty, 1);
            commentBox.SetValue(Grid.ColumnSpanProperty, 2);
            commentBox.Placeholder = "Your Comments";
            commentBox.SetDynamicResource(Entry.PlaceholderColorProperty, "LabelSnowWhite");
            commentBox.SetBinding(Entry.TextProperty, "Comments");
            commentBox.HeightRequest = 50;
            commentBox.VerticalOptions = LayoutOptions.End;
            commentBox.SetDynamicResource(StyleProperty, "Entry_Normal");
            commentBox.Margin = new Thickness(0, 10, 10, 0);
            commentBox.SetDynamicResource(EntryControl.LineColorProperty, "EntryLineColor");
            detailsGrid.Children.Add(commentBox);

            attachmentScroll.Orientation = ScrollOrientation.Horizontal;
            attachmentScroll.BackgroundColor = Color.Transparent;
            attachmentScroll.SetValue(Grid.RowProperty, 8);
            attachmentScroll.SetValue(Grid.ColumnProperty, 1);
            attachmentScroll.SetValue(Grid.ColumnSpanProperty, 2);
            attachmentScroll.Margin = new Thickness(0, 0, 0, 10);
            attachmentScroll.HorizontalScrollBarVisibility = ScrollBarVisibility.Never;
            attachmentStack.Orientation = StackOrientation.Horizontal;
            attachmentStack.HorizontalOptions = LayoutOptions.StartAndExpand;
            attachmentStack.Spacing = 2;
            attachmentScroll.Content = attachmentStack;
            detailsGrid.Children.Add(attachmentScroll);

            lineItemsStack.SetValue(Grid.RowProperty, 9);
            lineItemsStack.SetValue(Grid.ColumnProperty, 1);
            lineItemsStack.SetValue(Grid.ColumnSpanProperty, 2);
            lineItemsCaption.Text = "Line Items";
            lineItemsCaption.SetDynamicResource(StyleProperty, "LableWhiteColor");
            lineItemsCaption.HorizontalOptions = LayoutOptions.Start;
            lineItemsCaption.VerticalOptions = LayoutOptions.Center;
            lineItemsCaption.Margin = new Thickness(10, 10, 10, 0);
            lineItemsStack.Children.Add(lineItemsCaption);

            lineItemsScroll.Orientation = ScrollOrientation.Horizontal;
            lineItemsScroll.SetDynamicResource(BackgroundColorProperty, "PageSecondaryColor");
            lineItemsScroll.Margin = new Thickness(0, 0, 0, 10);
            lineItemsScroll.HorizontalScrollBarVisibility = ScrollBarVisibility.Never;
            lineItemsLayout.Orientation = StackOrientation.Horizontal;
            lineItemsLayout.Spacing = 10;
            lineItemsLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
            lineItemsLayout.Margin = new Thickness(10, 0, 10, 0);
            var templateLoader = new POApprovalDetails.LineTemplate();
            templateLoader.parentValues = new object[] {
                lineItemTemplate,
                lineItemsLayout,
                lineItemsScroll,
                lineItemsStack,
                detailsGrid,
                claimFrame,
                contentStack,
                contentScroll,
                contentGrid,
                pageGrid,
                this};
            templateLoader.root = this;
            ((IDataTemplate)lineItemTemplate).LoadTemplate = new Func<object>(templateLoader.LoadDataTemplate);
            BindableLayout.SetItemTemplate(lineItemsLayout, lineItemTemplate);
            lineItemsScroll.Content = lineItemsLayout;
            lineItemsStack.Children.Add(lineItemsScroll);
            detailsGrid.Children.Add(lineItemsStack);

            claimFrame.Content = detailsGrid;
            contentStack.Children.Add(claimFrame);

            emptyGrid.IsVisible = false;
            emptyGrid.HeightRequest = 150;
            spinner.SetValue(Grid.RowSpanProperty, 2);
            spinner.SetBinding(ActivityIndicator.IsRunningProperty, "OperationInProgress");
            spinner.SetBinding(IsVisibleProperty, "OperationInProgress");
            spinner.SetDynamicResource(ActivityIndicator.ColorProperty, "ListLoaderColor");
            spinner.VerticalOptions = LayoutOptions.Center;
            emptyGrid.Children.Add(spinner);
            contentStack.Children.Add(emptyGrid);

            actionGrid.SetValue(Grid.RowDefinitionsProperty, new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto"));
            actionGrid.SetValue(Grid.ColumnDefinitionsProperty, new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("50*,50*"));

            approveButton.SetDynamicResource(StyleProperty, "OKButtonStyle");
            approveButton.Clicked += Action_Approve_Clicked;
            approveButton.SetValue(Grid.RowProperty, 0);
            approveButton.SetValue(Grid.ColumnProperty, 0);
            approveButton.Margin = new Thickness(20, 10, 10, 20);
            approveButton.Text = "Approve";
            actionGrid.Children.Add(approveButton);

            rejectButton.SetDynamicResource(StyleProperty, "RejectButtonStyle");
            rejectButton.Clicked += Action_Reject_Clicked;
            rejectButton.SetValue(Grid.RowProperty, 0);
            rejectButton.SetValue(Grid.ColumnProperty, 1);
            rejectButton.Margin = new Thickness(0, 10, 10, 20);
            rejectButton.Text = "Reject";
            actionGrid.Children.Add(rejectButton);
            contentStack.Children.Add(actionGrid);

            contentScroll.Content = contentStack;
            contentGrid.Children.Add(contentScroll);
            pageGrid.Children.Add(contentGrid);

            doneGrid.SetValue(Grid.RowProperty, 1);
            doneGrid.IsVisible = false;
            doneGrid.HeightRequest = 150;
            resultLabel.SetBinding(Label.TextProperty, "Result");
            resultLabel.SetDynamicResource(StyleProperty, "LableWhiteColor");
            resultLabel.VerticalOptions = LayoutOptions.Center;
            resultLabel.HorizontalTextAlignment = TextAlignment.Center;
            resultLabel.Margin = new Thickness(0, 0, 0, 20);
            doneGrid.Children.Add(resultLabel);
            doneButton.Text = "Done";
            doneButton.Clicked += Done_Button_Clicked;
            doneButton.VerticalOptions = LayoutOptions.End;
            doneButton.SetDynamicResource(StyleProperty, "OKButtonStyle");
            doneButton.Margin = new Thickness(10);
            doneGrid.Children.Add(doneButton);
            pageGrid.Children.Add(doneGrid);

            serviceDownGrid.SetValue(Grid.RowProperty, 1);
            serviceDownGrid.SetBinding(IsVisibleProperty, "IsServiceDown");
            serviceDownStack.SetDynamicResource(BackgroundColorProperty, "PageBackgroundColorPrimary");
            serviceDownStack.Margin = new Thickness(10, 10, 10, 0);
            serviceDownStack.Padding = new Thickness(5, 5, 5, 5);
            serviceDownLabel.Text = "Service is down";
            serviceDownLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
            serviceDownLabel.SetDynamicResource(StyleProperty, "NoDataLabel");
            serviceDownLabel.HorizontalTextAlignment = TextAlignment.Center;
            serviceDownLabel.Margin = new Thickness(10);
            serviceDownStack.Children.Add(serviceDownLabel);
            noPendingImage.SetBinding(Image.SourceProperty, new Binding("NoPendingImage", converter: (IValueConverter)Application.Current.Resources["Base64ToImage"]));
            noPendingImage.WidthRequest = 100;
            noPendingImage.HeightRequest = 100;
            noPendingImage.HorizontalOptions = LayoutOptions.Center;
            noPendingImage.VerticalOptions = LayoutOptions.Start;
            noPendingImage.Margin = new Thickness(30);
            serviceDownStack.Children.Add(noPendingImage);
            serviceDownGrid.Children.Add(serviceDownStack);
            pageGrid.Children.Add(serviceDownGrid);

            noInternetGrid.SetValue(Grid.RowProperty, 1);
            noInternetGrid.SetBinding(IsVisibleProperty, "NoInternet");
            noInternetStack.SetDynamicResource(BackgroundColorProperty, "PageBackgroundColorPrimary");
            noInternetStack.Margin = new Thickness(10, 10, 10, 0);
            noInternetStack.Padding = new Thickness(5, 5, 5, 5);
            noInternetLabel.SetBinding(IsVisibleProperty, "NoInternet");
            noInternetLabel.Text = "Network Unavailable. Please check your network connection.";
            noInternetLabel.SetDynamicResource(StyleProperty, "NoDataLabel");
            noInternetLabel.VerticalOptions = LayoutOptions.Center;
            noInternetLabel.HorizontalTextAlignment = TextAlignment.Center;
            noInternetLabel.Margin = new Thickness(0, 30, 0, 10);
            noInternetStack.Children.Add(noInternetLabel);
            noInternetGrid.Children.Add(noInternetStack);
            pageGrid.Children.Add(noInternetGrid);

            Content = pageGrid;
        }
    }
}

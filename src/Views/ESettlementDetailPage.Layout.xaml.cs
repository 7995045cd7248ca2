/*
 * Builds the settlement approval page's whole visual tree in code and keeps the controls it needs
 * later in private fields. The constructor builds the layout first and then sets a new view model
 * as binding context, which every binding path used here resolves against. The root grid has an
 * auto-height row for the custom navigation bar and a star row that three views share: the
 * scrollable details view, plus a service-down panel and a no-internet panel whose visibility is
 * bound to view model flags. Inside the details view, the claim card, a hidden busy panel, a
 * hidden done panel and the approve/reject buttons stack vertically.
 */
using System;
using JalveTo.Helper.Controls;
using JalveTo.ViewModels;
using JalveTo.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo.Views
{	
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ESettlementDetailPage : ContentPage
	{
        /// <summary>
        /// Each field is assigned once while InitializeComponent runs, by the builder that creates
        /// the control. A field stays null if construction throws before its builder is reached.
        /// </summary>
        private CustomNavigationBar NavbarControl;
        private Frame ClaimView;
        private Label VendorName;
        private Label VendorID;
        private Label InvoiceDate;
        private Label InvoiceFullName;
        private Label InvoiceId;
        private Label GrossAmt;
        private Label DueDate;
        private Label Description;
        private EntryControl CommentBox;
        private StackLayout AttachmentView;
        private StackLayout SkillsView;
        private Grid Emptyview;
        private ActivityIndicator Spinner;
        private Grid DoneView;
        private Grid ButtonsGrid;
        private Button Action_Approve;
        private Button Action_Reject;

        public ESettlementDetailPage()
        {
            // Any failure while building the layout or the view model is logged and written to
            // debug output. The bare throw then rethrows it with its original stack trace, so no
            // half-built page is returned to the caller.
            try
            {
                this.InitializeComponent();
                // Set after the layout exists. The binding paths below (Comments,
                // OperationInProgress, Result, IsServiceDown, NoInternet, NoPendingImage) resolve
                // against this object, which Xamarin.Forms passes down to every child.
                this.BindingContext = new ESettlementDetailViewModel();
            }
            catch (Exception ex)
            {
                JalveTo.Models.Config.WriteLogInfo("Error initializing ESettlementDetailPage", ex.ToString());
                System.Diagnostics.Debug.WriteLine($"FATAL ERROR: {ex}");
                throw;
            }
        }

        /// <summary>
        /// Hides both the NavigationPage bar and the Shell bar, because the page draws its own
        /// CustomNavigationBar in row 0. Colours come from dynamic resources, so a theme change
        /// restyles the page live. The three content views all sit in row 1 and are added in order,
        /// so each later one draws above the earlier ones: no-internet above service-down above
        /// details.
        /// </summary>
        private void InitializeComponent()
        {
            Title = "eSETTLEMENT APPROVAL";
            NavigationPage.SetHasNavigationBar(this, false);
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackgroundColorPrimary");
            Shell.SetNavBarIsVisible(this, false);

            var rootGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                }
            };

            NavbarControl = new CustomNavigationBar { StyleId = "NavbarControl" };
            Grid.SetRow(NavbarControl, 0);
            NavbarControl.SetValue(CustomNavigationBar.TitleProperty, "eSETTLEMENT APPROVAL");
            rootGrid.Children.Add(NavbarControl);

            rootGrid.Children.Add(CreateDetailsView());
            rootGrid.Children.Add(CreateServiceDownView());
            rootGrid.Children.Add(CreateNoInternetView());

            Content = rootGrid;
        }

        /// <summary>
        /// Wraps the card, status panels and buttons in one vertical scroll so that a long claim
        /// can scroll past the navigation bar row.
        /// </summary>
        private View CreateDetailsView()
        {
            var detailsGrid = new Grid();
            // Row 1 is the star row, so the details take all the height left after the auto-sized
            // navigation bar.
            Grid.SetRow(detailsGrid, 1);

            var scrollView = new ScrollView { IsClippedToBounds = true };
            var contentStack = new StackLayout();

            ClaimView = new Frame
            {
                StyleId = "ClaimView",
                Margin = new Thickness(10),
                Padding = new Thickness(0),
                HasShadow = false,
                CornerRadius = 5f,
                IsClippedToBounds = true
            };
            // The card background is a dynamic resource, like the page background, so both follow
            // theme changes.
            ClaimView.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageSecondaryColor");
            ClaimView.Content = CreateClaimGrid();
            contentStack.Children.Add(ClaimView);

            // Emptyview and DoneView start hidden with a fixed 150 height. Until something toggles
            // them, only the claim card and the buttons take space in the stack.
            contentStack.Children.Add(CreateEmptyView());
            contentStack.Children.Add(CreateDoneView());
            contentStack.Children.Add(CreateButtonsGrid());

            scrollView.Content = contentStack;
            detailsGrid.Children.Add(scrollView);
            return detailsGrid;
        }

        /// <summary>
        /// The three star widths total 100, so each acts as a percentage. At 400 units wide, column
        /// 0 gets 2 (the thin side line), captions get 158 and values get 240.
        /// </summary>
        private Grid CreateClaimGrid()
        {
            var claimGrid = new Grid
            {
                RowSpacing = 5,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(39.5, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(60, GridUnitType.Star) }
                }
            };
            // Twelve auto rows. Rows 0–6 hold detail pairs, 7 the description caption, 8 the
            // description text, 9 the comment box, 10 the attachments and 11 the line items.
            // Adding a row means raising this count and the side line's row span together.
            for (int row = 0; row < 12; row++)
                claimGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Spans all twelve rows in column 0. The negative bottom margin lets it run 10 units
            // past the last row.
            var sideLine = new BoxView { Margin = new Thickness(0, 0, 0, -10) };
            sideLine.SetDynamicResource(BoxView.ColorProperty, "ListLineColor");
            Grid.SetRow(sideLine, 0);
            Grid.SetColumn(sideLine, 0);
            Grid.SetRowSpan(sideLine, 12);
            claimGrid.Children.Add(sideLine);

            // Covers rows 7–8 across both content columns. It is added before the description
            // labels, so it draws behind them as their background band.
            var descriptionHighlight = new BoxView { Margin = new Thickness(5, 0, 10, 0) };
            descriptionHighlight.SetDynamicResource(BoxView.ColorProperty, "PageHighlited");
            Grid.SetRow(descriptionHighlight, 7);
            Grid.SetColumn(descriptionHighlight, 1);
            Grid.SetColumnSpan(descriptionHighlight, 2);
            Grid.SetRowSpan(descriptionHighlight, 2);
            claimGrid.Children.Add(descriptionHighlight);

            // AddDetailRow gets the literal caption text, while the name only becomes the value
            // label's StyleId. Only the value label is kept, because its Text is what carries the
            // data; it has neither text nor binding here.
            VendorName = AddDetailRow(claimGrid, 0, "VendorName", "VendorName", new Thickness(5, 10, 10, 0));
            VendorID = AddDetailRow(claimGrid, 1, "VendorID", "VendorID", new Thickness(5, 10, 10, 0));
            InvoiceDate = AddDetailRow(claimGrid, 2, "InvoiceDate", "InvoiceDate", new Thickness(5, 10, 0, 0));
            InvoiceFullName = AddDetailRow(claimGrid, 3, "InvoiceFullName", "InvoiceFullName", new Thickness(5, 10, 10, 0));
            InvoiceId = AddDetailRow(claimGrid, 4, "InvoiceID", "InvoiceId", new Thickness(5, 10, 10, 0));
            GrossAmt = AddDetailRow(claimGrid, 5, "Gross Amount", "GrossAmt", new Thickness(5, 10, 10, 0));
            DueDate = AddDetailRow(claimGrid, 6, "Due Date", "DueDate", new Thickness(5, 10, 10, 0));

            var descriptionCaption = new Label
            {
                Text = "Description",
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(15, 5, 10, 0)
            };
            // "Description" gets its own two-row block instead of an AddDetailRow pair, so that
            // long text can wrap across both columns.
            descriptionCaption.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
            Grid.SetRow(descriptionCaption, 7);
            Grid.SetColumn(descriptionCaption, 1);
            Grid.SetColumnSpan(descriptionCaption, 2);
            claimGrid.Children.Add(descriptionCaption);

            Description = new Label
            {
                StyleId = "Description",
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(15, 0, 10, 10),
                LineHeight = 1.5
            };
            Description.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
            Grid.SetRow(Description, 8);
            Grid.SetColumn(Description, 1);
            Grid.SetColumnSpan(Description, 2);
            claimGrid.Children.Add(Description);

            CommentBox = new EntryControl
            {
                StyleId = "CommentBox",
                Placeholder = "Your Comments",
                HeightRequest = 40,
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 10, 10, 0)
            };
            // Entry.Text binds two-way by default, so typing writes straight into the view model's
            // Comments property.
            CommentBox.SetBinding(Entry.TextProperty, "Comments");
            CommentBox.SetDynamicResource(VisualElement.StyleProperty, "Entry_Normal");
            CommentBox.SetDynamicResource(EntryControl.LineColorProperty, "EntryLineColor");
            Grid.SetRow(CommentBox, 9);
            Grid.SetColumn(CommentBox, 1);
            Grid.SetColumnSpan(CommentBox, 2);
            claimGrid.Children.Add(CommentBox);

            // AttachmentView starts empty. Children added to it lay out side by side 2 units apart
            // and scroll sideways with no visible scroll bar.
            var attachmentScroll = new ScrollView
            {
                Orientation = ScrollOrientation.Horizontal,
                Margin = new Thickness(0, 0, 0, 10),
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never
            };
            attachmentScroll.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageSecondaryColor");
            Grid.SetRow(attachmentScroll, 10);
            Grid.SetColumn(attachmentScroll, 1);
            Grid.SetColumnSpan(attachmentScroll, 2);
            AttachmentView = new StackLayout
            {
                StyleId = "AttachmentView",
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Spacing = 2
            };
            attachmentScroll.Content = AttachmentView;
            claimGrid.Children.Add(attachmentScroll);

            // Stacks the "Line Items" caption above its own horizontal scroller, all in row 11.
            var lineItemsStack = new StackLayout();
            Grid.SetRow(lineItemsStack, 11);
            Grid.SetColumn(lineItemsStack, 1);
            Grid.SetColumnSpan(lineItemsStack, 2);

            var lineItemsCaption = new Label
            {
                Text = "Line Items",
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(10, 10, 10, 0),
                FontAttributes = FontAttributes.None
            };
            lineItemsCaption.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
            lineItemsStack.Children.Add(lineItemsCaption);

            var lineItemsScroll = new ScrollView
            {
                Orientation = ScrollOrientation.Horizontal,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                Margin = new Thickness(0, 10, 0, 10)
            };
            // Unlike AttachmentView, this row is centred. With few children it sits in the middle,
            // and wider content scrolls.
            SkillsView = new StackLayout
            {
                StyleId = "SkillsView",
                Orientation = StackOrientation.Horizontal,
                InputTransparent = false,
                HorizontalOptions = LayoutOptions.Center,
                Spacing = 2
            };
            lineItemsScroll.Content = SkillsView;
            lineItemsStack.Children.Add(lineItemsScroll);
            claimGrid.Children.Add(lineItemsStack);

            return claimGrid;
        }

        /// <summary>
        /// Puts the caption in column 1 and a right-aligned value label in column 2 of the same
        /// row. It returns only the value label. The caller's margin lets a caption's spacing
        /// differ per row, while value labels always use the same margin.
        /// </summary>
        private static Label AddDetailRow(Grid grid, int row, string caption, string name, Thickness captionMargin)
        {
            var captionLabel = new Label
            {
                Text = caption,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Margin = captionMargin
            };
            captionLabel.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
            Grid.SetRow(captionLabel, row);
            Grid.SetColumn(captionLabel, 1);
            grid.Children.Add(captionLabel);

            var valueLabel = new Label
            {
                StyleId = name,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 10, 10, 0)
            };
            valueLabel.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
            Grid.SetRow(valueLabel, row);
            Grid.SetColumn(valueLabel, 2);
            grid.Children.Add(valueLabel);

            return valueLabel;
        }

        private View CreateEmptyView()
        {
            // The spinner's running and visible states both follow OperationInProgress. It can
            // only be seen when Emptyview itself has been made visible, because the grid starts
            // hidden regardless of that flag.
            Emptyview = new Grid
            {
                StyleId = "Emptyview",
                IsVisible = false,
                HeightRequest = 150
            };

            Spinner = new ActivityIndicator
            {
                StyleId = "Spinner",
                VerticalOptions = LayoutOptions.Center
            };
            Spinner.SetBinding(ActivityIndicator.IsRunningProperty, "OperationInProgress");
            Spinner.SetBinding(VisualElement.IsVisibleProperty, "OperationInProgress");
            Spinner.SetDynamicResource(ActivityIndicator.ColorProperty, "ThemeBrandColor");
            Emptyview.Children.Add(Spinner);

            return Emptyview;
        }

        private View CreateDoneView()
        {
            DoneView = new Grid
            {
                StyleId = "DoneView",
                IsVisible = false,
                HeightRequest = 150
            };

            // Shows whatever text the view model exposes as Result, centred above the Done button.
            var resultLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 0, 0, 20)
            };
            resultLabel.SetBinding(Label.TextProperty, "Result");
            resultLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
            DoneView.Children.Add(resultLabel);

            var doneButton = new Button
            {
                Text = "Done",
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(10)
            };
            // Done is wired here once, when the panel is built, so it fires the page's
            // Done_Button_Clicked handler whenever the panel is shown.
            doneButton.Clicked += Done_Button_Clicked;
            doneButton.SetDynamicResource(VisualElement.StyleProperty, "OKButtonStyle");
            DoneView.Children.Add(doneButton);

            return DoneView;
        }

        private View CreateButtonsGrid()
        {
            // Two equal star columns give Approve and Reject half the width each. Approve's larger
            // left margin and Reject's zero left margin leave an even gutter between them.
            ButtonsGrid = new Grid
            {
                StyleId = "ButtonsGrid",
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) }
                }
            };

            Action_Approve = new Button
            {
                StyleId = "Action_Approve",
                Margin = new Thickness(20, 10, 10, 20),
                Text = "Approve"
            };
            Action_Approve.SetDynamicResource(VisualElement.StyleProperty, "OKButtonStyle");
            // Each action button is wired once at build time, to its page handler.
            Action_Approve.Clicked += Action_Approve_Clicked;
            Grid.SetRow(Action_Approve, 0);
            Grid.SetColumn(Action_Approve, 0);
            ButtonsGrid.Children.Add(Action_Approve);

            Action_Reject = new Button
            {
                StyleId = "Action_Reject",
                Margin = new Thickness(0, 10, 10, 20),
                Text = "Reject"
            };
            Action_Reject.SetDynamicResource(VisualElement.StyleProperty, "RejectButtonStyle");
            Action_Reject.Clicked += Action_Reject_Clicked;
            Grid.SetRow(Action_Reject, 0);
            Grid.SetColumn(Action_Reject, 1);
            ButtonsGrid.Children.Add(Action_Reject);

            return ButtonsGrid;
        }

        /// <summary>
        /// Shares row 1 with the details view and is added after it. When IsServiceDown is true it
        /// draws over the details but does not hide them.
        /// </summary>
        private View CreateServiceDownView()
        {
            var serviceDownGrid = new Grid();
            Grid.SetRow(serviceDownGrid, 1);
            serviceDownGrid.SetBinding(VisualElement.IsVisibleProperty, "IsServiceDown");

            var messageStack = new StackLayout
            {
                Margin = new Thickness(10, 10, 10, 0),
                Padding = new Thickness(5, 5, 5, 5)
            };
            messageStack.SetDynamicResource(VisualElement.StyleProperty, "StackPageColor");

            var messageLabel = new Label
            {
                Text = "Service is down",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(10)
            };
            messageLabel.SetDynamicResource(VisualElement.StyleProperty, "NoDataLabel");
            messageStack.Children.Add(messageLabel);

            var serviceDownImage = new Image
            {
                WidthRequest = 100,
                HeightRequest = 100,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(30)
            };
            // The converter is looked up from application resources while the page is built. If
            // the "Base64ToImage" key is absent, the dictionary indexer throws, and the
            // constructor logs that error and rethrows it.
            serviceDownImage.SetBinding(Image.SourceProperty, new Binding("NoPendingImage", converter: (IValueConverter)Application.Current.Resources["Base64ToImage"]));
            messageStack.Children.Add(serviceDownImage);

            serviceDownGrid.Children.Add(messageStack);
            return serviceDownGrid;
        }

        /// <summary>
        /// Added last, so when NoInternet is true this panel draws above both the details and the
        /// service-down panel.
        /// </summary>
        private View CreateNoInternetView()
        {
            var noInternetGrid = new Grid();
            Grid.SetRow(noInternetGrid, 1);
            noInternetGrid.SetBinding(VisualElement.IsVisibleProperty, "NoInternet");

            var messageStack = new StackLayout
            {
                Margin = new Thickness(10, 10, 10, 0),
                Padding = new Thickness(5, 5, 5, 5)
            };
            messageStack.SetDynamicResource(VisualElement.StyleProperty, "StackPageColor");

            var messageLabel = new Label
            {
                Text = "Network Unavailable. Please check your network connection.",
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 30, 0, 10)
            };
            // The message's visibility follows the same flag as its containing grid.
            messageLabel.SetBinding(VisualElement.IsVisibleProperty, "NoInternet");
            messageLabel.SetDynamicResource(VisualElement.StyleProperty, "NoDataLabel");
            messageStack.Children.Add(messageLabel);

            noInternetGrid.Children.Add(messageStack);
            return noInternetGrid;
        }
	}
}

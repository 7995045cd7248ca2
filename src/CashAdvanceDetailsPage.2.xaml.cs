using JalveTo.Helper.Controls;
using JalveTo.Views.Controls;
using Xamarin.Forms;

namespace JalveTo
{
    public partial class CashAdvanceDetailsPage : ContentPage
    {
        private CustomNavigationBar NavBarcontrol;
        private Frame ClaimView;
        private EntryControl CommentBox;
        private StackLayout AttachmentView;
        private Grid Emptyview;
        private ActivityIndicator Spinner;
        private Grid DoneView;
        private Frame DetailView;
        private Label SendMail;
        private Label CallRequestor;
        private Grid ButtonsGrid;
        private Button Action_Approve;
        private Button Action_PushBack;
        private Button Action_Reject;
        private ActivityIndicator ImageSpinner;
        private ActivityIndicator Spinner1;

        /// <summary>
        /// Builds the page in code. The platform navigation bars are hidden because
        /// CustomNavigationBar takes row 0 instead.
        /// </summary>
        private void InitializeComponent()
        {
            Title = "CASH ADVANCE";
            NavigationPage.SetHasNavigationBar(this, false);
            Shell.SetNavBarIsVisible(this, false);
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackgroundColorPrimary");

            Grid rootGrid = new Grid();
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            NavBarcontrol = new CustomNavigationBar();
            NavBarcontrol.SetValue(CustomNavigationBar.TitleProperty, "CASH ADVANCE");
            Grid.SetRow(NavBarcontrol, 0);
            rootGrid.Children.Add(NavBarcontrol);

            Grid bodyGrid = new Grid();
            bodyGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            bodyGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Grid.SetRow(bodyGrid, 1);

            ScrollView pageScroll = new ScrollView { IsClippedToBounds = true };
            Grid.SetRow(pageScroll, 0);

            StackLayout pageStack = new StackLayout();

            // Claim details
            ClaimView = CreateCardFrame();

            Grid claimGrid = new Grid { RowSpacing = 5 };
            for (int row = 0; row < 9; row++)
            {
                claimGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }
            AddDetailColumns(claimGrid);

            claimGrid.Children.Add(CreateSideLine(9));

            claimGrid.Children.Add(CreateCaptionLabel("Name", 0, new Thickness(10, 10, 10, 0)));
            claimGrid.Children.Add(CreateValueLabel(new Binding("CashAdvance.NAME_DISPLAY"), 0, new Thickness(0, 10, 10, 0)));

            claimGrid.Children.Add(CreateCaptionLabel("Employee ID", 1, new Thickness(10, 10, 10, 0)));
            claimGrid.Children.Add(CreateValueLabel(new Binding("CashAdvance.EMPLID"), 1, new Thickness(0, 10, 10, 0)));

            claimGrid.Children.Add(CreateCaptionLabel("Claim", 2, new Thickness(10, 10, 10, 0)));
            claimGrid.Children.Add(CreateValueLabel(new Binding("CashAdvance.ADVANCE_ID"), 2, new Thickness(0, 10, 10, 0)));

            claimGrid.Children.Add(CreateCaptionLabel("Cash Advance", 3, new Thickness(10, 10, 0, 0)));

            Label amountLabel = new Label
            {
                Margin = new Thickness(0, 10, 10, 0),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.End
            };
            amountLabel.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
            Grid.SetRow(amountLabel, 3);
            Grid.SetColumn(amountLabel, 2);

            FormattedString amountText = new FormattedString();
            Span currencySpan = new Span();
            currencySpan.SetBinding(Span.TextProperty, "CashAdvance.CURRENCY_CD");
            amountText.Spans.Add(currencySpan);
            amountText.Spans.Add(new Span { Text = "  " });
            Span totalSpan = new Span();
            totalSpan.SetBinding(Span.TextProperty, "CashAdvance.TOTAL_AMT");
            amountText.Spans.Add(totalSpan);
            amountLabel.FormattedText = amountText;
            claimGrid.Children.Add(amountLabel);

            claimGrid.Children.Add(CreateCaptionLabel("Business Unit", 4, new Thickness(10, 10, 10, 0)));
            claimGrid.Children.Add(CreateValueLabel(new Binding("CashAdvance.BUSINESS_UNIT"), 4, new Thickness(0, 10, 10, 0)));

            claimGrid.Children.Add(CreateCaptionLabel("Project Id", 5, new Thickness(10, 10, 10, 0)));
            claimGrid.Children.Add(CreateValueLabel(new Binding("Project_ID"), 5, new Thickness(0, 10, 10, 0)));

            claimGrid.Children.Add(CreateCaptionLabel("Submitted on", 6, new Thickness(10, 10, 0, 0)));
            claimGrid.Children.Add(CreateValueLabel(new Binding("CashAdvance.SUBMISSION_DATE_label", stringFormat: "{0:dddd, MMMM dd}"), 6, new Thickness(0, 10, 10, 0)));

            CommentBox = new EntryControl
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Placeholder = "your comments",
                HeightRequest = 50,
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(10, 5, 10, 5)
            };
            Grid.SetRow(CommentBox, 7);
            Grid.SetColumn(CommentBox, 1);
            Grid.SetColumnSpan(CommentBox, 2);
            CommentBox.SetDynamicResource(Entry.PlaceholderColorProperty, "LabelSnowWhite");
            CommentBox.SetBinding(Entry.TextProperty, "Comments", BindingMode.TwoWay);
            CommentBox.SetDynamicResource(VisualElement.StyleProperty, "Entry_Normal");
            CommentBox.Focused += Handle_Focused;
            CommentBox.Unfocused += Handle_Unfocused;
            CommentBox.Completed += CommentBox_OnCompleted;
            CommentBox.SetDynamicResource(EntryControl.LineColorProperty, "LineColor");
            claimGrid.Children.Add(CommentBox);

            ScrollView attachmentScroll = new ScrollView
            {
                Orientation = ScrollOrientation.Horizontal,
                Margin = new Thickness(0, 0, 0, 10),
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never
            };
            attachmentScroll.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageSecondaryColor");
            Grid.SetRow(attachmentScroll, 8);
            Grid.SetColumn(attachmentScroll, 1);
            Grid.SetColumnSpan(attachmentScroll, 2);

            AttachmentView = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Spacing = 2
            };
            attachmentScroll.Content = AttachmentView;
            claimGrid.Children.Add(attachmentScroll);

            ClaimView.Content = claimGrid;
            pageStack.Children.Add(ClaimView);

            // Loading placeholder
            Emptyview = new Grid { IsVisible = false, HeightRequest = 150 };

            Spinner = new ActivityIndicator { VerticalOptions = LayoutOptions.Center };
            Spinner.SetBinding(ActivityIndicator.IsRunningProperty, "OperationInProgress");
            Spinner.SetBinding(VisualElement.IsVisibleProperty, "OperationInProgress");
            Spinner.SetDynamicResource(ActivityIndicator.ColorProperty, "ListLoaderColor");
            Emptyview.Children.Add(Spinner);
            pageStack.Children.Add(Emptyview);

            // Result confirmation
            DoneView = new Grid { IsVisible = false, HeightRequest = 150 };

            Label resultLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 0, 0, 20)
            };
            resultLabel.SetBinding(Label.TextProperty, "Result");
            resultLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
            DoneView.Children.Add(resultLabel);

            Button doneButton = new Button
            {
                Text = "Done",
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(10)
            };
            doneButton.Clicked += Done_Button_Clicked;
            doneButton.SetDynamicResource(VisualElement.StyleProperty, "OKButtonStyle");
            DoneView.Children.Add(doneButton);
            pageStack.Children.Add(DoneView);

            // Requestor contact details
            DetailView = CreateCardFrame();

            Grid contactGrid = new Grid();
            for (int row = 0; row < 3; row++)
            {
                contactGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }
            AddDetailColumns(contactGrid);

            contactGrid.Children.Add(CreateSideLine(3));

            contactGrid.Children.Add(CreateCaptionLabel("Email", 1, new Thickness(10, 10, 0, 0)));
            SendMail = CreateValueLabel(new Binding("CashAdvance.EMPLOYEE_EMAIL"), 1, new Thickness(0, 10, 10, 0));
            contactGrid.Children.Add(SendMail);

            contactGrid.Children.Add(CreateCaptionLabel("Phone", 2, new Thickness(10, 10, 0, 10)));
            CallRequestor = CreateValueLabel(new Binding("CashAdvance.EMPLOYEE_PHONE"), 2, new Thickness(0, 10, 10, 10));
            contactGrid.Children.Add(CallRequestor);

            DetailView.Content = contactGrid;
            pageStack.Children.Add(DetailView);

            // Actions
            ButtonsGrid = new Grid
            {
                VerticalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(2)
            };
            ButtonsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            ButtonsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            ButtonsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            ButtonsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            Action_Approve = CreateActionButton("Approve", "OKButtonStyle", 0, new Thickness(10, 10, 0, 10));
            Action_Approve.Clicked += Action_Approve_Clicked;
            ButtonsGrid.Children.Add(Action_Approve);

            Action_PushBack = CreateActionButton("Pushback", "SaveButtonStyle", 1, new Thickness(0, 10, 0, 10));
            Action_PushBack.Clicked += Action_PushBack_Clicked;
            ButtonsGrid.Children.Add(Action_PushBack);

            Action_Reject = CreateActionButton("Reject", "RejectButtonStyle", 2, new Thickness(0, 10, 10, 10));
            Action_Reject.Clicked += Action_Reject_Clicked;
            ButtonsGrid.Children.Add(Action_Reject);

            pageStack.Children.Add(ButtonsGrid);

            pageScroll.Content = pageStack;
            bodyGrid.Children.Add(pageScroll);
            rootGrid.Children.Add(bodyGrid);

            ImageSpinner = CreateOverlaySpinner("ImageOperationInProgress");
            rootGrid.Children.Add(ImageSpinner);

            Spinner1 = CreateOverlaySpinner("OperationInProgress");
            rootGrid.Children.Add(Spinner1);

            Content = rootGrid;
        }

        /// <summary>
        /// Zero padding lets the side line sit flush against the card's edge.
        /// </summary>
        private static Frame CreateCardFrame()
        {
            Frame frame = new Frame
            {
                Margin = new Thickness(10, 5, 10, 5),
                Padding = new Thickness(0),
                HasShadow = false,
                CornerRadius = 5
            };
            frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageSecondaryColor");
            return frame;
        }

        private static void AddDetailColumns(Grid grid)
        {
            // The star weights add up to 100, so they work as percentages: 0.5% for the side line,
            // 39.5% for captions and 60% for values.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(39.5, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60, GridUnitType.Star) });
        }

        /// <summary>
        /// The caller passes the grid's full row count (9 for the claim card, 3 for contacts) so
        /// the line runs the whole card height in column 0.
        /// </summary>
        private static BoxView CreateSideLine(int rowSpan)
        {
            BoxView line = new BoxView();
            line.SetDynamicResource(BoxView.ColorProperty, "ListLineColor");
            Grid.SetRow(line, 0);
            Grid.SetColumn(line, 0);
            Grid.SetRowSpan(line, rowSpan);
            return line;
        }

        /// <summary>
        /// Captions always go in column 1, between the side line and the values.
        /// </summary>
        private static Label CreateCaptionLabel(string text, int row, Thickness margin)
        {
            Label label = new Label
            {
                Text = text,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Margin = margin
            };
            label.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
            Grid.SetRow(label, row);
            Grid.SetColumn(label, 1);
            return label;
        }

        /// <summary>
        /// Values go right-aligned in column 2. Binding paths resolve against the page's
        /// BindingContext.
        /// </summary>
        private static Label CreateValueLabel(BindingBase binding, int row, Thickness margin)
        {
            Label label = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalOptions = LayoutOptions.Center,
                Margin = margin
            };
            label.SetBinding(Label.TextProperty, binding);
            label.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
            Grid.SetRow(label, row);
            Grid.SetColumn(label, 2);
            return label;
        }

        private static Button CreateActionButton(string text, string styleKey, int column, Thickness margin)
        {
            Button button = new Button
            {
                Text = text,
                Margin = margin
            };
            // A dynamic resource rather than a static style, so the button restyles when the theme
            // resources change.
            button.SetDynamicResource(VisualElement.StyleProperty, styleKey);
            Grid.SetRow(button, 0);
            Grid.SetColumn(button, column);
            return button;
        }

        private static ActivityIndicator CreateOverlaySpinner(string bindingPath)
        {
            ActivityIndicator indicator = new ActivityIndicator { VerticalOptions = LayoutOptions.Center };
            // Spans both root rows so the spinner covers the nav bar and the body. It is added
            // after the body, so it draws on top of it.
            Grid.SetRowSpan(indicator, 2);
            indicator.SetBinding(ActivityIndicator.IsRunningProperty, bindingPath);
            indicator.SetBinding(VisualElement.IsVisibleProperty, bindingPath);
            indicator.SetDynamicResource(ActivityIndicator.ColorProperty, "ThemeBrandColor");
            return indicator;
        }
    }
}

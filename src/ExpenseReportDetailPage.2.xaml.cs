using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using JalveTo.ViewModels;
using JalveTo.Common;
using JalveTo.Interfaces;
using JalveTo.Behaviors;
using JalveTo.Helper.Controls;
using JalveTo.Views.Controls;
using Xamarin.Forms.Internals;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpenseReportDetailPage : ContentPage
    {
        #region Fields

        private CustomNavigationBar NavBarcontrol;
        private Frame ClaimView;
        private ListView ExpenseLineList;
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

        #endregion

        /// <summary>
        /// Builds the page in code: a two-row root grid (navigation bar, then scrolling content)
        /// with ImageSpinner spanning both rows so it overlays everything while images load.
        /// </summary>
        private void InitializeComponent()
        {
            Title = "EXPENSE REPORTS";
            this.SetDynamicResource(BackgroundColorProperty, "PageBackgroundColorPrimary");
            NavigationPage.SetHasNavigationBar(this, false);
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            Shell.SetNavBarIsVisible(this, false);

            var rootGrid = new Grid
            {
                RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto,*")
            };

            NavBarcontrol = new CustomNavigationBar();
            Grid.SetRow(NavBarcontrol, 0);
            NavBarcontrol.SetValue(CustomNavigationBar.TitleProperty, "EXPENSE REPORTS");
            rootGrid.Children.Add(NavBarcontrol);

            var contentGrid = new Grid();
            Grid.SetRow(contentGrid, 1);

            var scrollView = new ScrollView { IsClippedToBounds = true };
            var contentStack = new StackLayout();

            // Claim summary
            ClaimView = new Frame
            {
                Margin = new Thickness(10, 5, 10, 5),
                Padding = new Thickness(0),
                HasShadow = false,
                CornerRadius = 5f,
                IsClippedToBounds = true
            };
            ClaimView.SetDynamicResource(BackgroundColorProperty, "PageSecondaryColor");

            var claimGrid = new Grid
            {
                RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto,Auto,Auto,Auto,Auto,Auto,Auto,Auto"),
                ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("0.5*,39.5*,60*"),
                RowSpacing = 5
            };

            var claimLine = new BoxView();
            claimLine.SetDynamicResource(BoxView.ColorProperty, "ListLineColor");
            Grid.SetRow(claimLine, 0);
            Grid.SetColumn(claimLine, 0);
            Grid.SetRowSpan(claimLine, 8);
            claimGrid.Children.Add(claimLine);

            claimGrid.Children.Add(CreateCaptionLabel("Name", 0, new Thickness(10, 10, 10, 0)));
            claimGrid.Children.Add(CreateValueLabel("Expense.NAME_DISPLAY", 0, new Thickness(0, 10, 10, 0)));
            claimGrid.Children.Add(CreateCaptionLabel("Claim", 1, new Thickness(10, 10, 10, 0)));
            claimGrid.Children.Add(CreateValueLabel("Expense.SHEET_ID", 1, new Thickness(0, 10, 10, 0)));
            claimGrid.Children.Add(CreateCaptionLabel("Employee Expense", 2, new Thickness(10, 10, 0, 0)));

            var totalLabel = new Label
            {
                Margin = new Thickness(0, 10, 10, 0),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.End
            };
            totalLabel.SetDynamicResource(StyleProperty, "Label_Normal");
            Grid.SetRow(totalLabel, 2);
            Grid.SetColumn(totalLabel, 2);
            var totalText = new FormattedString();
            var currencySpan = new Span();
            currencySpan.SetBinding(Span.TextProperty, "Expense.CURRENCY_CD");
            totalText.Spans.Add(currencySpan);
            totalText.Spans.Add(new Span { Text = "  " });
            var amountSpan = new Span();
            amountSpan.SetBinding(Span.TextProperty, "Expense.TOTAL_AMT");
            totalText.Spans.Add(amountSpan);
            totalLabel.FormattedText = totalText;
            claimGrid.Children.Add(totalLabel);

            claimGrid.Children.Add(CreateCaptionLabel("Cash Advance Applied", 3, new Thickness(10, 10, 10, 0)));
            claimGrid.Children.Add(CreateValueLabel("Expense.ADVANCE_AMT", 3, new Thickness(0, 10, 10, 0)));
            claimGrid.Children.Add(CreateCaptionLabel("Business Unit", 4, new Thickness(10, 10, 10, 0)));
            claimGrid.Children.Add(CreateValueLabel("Expense.BUSINESS_UNIT_GL", 4, new Thickness(0, 10, 10, 0)));

            // Expense lines
            var linesStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(10, 10, 10, 0)
            };
            linesStack.SetDynamicResource(BackgroundColorProperty, "PageHighlited");
            Grid.SetRow(linesStack, 5);
            Grid.SetColumn(linesStack, 1);
            Grid.SetColumnSpan(linesStack, 2);

            ExpenseLineList = new ListView
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                HasUnevenRows = true
            };
            ExpenseLineList.SetBinding(ListView.ItemsSourceProperty, "Expense.ExpenseLines.PSExpenseLines");
            ExpenseLineList.SetBinding(HeightRequestProperty, "ListHeight");
            ExpenseLineList.SetDynamicResource(ListView.SeparatorColorProperty, "TransperantBackgroundColor");
            ExpenseLineList.ItemTapped += ExpenseLine_Tapped;
            ExpenseLineList.SetDynamicResource(BackgroundColorProperty, "PageSecondaryColor");
            var expenseLineTemplate = new ExpenseLineTemplate { root = this };
            ExpenseLineList.ItemTemplate = new DataTemplate(expenseLineTemplate.LoadDataTemplate);
            linesStack.Children.Add(ExpenseLineList);
            claimGrid.Children.Add(linesStack);

            // Comment entry
            CommentBox = new EntryControl
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Placeholder = "Your Comments",
                HeightRequest = 40,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(10, 0, 10, 10)
            };
            Grid.SetRow(CommentBox, 6);
            Grid.SetColumn(CommentBox, 1);
            Grid.SetColumnSpan(CommentBox, 2);
            CommentBox.SetBinding(Entry.TextProperty, new Binding("Comments", BindingMode.TwoWay));
            CommentBox.SetDynamicResource(StyleProperty, "Entry_Normal");
            CommentBox.Focused += Handle_Focused;
            CommentBox.Unfocused += Handle_Unfocused;
            CommentBox.Completed += CommentBox_OnCompleted;
            CommentBox.SetDynamicResource(EntryControl.LineColorProperty, "EntryLineColor");
            claimGrid.Children.Add(CommentBox);

            // Attachments
            var attachmentScroll = new ScrollView
            {
                Orientation = ScrollOrientation.Horizontal,
                Margin = new Thickness(0, 0, 0, 10),
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never
            };
            attachmentScroll.SetDynamicResource(BackgroundColorProperty, "PageSecondaryColor");
            Grid.SetRow(attachmentScroll, 7);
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
            contentStack.Children.Add(ClaimView);

            // Busy view
            Emptyview = new Grid
            {
                IsVisible = false,
                HeightRequest = 150
            };
            Spinner = new ActivityIndicator { VerticalOptions = LayoutOptions.Center };
            Spinner.SetBinding(ActivityIndicator.IsRunningProperty, "OperationInProgress");
            Spinner.SetBinding(IsVisibleProperty, "OperationInProgress");
            Spinner.SetDynamicResource(ActivityIndicator.ColorProperty, "ThemeBrandColor");
            Emptyview.Children.Add(Spinner);
            contentStack.Children.Add(Emptyview);

            // Result view
            DoneView = new Grid
            {
                IsVisible = false,
                HeightRequest = 150
            };
            var resultLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 0, 0, 20)
            };
            resultLabel.SetBinding(Label.TextProperty, "Result");
            resultLabel.SetDynamicResource(StyleProperty, "LableWhiteColor");
            DoneView.Children.Add(resultLabel);
            var doneButton = new Button
            {
                Text = "Done",
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(10)
            };
            doneButton.Clicked += Done_Button_Clicked;
            doneButton.SetDynamicResource(StyleProperty, "OKButtonStyle");
            DoneView.Children.Add(doneButton);
            contentStack.Children.Add(DoneView);

            // Employee details
            DetailView = new Frame
            {
                Margin = new Thickness(10),
                Padding = new Thickness(0),
                HasShadow = false,
                CornerRadius = 5f,
                IsClippedToBounds = true
            };
            DetailView.SetDynamicResource(BackgroundColorProperty, "PageSecondaryColor");

            var detailGrid = new Grid
            {
                RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto,Auto,Auto"),
                ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("0.5*,39.5*,60*")
            };

            var detailLine = new BoxView();
            detailLine.SetDynamicResource(BoxView.ColorProperty, "ListLineColor");
            Grid.SetRow(detailLine, 0);
            Grid.SetColumn(detailLine, 0);
            Grid.SetRowSpan(detailLine, 3);
            detailGrid.Children.Add(detailLine);

            detailGrid.Children.Add(CreateCaptionLabel("Home Project", 0, new Thickness(10, 10, 0, 0)));
            detailGrid.Children.Add(CreateValueLabel("Expense.EMP_HOME_PROJECT", 0, new Thickness(0, 10, 10, 0)));
            detailGrid.Children.Add(CreateCaptionLabel("Email", 1, new Thickness(10, 10, 0, 0)));
            SendMail = CreateValueLabel("Expense.EMPLOYEE_EMAIL", 1, new Thickness(0, 10, 10, 0));
            detailGrid.Children.Add(SendMail);
            detailGrid.Children.Add(CreateCaptionLabel("Phone", 2, new Thickness(10, 10, 0, 10)));
            CallRequestor = CreateValueLabel("Expense.EMPLOYEE_PHONE", 2, new Thickness(0, 10, 10, 10));
            detailGrid.Children.Add(CallRequestor);

            DetailView.Content = detailGrid;
            contentStack.Children.Add(DetailView);

            // Actions
            ButtonsGrid = new Grid
            {
                RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto"),
                VerticalOptions = LayoutOptions.EndAndExpand,
                ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("*,*,*")
            };

            Action_Approve = new Button
            {
                Margin = new Thickness(10, 10, 0, 10),
                Text = "Approve"
            };
            Action_Approve.SetDynamicResource(StyleProperty, "OKButtonStyle");
            Action_Approve.Clicked += Action_Approve_Clicked;
            Grid.SetRow(Action_Approve, 0);
            Grid.SetColumn(Action_Approve, 0);
            ButtonsGrid.Children.Add(Action_Approve);

            Action_PushBack = new Button
            {
                Margin = new Thickness(0, 10, 0, 10),
                Text = "Pushback"
            };
            Action_PushBack.SetDynamicResource(StyleProperty, "SaveButtonStyle");
            Action_PushBack.Clicked += Action_PushBack_Clicked;
            Grid.SetRow(Action_PushBack, 0);
            Grid.SetColumn(Action_PushBack, 1);
            ButtonsGrid.Children.Add(Action_PushBack);

            Action_Reject = new Button
            {
                Margin = new Thickness(0, 10, 10, 10),
                Text = "Reject"
            };
            Action_Reject.SetDynamicResource(StyleProperty, "RejectButtonStyle");
            Action_Reject.Clicked += Action_Reject_Clicked;
            Grid.SetRow(Action_Reject, 0);
            Grid.SetColumn(Action_Reject, 2);
            ButtonsGrid.Children.Add(Action_Reject);

            contentStack.Children.Add(ButtonsGrid);

            scrollView.Content = contentStack;
            contentGrid.Children.Add(scrollView);
            rootGrid.Children.Add(contentGrid);

            ImageSpinner = new ActivityIndicator { VerticalOptions = LayoutOptions.Center };
            Grid.SetRowSpan(ImageSpinner, 2);
            ImageSpinner.SetBinding(ActivityIndicator.IsRunningProperty, "ImageOperationInProgress");
            ImageSpinner.SetBinding(IsVisibleProperty, "ImageOperationInProgress");
            ImageSpinner.SetDynamicResource(ActivityIndicator.ColorProperty, "ThemeBrandColor");
            rootGrid.Children.Add(ImageSpinner);

            Content = rootGrid;
        }

        /// <summary>
        /// Caption labels always go in column 1; column 0 is the thin 0.5* accent line spanning
        /// every row.
        /// </summary>
        private static Label CreateCaptionLabel(string text, int row, Thickness margin)
        {
            var label = new Label
            {
                Text = text,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Margin = margin
            };
            Grid.SetRow(label, row);
            Grid.SetColumn(label, 1);
            label.SetDynamicResource(StyleProperty, "Label_Normal");
            return label;
        }

        /// <summary>
        /// Value labels bind to the page's binding context by path and sit right-aligned in column
        /// 2, the 60* share of the width.
        /// </summary>
        private static Label CreateValueLabel(string path, int row, Thickness margin)
        {
            var label = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalOptions = LayoutOptions.Center,
                Margin = margin
            };
            // The path is relative to BindingContext, so nothing shows until a context with an
            // Expense is set.
            label.SetBinding(Label.TextProperty, path);
            Grid.SetRow(label, row);
            Grid.SetColumn(label, 2);
            label.SetDynamicResource(StyleProperty, "Label_Normal");
            return label;
        }
    }
}

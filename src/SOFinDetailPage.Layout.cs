/*
 * Builds the page's view tree in code, binding its labels, carousels and overlay visibility to the
 * binding context's properties.
 */
using Xamarin.Forms;

namespace JalveTo
{
    public partial class SOFinDetailPage : ContentPage
    {
        private void InitializeComponent()
        {
            root = this;

            Title = "FINANCE SO APPROVAL";
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            BackgroundColor = JalveTo.Style.BackgroundColor_Light;

            var mainGrid = new Grid();
            mainGrid.RowDefinitions.Add(new RowDefinition
            {
                Height = Device.RuntimePlatform == Device.iOS
                    ? new GridLength(.4, GridUnitType.Star)
                    : new GridLength(.5, GridUnitType.Star)
            });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // Header with background image and submitter information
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

            var headerStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, -20, 0, 0),
                Padding = new Thickness(10, 10, 10, 0)
            };

            var initialsStack = new StackLayout { HorizontalOptions = LayoutOptions.Center };

            name_label = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetColumn(name_label, 0);
            name_label.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options");

            var initialsFrame = new Frame
            {
                CornerRadius = 30,
                HeightRequest = 60,
                WidthRequest = 60,
                BackgroundColor = Color.FromHex("#F6B02A"),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                Content = name_label
            };
            Grid.SetColumn(initialsFrame, 0);
            initialsStack.Children.Add(initialsFrame);
            headerStack.Children.Add(initialsStack);

            var submittedByLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            submittedByLabel.SetBinding(Label.TextProperty, "SOFinPending.SubmittedBy");
            submittedByLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options");
            headerStack.Children.Add(submittedByLabel);

            var submitterIdLabel = new Label { HorizontalTextAlignment = TextAlignment.Center };
            submitterIdLabel.SetBinding(Label.TextProperty, "SOFinPending.SubOprid");
            submitterIdLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_norm");
            headerStack.Children.Add(submitterIdLabel);

            SubmittedDt = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Start,
                Margin = new Thickness(0, 10, 0, 0)
            };
            SubmittedDt.SetBinding(Label.TextProperty, new Binding("SOFinPending.SubmittedDate", stringFormat: "Submitted on: {0:dddd, MMMM dd}"));
            SubmittedDt.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_norm");
            headerStack.Children.Add(SubmittedDt);

            headerGrid.Children.Add(headerStack);
            mainGrid.Children.Add(headerGrid);

            // Details section
            var detailsGrid = new Grid();
            Grid.SetRow(detailsGrid, 1);

            var detailsStack = new StackLayout();

            SOFinView = new CurvedLayout
            {
                BackgroundColor = Color.White,
                Margin = new Thickness(10, 10, 10, 0),
                Padding = new Thickness(5, 5, 5, 5)
            };

            var infoGrid = new Grid { RowSpacing = 10 };
            infoGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
            infoGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
            infoGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(35) });
            infoGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
            infoGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
            infoGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            infoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            infoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            Claim_label = new Label();
            Grid.SetRow(Claim_label, 0);
            Grid.SetColumnSpan(Claim_label, 2);
            Claim_label.SetBinding(Label.TextProperty, "SOFinPending.SOID");
            Claim_label.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_black");
            infoGrid.Children.Add(Claim_label);

            PID = new Label { Text = "Project ID" };
            Grid.SetRow(PID, 1);
            Grid.SetColumn(PID, 0);
            PID.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_black_Normal");
            infoGrid.Children.Add(PID);

            var projectStack = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.End };
            Grid.SetRow(projectStack, 1);
            Grid.SetColumn(projectStack, 1);
            var projectLabel = new Label { HorizontalTextAlignment = TextAlignment.End };
            projectLabel.SetBinding(Label.TextProperty, "SOFinPending.ProjectID");
            projectLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_Highlighted");
            projectStack.Children.Add(projectLabel);
            infoGrid.Children.Add(projectStack);

            Customer_Name = new Label { Text = "Customer Name" };
            Grid.SetRow(Customer_Name, 2);
            Grid.SetColumn(Customer_Name, 0);
            Customer_Name.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_black_Normal");
            infoGrid.Children.Add(Customer_Name);

            var customerStack = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.End };
            Grid.SetRow(customerStack, 2);
            Grid.SetColumn(customerStack, 1);
            var customerLabel = new Label { HorizontalTextAlignment = TextAlignment.End };
            customerLabel.SetBinding(Label.TextProperty, "SOFinPending.CustName");
            customerLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_Highlighted");
            customerStack.Children.Add(customerLabel);
            infoGrid.Children.Add(customerStack);

            fullfill_status = new Label { Text = "Approval Status" };
            Grid.SetRow(fullfill_status, 3);
            Grid.SetColumn(fullfill_status, 0);
            fullfill_status.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_black_Normal");
            infoGrid.Children.Add(fullfill_status);

            var statusStack = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.End };
            Grid.SetRow(statusStack, 3);
            Grid.SetColumn(statusStack, 1);
            var statusLabel = new Label();
            statusLabel.SetBinding(Label.TextProperty, "SOFinPending.ApprovalStatus");
            statusLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_Highlighted");
            statusStack.Children.Add(statusLabel);
            infoGrid.Children.Add(statusStack);

            HrngMgr = new Label { Text = "Hiring Manager" };
            Grid.SetRow(HrngMgr, 4);
            Grid.SetColumn(HrngMgr, 0);
            HrngMgr.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_black_Normal");
            infoGrid.Children.Add(HrngMgr);

            var managerStack = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.End };
            Grid.SetRow(managerStack, 4);
            Grid.SetColumn(managerStack, 1);
            var managerLabel = new Label();
            managerLabel.SetBinding(Label.TextProperty, "SOFinPending.HrngMngr");
            managerLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_Highlighted");
            managerStack.Children.Add(managerLabel);
            infoGrid.Children.Add(managerStack);

            HrngReason = new Label { Text = "Hiring Reason" };
            Grid.SetRow(HrngReason, 5);
            Grid.SetColumn(HrngReason, 0);
            HrngReason.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_black_Normal");
            infoGrid.Children.Add(HrngReason);

            var reasonStack = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.End };
            Grid.SetRow(reasonStack, 5);
            Grid.SetColumn(reasonStack, 1);
            var reasonLabel = new Label { HorizontalTextAlignment = TextAlignment.End };
            reasonLabel.SetBinding(Label.TextProperty, "SOFinPending.HireReason");
            reasonLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_Highlighted");
            reasonStack.Children.Add(reasonLabel);
            infoGrid.Children.Add(reasonStack);

            SOFinView.Children.Add(infoGrid);
            detailsStack.Children.Add(SOFinView);

            // Sales order lines
            SOFinView1 = new CurvedLayout
            {
                BackgroundColor = Color.White,
                Margin = new Thickness(10, 10, 10, 0),
                Padding = new Thickness(5, 5, 5, 5)
            };

            GridClicked = new Grid { RowSpacing = 10 };
            GridClicked.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            GridClicked.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            GridClicked.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var lineGrid = new Grid { HeightRequest = 130 };
            Grid.SetRow(lineGrid, 0);
            Grid.SetColumnSpan(lineGrid, 2);

            lineview = new CarouselView();
            lineview.SetBinding(ItemsView.ItemsSourceProperty, "SOFinPending.SO_LINE_DETAILS");
            var lineTemplate = new LineTemplate();
            lineTemplate.root = this;
            lineview.ItemTemplate = new DataTemplate(lineTemplate.LoadDataTemplate);
            lineGrid.Children.Add(lineview);

            GridClicked.Children.Add(lineGrid);
            SOFinView1.Children.Add(GridClicked);
            detailsStack.Children.Add(SOFinView1);

            // Distribution details
            SOLineView2 = new CurvedLayout
            {
                BackgroundColor = Color.White,
                Margin = new Thickness(10, 10, 10, 0),
                Padding = new Thickness(5, 5, 5, 5)
            };

            var distribOuterGrid = new Grid { RowSpacing = 10 };
            distribOuterGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            distribOuterGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            distribOuterGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var distribGrid = new Grid { HeightRequest = 280 };
            Grid.SetRow(distribGrid, 0);
            Grid.SetColumnSpan(distribGrid, 2);

            distview = new CarouselView();
            distview.SetBinding(ItemsView.ItemsSourceProperty, "SOFinLine.SO_DISTRIB_DETAILS");
            var distribTemplate = new DistributionItemTemplate();
            distribTemplate.root = this;
            distview.ItemTemplate = new DataTemplate(distribTemplate.LoadDataTemplate);
            distribGrid.Children.Add(distview);

            distribOuterGrid.Children.Add(distribGrid);
            SOLineView2.Children.Add(distribOuterGrid);
            detailsStack.Children.Add(SOLineView2);

            // Comment and actions
            SOFinView2 = new CurvedLayout
            {
                BackgroundColor = Color.White,
                Margin = new Thickness(10, 10, 10, 0),
                Padding = new Thickness(5, 5, 5, 5)
            };

            var actionGrid = new Grid { RowSpacing = 10 };
            actionGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            actionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            actionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var actionStack = new StackLayout();
            Grid.SetRow(actionStack, 0);
            Grid.SetColumn(actionStack, 0);
            Grid.SetColumnSpan(actionStack, 2);

            CommentBox = new PlaceholderEditor
            {
                BackgroundColor = Color.White,
                HeightRequest = 70
            };
            CommentBox.SetValue(PlaceholderEditor.PlaceholderProperty, "Your Comments");
            CommentBox.SetValue(PlaceholderEditor.PlaceholderColorProperty, JalveTo.Style.TextColor_Gray);
            CommentBox.Focused += Handle_Focused;
            CommentBox.Unfocused += Handle_Unfocused;
            actionStack.Children.Add(CommentBox);

            var buttonGrid = new Grid();
            buttonGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            Action_Reject = new Button
            {
                BackgroundColor = JalveTo.Style.BackgroundColor_Light,
                TextColor = JalveTo.Style.TextColor_Gray,
                Text = "REJECT"
            };
            Action_Reject.Clicked += Action_Reject_Clicked;
            Grid.SetRow(Action_Reject, 0);
            Grid.SetColumn(Action_Reject, 0);
            Action_Reject.SetDynamicResource(Button.FontFamilyProperty, "FontFamilyNameNormal");
            buttonGrid.Children.Add(Action_Reject);

            Action_Approve = new Button
            {
                BackgroundColor = JalveTo.Style.BrandColor,
                TextColor = Color.White,
                Text = "APPROVE"
            };
            Grid.SetRow(Action_Approve, 0);
            Grid.SetColumn(Action_Approve, 2);
            Action_Approve.Clicked += Action_Approve_Clicked;
            Action_Approve.SetDynamicResource(Button.FontFamilyProperty, "FontFamilyNameNormal");
            buttonGrid.Children.Add(Action_Approve);

            actionStack.Children.Add(buttonGrid);
            actionGrid.Children.Add(actionStack);
            SOFinView2.Children.Add(actionGrid);
            detailsStack.Children.Add(SOFinView2);

            var scrollView = new ScrollView
            {
                IsClippedToBounds = true,
                Content = detailsStack
            };
            detailsGrid.Children.Add(scrollView);
            mainGrid.Children.Add(detailsGrid);

            // Result view shown after submitting
            DoneView = new Grid { IsVisible = false };
            Grid.SetRow(DoneView, 1);

            DoneHt = new CurvedLayout
            {
                BackgroundColor = Color.White,
                Margin = new Thickness(10, 10, 10, 200),
                Padding = new Thickness(5, 5, 5, 5)
            };

            var resultLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 0, 0, 20)
            };
            resultLabel.SetBinding(Label.TextProperty, "Result");
            resultLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Heading_black");
            DoneHt.Children.Add(resultLabel);

            var doneButton = new Button
            {
                Text = "DONE",
                VerticalOptions = LayoutOptions.End,
                BackgroundColor = JalveTo.Style.BrandColor,
                TextColor = Color.White
            };
            doneButton.Clicked += DoneButton_Clicked;
            doneButton.SetDynamicResource(Button.FontFamilyProperty, "FontFamilyNameNormal");
            DoneHt.Children.Add(doneButton);

            DoneView.Children.Add(DoneHt);
            mainGrid.Children.Add(DoneView);

            // No internet view
            var noInternetGrid = new Grid();
            Grid.SetRow(noInternetGrid, 1);
            noInternetGrid.SetBinding(VisualElement.IsVisibleProperty, "NoInternet");

            var noInternetLayout = new CurvedLayout
            {
                BackgroundColor = Color.White,
                Margin = new Thickness(10, 10, 10, 0),
                Padding = new Thickness(5, 5, 5, 5)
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
            noInternetLayout.Children.Add(noInternetLabel);

            noInternetGrid.Children.Add(noInternetLayout);
            mainGrid.Children.Add(noInternetGrid);

            // Busy indicator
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

            Content = mainGrid;
        }
    }
}

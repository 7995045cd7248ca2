using JalveTo.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace JalveTo
{
    public partial class TimeSheetSavepage : ContentPage
    {
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            Resources = resources;
            resources.Add("TimesheetConverter", new TimesheetStatusColor());

            NavigationPage.SetHasNavigationBar(this, false);
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            Shell.SetNavBarIsVisible(this, false);
            SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackgroundColorPrimary");

            var rootLayout = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            rootLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor");

            // Main content
            var keyboardView = new KeyboardView { VerticalOptions = LayoutOptions.FillAndExpand };
            keyboardView.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor");
            keyboardView.SetValue(Grid.RowDefinitionsProperty, new RowDefinitionCollection
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Star }
            });
            AbsoluteLayout.SetLayoutBounds(keyboardView, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(keyboardView, AbsoluteLayoutFlags.All);

            NavbarControl = new CustomNavigationBar();
            Grid.SetRow(NavbarControl, 0);
            NavbarControl.SetBinding(CustomNavigationBar.TitleProperty, new Binding("TitleDate", BindingMode.OneWay));
            keyboardView.Children.Add(NavbarControl);

            var contentStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(10, 5, 10, 10)
            };
            contentStack.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor");
            AbsoluteLayout.SetLayoutBounds(contentStack, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(contentStack, AbsoluteLayoutFlags.All);
            Grid.SetRow(contentStack, 1);

            var toolbarGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start
            };
            toolbarGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor");
            AbsoluteLayout.SetLayoutBounds(toolbarGrid, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(toolbarGrid, AbsoluteLayoutFlags.All);
            toolbarGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            toolbarGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            toolbarGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var infoStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(0, 0, 10, 0)
            };
            infoStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsInfo"));
            Grid.SetRow(infoStack, 0);
            Grid.SetColumn(infoStack, 0);
            infoStack.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor");
            AbsoluteLayout.SetLayoutBounds(infoStack, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(infoStack, AbsoluteLayoutFlags.All);
            var infoTap = new TapGestureRecognizer();
            infoTap.Tapped += TapGestureRecognizer_Tapped;
            infoStack.GestureRecognizers.Add(infoTap);

            var infoImage = new Image
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                WidthRequest = 25,
                HeightRequest = 25,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            infoImage.SetDynamicResource(Image.SourceProperty, "TimesheetInfoImage");
            infoStack.Children.Add(infoImage);
            toolbarGrid.Children.Add(infoStack);

            var addMoreStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(0, 0, 0, 0),
                Padding = new Thickness(10)
            };
            Grid.SetRow(addMoreStack, 0);
            Grid.SetColumn(addMoreStack, 1);
            addMoreStack.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor");
            AbsoluteLayout.SetLayoutBounds(addMoreStack, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(addMoreStack, AbsoluteLayoutFlags.All);
            var addMoreStackTap = new TapGestureRecognizer();
            addMoreStackTap.Tapped += AddMore_Tapped;
            addMoreStack.GestureRecognizers.Add(addMoreStackTap);

            var addMoreImage = new Image
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                WidthRequest = 25,
                HeightRequest = 25,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            addMoreImage.SetDynamicResource(Image.SourceProperty, "TimesheetmoreImage");
            var addMoreImageTap = new TapGestureRecognizer();
            addMoreImageTap.Tapped += AddMore_Tapped;
            addMoreImage.GestureRecognizers.Add(addMoreImageTap);
            addMoreStack.Children.Add(addMoreImage);
            toolbarGrid.Children.Add(addMoreStack);
            contentStack.Children.Add(toolbarGrid);

            var scrollView = new ScrollView { InputTransparent = false };
            scrollView.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor");

            var listStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            listStack.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor");
            AbsoluteLayout.SetLayoutBounds(listStack, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(listStack, AbsoluteLayoutFlags.All);

            ui_listView = new CustomListView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                SeparatorVisibility = SeparatorVisibility.None,
                HasUnevenRows = true,
                HeightRequest = 280
            };
            ui_listView.SetValue(CustomListView.IsVerticalScrollBarEnabledProperty, true);
            ui_listView.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor");
            ui_listView.SetBinding(ListView.ItemsSourceProperty, new Binding("UICollection"));
            ui_listView.ItemTapped += Ui_listView_ItemTapped;

            var timesheetTemplate = new DataTemplate();
            var timesheetTemplateLoader = new TimesheetTemplateLoader();
            timesheetTemplateLoader.parentValues = new object[] { timesheetTemplate, ui_listView, listStack, scrollView, contentStack, keyboardView, rootLayout, this };
            timesheetTemplateLoader.root = this;
            ((IDataTemplate)timesheetTemplate).LoadTemplate = timesheetTemplateLoader.LoadDataTemplate;
            ui_listView.ItemTemplate = timesheetTemplate;

            listStack.Children.Add(ui_listView);
            scrollView.Content = listStack;
            contentStack.Children.Add(scrollView);

            var saveStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.EndAndExpand,
                HeightRequest = 45,
                Margin = new Thickness(0, 0, 0, 10)
            };
            AbsoluteLayout.SetLayoutBounds(saveStack, new Rectangle(0, 1, 1, 1));
            AbsoluteLayout.SetLayoutFlags(saveStack, AbsoluteLayoutFlags.All);
            saveStack.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackgroundColorPrimary");

            var addToTimesheetButton = new Button
            {
                Text = "Add To Timesheet",
                Margin = new Thickness(0, 0, 0, 0),
                HeightRequest = 45,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End
            };
            addToTimesheetButton.SetBinding(VisualElement.IsEnabledProperty, new Binding("AddButton"));
            addToTimesheetButton.Clicked += AddButton_Clicked;
            Grid.SetColumn(addToTimesheetButton, 1);
            addToTimesheetButton.SetDynamicResource(VisualElement.StyleProperty, "SaveButtonStyle");
            saveStack.Children.Add(addToTimesheetButton);
            contentStack.Children.Add(saveStack);
            keyboardView.Children.Add(contentStack);
            rootLayout.Children.Add(keyboardView);

            // Comments pop-up
            commentsPopupView = new ContentView { Padding = new Thickness(10, 0) };
            commentsPopupView.SetDynamicResource(VisualElement.BackgroundColorProperty, "OverlayBackgroundColor");
            commentsPopupView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEnableCommentPopup"));
            AbsoluteLayout.SetLayoutBounds(commentsPopupView, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(commentsPopupView, AbsoluteLayoutFlags.All);

            var commentsContainer = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, 0, 0, 80)
            };

            var commentsCard = new CurvedLayout
            {
                Margin = new Thickness(20, 10, 20, 0),
                Padding = new Thickness(5, 5, 5, 5)
            };
            commentsCard.SetDynamicResource(VisualElement.BackgroundColorProperty, "StckWhite");

            var commentsStack = new StackLayout { Orientation = StackOrientation.Vertical };

            var commentsGrid = new Grid { Margin = new Thickness(10, 10, 10, 0) };
            commentsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            commentsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            commentsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            commentsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2) });
            commentsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            commentsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            commentsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            lblTitle = new Label
            {
                Text = "Enter Comments (Optional)",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(0, 0, 1, 0)
            };
            Grid.SetRow(lblTitle, 0);
            Grid.SetColumn(lblTitle, 0);
            lblTitle.SetDynamicResource(VisualElement.StyleProperty, "PrimaryLabel");
            commentsGrid.Children.Add(lblTitle);

            imgcomment = new Image
            {
                HeightRequest = 30,
                WidthRequest = 30,
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(3, 2, 0, 0)
            };
            imgcomment.SetDynamicResource(Image.SourceProperty, "TimesheetCommentImage");
            Grid.SetColumn(imgcomment, 1);
            Grid.SetRow(imgcomment, 0);
            commentsGrid.Children.Add(imgcomment);

            st_comments = new Frame
            {
                CornerRadius = 5f,
                Margin = new Thickness(0, 0, 2, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness(0)
            };
            st_comments.SetDynamicResource(VisualElement.BackgroundColorProperty, "LineGrayColor");
            Grid.SetRow(st_comments, 1);
            Grid.SetColumn(st_comments, 0);
            Grid.SetColumnSpan(st_comments, 2);

            var commentsInnerFrame = new Frame
            {
                CornerRadius = 5f,
                Margin = new Thickness(1),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Fill,
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness(0)
            };
            Grid.SetRow(commentsInnerFrame, 1);
            Grid.SetColumn(commentsInnerFrame, 0);
            Grid.SetColumnSpan(commentsInnerFrame, 2);

            var editorGrid = new Grid();

            cfe_Comments = new CustomFeedbackEditor
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 100,
                Margin = new Thickness(5),
                BackgroundColor = Color.White
            };
            cfe_Comments.SetBinding(Editor.TextProperty, new Binding("CommentsText"));
            cfe_Comments.TextChanged += Cfe_Comments_TextChanged;
            cfe_Comments.SetValue(CustomFeedbackEditor.PlaceholderProperty, "Enter your comments (Optional)");
            editorGrid.Children.Add(cfe_Comments);
            commentsInnerFrame.Content = editorGrid;
            st_comments.Content = commentsInnerFrame;
            commentsGrid.Children.Add(st_comments);

            lblErrorMessage = new Label
            {
                IsVisible = false,
                Text = "Please enter comments",
                TextColor = Color.Red,
                HorizontalOptions = LayoutOptions.Fill
            };
            Grid.SetRow(lblErrorMessage, 2);
            Grid.SetColumn(lblErrorMessage, 0);
            Grid.SetColumnSpan(lblErrorMessage, 2);
            commentsGrid.Children.Add(lblErrorMessage);

            var commentsButtons = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(commentsButtons, 4);
            Grid.SetColumn(commentsButtons, 0);
            Grid.SetColumnSpan(commentsButtons, 2);

            var cancelButton = new Button
            {
                Text = "Cancel",
                WidthRequest = 100,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            cancelButton.Clicked += BtnCancel_Clicked;
            cancelButton.SetDynamicResource(VisualElement.StyleProperty, "RejectButtonStyle");
            commentsButtons.Children.Add(cancelButton);

            btnAdd = new Button
            {
                Text = "Add",
                WidthRequest = 100,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            btnAdd.Clicked += BtnAdd_Clicked;
            btnAdd.SetDynamicResource(VisualElement.StyleProperty, "SubmitButtonStyle");
            commentsButtons.Children.Add(btnAdd);

            commentsGrid.Children.Add(commentsButtons);
            commentsStack.Children.Add(commentsGrid);
            commentsCard.Children.Add(commentsStack);
            commentsContainer.Children.Add(commentsCard);
            commentsPopupView.Content = commentsContainer;
            rootLayout.Children.Add(commentsPopupView);

            // Approval info pop-up
            InfoPopupView = new ContentView { Padding = new Thickness(10, 0) };
            InfoPopupView.SetDynamicResource(VisualElement.BackgroundColorProperty, "OverlayBackgroundColor");
            InfoPopupView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEnableInfoPopup"));
            AbsoluteLayout.SetLayoutBounds(InfoPopupView, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(InfoPopupView, AbsoluteLayoutFlags.All);

            var approvalContainer = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, 0, 0, 80)
            };

            var approvalCard = new CurvedLayout
            {
                Margin = new Thickness(20, 10, 20, 0),
                Padding = new Thickness(5, 5, 5, 5)
            };
            approvalCard.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackgroundColorPrimary");

            var approvalStack = new StackLayout { Orientation = StackOrientation.Vertical };

            var approvalGrid = new Grid { Margin = new Thickness(10) };
            approvalGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            approvalGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2) });
            approvalGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(350) });
            approvalGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            approvalGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            approvalGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var approvalTitle = new Label
            {
                Text = "Approver details of Submitted/Approved records",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(5, 0, 1, 0)
            };
            Grid.SetRow(approvalTitle, 0);
            Grid.SetColumn(approvalTitle, 0);
            Grid.SetColumnSpan(approvalTitle, 2);
            approvalTitle.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
            approvalGrid.Children.Add(approvalTitle);

            var approvalLine = new Label
            {
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.Fill
            };
            Grid.SetRow(approvalLine, 1);
            Grid.SetColumn(approvalLine, 0);
            Grid.SetColumnSpan(approvalLine, 2);
            approvalLine.SetDynamicResource(VisualElement.BackgroundColorProperty, "LineColor");
            approvalGrid.Children.Add(approvalLine);

            ApprovalDetailsList = new ListView
            {
                Margin = new Thickness(0, 5, 0, 0),
                HasUnevenRows = true,
                VerticalOptions = LayoutOptions.Start,
                SeparatorVisibility = SeparatorVisibility.None
            };
            Grid.SetRow(ApprovalDetailsList, 2);
            Grid.SetColumn(ApprovalDetailsList, 0);
            Grid.SetColumnSpan(ApprovalDetailsList, 2);
            ApprovalDetailsList.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackgroundColorPrimary");
            ApprovalDetailsList.ItemTapped += LstApproval_ItemTapped;
            ApprovalDetailsList.SetBinding(ListView.ItemsSourceProperty, new Binding("ApprovalDetails"));

            var approvalTemplate = new DataTemplate();
            var approvalTemplateLoader = new ApprovalTemplateLoader();
            approvalTemplateLoader.parentValues = new object[] { approvalTemplate, ApprovalDetailsList, approvalGrid, approvalStack, approvalCard, approvalContainer, InfoPopupView, rootLayout, this };
            approvalTemplateLoader.root = this;
            ((IDataTemplate)approvalTemplate).LoadTemplate = approvalTemplateLoader.LoadDataTemplate;
            ApprovalDetailsList.ItemTemplate = approvalTemplate;
            ApprovalDetailsList.Footer = new BoxView { HeightRequest = 0 };
            approvalGrid.Children.Add(ApprovalDetailsList);

            var approvalButtons = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(approvalButtons, 3);
            Grid.SetColumn(approvalButtons, 0);
            Grid.SetColumnSpan(approvalButtons, 2);

            var okButton = new Button
            {
                Text = "Ok",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            okButton.Clicked += Button_Clicked_OK;
            okButton.SetDynamicResource(VisualElement.StyleProperty, "RejectButtonStyle");
            approvalButtons.Children.Add(okButton);

            approvalGrid.Children.Add(approvalButtons);
            approvalStack.Children.Add(approvalGrid);
            approvalCard.Children.Add(approvalStack);
            approvalContainer.Children.Add(approvalCard);
            InfoPopupView.Content = approvalContainer;
            rootLayout.Children.Add(InfoPopupView);

            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("NavbarControl", NavbarControl);
            NavbarControl.StyleId = "NavbarControl";
            nameScope.RegisterName("ui_listView", ui_listView);
            ui_listView.StyleId = "ui_listView";
            nameScope.RegisterName("commentsPopupView", commentsPopupView);
            commentsPopupView.StyleId = "commentsPopupView";
            nameScope.RegisterName("lblTitle", lblTitle);
            lblTitle.StyleId = "lblTitle";
            nameScope.RegisterName("imgcomment", imgcomment);
            imgcomment.StyleId = "imgcomment";
            nameScope.RegisterName("st_comments", st_comments);
            st_comments.StyleId = "st_comments";
            nameScope.RegisterName("cfe_Comments", cfe_Comments);
            cfe_Comments.StyleId = "cfe_Comments";
            nameScope.RegisterName("lblErrorMessage", lblErrorMessage);
            lblErrorMessage.StyleId = "lblErrorMessage";
            nameScope.RegisterName("btnAdd", btnAdd);
            btnAdd.StyleId = "btnAdd";
            nameScope.RegisterName("InfoPopupView", InfoPopupView);
            InfoPopupView.StyleId = "InfoPopupView";
            nameScope.RegisterName("ApprovalDetailsList", ApprovalDetailsList);
            ApprovalDetailsList.StyleId = "ApprovalDetailsList";

            Content = rootLayout;
        }
    }
}

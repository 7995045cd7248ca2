using Xamarin.Forms;
using Xamarin.Forms.Internals;
using iOSPage = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;

#pragma warning disable 1591

namespace JalveTo {
    public partial class ReporteePage : ContentPage {
        /// <summary>
        /// Registers each named element in the page's name scope; an unset StyleId takes the name.
        /// </summary>
        private void InitializeComponent() {
            root = this;
            NavbarControl = new Views.Controls.CustomNavigationBar();
            ToolbarList = new StackLayout();
            ReporteeView = new Grid();
            ReporteeView1 = new ListView();
            Spinner = new ActivityIndicator();
            InfoPopupView = new ContentView();
            IssueDropdown = new Grid();
            issueitem = new Helper.Controls.PickerControl();

            INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            void Register(string name, Element element) {
                nameScope.RegisterName(name, element);
                if (element.StyleId == null) {
                    element.StyleId = name;
                }
            }
            Register("root", this);
            Register("NavbarControl", NavbarControl);
            Register("ToolbarList", ToolbarList);
            Register("ReporteeView", ReporteeView);
            Register("ReporteeView1", ReporteeView1);
            Register("Spinner", Spinner);
            Register("InfoPopupView", InfoPopupView);
            Register("IssueDropdown", IssueDropdown);
            Register("issueitem", issueitem);

            Title = "Reportee Details";
            NavigationPage.SetHasNavigationBar(this, false);
            SetValue(iOSPage.UseSafeAreaProperty, true);
            SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackgroundColorPrimary");
            Shell.SetNavBarIsVisible(this, false);

            var pageLayout = new AbsoluteLayout {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            var contentStack = new StackLayout();
            AbsoluteLayout.SetLayoutBounds(contentStack, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(contentStack, AbsoluteLayoutFlags.All);

            var mainGrid = new Grid {
                RowDefinitions = {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star },
                },
            };

            // Navigation bar
            Grid.SetRow(NavbarControl, 0);
            NavbarControl.SetValue(Views.Controls.CustomNavigationBar.TitleProperty, "Reportee Details");
            mainGrid.Children.Add(NavbarControl);

            // Toolbar with the "report a change" button
            Grid.SetRow(ToolbarList, 0);
            ToolbarList.Margin = new Thickness(0);
            ToolbarList.Orientation = StackOrientation.Horizontal;
            ToolbarList.HorizontalOptions = LayoutOptions.End;
            ToolbarList.VerticalOptions = LayoutOptions.Center;
            ToolbarList.BackgroundColor = Color.Transparent;
            var toolbarTap = new TapGestureRecognizer();
            toolbarTap.Tapped += Issue_Clicked;
            ToolbarList.GestureRecognizers.Add(toolbarTap);

            var changeInfoButton = new ImageButton {
                Margin = new Thickness(10, 10, 20, 0),
                HeightRequest = 20,
                WidthRequest = 20,
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.Transparent,
            };
            changeInfoButton.SetDynamicResource(ImageButton.SourceProperty, "changeinfo");
            changeInfoButton.Clicked += Issue_Clicked;
            changeInfoButton.SetDynamicResource(VisualElement.StyleProperty, "ImageButtonStyle");
            ToolbarList.Children.Add(changeInfoButton);
            mainGrid.Children.Add(ToolbarList);

            // Reportee list
            Grid.SetRow(ReporteeView, 1);
            ReporteeView.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackgroundColorPrimary");
            ReporteeView1.HorizontalOptions = LayoutOptions.FillAndExpand;
            ReporteeView1.VerticalOptions = LayoutOptions.FillAndExpand;
            ReporteeView1.SetBinding(VisualElement.IsVisibleProperty, "IsMainGrid");
            ReporteeView1.HasUnevenRows = true;
            ReporteeView1.ItemTapped += ReporteeView1_ItemTapped;
            ReporteeView1.SetBinding(ListView.ItemsSourceProperty, "MyReporteeDetails");
            ReporteeView1.SeparatorVisibility = SeparatorVisibility.None;
            ReporteeView1.SetDynamicResource(VisualElement.StyleProperty, "ListViewBackgroundColor");

            var reporteeTemplate = new DataTemplate();
            var reporteeTemplateLoader = new RowTemplate();
            reporteeTemplateLoader.parentValues = new object[] { reporteeTemplate, ReporteeView1, ReporteeView, mainGrid, contentStack, pageLayout, this };
            reporteeTemplateLoader.root = this;
            ((IDataTemplate)reporteeTemplate).LoadTemplate = reporteeTemplateLoader.LoadDataTemplate;
            ReporteeView1.ItemTemplate = reporteeTemplate;
            ReporteeView1.Footer = new BoxView { HeightRequest = 0 };
            ReporteeView.Children.Add(ReporteeView1);
            mainGrid.Children.Add(ReporteeView);

            // No network notice
            var noInternetGrid = new Grid();
            Grid.SetRow(noInternetGrid, 1);
            noInternetGrid.SetBinding(VisualElement.IsVisibleProperty, "NoInternet");
            var noInternetFrame = new Frame {
                Margin = new Thickness(10, 10, 10, 0),
                Padding = new Thickness(5, 5, 5, 5),
                HasShadow = false,
                CornerRadius = 5,
            };
            noInternetFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageSecondaryColor");
            var noInternetLabel = new Label {
                Text = "Network Unavailable. Please check your network connection.",
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 30, 0, 10),
            };
            noInternetLabel.SetBinding(VisualElement.IsVisibleProperty, "NoInternet");
            noInternetLabel.SetDynamicResource(VisualElement.StyleProperty, "NoDataLabel");
            noInternetFrame.Content = noInternetLabel;
            noInternetGrid.Children.Add(noInternetFrame);
            mainGrid.Children.Add(noInternetGrid);

            // No reportees notice
            var noReporteeGrid = new Grid();
            Grid.SetRow(noReporteeGrid, 1);
            noReporteeGrid.SetBinding(VisualElement.IsVisibleProperty, "IsNoReportee");
            var noReporteeFrame = new Frame {
                Margin = new Thickness(10, 10, 10, 0),
                Padding = new Thickness(5, 5, 5, 5),
                HasShadow = false,
                CornerRadius = 5,
            };
            noReporteeFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageSecondaryColor");
            var noReporteeLabel = new Label {
                Text = "No Reportees Found",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 30, 0, 10),
                HorizontalTextAlignment = TextAlignment.Center,
            };
            noReporteeLabel.SetBinding(VisualElement.IsVisibleProperty, "IsNoReportee");
            noReporteeLabel.SetDynamicResource(VisualElement.StyleProperty, "NoDataLabel");
            noReporteeFrame.Content = noReporteeLabel;
            noReporteeGrid.Children.Add(noReporteeFrame);
            mainGrid.Children.Add(noReporteeGrid);

            // Busy indicator
            Grid.SetRow(Spinner, 1);
            Spinner.SetBinding(ActivityIndicator.IsRunningProperty, "OperationInProgress");
            Spinner.SetBinding(VisualElement.IsVisibleProperty, "OperationInProgress");
            Spinner.SetDynamicResource(ActivityIndicator.ColorProperty, "ThemeBrandColor");
            Spinner.HorizontalOptions = LayoutOptions.Center;
            Spinner.VerticalOptions = LayoutOptions.Center;
            mainGrid.Children.Add(Spinner);

            contentStack.Children.Add(mainGrid);
            pageLayout.Children.Add(contentStack);

            // "Report a Change" popup
            InfoPopupView.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor_Black");
            InfoPopupView.Padding = new Thickness(10, 0);
            InfoPopupView.SetBinding(VisualElement.IsVisibleProperty, "IsEnableInfoPopup");
            AbsoluteLayout.SetLayoutBounds(InfoPopupView, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(InfoPopupView, AbsoluteLayoutFlags.All);

            var popupStack = new StackLayout {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, 0, 0, 60),
            };

            var popupFrame = new Frame {
                CornerRadius = 5,
                IsClippedToBounds = true,
                HasShadow = false,
                Padding = new Thickness(0),
                Margin = new Thickness(10),
            };
            popupFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageHighlited");

            var popupGrid = new Grid {
                RowDefinitions = {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = new GridLength(2) },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                },
            };

            var popupTitle = new Label {
                Text = "Report a Change",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 10, 0, 0),
            };
            Grid.SetRow(popupTitle, 0);
            Grid.SetColumn(popupTitle, 0);
            popupTitle.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
            popupTitle.SetDynamicResource(Label.TextColorProperty, "ThemeBrandColor");
            popupGrid.Children.Add(popupTitle);

            var separatorLine = new Label {
                Margin = new Thickness(10, 0, 10, 0),
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.Fill,
            };
            Grid.SetRow(separatorLine, 1);
            Grid.SetColumn(separatorLine, 0);
            separatorLine.SetDynamicResource(VisualElement.BackgroundColorProperty, "EntryLineColor");
            popupGrid.Children.Add(separatorLine);

            // Issue picker
            IssueDropdown.Margin = new Thickness(10, 0, 10, 0);
            Grid.SetRow(IssueDropdown, 2);
            IssueDropdown.RowDefinitions = new RowDefinitionCollection {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto },
            };

            var issueLabel = new Label {
                Text = "Issue Item",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand,
            };
            issueLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
            Grid.SetRow(issueLabel, 0);
            IssueDropdown.Children.Add(issueLabel);

            issueitem.SetBinding(Picker.ItemsSourceProperty, "BindingContext.ReporteeCategory");
            issueitem.BindingContext = root;
            issueitem.ItemDisplayBinding = new Binding("itemName");
            issueitem.SetBinding(Picker.SelectedIndexProperty, "BindingContext.SelectedIndex");
            issueitem.SelectedIndexChanged += Issue_Selected;
            issueitem.Title = "Select an issue";
            Grid.SetRow(issueitem, 1);
            issueitem.HorizontalOptions = LayoutOptions.FillAndExpand;
            issueitem.VerticalOptions = LayoutOptions.StartAndExpand;
            issueitem.BackgroundColor = Color.Transparent;
            issueitem.SetDynamicResource(Helper.Controls.PickerControl.LineColorProperty, "EntryLineColor");
            issueitem.SetDynamicResource(VisualElement.StyleProperty, "Picker_Normal");
            issueitem.HeightRequest = 40;
            IssueDropdown.Children.Add(issueitem);

            var downIcon = new Image {
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.EndAndExpand,
            };
            downIcon.SetDynamicResource(Image.SourceProperty, "downIcon");
            Grid.SetRow(downIcon, 1);
            IssueDropdown.Children.Add(downIcon);
            popupGrid.Children.Add(IssueDropdown);

            // Corrective action
            var correctiveActionLabel = new Label {
                Margin = new Thickness(10, 0, 0, 0),
                Text = "Corrective Action",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Start,
            };
            correctiveActionLabel.SetBinding(VisualElement.IsVisibleProperty, "BindingContext.IsDescription");
            correctiveActionLabel.BindingContext = root;
            correctiveActionLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
            Grid.SetRow(correctiveActionLabel, 3);
            popupGrid.Children.Add(correctiveActionLabel);

            var descriptionFrame = new Frame {
                HasShadow = false,
                HorizontalOptions = LayoutOptions.Fill,
                CornerRadius = 5,
                Margin = new Thickness(10, 5, 10, 10),
                Padding = new Thickness(5),
            };
            descriptionFrame.SetBinding(VisualElement.IsVisibleProperty, "BindingContext.IsDescription");
            Grid.SetRow(descriptionFrame, 4);
            descriptionFrame.BindingContext = root;
            descriptionFrame.SetDynamicResource(Frame.BorderColorProperty, "EntryLineColor");
            descriptionFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageHighlited");

            var descriptionLabel = new Label {
                Margin = new Thickness(10),
            };
            descriptionLabel.SetBinding(Label.TextProperty, "BindingContext.Description");
            descriptionLabel.BindingContext = root;
            descriptionLabel.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
            descriptionFrame.Content = descriptionLabel;
            popupGrid.Children.Add(descriptionFrame);

            var okButton = new Button {
                Text = "Ok",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(10),
            };
            okButton.Clicked += Button_Clicked_OK;
            Grid.SetRow(okButton, 5);
            Grid.SetColumn(okButton, 0);
            okButton.SetDynamicResource(VisualElement.StyleProperty, "OKButtonStyle");
            popupGrid.Children.Add(okButton);

            popupFrame.Content = popupGrid;
            popupStack.Children.Add(popupFrame);
            InfoPopupView.Content = popupStack;
            pageLayout.Children.Add(InfoPopupView);

            Content = pageLayout;
        }
    }
}

#pragma warning restore 1591

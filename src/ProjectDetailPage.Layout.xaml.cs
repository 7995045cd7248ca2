/*
 * Builds the project page's view tree in code: a grid whose overlapping third-row panels show or
 * hide by view-model flags, beneath a popup overlay bound to IsEnableInfoPopup.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using JalveTo.Helper;
using JalveTo.Helper.Controls;
using JalveTo.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    public partial class ProjectDetailPage : ContentPage
    {
        private ProjectDetailPage root;
        private CustomNavigationBar NavbarControl;
        private StackLayout ToolbarList;
        private Label LblHistory;
        private Xamarin.Forms.Switch History;
        private ListView CurrentProject;
        private ListView PreviousProject;
        private ActivityIndicator Spinner;
        private ContentView InfoPopupView;
        private Grid IssueDropdown;
        private PickerControl issueitem;

        public ProjectDetailPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Popup controls set their BindingContext to this page, so paths like
        /// "BindingContext.Description" read from the page's own binding context.
        /// </summary>
        private void InitializeComponent()
        {
            root = this;
            NavigationPage.SetHasNavigationBar(this, false);
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackgroundColorPrimary");
            Shell.SetNavBarIsVisible(this, false);

            // Navigation bar and toolbar
            NavbarControl = new CustomNavigationBar();
            Grid.SetRow(NavbarControl, 0);

            ToolbarList = new StackLayout
            {
                Margin = new Thickness(0),
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent
            };
            Grid.SetRow(ToolbarList, 0);
            var toolbarTap = new TapGestureRecognizer();
            toolbarTap.Tapped += Issue_Clicked;
            ToolbarList.GestureRecognizers.Add(toolbarTap);

            var changeInfoButton = new ImageButton
            {
                Margin = new Thickness(10, 10, 20, 0),
                HeightRequest = 20,
                WidthRequest = 20,
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.Transparent
            };
            changeInfoButton.SetDynamicResource(ImageButton.SourceProperty, "changeinfo");
            changeInfoButton.Clicked += Issue_Clicked;
            changeInfoButton.SetDynamicResource(VisualElement.StyleProperty, "ImageButtonStyle");
            ToolbarList.Children.Add(changeInfoButton);

            // History toggle
            var historyLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.End,
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 0, 10, 0)
            };
            Grid.SetRow(historyLayout, 1);

            LblHistory = new Label
            {
                Margin = new Thickness(0, 5, 0, 0),
                Text = "Previous Projects",
                HorizontalOptions = LayoutOptions.Start,
                Opacity = 0.25
            };
            Grid.SetRow(LblHistory, 0);
            Grid.SetColumn(LblHistory, 1);
            LblHistory.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
            historyLayout.Children.Add(LblHistory);

            History = new Xamarin.Forms.Switch
            {
                IsToggled = false,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetRow(History, 0);
            Grid.SetColumn(History, 1);
            History.SetDynamicResource(VisualElement.StyleProperty, "SwitchStyle");
            historyLayout.Children.Add(History);

            // Current projects
            var currentProjectGrid = new Grid();
            Grid.SetRow(currentProjectGrid, 2);
            currentProjectGrid.SetBinding(VisualElement.IsVisibleProperty, "IsClosed");

            CurrentProject = new ListView
            {
                HasUnevenRows = true,
                VerticalOptions = LayoutOptions.Start,
                SeparatorVisibility = SeparatorVisibility.None
            };
            CurrentProject.SetBinding(ListView.ItemsSourceProperty, "MyCurrentProjectDetails");
            CurrentProject.ItemTapped += CurrentProject_Tapped;
            CurrentProject.SetDynamicResource(VisualElement.StyleProperty, "ListViewBackgroundColor");
            var currentProjectTemplate = new CurrentProjectTemplate { root = this };
            CurrentProject.ItemTemplate = new DataTemplate(currentProjectTemplate.LoadDataTemplate);
            CurrentProject.Footer = new BoxView { HeightRequest = 0 };
            currentProjectGrid.Children.Add(CurrentProject);

            // Previous projects
            var previousProjectGrid = new Grid();
            Grid.SetRow(previousProjectGrid, 2);
            previousProjectGrid.SetBinding(VisualElement.IsVisibleProperty, "IsOpen");

            PreviousProject = new ListView
            {
                HasUnevenRows = true,
                VerticalOptions = LayoutOptions.Start,
                SeparatorVisibility = SeparatorVisibility.None
            };
            PreviousProject.SetBinding(ListView.ItemsSourceProperty, "MyPreviousProjectDetails");
            PreviousProject.ItemTapped += PreviousProject_Tapped;
            PreviousProject.SetDynamicResource(VisualElement.StyleProperty, "ListViewBackgroundColor");
            var previousProjectTemplate = new PreviousProjectTemplate { root = this };
            PreviousProject.ItemTemplate = new DataTemplate(previousProjectTemplate.LoadDataTemplate);
            PreviousProject.Footer = new BoxView { HeightRequest = 0 };
            previousProjectGrid.Children.Add(PreviousProject);

            // No network
            var noInternetGrid = new Grid();
            Grid.SetRow(noInternetGrid, 2);
            noInternetGrid.SetBinding(VisualElement.IsVisibleProperty, "NoInternet");

            var noInternetFrame = new Frame
            {
                Margin = new Thickness(10, 10, 10, 0),
                Padding = new Thickness(5, 5, 5, 5),
                HasShadow = false,
                CornerRadius = 5
            };
            noInternetFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageSecondaryColor");

            var noInternetLabel = new Label
            {
                Text = "Network Unavailable. Please check your network connection.",
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 30, 0, 10)
            };
            noInternetLabel.SetBinding(VisualElement.IsVisibleProperty, "NoInternet");
            noInternetLabel.SetDynamicResource(VisualElement.StyleProperty, "NoDataLabel");
            noInternetFrame.Content = noInternetLabel;
            noInternetGrid.Children.Add(noInternetFrame);

            // No project
            var noProjectGrid = new Grid();
            Grid.SetRow(noProjectGrid, 2);
            noProjectGrid.SetBinding(VisualElement.IsVisibleProperty, "IsNoProject");

            var noProjectFrame = new Frame
            {
                Margin = new Thickness(10, 10, 10, 0),
                Padding = new Thickness(5, 5, 5, 5),
                HasShadow = false,
                CornerRadius = 5
            };
            noProjectFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageSecondaryColor");

            var noProjectLabel = new Label
            {
                Text = "No Data Found",
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 30, 0, 10)
            };
            noProjectLabel.SetBinding(VisualElement.IsVisibleProperty, "IsNoProject");
            noProjectLabel.SetDynamicResource(VisualElement.StyleProperty, "NoDataLabel");
            noProjectFrame.Content = noProjectLabel;
            noProjectGrid.Children.Add(noProjectFrame);

            // Busy indicator
            Spinner = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(Spinner, 2);
            Spinner.SetBinding(ActivityIndicator.IsRunningProperty, "OperationInProgress");
            Spinner.SetBinding(VisualElement.IsVisibleProperty, "OperationInProgress");
            Spinner.SetDynamicResource(ActivityIndicator.ColorProperty, "ThemeBrandColor");

            var mainGrid = new Grid();
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            mainGrid.Children.Add(NavbarControl);
            mainGrid.Children.Add(ToolbarList);
            mainGrid.Children.Add(historyLayout);
            mainGrid.Children.Add(currentProjectGrid);
            mainGrid.Children.Add(previousProjectGrid);
            mainGrid.Children.Add(noInternetGrid);
            mainGrid.Children.Add(noProjectGrid);
            mainGrid.Children.Add(Spinner);

            var mainLayout = new StackLayout();
            AbsoluteLayout.SetLayoutBounds(mainLayout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(mainLayout, AbsoluteLayoutFlags.All);
            mainLayout.Children.Add(mainGrid);

            // Report a change popup
            var popupGrid = new Grid();
            popupGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            popupGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2) });
            popupGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            popupGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            popupGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            popupGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var titleLabel = new Label
            {
                Text = "Report a Change",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 10, 0, 0)
            };
            Grid.SetRow(titleLabel, 0);
            Grid.SetColumn(titleLabel, 0);
            titleLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
            titleLabel.SetDynamicResource(Label.TextColorProperty, "ThemeBrandColor");
            popupGrid.Children.Add(titleLabel);

            var separator = new Label
            {
                Margin = new Thickness(10, 0, 10, 0),
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.Fill
            };
            Grid.SetRow(separator, 1);
            Grid.SetColumn(separator, 0);
            separator.SetDynamicResource(VisualElement.BackgroundColorProperty, "EntryLineColor");
            popupGrid.Children.Add(separator);

            IssueDropdown = new Grid { Margin = new Thickness(10, 0, 10, 0) };
            Grid.SetRow(IssueDropdown, 2);
            IssueDropdown.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            IssueDropdown.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var issueLabel = new Label
            {
                Text = "Issue Item",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            issueLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
            Grid.SetRow(issueLabel, 0);
            IssueDropdown.Children.Add(issueLabel);

            issueitem = new PickerControl
            {
                BindingContext = this,
                ItemDisplayBinding = new Binding("itemName"),
                Title = "Select an issue",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                BackgroundColor = Color.Transparent,
                HeightRequest = 40
            };
            issueitem.SetBinding(Picker.ItemsSourceProperty, "BindingContext.ProjectCategory");
            issueitem.SetBinding(Picker.SelectedIndexProperty, "BindingContext.SelectedIndex");
            issueitem.SelectedIndexChanged += Issue_Selected;
            Grid.SetRow(issueitem, 1);
            issueitem.SetDynamicResource(PickerControl.LineColorProperty, "EntryLineColor");
            issueitem.SetDynamicResource(VisualElement.StyleProperty, "Picker_Normal");
            IssueDropdown.Children.Add(issueitem);

            var downIcon = new Image
            {
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            downIcon.SetDynamicResource(Image.SourceProperty, "downIcon");
            Grid.SetRow(downIcon, 1);
            IssueDropdown.Children.Add(downIcon);
            popupGrid.Children.Add(IssueDropdown);

            var correctiveActionLabel = new Label
            {
                Margin = new Thickness(10, 0, 0, 0),
                BindingContext = this,
                Text = "Corrective Action",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Start
            };
            correctiveActionLabel.SetBinding(VisualElement.IsVisibleProperty, "BindingContext.IsDescription");
            correctiveActionLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
            Grid.SetRow(correctiveActionLabel, 3);
            popupGrid.Children.Add(correctiveActionLabel);

            var descriptionFrame = new Frame
            {
                BindingContext = this,
                HasShadow = false,
                HorizontalOptions = LayoutOptions.Fill,
                CornerRadius = 5,
                Margin = new Thickness(10, 5, 10, 10),
                Padding = new Thickness(5)
            };
            descriptionFrame.SetBinding(VisualElement.IsVisibleProperty, "BindingContext.IsDescription");
            Grid.SetRow(descriptionFrame, 4);
            descriptionFrame.SetDynamicResource(Frame.BorderColorProperty, "EntryLineColor");
            descriptionFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageHighlited");

            var descriptionLabel = new Label
            {
                BindingContext = this,
                Margin = new Thickness(10)
            };
            descriptionLabel.SetBinding(Label.TextProperty, "BindingContext.Description");
            descriptionLabel.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
            descriptionFrame.Content = descriptionLabel;
            popupGrid.Children.Add(descriptionFrame);

            var okButton = new Button
            {
                Text = "Ok",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(10)
            };
            okButton.Clicked += Button_Clicked_OK;
            Grid.SetRow(okButton, 5);
            Grid.SetColumn(okButton, 0);
            okButton.SetDynamicResource(VisualElement.StyleProperty, "OKButtonStyle");
            popupGrid.Children.Add(okButton);

            var popupFrame = new Frame
            {
                CornerRadius = 5,
                IsClippedToBounds = true,
                HasShadow = false,
                Padding = new Thickness(0),
                Margin = new Thickness(10),
                Content = popupGrid
            };
            popupFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageHighlited");

            var popupLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, 0, 0, 60)
            };
            popupLayout.Children.Add(popupFrame);

            InfoPopupView = new ContentView
            {
                Padding = new Thickness(10, 0),
                Content = popupLayout
            };
            InfoPopupView.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor_Black");
            InfoPopupView.SetBinding(VisualElement.IsVisibleProperty, "IsEnableInfoPopup");
            AbsoluteLayout.SetLayoutBounds(InfoPopupView, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(InfoPopupView, AbsoluteLayoutFlags.All);

            var pageLayout = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            pageLayout.Children.Add(mainLayout);
            pageLayout.Children.Add(InfoPopupView);

            Content = pageLayout;
        }
    }
}

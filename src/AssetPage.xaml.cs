/*
 * Builds the asset list page and its report-a-change popup in code.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using JalveTo.Helper.Controls;
using JalveTo.Views.Controls;

namespace JalveTo
{
    public partial class AssetPage : ContentPage
    {
        /// <summary>
        /// Popup controls use the page as their context, binding through its BindingContext.
        /// </summary>
        private void InitializeComponent()
        {
            var navbarControl = new CustomNavigationBar();
            var toolbarTapGesture = new TapGestureRecognizer();
            var infoButton = new ImageButton();
            var toolbarList = new StackLayout();
            var itemTemplate = new DataTemplate();
            var emptyFooterView = new BoxView();
            var assetView1 = new ListView();
            var assetView = new Grid();
            var networkLabel = new Label();
            var networkFrame = new Frame();
            var networkGrid = new Grid();
            var noDataLabel = new Label();
            var noAssetFrame = new Frame();
            var noAssetGrid = new Grid();
            var spinner = new ActivityIndicator();
            var rootGrid = new Grid();
            var contentStack = new StackLayout();
            var headerLabel = new Label();
            var separatorLine = new Label();
            var issueHeaderLabel = new Label();
            var issuePicker = new PickerControl();
            var downIconImage = new Image();
            var issueDropdown = new Grid();
            var correctiveActionLabel = new Label();
            var descriptionLabel = new Label();
            var descriptionFrame = new Frame();
            var okButton = new Button();
            var changeInfoGrid = new Grid();
            var dismissView = new Frame();
            var popupStack = new StackLayout();
            var infoPopupView = new ContentView();
            var main = new AbsoluteLayout();

            INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);

            void AddNamedElement(string name, Element element)
            {
                nameScope.RegisterName(name, element);
                if (element.StyleId == null)
                {
                    element.StyleId = name;
                }
            }

            AddNamedElement("root", this);
            AddNamedElement("NavbarControl", navbarControl);
            AddNamedElement("ToolbarList", toolbarList);
            AddNamedElement("AssetView", assetView);
            AddNamedElement("AssetView1", assetView1);
            AddNamedElement("Spinner", spinner);
            AddNamedElement("InfoPopupView", infoPopupView);
            AddNamedElement("IssueDropdown", issueDropdown);
            AddNamedElement("issueitem", issuePicker);

            root = this;
            NavbarControl = navbarControl;
            ToolbarList = toolbarList;
            AssetView = assetView;
            AssetView1 = assetView1;
            Spinner = spinner;
            InfoPopupView = infoPopupView;
            IssueDropdown = issueDropdown;
            issueitem = issuePicker;

            SetValue(NavigationPage.HasNavigationBarProperty, false);
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackgroundColorPrimary");
            SetValue(Shell.NavBarIsVisibleProperty, false);

            main.HorizontalOptions = LayoutOptions.Fill;
            main.VerticalOptions = LayoutOptions.FillAndExpand;

            AbsoluteLayout.SetLayoutBounds(contentStack, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(contentStack, AbsoluteLayoutFlags.All);

            rootGrid.RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Star }
            };

            Grid.SetRow(navbarControl, 0);
            rootGrid.Children.Add(navbarControl);

            Grid.SetRow(toolbarList, 0);
            toolbarList.Margin = new Thickness(0);
            toolbarList.Orientation = StackOrientation.Horizontal;
            toolbarList.HorizontalOptions = LayoutOptions.End;
            toolbarList.VerticalOptions = LayoutOptions.Center;
            toolbarList.BackgroundColor = Color.Transparent;
            toolbarTapGesture.Tapped += Issue_Clicked;
            toolbarList.GestureRecognizers.Add(toolbarTapGesture);

            infoButton.Margin = new Thickness(10, 10, 20, 0);
            infoButton.SetDynamicResource(ImageButton.SourceProperty, "changeinfo");
            infoButton.HeightRequest = 20;
            infoButton.WidthRequest = 20;
            infoButton.Clicked += Issue_Clicked;
            infoButton.Aspect = Aspect.AspectFit;
            infoButton.HorizontalOptions = LayoutOptions.StartAndExpand;
            infoButton.VerticalOptions = LayoutOptions.CenterAndExpand;
            infoButton.BackgroundColor = Color.Transparent;
            infoButton.SetDynamicResource(VisualElement.StyleProperty, "ImageButtonStyle");
            toolbarList.Children.Add(infoButton);
            rootGrid.Children.Add(toolbarList);

            Grid.SetRow(assetView, 1);
            assetView.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackgroundColorPrimary");

            assetView1.HorizontalOptions = LayoutOptions.FillAndExpand;
            assetView1.VerticalOptions = LayoutOptions.FillAndExpand;
            assetView1.SetBinding(VisualElement.IsVisibleProperty, "IsMainGrid");
            assetView1.HasUnevenRows = true;
            assetView1.ItemTapped += AssetView1_ItemTapped;
            assetView1.SetBinding(ListView.ItemsSourceProperty, "MyAssetDetails");
            assetView1.SeparatorVisibility = SeparatorVisibility.None;
            assetView1.SetDynamicResource(VisualElement.StyleProperty, "ListViewBackgroundColor");

            var itemTemplateLoader = new AssetItemTemplateLoader();
            itemTemplateLoader.parentValues = new object[] { itemTemplate, assetView1, assetView, rootGrid, contentStack, main, this };
            itemTemplateLoader.root = this;
            ((IDataTemplate)itemTemplate).LoadTemplate = itemTemplateLoader.LoadDataTemplate;
            assetView1.ItemTemplate = itemTemplate;

            emptyFooterView.HeightRequest = 0;
            assetView1.Footer = emptyFooterView;
            assetView.Children.Add(assetView1);
            rootGrid.Children.Add(assetView);

            Grid.SetRow(networkGrid, 1);
            networkGrid.SetBinding(VisualElement.IsVisibleProperty, "NoInternet");
            networkFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageSecondaryColor");
            networkFrame.Margin = new Thickness(10, 10, 10, 0);
            networkFrame.Padding = new Thickness(5, 5, 5, 5);
            networkFrame.HasShadow = false;
            networkFrame.CornerRadius = 5;
            networkLabel.SetBinding(VisualElement.IsVisibleProperty, "NoInternet");
            networkLabel.Text = "Network Unavailable. Please check your network connection.";
            networkLabel.SetDynamicResource(VisualElement.StyleProperty, "NoDataLabel");
            networkLabel.VerticalOptions = LayoutOptions.Center;
            networkLabel.HorizontalTextAlignment = TextAlignment.Center;
            networkLabel.Margin = new Thickness(0, 30, 0, 10);
            networkFrame.Content = networkLabel;
            networkGrid.Children.Add(networkFrame);
            rootGrid.Children.Add(networkGrid);

            Grid.SetRow(noAssetGrid, 1);
            noAssetGrid.SetBinding(VisualElement.IsVisibleProperty, "IsNoAssets");
            noAssetFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageSecondaryColor");
            noAssetFrame.Margin = new Thickness(10, 10, 10, 0);
            noAssetFrame.Padding = new Thickness(5, 5, 5, 5);
            noAssetFrame.HasShadow = false;
            noAssetFrame.CornerRadius = 5;
            noDataLabel.Text = "No Data Found";
            noDataLabel.SetBinding(VisualElement.IsVisibleProperty, "IsNoAssets");
            noDataLabel.HorizontalOptions = LayoutOptions.Center;
            noDataLabel.VerticalOptions = LayoutOptions.Center;
            noDataLabel.Margin = new Thickness(0, 30, 0, 10);
            noDataLabel.HorizontalTextAlignment = TextAlignment.Center;
            noDataLabel.SetDynamicResource(VisualElement.StyleProperty, "NoDataLabel");
            noAssetFrame.Content = noDataLabel;
            noAssetGrid.Children.Add(noAssetFrame);
            rootGrid.Children.Add(noAssetGrid);

            Grid.SetRow(spinner, 1);
            spinner.SetBinding(ActivityIndicator.IsRunningProperty, "OperationInProgress");
            spinner.SetBinding(VisualElement.IsVisibleProperty, "OperationInProgress");
            spinner.SetDynamicResource(ActivityIndicator.ColorProperty, "ThemeBrandColor");
            spinner.HorizontalOptions = LayoutOptions.Center;
            spinner.VerticalOptions = LayoutOptions.Center;
            rootGrid.Children.Add(spinner);
            contentStack.Children.Add(rootGrid);
            main.Children.Add(contentStack);

            infoPopupView.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor_Black");
            infoPopupView.Padding = new Thickness(10, 0);
            infoPopupView.SetBinding(VisualElement.IsVisibleProperty, "IsEnableInfoPopup");
            AbsoluteLayout.SetLayoutBounds(infoPopupView, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(infoPopupView, AbsoluteLayoutFlags.All);

            popupStack.HorizontalOptions = LayoutOptions.CenterAndExpand;
            popupStack.VerticalOptions = LayoutOptions.CenterAndExpand;
            popupStack.Margin = new Thickness(0, 0, 0, 60);

            dismissView.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageHighlited");
            dismissView.CornerRadius = 5;
            dismissView.IsClippedToBounds = true;
            dismissView.HasShadow = false;
            dismissView.Padding = new Thickness(0);
            dismissView.Margin = new Thickness(10);

            changeInfoGrid.RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = new GridLength(2) },
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto }
            };

            headerLabel.Text = "Report a Change";
            Grid.SetRow(headerLabel, 0);
            Grid.SetColumn(headerLabel, 0);
            headerLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
            headerLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
            headerLabel.SetDynamicResource(Label.TextColorProperty, "ThemeBrandColor");
            headerLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
            headerLabel.HorizontalTextAlignment = TextAlignment.Center;
            headerLabel.Margin = new Thickness(0, 10, 0, 0);
            changeInfoGrid.Children.Add(headerLabel);

            Grid.SetRow(separatorLine, 1);
            Grid.SetColumn(separatorLine, 0);
            separatorLine.Margin = new Thickness(10, 0, 10, 0);
            separatorLine.SetDynamicResource(VisualElement.BackgroundColorProperty, "EntryLineColor");
            separatorLine.HeightRequest = 1;
            separatorLine.HorizontalOptions = LayoutOptions.Fill;
            changeInfoGrid.Children.Add(separatorLine);

            issueDropdown.Margin = new Thickness(10, 0, 10, 0);
            Grid.SetRow(issueDropdown, 2);
            issueDropdown.RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto }
            };

            issueHeaderLabel.Text = "Issue Item";
            issueHeaderLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
            issueHeaderLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
            issueHeaderLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            Grid.SetRow(issueHeaderLabel, 0);
            issueDropdown.Children.Add(issueHeaderLabel);

            issuePicker.SetBinding(Picker.ItemsSourceProperty, "BindingContext.AssetCategory");
            issuePicker.BindingContext = this;
            issuePicker.ItemDisplayBinding = new Binding("itemName");
            issuePicker.SetBinding(Picker.SelectedIndexProperty, "BindingContext.SelectedIndex");
            issuePicker.SelectedIndexChanged += Issue_Selected;
            issuePicker.Title = "Select an issue";
            Grid.SetRow(issuePicker, 1);
            issuePicker.HorizontalOptions = LayoutOptions.FillAndExpand;
            issuePicker.VerticalOptions = LayoutOptions.StartAndExpand;
            issuePicker.BackgroundColor = Color.Transparent;
            issuePicker.SetDynamicResource(PickerControl.LineColorProperty, "EntryLineColor");
            issuePicker.SetDynamicResource(VisualElement.StyleProperty, "Picker_Normal");
            issuePicker.HeightRequest = 40;
            issueDropdown.Children.Add(issuePicker);

            downIconImage.SetDynamicResource(Image.SourceProperty, "downIcon");
            Grid.SetRow(downIconImage, 1);
            downIconImage.Margin = new Thickness(0);
            downIconImage.HorizontalOptions = LayoutOptions.EndAndExpand;
            issueDropdown.Children.Add(downIconImage);
            changeInfoGrid.Children.Add(issueDropdown);

            correctiveActionLabel.Margin = new Thickness(10, 0, 0, 0);
            correctiveActionLabel.SetBinding(VisualElement.IsVisibleProperty, "BindingContext.IsDescription");
            correctiveActionLabel.BindingContext = this;
            correctiveActionLabel.Text = "Corrective Action";
            correctiveActionLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
            correctiveActionLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
            correctiveActionLabel.HorizontalOptions = LayoutOptions.Start;
            Grid.SetRow(correctiveActionLabel, 3);
            changeInfoGrid.Children.Add(correctiveActionLabel);

            descriptionFrame.SetBinding(VisualElement.IsVisibleProperty, "BindingContext.IsDescription");
            Grid.SetRow(descriptionFrame, 4);
            descriptionFrame.BindingContext = this;
            descriptionFrame.SetDynamicResource(Frame.BorderColorProperty, "EntryLineColor");
            descriptionFrame.HasShadow = false;
            descriptionFrame.HorizontalOptions = LayoutOptions.Fill;
            descriptionFrame.CornerRadius = 5;
            descriptionFrame.Margin = new Thickness(10, 5, 10, 10);
            descriptionFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageHighlited");
            descriptionFrame.Padding = new Thickness(5);

            descriptionLabel.SetBinding(Label.TextProperty, "BindingContext.Description");
            descriptionLabel.BindingContext = this;
            descriptionLabel.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
            descriptionLabel.Margin = new Thickness(10);
            descriptionFrame.Content = descriptionLabel;
            changeInfoGrid.Children.Add(descriptionFrame);

            okButton.Text = "Ok";
            okButton.Clicked += Button_Clicked_OK;
            Grid.SetRow(okButton, 5);
            Grid.SetColumn(okButton, 0);
            okButton.HorizontalOptions = LayoutOptions.FillAndExpand;
            okButton.VerticalOptions = LayoutOptions.Center;
            okButton.SetDynamicResource(VisualElement.StyleProperty, "OKButtonStyle");
            okButton.Margin = new Thickness(10);
            changeInfoGrid.Children.Add(okButton);

            dismissView.Content = changeInfoGrid;
            popupStack.Children.Add(dismissView);
            infoPopupView.Content = popupStack;
            main.Children.Add(infoPopupView);
            Content = main;
        }
    }
}

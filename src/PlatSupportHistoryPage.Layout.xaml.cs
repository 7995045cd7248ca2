/*
 * Builds the page in code: a title bar above full-size overlaid ticket lists, status panels,
 * loader and add button.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using JalveTo.Views.Controls;

namespace JalveTo
{
    public partial class PlatSupportHistoryPage : ContentPage
    {
        /// <summary>
        /// Registered names also become each element's StyleId unless one is already set.
        /// </summary>
        private void InitializeComponent()
        {
            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);

            void Register(string name, Element element)
            {
                nameScope.RegisterName(name, element);
                if (element.StyleId == null)
                    element.StyleId = name;
            }

            void FillAbsolute(View view)
            {
                AbsoluteLayout.SetLayoutBounds(view, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutFlags(view, AbsoluteLayoutFlags.All);
            }

            CurvedLayout CreateCard()
            {
                var card = new CurvedLayout
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Margin = new Thickness(10, 10, 10, 0),
                    Padding = new Thickness(5, 5, 5, 5)
                };
                card.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackgroundColorPrimary");
                return card;
            }

            Label CreateMessageLabel()
            {
                var label = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Margin = new Thickness(0, 30, 0, 10)
                };
                label.SetDynamicResource(VisualElement.StyleProperty, "NoDataLabel");
                return label;
            }

            Label CreateNoDataLabel()
            {
                var label = new Label
                {
                    Text = "No Data Available",
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    TextColor = Color.Gray,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Margin = new Thickness(10)
                };
                label.SetDynamicResource(VisualElement.StyleProperty, "NoDataLabel");
                return label;
            }

            var base64ToImage = (IValueConverter)Application.Current.Resources["Base64ToImage"];

            Image CreateBoundImage(string path, double size)
            {
                var image = new Image
                {
                    WidthRequest = size,
                    HeightRequest = size,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Start,
                    Margin = new Thickness(30)
                };
                image.SetBinding(Image.SourceProperty, new Binding(path, converter: base64ToImage));
                return image;
            }

            // Page
            Resources = new ResourceDictionary
            {
                { "colorconverter", new ColorConverterClass() }
            };
            SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackgroundColorPrimary");
            NavigationPage.SetHasBackButton(this, false);
            NavigationPage.SetHasNavigationBar(this, false);
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            Shell.SetNavBarIsVisible(this, false);

            var pageGrid = new Grid
            {
                RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto,*"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var navigationBar = new CustomNavigationBar();
            navigationBar.SetValue(CustomNavigationBar.TitleProperty, "PLATINUM SUPPORT");
            Grid.SetRow(navigationBar, 0);
            pageGrid.Children.Add(navigationBar);

            var contentLayout = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(contentLayout, 1);

            // Ticket lists
            var listGrid = new Grid { VerticalOptions = LayoutOptions.FillAndExpand };
            FillAbsolute(listGrid);

            var listStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            FillAbsolute(listStack);

            SwitchGrid = new Grid
            {
                IsVisible = false,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(0, 5, 10, 0),
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto } },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            Register("SwitchGrid", SwitchGrid);

            toggle_Label = new Label
            {
                Margin = new Thickness(0, 5, 0, 0),
                Text = "Open",
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            Register("toggle_Label", toggle_Label);
            toggle_Label.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteBold");
            SwitchGrid.Children.Add(toggle_Label, 0, 0);

            Toggle = new Switch
            {
                IsToggled = false,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            Register("Toggle", Toggle);
            Toggle.SetDynamicResource(VisualElement.StyleProperty, "SwitchStyle");
            SwitchGrid.Children.Add(Toggle, 1, 0);

            listStack.Children.Add(SwitchGrid);

            var listArea = new AbsoluteLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            Sthistory = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand };
            Register("Sthistory", Sthistory);
            FillAbsolute(Sthistory);

            CloseTickets = new ListView
            {
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Footer = new BoxView { HeightRequest = 0 }
            };
            Register("CloseTickets", CloseTickets);
            CloseTickets.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackgroundColorPrimary");
            CloseTickets.ItemTapped += ClosedTicketsListItemTapped;
            CloseTickets.SetBinding(VisualElement.IsVisibleProperty, "CloseTicketsVisible");
            var closedTemplate = new DataTemplate();
            var closedLoader = new HistoryItemTemplate
            {
                parentValues = new object[] { closedTemplate, CloseTickets, Sthistory, listArea, listStack, listGrid, contentLayout, pageGrid, this },
                root = this
            };
            ((IDataTemplate)closedTemplate).LoadTemplate = closedLoader.LoadDataTemplate;
            CloseTickets.ItemTemplate = closedTemplate;
            Sthistory.Children.Add(CloseTickets);

            OpenTickets = new ListView
            {
                HasUnevenRows = true,
                VerticalOptions = LayoutOptions.Start,
                SeparatorVisibility = SeparatorVisibility.None,
                Footer = new BoxView { HeightRequest = 0 }
            };
            Register("OpenTickets", OpenTickets);
            OpenTickets.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackgroundColorPrimary");
            OpenTickets.SetBinding(VisualElement.IsVisibleProperty, "OpenTicketsVisible");
            OpenTickets.ItemTapped += OpenTicketsListItemTapped;
            var openTemplate = new DataTemplate();
            var openLoader = new HistoryItemTemplate
            {
                parentValues = new object[] { openTemplate, OpenTickets, Sthistory, listArea, listStack, listGrid, contentLayout, pageGrid, this },
                root = this
            };
            ((IDataTemplate)openTemplate).LoadTemplate = openLoader.LoadDataTemplate;
            OpenTickets.ItemTemplate = openTemplate;
            Sthistory.Children.Add(OpenTickets);

            listArea.Children.Add(Sthistory);

            NoData = new StackLayout
            {
                IsVisible = false,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Register("NoData", NoData);
            FillAbsolute(NoData);
            NoData.Children.Add(CreateNoDataLabel());
            NoData.Children.Add(CreateBoundImage("NoPendingImage", 100));
            listArea.Children.Add(NoData);

            listStack.Children.Add(listArea);
            listGrid.Children.Add(listStack);
            contentLayout.Children.Add(listGrid);

            // Empty count panel
            var countNullGrid = new Grid();
            FillAbsolute(countNullGrid);
            countNullGrid.SetBinding(VisualElement.IsVisibleProperty, "IsCountNull");

            var countNullCard = CreateCard();

            var countNullArea = new AbsoluteLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var countNullStack = new StackLayout();
            FillAbsolute(countNullStack);
            countNullStack.Children.Add(CreateNoDataLabel());
            countNullStack.Children.Add(CreateBoundImage("NoPendingImage", 100));
            countNullArea.Children.Add(countNullStack);

            MoreNodata = new Image
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(0, 0, 5, 5),
                HeightRequest = 50,
                IsVisible = false
            };
            Register("MoreNodata", MoreNodata);
            MoreNodata.SetDynamicResource(Image.SourceProperty, "AddmoreIcon");
            AbsoluteLayout.SetLayoutFlags(MoreNodata, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.YProportional);
            AbsoluteLayout.SetLayoutBounds(MoreNodata, new Rectangle(1, 1, -1, -1));
            countNullArea.Children.Add(MoreNodata);

            countNullCard.Children.Add(countNullArea);
            countNullGrid.Children.Add(countNullCard);
            contentLayout.Children.Add(countNullGrid);

            // No internet panel
            NoInternet = new Grid { IsVisible = false };
            Register("NoInternet", NoInternet);
            FillAbsolute(NoInternet);

            var noInternetCard = CreateCard();
            var noInternetLabel = CreateMessageLabel();
            noInternetLabel.Text = "No Internet Available";
            noInternetLabel.SetBinding(VisualElement.IsVisibleProperty, "NoInternet");
            noInternetCard.Children.Add(noInternetLabel);
            noInternetCard.Children.Add(CreateBoundImage("NoInternetImage", 120));
            NoInternet.Children.Add(noInternetCard);
            contentLayout.Children.Add(NoInternet);

            // Not authorized panel
            NotApplicable = new Grid { IsVisible = false };
            Register("NotApplicable", NotApplicable);
            FillAbsolute(NotApplicable);

            var notApplicableCard = CreateCard();
            var notApplicableLabel = CreateMessageLabel();
            notApplicableLabel.Text = "Not authorized to view this page";
            notApplicableCard.Children.Add(notApplicableLabel);
            NotApplicable.Children.Add(notApplicableCard);
            contentLayout.Children.Add(NotApplicable);

            // Service error panel
            ServiceError = new Grid { IsVisible = false };
            Register("ServiceError", ServiceError);
            FillAbsolute(ServiceError);

            var serviceErrorCard = CreateCard();
            Service = CreateMessageLabel();
            Register("Service", Service);
            serviceErrorCard.Children.Add(Service);
            ServiceError.Children.Add(serviceErrorCard);
            contentLayout.Children.Add(ServiceError);

            // Loader
            Loader = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Register("Loader", Loader);
            FillAbsolute(Loader);
            Loader.SetBinding(ActivityIndicator.IsRunningProperty, "OperationInProgress");
            Loader.SetBinding(VisualElement.IsVisibleProperty, "OperationInProgress");
            Loader.SetDynamicResource(VisualElement.StyleProperty, "ActivityColor");
            contentLayout.Children.Add(Loader);

            // Add more
            More = new Image
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(10),
                HeightRequest = 50,
                IsVisible = false
            };
            Register("More", More);
            More.SetDynamicResource(Image.SourceProperty, "AddmoreIcon");
            AbsoluteLayout.SetLayoutFlags(More, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.YProportional);
            AbsoluteLayout.SetLayoutBounds(More, new Rectangle(1, 1, -1, -1));
            contentLayout.Children.Add(More);

            pageGrid.Children.Add(contentLayout);
            Content = pageGrid;
        }
    }
}

/*
 * Builds this page's visual tree in code. A two-row root grid puts a navigation bar on top and a
 * scrolling area below it. The scroll area holds a rounded details card with bound read-only
 * labels, three text entries and a submit button. Three overlays share the second row: a hidden
 * done panel, a network-error panel shown through the NoInternet binding, and a hidden spinner
 * spanning both rows. Controls are kept in fields and registered by name in the page's name scope.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using JalveTo.Helper.Controls;
using JalveTo.Views.Controls;

namespace JalveTo {

    public partial class IncidentDetailPage : ContentPage {

        private IncidentDetailPage root;
        private CustomNavigationBar NavbarControl;
        private CurvedLayout IncidentView;
        private Label businessservice;
        private Label category;
        private EntryControl seatloc;
        private EntryControl assetid;
        private EntryControl description;
        private Button submit_button;
        private Grid DoneView;
        private Button DoneButton;
        private ActivityIndicator Spinner;

        /// <summary>
        /// The fields stay null until this runs. The details grid splits its width 0.5/39.5/60
        /// stars out of 100, so column 0 is a thin coloured stripe beside captions and values.
        /// </summary>
        private void InitializeComponent() {
            root = this;
            NavigationPage.SetHasNavigationBar(this, false);
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackgroundColorPrimary");
            Shell.SetNavBarIsVisible(this, false);

            var rootGrid = new Grid();
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            NavbarControl = new CustomNavigationBar();
            Grid.SetRow(NavbarControl, 0);
            NavbarControl.SetValue(CustomNavigationBar.TitleProperty, "CREATE iSOLVE TICKET");
            rootGrid.Children.Add(NavbarControl);

            var scroll = new ScrollView { Margin = new Thickness(10) };
            Grid.SetRow(scroll, 1);

            var scrollGrid = new Grid();
            scrollGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            scrollGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            IncidentView = new CurvedLayout {
                Margin = new Thickness(0, 0, 0, 0),
                IsClippedToBounds = true
            };
            Grid.SetRow(IncidentView, 0);
            IncidentView.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageSecondaryColor");
            IncidentView.SetValue(CurvedLayout.CurvedCornerRadiusProperty, 5d);

            var detailsGrid = new Grid { Margin = new Thickness(0, 0, 0, 10) };
            for (int row = 0; row < 8; row++) {
                detailsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            }
            detailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) });
            detailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(39.5, GridUnitType.Star) });
            detailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60, GridUnitType.Star) });
            detailsGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageSecondaryColor");

            var leftBar = new BoxView { Margin = new Thickness(0, 0, 0, 0) };
            leftBar.SetDynamicResource(BoxView.ColorProperty, "ListLineColor");
            Grid.SetRow(leftBar, 0);
            Grid.SetColumn(leftBar, 0);
            Grid.SetRowSpan(leftBar, 8);
            detailsGrid.Children.Add(leftBar);

            detailsGrid.Children.Add(CreateCaptionLabel("Business Service", 0, 1));
            businessservice = CreateValueLabel("Incident.businessService", 0);
            detailsGrid.Children.Add(businessservice);

            detailsGrid.Children.Add(CreateCaptionLabel("Category", 1, 1));
            category = CreateValueLabel("Incident.category", 1);
            detailsGrid.Children.Add(category);

            detailsGrid.Children.Add(CreateCaptionLabel("Sub Category", 2, 1));
            detailsGrid.Children.Add(CreateValueLabel("Incident.subCategory", 2));

            detailsGrid.Children.Add(CreateCaptionLabel("Assignment Group", 3, 1));
            detailsGrid.Children.Add(CreateValueLabel("Incident.assignmentGroup", 3));

            detailsGrid.Children.Add(CreateCaptionLabel("Short Description", 4, 1));
            detailsGrid.Children.Add(CreateValueLabel("Incident.Description", 4));

            detailsGrid.Children.Add(CreateCaptionLabel("Seat Location", 5, 2));
            seatloc = CreateInputEntry(5);
            seatloc.SetBinding(Entry.PlaceholderProperty, "SeatLoc");
            detailsGrid.Children.Add(seatloc);

            detailsGrid.Children.Add(CreateCaptionLabel("Asset ID", 6, 2));
            assetid = CreateInputEntry(6);
            assetid.Placeholder = "Enter Asset ID";
            detailsGrid.Children.Add(assetid);

            description = new EntryControl {
                Placeholder = "Enter Description",
                HeightRequest = 37d,
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(5, 5, 10, 10)
            };
            Grid.SetRow(description, 7);
            Grid.SetColumn(description, 1);
            Grid.SetColumnSpan(description, 2);
            description.SetDynamicResource(Entry.PlaceholderColorProperty, "LabelSnowWhite");
            description.SetDynamicResource(VisualElement.StyleProperty, "Entry_Normal");
            description.SetDynamicResource(EntryControl.LineColorProperty, "EntryLineColor");
            detailsGrid.Children.Add(description);

            IncidentView.Children.Add(detailsGrid);
            scrollGrid.Children.Add(IncidentView);

            submit_button = new Button {
                Text = "SUBMIT",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 10, 0, 10)
            };
            Grid.SetRow(submit_button, 1);
            submit_button.SetDynamicResource(VisualElement.StyleProperty, "OKButtonStyle");
            submit_button.Clicked += SubmitButton_Clicked;
            scrollGrid.Children.Add(submit_button);

            scroll.Content = scrollGrid;
            rootGrid.Children.Add(scroll);

            DoneView = new Grid {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                IsVisible = false,
                Margin = new Thickness(0, 0, 0, 30)
            };
            Grid.SetRow(DoneView, 1);

            var responseStack = new StackLayout {
                Margin = new Thickness(10, 10, 10, 0),
                Padding = new Thickness(5, 5, 5, 5)
            };
            responseStack.SetDynamicResource(VisualElement.StyleProperty, "StackPageColor");

            var responseContent = new StackLayout { VerticalOptions = LayoutOptions.StartAndExpand };

            var messageLabel = new Label {
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(10)
            };
            messageLabel.SetBinding(Label.TextProperty, "Message");
            messageLabel.SetDynamicResource(VisualElement.StyleProperty, "NoDataLabel");
            responseContent.Children.Add(messageLabel);

            DoneButton = new Button {
                Text = "DONE",
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(30)
            };
            DoneButton.Clicked += DoneButton_Clicked;
            DoneButton.SetDynamicResource(VisualElement.StyleProperty, "OKButtonStyle");
            responseContent.Children.Add(DoneButton);

            responseStack.Children.Add(responseContent);
            DoneView.Children.Add(responseStack);
            rootGrid.Children.Add(DoneView);

            var internetErrorGrid = new Grid { VerticalOptions = LayoutOptions.CenterAndExpand };
            Grid.SetRow(internetErrorGrid, 1);
            internetErrorGrid.SetBinding(VisualElement.IsVisibleProperty, "NoInternet");

            var lostInternetStack = new StackLayout {
                Margin = new Thickness(10, 10, 10, 0),
                Padding = new Thickness(5, 5, 5, 5)
            };
            lostInternetStack.SetDynamicResource(VisualElement.StyleProperty, "StackPageColor");

            var internetLabel = new Label {
                Text = "Network Unavailable. Please check your network connection.",
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 30, 0, 10)
            };
            internetLabel.SetBinding(VisualElement.IsVisibleProperty, "NoInternet");
            internetLabel.SetDynamicResource(VisualElement.StyleProperty, "NoDataLabel");
            lostInternetStack.Children.Add(internetLabel);

            internetErrorGrid.Children.Add(lostInternetStack);
            rootGrid.Children.Add(internetErrorGrid);

            Spinner = new ActivityIndicator {
                IsVisible = false,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRowSpan(Spinner, 2);
            Spinner.SetDynamicResource(ActivityIndicator.ColorProperty, "ActivityIndicatorColor");
            rootGrid.Children.Add(Spinner);

            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            RegisterName(nameScope, "root", this);
            RegisterName(nameScope, "NavbarControl", NavbarControl);
            RegisterName(nameScope, "IncidentView", IncidentView);
            RegisterName(nameScope, "businessservice", businessservice);
            RegisterName(nameScope, "category", category);
            RegisterName(nameScope, "seatloc", seatloc);
            RegisterName(nameScope, "assetid", assetid);
            RegisterName(nameScope, "description", description);
            RegisterName(nameScope, "submit_button", submit_button);
            RegisterName(nameScope, "DoneView", DoneView);
            RegisterName(nameScope, "DoneButton", DoneButton);
            RegisterName(nameScope, "Spinner", Spinner);

            Content = rootGrid;
        }

        /// <summary>
        /// A caption sits in column 1. Passing 2 stretches it across column 2, which the entries in
        /// rows 5 and 6 share.
        /// </summary>
        private static Label CreateCaptionLabel(string text, int row, int columnSpan) {
            var label = new Label {
                Text = text,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(5, 10, 10, 0)
            };
            Grid.SetRow(label, row);
            Grid.SetColumn(label, 1);
            if (columnSpan > 1) {
                Grid.SetColumnSpan(label, columnSpan);
            }
            label.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
            return label;
        }

        /// <summary>
        /// The label's text comes from the binding context through bindingPath, right-aligned in
        /// column 2.
        /// </summary>
        private static Label CreateValueLabel(string bindingPath, int row) {
            var label = new Label {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 10, 10, 0)
            };
            Grid.SetRow(label, row);
            Grid.SetColumn(label, 2);
            label.SetBinding(Label.TextProperty, bindingPath);
            label.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
            return label;
        }

        private static EntryControl CreateInputEntry(int row) {
            var entry = new EntryControl {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HeightRequest = 37d,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 5, 10, 0)
            };
            Grid.SetRow(entry, row);
            Grid.SetColumn(entry, 2);
            entry.SetDynamicResource(Entry.TextColorProperty, "LableTextWhiteColor");
            entry.SetDynamicResource(Entry.PlaceholderColorProperty, "LabelSnowWhite");
            entry.SetDynamicResource(VisualElement.StyleProperty, "Entry_Normal");
            entry.SetDynamicResource(EntryControl.LineColorProperty, "EntryLineColor");
            return entry;
        }

        /// <summary>
        /// StyleId is filled with the name only when no StyleId has been set already.
        /// </summary>
        private static void RegisterName(INameScope nameScope, string name, Element element) {
            nameScope.RegisterName(name, element);
            if (element.StyleId == null) {
                element.StyleId = name;
            }
        }
    }
}

/*
 * Builds the weekly status page in code rather than markup: a navigation bar in the top row and,
 * in the second row, three overlapping layers. These are a scrollable form of five numbered
 * question cards with a Submit button, a hidden confirmation panel, and a network notice. A busy
 * spinner spans both rows. Visibility of the notice and spinner, and the confirmation text, come
 * from bindings to Message, NoInternet and OperationInProgress on the page's binding context.
 */
namespace JalveTo {
    using System;
    using Xamarin.Forms;
    using JalveTo.Helper.Controls;
    using JalveTo.Views.Controls;
    
    
    public partial class EmpWeeklyStatusForm : global::Xamarin.Forms.ContentPage {
        
        /// <summary>
        /// These fields are assigned only inside InitializeComponent, so they are null until it has
        /// run.
        /// </summary>
        private CustomNavigationBar NavBarControl;
        private Grid FeedbackView;
        private EntryControl Accomplishments;
        private EntryControl Challenges;
        private EntryControl HelpText;
        private StackLayout StarView;
        private EntryControl Remarks;
        private Button Submit;
        private Grid DoneView;
        private Button DoneButton;
        private ActivityIndicator Spinner;

        /// <summary>
        /// Later children of rootGrid are drawn over earlier ones in the same row, so the spinner,
        /// added last, sits on top of every panel.
        /// </summary>
        private void InitializeComponent() {
            NavigationPage.SetHasBackButton(this, false);
            NavigationPage.SetHasNavigationBar(this, false);
            Shell.SetNavBarIsVisible(this, false);
            this.SetValue(global::Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            this.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackgroundColorPrimary");

            Grid rootGrid = new Grid();
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // Navigation bar
            this.NavBarControl = new CustomNavigationBar();
            this.NavBarControl.StyleId = "NavBarControl";
            Grid.SetRow(this.NavBarControl, 0);
            this.NavBarControl.SetValue(CustomNavigationBar.TitleProperty, "WEEKLY STATUS");
            rootGrid.Children.Add(this.NavBarControl);

            // Feedback form
            this.FeedbackView = new Grid();
            this.FeedbackView.StyleId = "FeedbackView";
            Grid.SetRow(this.FeedbackView, 1);
            this.FeedbackView.SetDynamicResource(VisualElement.StyleProperty, "GridBackgroundColor_Primary");

            StackLayout formStack = new StackLayout();

            this.Accomplishments = CreateCommentEntry("Accomplishments");
            this.Accomplishments.Unfocused += OnUnfocused;
            formStack.Children.Add(CreateQuestionFrame("1.", "Accomplishments", WrapEntry(this.Accomplishments)));

            this.Challenges = CreateCommentEntry("Challenges");
            this.Challenges.Unfocused += OnUnfocused;
            formStack.Children.Add(CreateQuestionFrame("2.", "Challenges", WrapEntry(this.Challenges)));

            this.HelpText = CreateCommentEntry("HelpText");
            this.HelpText.Unfocused += OnUnfocused;
            formStack.Children.Add(CreateQuestionFrame("3.", "Items that requires help/support", WrapEntry(this.HelpText)));

            this.StarView = new StackLayout
            {
                StyleId = "StarView",
                HeightRequest = 35,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Padding = new Thickness(10, 0, 0, 0)
            };
            Frame feelingFrame = CreateQuestionFrame("4.", "How do you feel this week ?", this.StarView);
            Grid.SetRow(feelingFrame, 0);
            formStack.Children.Add(feelingFrame);

            this.Remarks = CreateCommentEntry("Remarks");
            this.Remarks.Unfocused += OnUnfocused;
            formStack.Children.Add(CreateQuestionFrame("5.", "Remarks", WrapEntry(this.Remarks)));

            this.Submit = new Button
            {
                StyleId = "Submit",
                Margin = new Thickness(20, 10, 10, 20),
                Text = "Submit"
            };
            this.Submit.SetDynamicResource(VisualElement.StyleProperty, "OKButtonStyle");
            this.Submit.Clicked += new EventHandler(this.SubmitButton_Clicked);
            Grid.SetRow(this.Submit, 5);
            formStack.Children.Add(this.Submit);

            ScrollView formScroll = new ScrollView();
            formScroll.Content = formStack;
            this.FeedbackView.Children.Add(formScroll);
            rootGrid.Children.Add(this.FeedbackView);

            // Confirmation panel
            this.DoneView = new Grid
            {
                StyleId = "DoneView",
                IsVisible = false,
                HeightRequest = 40
            };
            Grid.SetRow(this.DoneView, 1);

            StackLayout doneOuterStack = new StackLayout
            {
                Margin = new Thickness(10, 10, 10, 0),
                Padding = new Thickness(5, 5, 5, 5)
            };
            doneOuterStack.SetDynamicResource(VisualElement.StyleProperty, "StackPageColor");

            StackLayout doneInnerStack = new StackLayout { HeightRequest = 150 };

            Label messageLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 20, 0, 20)
            };
            messageLabel.SetBinding(Label.TextProperty, "Message");
            messageLabel.SetDynamicResource(VisualElement.StyleProperty, "NoDataLabel");
            doneInnerStack.Children.Add(messageLabel);

            this.DoneButton = new Button
            {
                StyleId = "DoneButton",
                Margin = new Thickness(20, 10, 10, 20),
                Text = "DONE"
            };
            this.DoneButton.SetDynamicResource(VisualElement.StyleProperty, "OKButtonStyle");
            this.DoneButton.Clicked += new EventHandler(this.DoneButton_Clicked);
            doneInnerStack.Children.Add(this.DoneButton);

            doneOuterStack.Children.Add(doneInnerStack);
            this.DoneView.Children.Add(doneOuterStack);
            rootGrid.Children.Add(this.DoneView);

            // No network notice
            Grid noInternetGrid = new Grid();
            Grid.SetRow(noInternetGrid, 1);
            noInternetGrid.SetBinding(VisualElement.IsVisibleProperty, "NoInternet");

            StackLayout noInternetStack = new StackLayout
            {
                Margin = new Thickness(10, 10, 10, 0),
                Padding = new Thickness(5, 5, 5, 5)
            };
            noInternetStack.SetDynamicResource(VisualElement.StyleProperty, "StackPageColor");

            Label noInternetLabel = new Label
            {
                Text = "Network Unavailable. Please check your network connection.",
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 30, 0, 10)
            };
            noInternetLabel.SetBinding(VisualElement.IsVisibleProperty, "NoInternet");
            noInternetLabel.SetDynamicResource(VisualElement.StyleProperty, "NoDataLabel");
            noInternetStack.Children.Add(noInternetLabel);

            noInternetGrid.Children.Add(noInternetStack);
            rootGrid.Children.Add(noInternetGrid);

            // Busy indicator
            this.Spinner = new ActivityIndicator
            {
                StyleId = "Spinner",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRowSpan(this.Spinner, 2);
            this.Spinner.SetBinding(ActivityIndicator.IsRunningProperty, "OperationInProgress");
            this.Spinner.SetBinding(VisualElement.IsVisibleProperty, "OperationInProgress");
            this.Spinner.SetDynamicResource(ActivityIndicator.ColorProperty, "ListLoaderColor");
            rootGrid.Children.Add(this.Spinner);

            this.Content = rootGrid;
        }

        /// <summary>
        /// Wraps a header and an answer view in a rounded card with a thin accent line down its
        /// left edge.
        /// </summary>
        private static Frame CreateQuestionFrame(string number, string title, View answer) {
            Frame frame = new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                CornerRadius = 5f,
                Padding = new Thickness(0),
                Margin = new Thickness(10)
            };
            frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageSecondaryColor");

            Grid contentGrid = new Grid { Padding = new Thickness(0, 10, 10, 10) };
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // Column 0 is 2 units wide for the accent line. Column 1 is Auto and holds nothing, so
            // it takes no width.
            contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2) });
            contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            // The -10 vertical margin cancels contentGrid's 10-unit top and bottom padding, so the
            // line runs the full card height. The frame's clipping then trims it to the rounded
            // corners.
            BoxView line = new BoxView { Margin = new Thickness(0, -10, 0, -10) };
            line.SetDynamicResource(BoxView.ColorProperty, "ListLineColor");
            Grid.SetRow(line, 0);
            Grid.SetColumn(line, 0);
            Grid.SetRowSpan(line, 3);
            contentGrid.Children.Add(line);

            Grid headerGrid = new Grid();
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            Grid.SetColumn(headerGrid, 2);
            Grid.SetRow(headerGrid, 0);
            headerGrid.Children.Add(CreateHeaderLabel(number, 0));
            headerGrid.Children.Add(CreateHeaderLabel(title, 1));
            contentGrid.Children.Add(headerGrid);

            // Row 1 has no child, so with Auto height it collapses and the answer sits directly
            // under the header.
            Grid.SetRow(answer, 2);
            Grid.SetColumn(answer, 2);
            contentGrid.Children.Add(answer);

            frame.Content = contentGrid;
            return frame;
        }

        /// <summary>
        /// Column 0 of the header grid holds the number and column 1 holds the title.
        /// </summary>
        private static Label CreateHeaderLabel(string text, int column) {
            Label label = new Label
            {
                Text = text,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(label, 0);
            Grid.SetColumn(label, column);
            label.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
            return label;
        }

        /// <summary>
        /// All comment entries share the same placeholder and styles. The name only sets StyleId.
        /// </summary>
        private static EntryControl CreateCommentEntry(string name) {
            EntryControl entry = new EntryControl
            {
                StyleId = name,
                Placeholder = "Your Comments",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 40
            };
            entry.SetDynamicResource(Entry.PlaceholderColorProperty, "LabelSnowWhite");
            entry.SetDynamicResource(VisualElement.StyleProperty, "Entry_Normal");
            entry.SetDynamicResource(EntryControl.LineColorProperty, "EntryLineColor");
            return entry;
        }

        private static Grid WrapEntry(EntryControl entry) {
            Grid wrapper = new Grid
            {
                Padding = new Thickness(10),
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            wrapper.Children.Add(entry);
            return wrapper;
        }
    }
}

using JalveTo.Helper.Controls;
using JalveTo.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace JalveTo
{
    public partial class SatisfactionSurveyView : ContentPage
    {
        private CustomNavigationBar NavBarControl;
        private Label q1label, q2label, q3label, q4label, q5label, q6label;
        private StackLayout stackratingbar1, stackratingbar2, stackratingbar3, stackratingbar4, stackratingbar5;
        private EntryControl Remarks6;
        private Button btnSubmit;
        private Grid FormSubmit;
        private Grid DoneView;
        private Button DoneButton;
        private ActivityIndicator Spinner;

        /// <summary>
        /// Builds the page in code. The named elements are registered at the end so name lookups on
        /// this page find them.
        /// </summary>
        private void InitializeComponent()
        {
            NavigationPage.SetHasBackButton(this, false);
            NavigationPage.SetHasNavigationBar(this, false);
            Shell.SetNavBarIsVisible(this, false);
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            SetDynamicResource(BackgroundColorProperty, "PageBackgroundColorPrimary");

            var rootGrid = new Grid();
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            NavBarControl = new CustomNavigationBar();
            Grid.SetRow(NavBarControl, 0);
            NavBarControl.SetValue(CustomNavigationBar.TitleProperty, "SATISFACTION SURVEY");
            rootGrid.Children.Add(NavBarControl);

            var formStack = new StackLayout();

            q1label = new Label();
            stackratingbar1 = CreateRatingBar();
            formStack.Children.Add(CreateQuestionFrame("1.", q1label, stackratingbar1));

            q2label = new Label();
            stackratingbar2 = CreateRatingBar();
            formStack.Children.Add(CreateQuestionFrame("2.", q2label, stackratingbar2));

            q3label = new Label();
            stackratingbar3 = CreateRatingBar();
            formStack.Children.Add(CreateQuestionFrame("3.", q3label, stackratingbar3));

            q4label = new Label();
            stackratingbar4 = CreateRatingBar();
            formStack.Children.Add(CreateQuestionFrame("4.", q4label, stackratingbar4));

            q5label = new Label();
            stackratingbar5 = CreateRatingBar();
            formStack.Children.Add(CreateQuestionFrame("5.", q5label, stackratingbar5));

            q6label = new Label();
            var commentGrid = new Grid
            {
                Padding = new Thickness(10),
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            Remarks6 = new EntryControl
            {
                Placeholder = "Your Comments",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 40
            };
            Remarks6.SetDynamicResource(Entry.PlaceholderColorProperty, "LabelSnowWhite");
            Remarks6.SetDynamicResource(VisualElement.StyleProperty, "Entry_Normal");
            Remarks6.SetDynamicResource(EntryControl.LineColorProperty, "EntryLineColor");
            commentGrid.Children.Add(Remarks6);
            var commentFrame = CreateQuestionFrame("6.", q6label, commentGrid);
            Grid.SetRow(commentFrame, 6);
            formStack.Children.Add(commentFrame);

            btnSubmit = new Button
            {
                Margin = new Thickness(20, 10, 10, 20),
                Text = "Submit"
            };
            btnSubmit.SetDynamicResource(VisualElement.StyleProperty, "OKButtonStyle");
            btnSubmit.Clicked += SubmitButton_Clicked;
            Grid.SetRow(btnSubmit, 6);
            formStack.Children.Add(btnSubmit);

            var formScroll = new ScrollView { Content = formStack };

            FormSubmit = new Grid();
            Grid.SetRow(FormSubmit, 1);
            FormSubmit.SetBinding(IsVisibleProperty, "IsFormView");
            FormSubmit.SetDynamicResource(BackgroundColorProperty, "GridBackgroundColor_Primary");
            FormSubmit.Children.Add(formScroll);
            rootGrid.Children.Add(FormSubmit);

            DoneView = new Grid { HeightRequest = 40 };
            DoneView.SetBinding(IsVisibleProperty, "IsDoneView");
            Grid.SetRow(DoneView, 1);

            var doneOuterStack = new StackLayout
            {
                Margin = new Thickness(10, 10, 10, 0),
                Padding = new Thickness(5, 5, 5, 5)
            };
            doneOuterStack.SetDynamicResource(VisualElement.StyleProperty, "StackPageColor");

            var doneInnerStack = new StackLayout { HeightRequest = 150 };

            var messageLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 20, 0, 20)
            };
            messageLabel.SetBinding(Label.TextProperty, "Message");
            messageLabel.SetDynamicResource(VisualElement.StyleProperty, "NoDataLabel");
            doneInnerStack.Children.Add(messageLabel);

            DoneButton = new Button
            {
                Margin = new Thickness(20, 10, 10, 20),
                Text = "DONE"
            };
            DoneButton.SetDynamicResource(VisualElement.StyleProperty, "OKButtonStyle");
            DoneButton.Clicked += Done_Button_Clicked;
            doneInnerStack.Children.Add(DoneButton);

            doneOuterStack.Children.Add(doneInnerStack);
            DoneView.Children.Add(doneOuterStack);
            rootGrid.Children.Add(DoneView);

            var noInternetGrid = new Grid();
            Grid.SetRow(noInternetGrid, 1);
            noInternetGrid.SetBinding(IsVisibleProperty, "NoInternet");

            var noInternetStack = new StackLayout
            {
                Margin = new Thickness(10, 10, 10, 0),
                Padding = new Thickness(5, 5, 5, 5)
            };
            noInternetStack.SetDynamicResource(VisualElement.StyleProperty, "StackPageColor");

            var noInternetLabel = new Label
            {
                Text = "Network Unavailable. Please check your network connection.",
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 30, 0, 10)
            };
            noInternetLabel.SetBinding(IsVisibleProperty, "NoInternet");
            noInternetLabel.SetDynamicResource(VisualElement.StyleProperty, "NoDataLabel");
            noInternetStack.Children.Add(noInternetLabel);

            noInternetGrid.Children.Add(noInternetStack);
            rootGrid.Children.Add(noInternetGrid);

            Spinner = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRowSpan(Spinner, 2);
            Spinner.SetBinding(ActivityIndicator.IsRunningProperty, "OperationInProgress");
            Spinner.SetBinding(IsVisibleProperty, "OperationInProgress");
            Spinner.SetDynamicResource(ActivityIndicator.ColorProperty, "ListLoaderColor");
            rootGrid.Children.Add(Spinner);

            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            RegisterElementName(nameScope, "NavBarControl", NavBarControl);
            RegisterElementName(nameScope, "FormSubmit", FormSubmit);
            RegisterElementName(nameScope, "q1label", q1label);
            RegisterElementName(nameScope, "stackratingbar1", stackratingbar1);
            RegisterElementName(nameScope, "q2label", q2label);
            RegisterElementName(nameScope, "stackratingbar2", stackratingbar2);
            RegisterElementName(nameScope, "q3label", q3label);
            RegisterElementName(nameScope, "stackratingbar3", stackratingbar3);
            RegisterElementName(nameScope, "q4label", q4label);
            RegisterElementName(nameScope, "stackratingbar4", stackratingbar4);
            RegisterElementName(nameScope, "q5label", q5label);
            RegisterElementName(nameScope, "stackratingbar5", stackratingbar5);
            RegisterElementName(nameScope, "q6label", q6label);
            RegisterElementName(nameScope, "Remarks6", Remarks6);
            RegisterElementName(nameScope, "btnSubmit", btnSubmit);
            RegisterElementName(nameScope, "DoneView", DoneView);
            RegisterElementName(nameScope, "DoneButton", DoneButton);
            RegisterElementName(nameScope, "Spinner", Spinner);

            Content = rootGrid;
        }

        /// <summary>
        /// Registers the element so it can be found by name, and uses that name as its StyleId only
        /// when no StyleId is already set.
        /// </summary>
        private static void RegisterElementName(INameScope nameScope, string name, Element element)
        {
            nameScope.RegisterName(name, element);
            if (element.StyleId == null)
            {
                element.StyleId = name;
            }
        }

        /// <summary>
        /// Returned empty. Each question's rating bar starts out this way.
        /// </summary>
        private static StackLayout CreateRatingBar()
        {
            return new StackLayout
            {
                HeightRequest = 35,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Padding = new Thickness(10, 0, 0, 0)
            };
        }

        /// <summary>
        /// The number and the question text share this style, so both line up in the header row.
        /// </summary>
        private static void ApplyQuestionLabelStyle(Label label)
        {
            label.VerticalTextAlignment = TextAlignment.Center;
            label.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
            label.VerticalOptions = LayoutOptions.FillAndExpand;
            label.HorizontalOptions = LayoutOptions.FillAndExpand;
        }

        /// <summary>
        /// Wraps one survey question in a card: a thin line on the left, then the number and
        /// question text, then the answer view two rows below. The question label and answer view
        /// get their grid row and column overwritten here.
        /// </summary>
        private static Frame CreateQuestionFrame(string number, Label questionLabel, View answerView)
        {
            var frame = new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                CornerRadius = 5f,
                Padding = new Thickness(0),
                Margin = new Thickness(10)
            };
            frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageSecondaryColor");

            var contentGrid = new Grid { Padding = new Thickness(0, 10, 10, 10) };
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // A fixed 2-unit column that holds only the vertical line.
            contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2) });
            contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            // The -10 top and bottom margin cancels the grid's 10-unit vertical padding, so the
            // line runs the full height of the card.
            var lineBox = new BoxView { Margin = new Thickness(0, -10, 0, -10) };
            lineBox.SetDynamicResource(BoxView.ColorProperty, "ListLineColor");
            Grid.SetRow(lineBox, 0);
            Grid.SetColumn(lineBox, 0);
            Grid.SetRowSpan(lineBox, 3);
            contentGrid.Children.Add(lineBox);

            var headerGrid = new Grid();
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            Grid.SetColumn(headerGrid, 2);
            Grid.SetRow(headerGrid, 0);

            var numberLabel = new Label { Text = number };
            Grid.SetRow(numberLabel, 0);
            Grid.SetColumn(numberLabel, 0);
            ApplyQuestionLabelStyle(numberLabel);
            headerGrid.Children.Add(numberLabel);

            Grid.SetColumn(questionLabel, 1);
            Grid.SetRow(questionLabel, 0);
            ApplyQuestionLabelStyle(questionLabel);
            headerGrid.Children.Add(questionLabel);

            contentGrid.Children.Add(headerGrid);

            Grid.SetRow(answerView, 2);
            Grid.SetColumn(answerView, 2);
            contentGrid.Children.Add(answerView);

            frame.Content = contentGrid;
            return frame;
        }
    }
}

/*
 * Builds the absence-request page in code: a bound employee header over a scrolling card with
 * dates, comments and reject/approve buttons, then contact details and a horizontal attachment
 * strip.
 */
using Xamarin.Forms;

namespace JalveTo
{
    public partial class LeaveApprovalDeatils : ContentPage
    {
        private Grid Summary_view, Leave_head, Leave_K, Leave_L, Leave_M;
        private Image Background;
        private Label Employee_Leave, Leave_A, Leave_B, Leave_G, Leave_H, Leave_I, Leave_Z, SendMail, CallRequestor;
        private Button Leave_C, Leave_D, Leave_E;
        private CurvedLayout Leave_N;
        private PlaceholderEditor LeaveCommentBox;
        private StackLayout LeaveAttachmentView;
        private ActivityIndicator Spinner, ImageSpinner;

        /// <summary>
        /// The bindings expect a binding context that exposes Leave, Comments, Result,
        /// OperationInProgress and ImageOperationInProgress.
        /// </summary>
        private void InitializeComponent()
        {
            Title = "ABSENCE REQUEST";
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            BackgroundColor = JalveTo.Style.BackgroundColor_Light;

            var commentsBackground = new Color(0.7921568751335144, 0.9764705896377563, 0.7647058963775635, 1);

            var pageGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = Device.RuntimePlatform == Device.iOS ? new GridLength(0.4, GridUnitType.Star) : new GridLength(0.5, GridUnitType.Star) },
                    new RowDefinition { Height = GridLength.Star }
                }
            };

            // Header with background image and employee summary
            Summary_view = new Grid();

            Background = new Image
            {
                BackgroundColor = Color.Gray,
                Aspect = Aspect.AspectFill,
                Opacity = 1
            };
            Background.SetBinding(Image.SourceProperty, "Background");
            Summary_view.Children.Add(Background);

            var headerLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, -20, 0, 0),
                Padding = new Thickness(10, 20, 10, 10)
            };

            var photoLayout = new StackLayout { HorizontalOptions = LayoutOptions.Center };
            var employeePhoto = new CircularImage
            {
                HeightRequest = 60,
                WidthRequest = 60,
                Aspect = Aspect.AspectFill
            };
            employeePhoto.SetBinding(Image.SourceProperty, new Binding("Leave.employeephoto", converter: (IValueConverter)Application.Current.Resources["Base64ToImage"]));
            employeePhoto.SetBinding(CircularImage.ImgSourceProperty, "employeephoto");
            photoLayout.Children.Add(employeePhoto);
            headerLayout.Children.Add(photoLayout);

            var nameLabel = new Label { HorizontalTextAlignment = TextAlignment.Center };
            nameLabel.SetBinding(Label.TextProperty, "Leave.namedisplay");
            nameLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Heading");
            headerLayout.Children.Add(nameLabel);

            var employeeIdLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.End
            };
            employeeIdLabel.SetBinding(Label.TextProperty, "Leave.emplid");
            employeeIdLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_norm");
            headerLayout.Children.Add(employeeIdLabel);

            var submittedLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Start,
                Margin = new Thickness(0, 10, 0, 0)
            };
            submittedLabel.SetBinding(Label.TextProperty, new Binding("Leave.ACTION_DATE_label", stringFormat: "Submitted on: {0:dddd, MMMM dd}"));
            submittedLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_norm");
            headerLayout.Children.Add(submittedLabel);

            Summary_view.Children.Add(headerLayout);
            pageGrid.Children.Add(Summary_view, 0, 0);

            // Body
            var bodyGrid = new Grid();
            var bodyScroll = new ScrollView { IsClippedToBounds = true };
            var bodyLayout = new StackLayout();

            var requestCard = new CurvedLayout
            {
                BackgroundColor = Color.White,
                Padding = new Thickness(10, 10, 10, 5),
                Margin = new Thickness(10, 10, 10, 0),
                Spacing = 0
            };

            Leave_head = new Grid { IsVisible = true };
            var pintakeLabel = new Label();
            pintakeLabel.SetBinding(Label.TextProperty, "Leave.pintakenumdescr");
            pintakeLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_black");
            Leave_head.Children.Add(pintakeLabel);
            requestCard.Children.Add(Leave_head);

            Leave_K = new Grid
            {
                RowSpacing = 10,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(30) },
                    new RowDefinition { Height = new GridLength(30) },
                    new RowDefinition { Height = new GridLength(30) },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };

            Employee_Leave = new Label { Margin = new Thickness(0, 10, 0, 0) };
            Employee_Leave.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Details_black");
            Leave_K.Children.Add(Employee_Leave, 0, 0);

            Leave_A = new Label();
            Leave_A.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Details_black");
            Leave_K.Children.Add(Leave_A, 0, 1);

            Leave_B = new Label();
            Leave_B.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Details_black");
            Leave_K.Children.Add(Leave_B, 0, 2);

            var beginDateLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End
            };
            var beginDateLabel = new Label { Margin = new Thickness(0, 10, 0, 0) };
            beginDateLabel.SetBinding(Label.TextProperty, "Leave.BEGIN_DATE_label");
            beginDateLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_Highlighted");
            beginDateLayout.Children.Add(beginDateLabel);
            Leave_K.Children.Add(beginDateLayout, 1, 0);

            var endDateLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End
            };
            var endDateLabel = new Label();
            endDateLabel.SetBinding(Label.TextProperty, "Leave.END_DATE_label");
            endDateLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_Highlighted");
            endDateLayout.Children.Add(endDateLabel);
            Leave_K.Children.Add(endDateLayout, 1, 1);

            var durationLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End
            };
            var durationLabel = new Label();
            durationLabel.SetBinding(Label.TextProperty, "Leave.Duration");
            durationLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_Highlighted");
            durationLayout.Children.Add(durationLabel);
            Leave_K.Children.Add(durationLayout, 1, 2);

            var commentsLayout = new StackLayout { BackgroundColor = commentsBackground };
            var commentsCaption = new Label { Text = "Employee Comments :" };
            Grid.SetRow(commentsCaption, 2);
            Grid.SetColumn(commentsCaption, 0);
            commentsCaption.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_black");
            commentsLayout.Children.Add(commentsCaption);
            var commentsLabel = new Label
            {
                FontAttributes = FontAttributes.None,
                Margin = new Thickness(0)
            };
            commentsLabel.SetBinding(Label.TextProperty, "Leave.empcomments");
            commentsLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Details_black");
            commentsLayout.Children.Add(commentsLabel);
            Leave_K.Children.Add(commentsLayout, 0, 3);
            Grid.SetColumnSpan(commentsLayout, 2);

            var actionLayout = new StackLayout();

            LeaveCommentBox = new PlaceholderEditor
            {
                BackgroundColor = Color.White,
                HeightRequest = 70
            };
            LeaveCommentBox.SetValue(PlaceholderEditor.PlaceholderProperty, "Your Comments");
            LeaveCommentBox.SetValue(PlaceholderEditor.PlaceholderColorProperty, JalveTo.Style.TextColor_Gray);
            LeaveCommentBox.SetBinding(Editor.TextProperty, new Binding("Comments", BindingMode.TwoWay));
            LeaveCommentBox.Focused += Handle_Focused;
            LeaveCommentBox.Unfocused += Handle_Unfocused;
            LeaveCommentBox.Completed += CommentBox_OnCompleted;
            actionLayout.Children.Add(LeaveCommentBox);

            var buttonsGrid = new Grid
            {
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto } },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };

            Leave_C = new Button
            {
                BackgroundColor = JalveTo.Style.BrandColor,
                TextColor = Color.White
            };
            Leave_C.Clicked += Action_Reject_Clicked;
            Leave_C.SetDynamicResource(Button.FontFamilyProperty, "FontFamilyNameNormal");
            buttonsGrid.Children.Add(Leave_C, 0, 0);

            Leave_E = new Button
            {
                BackgroundColor = JalveTo.Style.BackgroundColor_Light,
                TextColor = JalveTo.Style.TextColor_Gray
            };
            Leave_E.SetDynamicResource(Button.FontFamilyProperty, "FontFamilyNameNormal");
            buttonsGrid.Children.Add(Leave_E, 1, 0);

            Leave_D = new Button
            {
                BackgroundColor = JalveTo.Style.BrandColor,
                TextColor = Color.White
            };
            Leave_D.SetDynamicResource(Button.FontFamilyProperty, "FontFamilyNameNormal");
            Leave_D.Clicked += Action_Approve_Clicked;
            buttonsGrid.Children.Add(Leave_D, 2, 0);

            actionLayout.Children.Add(buttonsGrid);
            Leave_K.Children.Add(actionLayout, 0, 4);
            Grid.SetColumnSpan(actionLayout, 2);

            requestCard.Children.Add(Leave_K);

            Leave_L = new Grid
            {
                IsVisible = false,
                HeightRequest = 150
            };
            Spinner = new ActivityIndicator
            {
                Color = JalveTo.Style.BrandColor,
                VerticalOptions = LayoutOptions.Center
            };
            Spinner.SetBinding(ActivityIndicator.IsRunningProperty, "OperationInProgress");
            Spinner.SetBinding(VisualElement.IsVisibleProperty, "OperationInProgress");
            Leave_L.Children.Add(Spinner);
            requestCard.Children.Add(Leave_L);

            Leave_M = new Grid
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
            resultLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Heading_black");
            Leave_M.Children.Add(resultLabel);

            var doneButton = new Button
            {
                Text = "Done",
                VerticalOptions = LayoutOptions.End,
                BackgroundColor = JalveTo.Style.BrandColor,
                TextColor = Color.White
            };
            doneButton.Clicked += Done_Button_Clicked;
            doneButton.SetDynamicResource(Button.FontFamilyProperty, "FontFamilyNameNormal");
            Leave_M.Children.Add(doneButton);
            requestCard.Children.Add(Leave_M);

            bodyLayout.Children.Add(requestCard);

            // Contact details and attachments
            Leave_N = new CurvedLayout
            {
                BackgroundColor = Color.White,
                Padding = new Thickness(10),
                Margin = new Thickness(10),
                Spacing = 20
            };

            Leave_G = new Label();
            Leave_G.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_black");
            Leave_N.Children.Add(Leave_G);

            var detailsGrid = new Grid
            {
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto } },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };

            var captionsLayout = new StackLayout();
            Leave_H = new Label { HeightRequest = 30 };
            Leave_H.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_gray");
            captionsLayout.Children.Add(Leave_H);
            Leave_I = new Label { HeightRequest = 30 };
            Leave_I.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_gray");
            captionsLayout.Children.Add(Leave_I);
            Leave_Z = new Label { HeightRequest = 30 };
            Leave_Z.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_gray");
            captionsLayout.Children.Add(Leave_Z);
            detailsGrid.Children.Add(captionsLayout, 0, 0);

            var valuesLayout = new StackLayout();
            var projectLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.End,
                HeightRequest = 30
            };
            projectLabel.SetBinding(Label.TextProperty, "Leave.emphomeprojectid");
            projectLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_OptionsDetails_Highlighted");
            valuesLayout.Children.Add(projectLabel);

            SendMail = new Label
            {
                HorizontalTextAlignment = TextAlignment.End,
                HeightRequest = 30
            };
            SendMail.SetBinding(Label.TextProperty, "Leave.employeeemail");
            SendMail.SetDynamicResource(VisualElement.StyleProperty, "FontSize_OptionsDetails_Highlighted");
            valuesLayout.Children.Add(SendMail);

            CallRequestor = new Label
            {
                HorizontalTextAlignment = TextAlignment.End,
                HeightRequest = 30
            };
            CallRequestor.SetBinding(Label.TextProperty, "Leave.employeephone");
            CallRequestor.SetDynamicResource(VisualElement.StyleProperty, "FontSize_OptionsDetails_Highlighted");
            valuesLayout.Children.Add(CallRequestor);
            detailsGrid.Children.Add(valuesLayout, 1, 0);

            Leave_N.Children.Add(detailsGrid);

            LeaveAttachmentView = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Spacing = 2
            };
            var attachmentScroll = new ScrollView
            {
                Orientation = ScrollOrientation.Horizontal,
                Content = LeaveAttachmentView
            };
            Leave_N.Children.Add(attachmentScroll);

            bodyLayout.Children.Add(Leave_N);

            bodyScroll.Content = bodyLayout;
            bodyGrid.Children.Add(bodyScroll);
            pageGrid.Children.Add(bodyGrid, 0, 1);

            ImageSpinner = new ActivityIndicator
            {
                Color = JalveTo.Style.BrandColor,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRowSpan(ImageSpinner, 2);
            ImageSpinner.SetBinding(ActivityIndicator.IsRunningProperty, "ImageOperationInProgress");
            ImageSpinner.SetBinding(VisualElement.IsVisibleProperty, "ImageOperationInProgress");
            pageGrid.Children.Add(ImageSpinner);

            Content = pageGrid;
        }
    }
}

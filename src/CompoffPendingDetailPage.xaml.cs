/*
 * Builds the compoff request detail page in code, with its views bound by path to the page's
 * binding context.
 */
using System.ComponentModel;
using Xamarin.Forms;
using System.Net.Http;
using Newtonsoft.Json;
using JalveTo.Views;
using System.Net.Http.Headers;

namespace JalveTo
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class CompoffPendingDetailPage : ContentPage
    {
        /// <summary>
        /// The header row gets 0.4 star against the body's 1 star on iOS, about 29% of the height,
        /// and 0.5 elsewhere, about 33%.
        /// </summary>
        private void InitializeComponent()
        {
            Title = "COMPOFF REQUEST";
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            BackgroundColor = JalveTo.Style.BackgroundColor_Light;

            var rootGrid = new Grid();
            rootGrid.RowDefinitions.Add(new RowDefinition
            {
                Height = Device.RuntimePlatform == Device.iOS
                    ? new GridLength(0.4, GridUnitType.Star)
                    : new GridLength(0.5, GridUnitType.Star)
            });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // Header with background, photo and summary
            var summaryView = new Grid();
            Summary_view = summaryView;
            Grid.SetRow(summaryView, 0);

            var backgroundImage = new Image
            {
                BackgroundColor = Color.Gray,
                Aspect = Aspect.AspectFill,
                Opacity = 1
            };
            Background = backgroundImage;
            backgroundImage.SetBinding(Image.SourceProperty, "Background");
            summaryView.Children.Add(backgroundImage);

            var summaryStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, -20, 0, 0),
                Padding = new Thickness(10, 20, 10, 10)
            };

            var photoStack = new StackLayout { HorizontalOptions = LayoutOptions.Center };
            var photo = new CircularImage
            {
                HeightRequest = 60,
                WidthRequest = 60,
                Aspect = Aspect.AspectFill
            };
            LblImage = photo;
            photo.SetBinding(Image.SourceProperty, new Binding("CMPREPORT.employeephoto",
                converter: (IValueConverter)Application.Current.Resources["Base64ToImage"]));
            photo.SetBinding(CircularImage.ImgSourceProperty, "Expense.EMPLOYEE_PHOTO");
            photoStack.Children.Add(photo);
            summaryStack.Children.Add(photoStack);

            var nameLabel = new Label { HorizontalTextAlignment = TextAlignment.Center };
            LblDName = nameLabel;
            nameLabel.SetBinding(Label.TextProperty, "CMPREPORT.namedisplay");
            nameLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Heading");
            summaryStack.Children.Add(nameLabel);

            var idLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.End,
                Font = JalveTo.Style.FontSize_Details
            };
            LblEid = idLabel;
            idLabel.SetBinding(Label.TextProperty, "CMPREPORT.emplid");
            idLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_norm");
            summaryStack.Children.Add(idLabel);

            var submittedLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Start,
                Margin = new Thickness(0, 10, 0, 0)
            };
            LblActDt = submittedLabel;
            submittedLabel.SetBinding(Label.TextProperty,
                new Binding("CMPREPORT.actiondt", stringFormat: "Submitted on: {0:dddd, MMMM dd}"));
            submittedLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_norm");
            summaryStack.Children.Add(submittedLabel);

            summaryView.Children.Add(summaryStack);
            rootGrid.Children.Add(summaryView);

            // Body
            var bodyGrid = new Grid();
            Grid.SetRow(bodyGrid, 1);
            var bodyScroll = new ScrollView { IsClippedToBounds = true };
            var bodyStack = new StackLayout();

            var claimCard = new CurvedLayout
            {
                BackgroundColor = Color.White,
                Padding = new Thickness(10, 10, 10, 20),
                Margin = new Thickness(10),
                Spacing = 20
            };

            var claimGrid = new Grid { RowSpacing = 10 };
            ClaimView = claimGrid;
            claimGrid.RowDefinitions.Add(new RowDefinition { Height = 30 });
            claimGrid.RowDefinitions.Add(new RowDefinition { Height = 30 });
            claimGrid.RowDefinitions.Add(new RowDefinition { Height = 30 });
            claimGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            claimGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            claimGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            claimGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var claimLabel = new Label();
            Claim_label = claimLabel;
            Grid.SetRow(claimLabel, 0);
            Grid.SetColumnSpan(claimLabel, 2);
            claimLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_black");
            claimGrid.Children.Add(claimLabel);

            var appliedCaption = new Label { Text = "Applied Date" };
            Grid.SetRow(appliedCaption, 1);
            Grid.SetColumn(appliedCaption, 0);
            appliedCaption.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Details_black");
            claimGrid.Children.Add(appliedCaption);

            var expiryCaption = new Label { Text = "Expiry Date" };
            Grid.SetRow(expiryCaption, 2);
            Grid.SetColumn(expiryCaption, 0);
            expiryCaption.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Details_black");
            claimGrid.Children.Add(expiryCaption);

            var projectCaption = new Label { Text = "ProjectID" };
            Project_ID = projectCaption;
            Grid.SetRow(projectCaption, 3);
            Grid.SetColumn(projectCaption, 0);
            projectCaption.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Details_black");
            claimGrid.Children.Add(projectCaption);

            var appliedStack = new StackLayout { HorizontalOptions = LayoutOptions.End, Spacing = 5 };
            Grid.SetRow(appliedStack, 1);
            Grid.SetColumn(appliedStack, 1);
            var appliedLabel = new Label { HorizontalTextAlignment = TextAlignment.End };
            LblCmpdate = appliedLabel;
            appliedLabel.SetBinding(Label.TextProperty, "CMPREPORT.Actiondt");
            appliedLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_Highlighted");
            appliedStack.Children.Add(appliedLabel);
            claimGrid.Children.Add(appliedStack);

            var expiryStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetRow(expiryStack, 2);
            Grid.SetColumn(expiryStack, 1);
            var expiryLabel = new Label { HorizontalTextAlignment = TextAlignment.End };
            LblExpiryDate = expiryLabel;
            expiryLabel.SetBinding(Label.TextProperty, "CMPREPORT.Expirydate");
            expiryLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_Highlighted");
            expiryStack.Children.Add(expiryLabel);
            claimGrid.Children.Add(expiryStack);

            var projectStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetRow(projectStack, 3);
            Grid.SetColumn(projectStack, 1);
            var projectLabel = new Label { HorizontalTextAlignment = TextAlignment.End };
            projectLabel.SetBinding(Label.TextProperty, "CMPREPORT.emphomeprojectid");
            projectLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_Highlighted");
            projectStack.Children.Add(projectLabel);
            claimGrid.Children.Add(projectStack);

            var actionStack = new StackLayout();
            Grid.SetRow(actionStack, 4);
            Grid.SetColumn(actionStack, 0);
            Grid.SetColumnSpan(actionStack, 2);

            var employeeCommentStack = new StackLayout { BackgroundColor = JalveTo.Style.BackgroundColor_LightGreen };
            var employeeCommentCaption = new Label { Text = "Employee Comments :" };
            employeeCommentCaption.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Details_black");
            employeeCommentStack.Children.Add(employeeCommentCaption);
            var employeeCommentLabel = new Label();
            employeeCommentLabel.SetBinding(Label.TextProperty, "CMPREPORT.empcomments");
            employeeCommentLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Details_black");
            employeeCommentStack.Children.Add(employeeCommentLabel);
            actionStack.Children.Add(employeeCommentStack);

            var commentBox = new PlaceholderEditor
            {
                BackgroundColor = Color.White,
                HeightRequest = 70
            };
            CommentBox = commentBox;
            commentBox.SetValue(PlaceholderEditor.PlaceholderProperty, "Your Comments");
            commentBox.SetValue(PlaceholderEditor.PlaceholderColorProperty, JalveTo.Style.TextColor_Gray);
            commentBox.SetBinding(Editor.TextProperty, new Binding("Comments", BindingMode.TwoWay));
            commentBox.Focused += Handle_Focused;
            commentBox.Completed += CommentBox_OnCompleted;
            commentBox.Unfocused += Handle_Unfocused;
            actionStack.Children.Add(commentBox);

            var buttonGrid = new Grid();
            buttonGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var rejectButton = new Button
            {
                Text = "REJECT",
                BackgroundColor = JalveTo.Style.BackgroundColor_Light,
                TextColor = JalveTo.Style.TextColor_Gray
            };
            RejectClick = rejectButton;
            rejectButton.Clicked += RejectClick_Clicked;
            Grid.SetRow(rejectButton, 0);
            Grid.SetColumn(rejectButton, 0);
            rejectButton.SetDynamicResource(Button.FontFamilyProperty, "FontFamilyNameNormal");
            buttonGrid.Children.Add(rejectButton);

            var pushBackButton = new Button
            {
                Text = "PUSHBACK",
                IsEnabled = false,
                BackgroundColor = JalveTo.Style.BrandColor,
                TextColor = Color.White
            };
            Action_PushBack = pushBackButton;
            Grid.SetRow(pushBackButton, 0);
            Grid.SetColumn(pushBackButton, 1);
            pushBackButton.SetDynamicResource(Button.FontFamilyProperty, "FontFamilyNameNormal");
            buttonGrid.Children.Add(pushBackButton);

            var approveButton = new Button
            {
                Text = "APPROVE",
                BackgroundColor = JalveTo.Style.BrandColor,
                TextColor = Color.White
            };
            ApproveClick = approveButton;
            approveButton.Clicked += ApproveClick_Clicked;
            Grid.SetRow(approveButton, 0);
            Grid.SetColumn(approveButton, 2);
            approveButton.SetDynamicResource(Button.FontFamilyProperty, "FontFamilyNameNormal");
            buttonGrid.Children.Add(approveButton);

            actionStack.Children.Add(buttonGrid);
            claimGrid.Children.Add(actionStack);
            claimCard.Children.Add(claimGrid);

            var emptyView = new Grid { IsVisible = false, HeightRequest = 150 };
            Emptyview = emptyView;
            var spinner = new ActivityIndicator
            {
                Color = JalveTo.Style.BrandColor,
                VerticalOptions = LayoutOptions.Center
            };
            Spinner = spinner;
            spinner.SetBinding(ActivityIndicator.IsRunningProperty, "OperationInProgress");
            spinner.SetBinding(VisualElement.IsVisibleProperty, "OperationInProgress");
            emptyView.Children.Add(spinner);
            claimCard.Children.Add(emptyView);

            var doneView = new Grid { IsVisible = false, HeightRequest = 150 };
            DoneView = doneView;
            var resultLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 0, 0, 20)
            };
            resultLabel.SetBinding(Label.TextProperty, "Result");
            resultLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Heading_black");
            doneView.Children.Add(resultLabel);
            var doneButton = new Button
            {
                Text = "Done",
                VerticalOptions = LayoutOptions.End,
                BackgroundColor = JalveTo.Style.BrandColor,
                TextColor = Color.White
            };
            BtnDone = doneButton;
            doneButton.SetDynamicResource(Button.FontFamilyProperty, "FontFamilyNameNormal");
            doneView.Children.Add(doneButton);
            claimCard.Children.Add(doneView);

            bodyStack.Children.Add(claimCard);

            // Contact details and attachments
            var detailCard = new CurvedLayout
            {
                BackgroundColor = Color.White,
                Padding = new Thickness(10),
                Margin = new Thickness(10),
                Spacing = 20
            };
            DetailView = detailCard;

            var detailLabel = new Label();
            Detail_label = detailLabel;
            detailLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_black");
            detailCard.Children.Add(detailLabel);

            var contactGrid = new Grid();
            contactGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contactGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            contactGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });

            var captionStack = new StackLayout();
            Grid.SetRow(captionStack, 0);
            Grid.SetColumn(captionStack, 0);
            var emailCaption = new Label { Text = "Employee Email", HeightRequest = 30 };
            Email = emailCaption;
            emailCaption.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_gray");
            captionStack.Children.Add(emailCaption);
            var phoneCaption = new Label { Text = "Employee Phone", HeightRequest = 30 };
            Phone = phoneCaption;
            phoneCaption.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_gray");
            captionStack.Children.Add(phoneCaption);
            contactGrid.Children.Add(captionStack);

            var valueStack = new StackLayout();
            Grid.SetRow(valueStack, 0);
            Grid.SetColumn(valueStack, 1);
            var emailLabel = new Label { HorizontalTextAlignment = TextAlignment.End, HeightRequest = 30 };
            SendMail = emailLabel;
            emailLabel.SetBinding(Label.TextProperty, "CMPREPORT.employeeemail");
            emailLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_OptionsDetails_Highlighted");
            valueStack.Children.Add(emailLabel);
            var phoneLabel = new Label { HorizontalTextAlignment = TextAlignment.End, HeightRequest = 30 };
            CallRequestor = phoneLabel;
            phoneLabel.SetBinding(Label.TextProperty, "CMPREPORT.employeephone");
            phoneLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_OptionsDetails_Highlighted");
            valueStack.Children.Add(phoneLabel);
            contactGrid.Children.Add(valueStack);

            detailCard.Children.Add(contactGrid);

            var attachmentScroll = new ScrollView { Orientation = ScrollOrientation.Horizontal };
            var attachmentView = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Spacing = 2
            };
            AttachmentView = attachmentView;
            attachmentScroll.Content = attachmentView;
            detailCard.Children.Add(attachmentScroll);

            bodyStack.Children.Add(detailCard);
            bodyScroll.Content = bodyStack;
            bodyGrid.Children.Add(bodyScroll);
            rootGrid.Children.Add(bodyGrid);

            var imageSpinner = new ActivityIndicator
            {
                Color = JalveTo.Style.BrandColor,
                VerticalOptions = LayoutOptions.Center
            };
            ImageSpinner = imageSpinner;
            Grid.SetRowSpan(imageSpinner, 2);
            imageSpinner.SetBinding(ActivityIndicator.IsRunningProperty, "ImageOperationInProgress");
            imageSpinner.SetBinding(VisualElement.IsVisibleProperty, "ImageOperationInProgress");
            rootGrid.Children.Add(imageSpinner);

            Content = rootGrid;
        }
    }
}

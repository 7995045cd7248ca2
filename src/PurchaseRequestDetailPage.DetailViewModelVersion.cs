/*
 * Builds a purchase request detail page entirely in code and binds it to a DetailViewModel created
 * with the page's Navigation. The page shows a summary card bound to PRRequests fields, a list of
 * lines, a comment box, Reject, Push Back and Approve buttons, a requester detail card, and a
 * spinner drawn over the whole page. Each action handler first turns a null comment into an empty
 * string. If the view model reports changed expense lines, it sets IsSendingResponse and waits for
 * a one-time SendingResponse message. Otherwise it calls the matching view model request method
 * with an identifier and the comment.
 */
using System;
using JalveTo.Helper.Controls;
using JalveTo.Models;
using JalveTo.ViewModels;
using JalveTo.Views.Controls;
using Xamarin.Forms;

namespace JalveTo
{
    public partial class PurchaseRequestDetailPage : ContentPage
    {
        public PurchaseRequestDetailPage()
        {
            // The controls and their bindings are created first. Assigning BindingContext
            // afterwards makes every binding resolve against the view model, and the handlers
            // reuse the same instance through viewModel.
            InitializeComponent();

            BindingContext = this.viewModel = new DetailViewModel(Navigation) ;
            
        }

        private DetailViewModel viewModel;

        private PurchaseRequestDetailPage root;
        private CustomNavigationBar GeneralTitle;
        private Grid ClaimView;
        private Label Claim_label;
        private Label Employee_PurchaseRequest;
        private Label Business_unit;
        private Label Project_ID;
        private ListView ExpenseLineList;
        private EntryControl CommentBox;
        private Button Action_Reject;
        private Button Action_PushBack;
        private Button Action_Approve;
        private Grid Emptyview;
        private ActivityIndicator Spinner;
        private Grid DoneView;
        private CurvedLayout DetailView;
        private Label Detail_label;
        private Label Busineess_purpose;
        private Label Priority;
        private Label Emp_home_Project;
        private Label Email;
        private Label Phone;
        private Label SendMail;
        private Label CallRequestor;
        private StackLayout AttachmentView;
        private ActivityIndicator ImageSpinner;

        /// <summary>
        /// The summary and detail cards each use a 1-unit first column holding a BoxView that spans
        /// all their rows. The priority value is the fixed text Medium rather than a binding. The
        /// list's height comes from the ListHeight binding, and ImageSpinner spans both page rows
        /// so it sits over the title and the content.
        /// </summary>
        private void InitializeComponent()
        {
            root = this;
            SetDynamicResource(BackgroundColorProperty, "PageBackgroundColorPrimary");
            NavigationPage.SetHasBackButton(this, false);
            NavigationPage.SetHasNavigationBar(this, false);
            Shell.SetNavBarIsVisible(this, false);
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);

            var pageGrid = new Grid();
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            GeneralTitle = new CustomNavigationBar();
            GeneralTitle.SetValue(CustomNavigationBar.TitleProperty, "PURCHASE REQUEST");
            Grid.SetRow(GeneralTitle, 0);
            pageGrid.Children.Add(GeneralTitle);

            var contentGrid = new Grid();
            Grid.SetRow(contentGrid, 1);

            var pageScroll = new ScrollView { IsClippedToBounds = true };
            var pageStack = new StackLayout();

            // Request summary
            var claimCard = new CurvedLayout
            {
                Margin = new Thickness(10, 10, 10, 10),
                Spacing = 20
            };
            claimCard.SetDynamicResource(BackgroundColorProperty, "PageSecondaryColor");

            ClaimView = new Grid { RowSpacing = 10 };
            ClaimView.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            ClaimView.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            ClaimView.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            ClaimView.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            ClaimView.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            ClaimView.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1) });
            ClaimView.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            ClaimView.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var claimLine = new BoxView { Margin = new Thickness(0, 10, 0, 10) };
            claimLine.SetDynamicResource(BoxView.ColorProperty, "ListLineColor");
            Grid.SetColumn(claimLine, 0);
            Grid.SetRow(claimLine, 0);
            Grid.SetRowSpan(claimLine, 5);
            ClaimView.Children.Add(claimLine);

            Claim_label = new Label { Margin = new Thickness(5, 10, 0, 0) };
            Grid.SetRow(Claim_label, 0);
            Grid.SetColumnSpan(Claim_label, 2);
            Grid.SetColumn(Claim_label, 1);
            Claim_label.SetDynamicResource(StyleProperty, "LableWhiteColor");
            ClaimView.Children.Add(Claim_label);

            Employee_PurchaseRequest = new Label { Margin = new Thickness(5, 0, 0, 0) };
            Grid.SetRow(Employee_PurchaseRequest, 1);
            Grid.SetColumn(Employee_PurchaseRequest, 1);
            Employee_PurchaseRequest.SetDynamicResource(StyleProperty, "Label_Normal");
            ClaimView.Children.Add(Employee_PurchaseRequest);

            Business_unit = new Label { Margin = new Thickness(5, 0, 0, 0) };
            Grid.SetRow(Business_unit, 2);
            Grid.SetColumn(Business_unit, 1);
            Business_unit.SetDynamicResource(StyleProperty, "Label_Normal");
            ClaimView.Children.Add(Business_unit);

            Project_ID = new Label { Margin = new Thickness(5, 0, 0, 0) };
            Grid.SetRow(Project_ID, 3);
            Grid.SetColumn(Project_ID, 1);
            Project_ID.SetDynamicResource(StyleProperty, "Label_Normal");
            ClaimView.Children.Add(Project_ID);

            var totalStack = new StackLayout
            {
                Margin = new Thickness(5, 0, 10, 0),
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End,
                Spacing = 5
            };
            Grid.SetRow(totalStack, 1);
            Grid.SetColumn(totalStack, 2);
            var currencyLabel = new Label();
            currencyLabel.SetBinding(Label.TextProperty, "PRRequests.CURRENCY_CD");
            currencyLabel.SetDynamicResource(StyleProperty, "Label_Normal");
            totalStack.Children.Add(currencyLabel);
            var totalLabel = new Label();
            totalLabel.SetBinding(Label.TextProperty, "PRRequests.REQ_TOTAL");
            totalLabel.SetDynamicResource(StyleProperty, "Label_Normal");
            totalStack.Children.Add(totalLabel);
            ClaimView.Children.Add(totalStack);

            var businessUnitStack = new StackLayout
            {
                Margin = new Thickness(5, 0, 10, 0),
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetRow(businessUnitStack, 2);
            Grid.SetColumn(businessUnitStack, 2);
            var businessUnitLabel = new Label();
            businessUnitLabel.SetBinding(Label.TextProperty, "PRRequests.BUSINESS_UNIT");
            businessUnitLabel.SetDynamicResource(StyleProperty, "Label_Normal");
            businessUnitStack.Children.Add(businessUnitLabel);
            ClaimView.Children.Add(businessUnitStack);

            var projectStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(5, 0, 10, 0),
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetRow(projectStack, 3);
            Grid.SetColumn(projectStack, 2);
            var projectLabel = new Label();
            projectLabel.SetBinding(Label.TextProperty, "PRRequests.PROJECT_ID");
            projectLabel.SetDynamicResource(StyleProperty, "Label_Normal");
            projectStack.Children.Add(projectLabel);
            ClaimView.Children.Add(projectStack);

            var linesStack = new StackLayout();
            Grid.SetRow(linesStack, 4);
            Grid.SetColumn(linesStack, 1);
            Grid.SetColumnSpan(linesStack, 2);

            ExpenseLineList = new ListView
            {
                VerticalOptions = LayoutOptions.Start,
                HasUnevenRows = true,
                Margin = new Thickness(5, 0, 10, 5),
                SeparatorVisibility = SeparatorVisibility.None
            };
            ExpenseLineList.SetBinding(ListView.ItemsSourceProperty, "PRRequests.purchaseReq_line");
            ExpenseLineList.SetDynamicResource(BackgroundColorProperty, "PageHighlited");
            ExpenseLineList.SetBinding(HeightRequestProperty, "ListHeight");
            ExpenseLineList.ItemTemplate = new DataTemplate(LoadExpenseLineTemplate);
            linesStack.Children.Add(ExpenseLineList);

            var commentStack = new StackLayout
            {
                Margin = new Thickness(5, 0, 10, 0),
                Padding = new Thickness(5, 0, 5, 0)
            };
            commentStack.SetDynamicResource(BackgroundColorProperty, "PageHighlited");

            CommentBox = new EntryControl { Placeholder = "Your Comment" };
            CommentBox.SetBinding(Entry.TextProperty, "Comments", BindingMode.TwoWay);
            CommentBox.SetDynamicResource(StyleProperty, "Entry_Normal");
            CommentBox.SetDynamicResource(EntryControl.LineColorProperty, "EntryLineColor");
            CommentBox.Completed += CommentBox_OnCompleted;
            CommentBox.Focused += Handle_Focused;
            CommentBox.Unfocused += Handle_Unfocused;
            CommentBox.HeightRequest = 70;
            commentStack.Children.Add(CommentBox);
            linesStack.Children.Add(commentStack);

            var actionGrid = new Grid
            {
                Padding = new Thickness(10),
                Margin = new Thickness(-5, 0, 0, 0)
            };
            actionGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            actionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            actionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            actionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            Action_Reject = new Button();
            Grid.SetRow(Action_Reject, 0);
            Grid.SetColumn(Action_Reject, 0);
            Action_Reject.Clicked += Action_Reject_Clicked;
            Action_Reject.SetDynamicResource(StyleProperty, "ApprovalRejectButtonStyle");
            actionGrid.Children.Add(Action_Reject);

            Action_PushBack = new Button { IsEnabled = false };
            Grid.SetRow(Action_PushBack, 0);
            Grid.SetColumn(Action_PushBack, 1);
            Action_PushBack.Clicked += Action_PushBack_Clicked;
            Action_PushBack.SetDynamicResource(StyleProperty, "SaveButtonStyle");
            actionGrid.Children.Add(Action_PushBack);

            Action_Approve = new Button();
            Grid.SetRow(Action_Approve, 0);
            Grid.SetColumn(Action_Approve, 2);
            Action_Approve.Clicked += Action_Approve_Clicked;
            Action_Approve.SetDynamicResource(StyleProperty, "OKButtonStyle");
            actionGrid.Children.Add(Action_Approve);

            linesStack.Children.Add(actionGrid);
            ClaimView.Children.Add(linesStack);
            claimCard.Children.Add(ClaimView);

            Emptyview = new Grid
            {
                IsVisible = false,
                HeightRequest = 150
            };
            Spinner = new ActivityIndicator { VerticalOptions = LayoutOptions.Center };
            Spinner.SetBinding(ActivityIndicator.IsRunningProperty, "OperationInProgress");
            Spinner.SetBinding(IsVisibleProperty, "OperationInProgress");
            Spinner.SetDynamicResource(ActivityIndicator.ColorProperty, "ActivityIndicatorColor");
            Emptyview.Children.Add(Spinner);
            claimCard.Children.Add(Emptyview);

            DoneView = new Grid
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
            resultLabel.SetDynamicResource(StyleProperty, "Label_Normal");
            DoneView.Children.Add(resultLabel);
            var doneButton = new Button
            {
                Text = "Done",
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(5, 0, 5, 10)
            };
            doneButton.Clicked += Done_Button_Clicked;
            doneButton.SetDynamicResource(StyleProperty, "OKButtonStyle");
            DoneView.Children.Add(doneButton);
            claimCard.Children.Add(DoneView);

            pageStack.Children.Add(claimCard);

            // Requester details
            DetailView = new CurvedLayout
            {
                Margin = new Thickness(10, 10, 10, 10),
                Spacing = 20
            };
            DetailView.SetDynamicResource(BackgroundColorProperty, "PageSecondaryColor");

            var detailGrid = new Grid();
            detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1) });
            detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            detailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            detailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            detailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var detailLine = new BoxView { Margin = new Thickness(0, 10, 0, 10) };
            detailLine.SetDynamicResource(BoxView.ColorProperty, "ListLineColor");
            Grid.SetColumn(detailLine, 0);
            Grid.SetRow(detailLine, 0);
            Grid.SetRowSpan(detailLine, 3);
            detailGrid.Children.Add(detailLine);

            Detail_label = new Label { Margin = new Thickness(5, 10, 0, 0) };
            Grid.SetColumn(Detail_label, 1);
            Grid.SetRow(Detail_label, 0);
            Detail_label.SetDynamicResource(StyleProperty, "LableWhiteColor");
            detailGrid.Children.Add(Detail_label);

            var infoGrid = new Grid { Margin = new Thickness(5, 5, 10, 0) };
            Grid.SetColumn(infoGrid, 1);
            Grid.SetRow(infoGrid, 1);
            infoGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            infoGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            infoGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            infoGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            infoGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            infoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            infoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });

            Busineess_purpose = new Label { HeightRequest = 30 };
            Grid.SetRow(Busineess_purpose, 0);
            Grid.SetColumn(Busineess_purpose, 0);
            Busineess_purpose.SetDynamicResource(StyleProperty, "Label_Normal");
            infoGrid.Children.Add(Busineess_purpose);

            Priority = new Label { HeightRequest = 30 };
            Grid.SetRow(Priority, 1);
            Grid.SetColumn(Priority, 0);
            Priority.SetDynamicResource(StyleProperty, "Label_Normal");
            infoGrid.Children.Add(Priority);

            Emp_home_Project = new Label { HeightRequest = 30 };
            Grid.SetRow(Emp_home_Project, 2);
            Grid.SetColumn(Emp_home_Project, 0);
            Emp_home_Project.SetDynamicResource(StyleProperty, "Label_Normal");
            infoGrid.Children.Add(Emp_home_Project);

            Email = new Label { HeightRequest = 30 };
            Grid.SetRow(Email, 3);
            Grid.SetColumn(Email, 0);
            Email.SetDynamicResource(StyleProperty, "Label_Normal");
            infoGrid.Children.Add(Email);

            Phone = new Label { HeightRequest = 30 };
            Grid.SetRow(Phone, 4);
            Grid.SetColumn(Phone, 0);
            Phone.SetDynamicResource(StyleProperty, "Label_Normal");
            infoGrid.Children.Add(Phone);

            var justificationLabel = new Label { HorizontalTextAlignment = TextAlignment.End };
            justificationLabel.SetBinding(Label.TextProperty, "PRRequests.BUSINESS_JUSTIFICATION");
            Grid.SetRow(justificationLabel, 0);
            Grid.SetColumn(justificationLabel, 1);
            justificationLabel.SetDynamicResource(StyleProperty, "Label_Normal");
            infoGrid.Children.Add(justificationLabel);

            var priorityValueLabel = new Label
            {
                Text = "Medium",
                HorizontalTextAlignment = TextAlignment.End
            };
            Grid.SetRow(priorityValueLabel, 1);
            Grid.SetColumn(priorityValueLabel, 1);
            priorityValueLabel.SetDynamicResource(StyleProperty, "Label_Normal");
            infoGrid.Children.Add(priorityValueLabel);

            var homeProjectLabel = new Label { HorizontalTextAlignment = TextAlignment.End };
            homeProjectLabel.SetBinding(Label.TextProperty, "PRRequests.EMP_HOME_PROJECT");
            Grid.SetRow(homeProjectLabel, 2);
            Grid.SetColumn(homeProjectLabel, 1);
            homeProjectLabel.SetDynamicResource(StyleProperty, "Label_Normal");
            infoGrid.Children.Add(homeProjectLabel);

            SendMail = new Label { HorizontalTextAlignment = TextAlignment.End };
            SendMail.SetBinding(Label.TextProperty, "PRRequests.EMPLOYEE_EMAIL");
            Grid.SetRow(SendMail, 3);
            Grid.SetColumn(SendMail, 1);
            SendMail.SetDynamicResource(StyleProperty, "Label_Normal");
            infoGrid.Children.Add(SendMail);

            CallRequestor = new Label { HorizontalTextAlignment = TextAlignment.End };
            CallRequestor.SetBinding(Label.TextProperty, "PRRequests.EMPLOYEE_PHONE");
            Grid.SetRow(CallRequestor, 4);
            Grid.SetColumn(CallRequestor, 1);
            CallRequestor.SetDynamicResource(StyleProperty, "Label_Normal");
            infoGrid.Children.Add(CallRequestor);

            detailGrid.Children.Add(infoGrid);

            var attachmentScroll = new ScrollView
            {
                Orientation = ScrollOrientation.Horizontal,
                Margin = new Thickness(5, 0, 0, 10)
            };
            Grid.SetColumn(attachmentScroll, 1);
            Grid.SetRow(attachmentScroll, 2);
            AttachmentView = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Spacing = 2
            };
            Grid.SetColumn(AttachmentView, 1);
            attachmentScroll.Content = AttachmentView;
            detailGrid.Children.Add(attachmentScroll);

            DetailView.Children.Add(detailGrid);
            pageStack.Children.Add(DetailView);

            pageScroll.Content = pageStack;
            contentGrid.Children.Add(pageScroll);
            pageGrid.Children.Add(contentGrid);

            ImageSpinner = new ActivityIndicator { VerticalOptions = LayoutOptions.Center };
            Grid.SetRowSpan(ImageSpinner, 2);
            ImageSpinner.SetBinding(ActivityIndicator.IsRunningProperty, "ImageOperationInProgress");
            ImageSpinner.SetBinding(IsVisibleProperty, "ImageOperationInProgress");
            ImageSpinner.SetDynamicResource(ActivityIndicator.ColorProperty, "ActivityIndicatorColor");
            pageGrid.Children.Add(ImageSpinner);

            Content = pageGrid;
        }

        /// <summary>
        /// Focus and unfocus both run the same FocusEntryCommand with a null parameter, so the
        /// command itself has to tell the two cases apart.
        /// </summary>
        public void Handle_Focused(object sender, EventArgs e)
        {
            viewModel.FocusEntryCommand.Execute(null);
        }
        public void Handle_Unfocused(object sender, FocusEventArgs e)
        {
            viewModel.FocusEntryCommand.Execute(null);
        }

        /// <summary>
        /// The sender must be an EntryControl; any other sender makes the cast throw.
        /// </summary>
        public void OnTapped(object sender,EventArgs e)
        {
            ((EntryControl)sender).Focus();
        }

        public void Action_PushBack_Clicked(object sender, EventArgs e)
        {
            // An empty box is sent as an empty string rather than null.
            if (CommentBox.Text == null) CommentBox.Text = "";

            // The text checks cover both null and non-null, so this condition reduces to
            // isExpenseLineChanged being true; the text checks never change the outcome.
            if (viewModel.isExpenseLineChanged == true && CommentBox.Text == null || viewModel.isExpenseLineChanged == true && CommentBox.Text != null)
            {
                viewModel.RequestID = viewModel.RequestID;
                // The flag is set before subscribing, and the response is handled in the message
                // callback rather than here.
                viewModel.IsSendingResponse = true;
                // The callback unsubscribes itself at the end, so it handles only one
                // SendingResponse message per click.
                MessagingCenter.Subscribe<DetailViewModel>(this, "SendingResponse", (obj) =>
                {
                     Device.BeginInvokeOnMainThread(() =>
                    {
                        // The reset is posted to the main thread because the message may arrive
                        // from another thread.
                        MainPageCommand Command = new MainPageCommand();
                        Command.Reset();
                    });

                    // Clearing to null is undone on the next click, which sets the text back to an
                    // empty string before any check.
                    CommentBox.Text = null;
                    MessagingCenter.Unsubscribe<DetailViewModel>(this, "SendingResponse");
                });
               
            }
            else
            {
                // ClassId comes from the tapped button and is passed as the request identifier. A
                // button with no ClassId set passes the view model's request id instead.
                View view = (View)sender;
                viewModel.OnPushBackRequest(view.ClassId ?? Convert.ToString(viewModel.RequestID), CommentBox.Text);
            }

        }

        /// <summary>
        /// This follows the same flow as Action_PushBack_Clicked but calls OnRejectRequest on the
        /// view model.
        /// </summary>
        public void Action_Reject_Clicked(object sender, EventArgs e)
        {
            if (CommentBox.Text == null) CommentBox.Text = "";
            if (viewModel.isExpenseLineChanged == true && CommentBox.Text == null || viewModel.isExpenseLineChanged == true && CommentBox.Text != null)
            {
                viewModel.RequestID = viewModel.RequestID;
                viewModel.IsSendingResponse = true;
                MessagingCenter.Subscribe<DetailViewModel>(this, "SendingResponse", (obj) =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                   {
                       MainPageCommand Command = new MainPageCommand();
                       Command.Reset();
                   });

                    CommentBox.Text = null;
                    MessagingCenter.Unsubscribe<DetailViewModel>(this, "SendingResponse");
                });

            }
            else
            {
                View view = (View)sender;
                viewModel.OnRejectRequest(view.ClassId ?? Convert.ToString(viewModel.RequestID), CommentBox.Text);
            }
        }
       /// <summary>
       /// This follows the same flow as Action_PushBack_Clicked but calls OnApproveRequest on the
       /// view model.
       /// </summary>
       public void Action_Approve_Clicked(object sender, EventArgs e)
        {
            if (CommentBox.Text == null) CommentBox.Text = "";
            if (viewModel.isExpenseLineChanged == true && CommentBox.Text == null || viewModel.isExpenseLineChanged == true && CommentBox.Text != null)
            {
                viewModel.RequestID = viewModel.RequestID;
                viewModel.IsSendingResponse = true;
                MessagingCenter.Subscribe<DetailViewModel>(this, "SendingResponse", (obj) =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        MainPageCommand Command = new MainPageCommand();
                        Command.Reset();
                    });

                    CommentBox.Text = null;
                    MessagingCenter.Unsubscribe<DetailViewModel>(this, "SendingResponse");
                });

            }
            else
            {
                 View view = (View)sender;
                 viewModel.OnApproveRequest(view.ClassId ?? Convert.ToString(viewModel.RequestID), CommentBox.Text);
            }



        }

        /// <summary>
        /// Runs from the Done button inside DoneView and hands navigation back to the view model.
        /// </summary>
        public void Done_Button_Clicked(object sender, EventArgs e)
        {
                        viewModel.BackToMain();
        }
    }
}

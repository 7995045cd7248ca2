/*
 * Builds a page, in code, that shows one employee's change of reporting manager. The page has a
 * photo header, a fixed table of locations and manager ids, a change-date picker, a tappable
 * new-supervisor entry and a submit button. Which constructor was used sets the mode: when the
 * viewModel field is non-null, the lifecycle and search/submit handlers defer to it; when it is
 * null, they work on this page's own notifying properties, filled from an
 * ImcCurrentPendingDataInput. ButtonVal gates the tap and submit handlers. The two tap handlers
 * share one semaphore, so a tap that arrives while another is being handled is dropped.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.ComponentModel;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Supermobility.Models;
using Supermobility.Services.API;
using Supermobility.Helpers;
using CustomXamarinForm.Popups;
using Xamarin.Essentials;
using System.IO;
using JalveTo.Services;
using Supermobility.Services.AzureCustomService;
using Plugin.FilePicker;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RMDetailPage : ContentPage
    {
        /// <summary>
        /// Set only by the notification constructor; the attachment, photo, workflow and submit
        /// code read their ids, photo and comment from it.
        /// </summary>
        public ImcCurrentPendingDataInput RmDetailView { get; set; }
        /// <summary>
        /// Chooses the DownloadAttachment branch: when non-null, attachments come from local
        /// queries keyed by it; when null, the message is fetched using RmDetailView.messageId.
        /// </summary>
        public string messageId { get; set; }
        public bool isRMEnable { get; set; }
        public bool isModifyEnable { get; set; }

        /// <summary>
        /// Both services are resolved only in the notification constructor, so they stay null when
        /// the page is built from the reportee constructor.
        /// </summary>
        IApiClient apiClient;
        IAzureCustomService AzureCustomService;
        /// <summary>
        /// Non-null only after the reportee constructor. OnAppearing, SubmitButton_Clicked and
        /// ChangeManagerPopup test it to pick their path.
        /// </summary>
        ViewModels.RMDetailPageViewModel viewModel;

        Grid Summary_view;
        Image Background;
        CurvedLayout DoneView;
        CurvedLayout DetailView;
        Label Detail_label;
        StackLayout layout;
        Label USA;
        Label Trivandrum;
        Label Chennai;
        Label Cochin;
        Label Manila;
        Label Bangalore;
        Label Reporting_Change_date;
        DatePicker fromDatePicker;
        Label Supervisor;
        StackLayout SearchLayout;
        Label Search;
        Button Submit;
        StackLayout AttachmentView;
        ActivityIndicator ImageSpinner;
        ActivityIndicator Spinner1;

        /// <summary>
        /// Builds the whole visual tree. The root grid has a header row of 0.4 star on iOS (0.5
        /// elsewhere) against a 1-star detail row, so the header gets about 0.4/1.4 ≈ 29% of the
        /// height on iOS and 0.5/1.5 ≈ 33% elsewhere. The location table is three side-by-side
        /// stacks of six 30-high labels each, so a name, its colon and its id line up only by
        /// position. DoneView starts hidden above DetailView. Both spinners span both rows and are
        /// added last, so they draw over everything. Submit.IsEnabled is bound to ButtonVal.
        /// </summary>
        private void InitializeComponent()
        {
            Label CreateBlackLabel(string text, bool truncate)
            {
                var label = new Label { Text = text, HeightRequest = 30 };
                label.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_black");
                if (truncate)
                    label.LineBreakMode = LineBreakMode.TailTruncation;
                return label;
            }

            Title = "REPORTING MANAGER CHANGE";
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            BackgroundColor = JalveTo.Style.BackgroundColor_Light;

            var mainGrid = new Grid();
            mainGrid.RowDefinitions.Add(new RowDefinition
            {
                Height = Device.RuntimePlatform == Device.iOS ? new GridLength(.4, GridUnitType.Star) : new GridLength(.5, GridUnitType.Star)
            });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // Summary header with the employee's photo and name
            Summary_view = new Grid();
            Grid.SetRow(Summary_view, 0);

            Background = new Image { BackgroundColor = Color.Gray, Aspect = Aspect.AspectFill, Opacity = 1 };
            Background.SetBinding(Image.SourceProperty, "Background");
            Summary_view.Children.Add(Background);

            var profileLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, -20, 0, 0),
                Padding = new Thickness(10, 20, 10, 10)
            };

            var photoLayout = new StackLayout { HorizontalOptions = LayoutOptions.Center };
            var photo = new CircularImage { HeightRequest = 60, WidthRequest = 60, Aspect = Aspect.AspectFill };
            photo.SetBinding(Image.SourceProperty, new Binding("RmDetailView.photo", converter: (IValueConverter)Application.Current.Resources["Base64ToImage"]));
            photo.SetBinding(CircularImage.ImgSourceProperty, "RmDetailView.photo");
            photoLayout.Children.Add(photo);
            profileLayout.Children.Add(photoLayout);

            var nameLabel = new Label { HorizontalTextAlignment = TextAlignment.Center, LineBreakMode = LineBreakMode.TailTruncation };
            nameLabel.SetBinding(Label.TextProperty, "RmDetailView.displayName");
            nameLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Heading");
            profileLayout.Children.Add(nameLabel);

            var employeeIdLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.End,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            employeeIdLabel.SetBinding(Label.TextProperty, "RmDetailView.employeeId");
            employeeIdLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_norm");
            profileLayout.Children.Add(employeeIdLabel);

            var supervisorNameLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Start,
                Margin = new Thickness(0, 5, 0, 0),
                LineBreakMode = LineBreakMode.TailTruncation
            };
            supervisorNameLabel.SetBinding(Label.TextProperty, new Binding("RmDetailView.supervisorName", stringFormat: "Supervisor Name: {0}"));
            supervisorNameLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_norm");
            profileLayout.Children.Add(supervisorNameLabel);

            Summary_view.Children.Add(profileLayout);
            mainGrid.Children.Add(Summary_view);

            // Detail area
            var detailGrid = new Grid();
            Grid.SetRow(detailGrid, 1);
            var detailScroll = new ScrollView { IsClippedToBounds = true };
            var detailStack = new StackLayout();

            DoneView = new CurvedLayout
            {
                BackgroundColor = Color.White,
                Padding = new Thickness(10, 20, 10, 10),
                Margin = new Thickness(10),
                Spacing = 20,
                IsVisible = false
            };
            var doneLayout = new StackLayout();
            var changeMessageLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 0, 0, 20)
            };
            changeMessageLabel.SetBinding(Label.TextProperty, "RMChange");
            changeMessageLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_gray_1");
            doneLayout.Children.Add(changeMessageLabel);

            var doneButton = new Button
            {
                Text = "Done",
                VerticalOptions = LayoutOptions.End,
                BackgroundColor = JalveTo.Style.BrandColor,
                TextColor = Color.White
            };
            doneButton.Clicked += Done_Button_Clicked;
            doneLayout.Children.Add(doneButton);
            DoneView.Children.Add(doneLayout);
            detailStack.Children.Add(DoneView);

            DetailView = new CurvedLayout
            {
                BackgroundColor = Color.White,
                Padding = new Thickness(10, 20, 10, 10),
                Margin = new Thickness(10),
                Spacing = 20
            };

            var headerGrid = new Grid();
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });

            var headerLabelLayout = new StackLayout();
            Detail_label = new Label { Text = "TALENT POOL MANAGERS" };
            Detail_label.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_black");
            var detailLabelTap = new TapGestureRecognizer();
            detailLabelTap.Tapped += ClickButton_Clicked;
            Detail_label.GestureRecognizers.Add(detailLabelTap);
            headerLabelLayout.Children.Add(Detail_label);
            headerGrid.Children.Add(headerLabelLayout);

            var chatLayout = new StackLayout { IsVisible = true };
            Grid.SetColumn(chatLayout, 1);
            var chatIcon = new Image
            {
                HeightRequest = 20,
                WidthRequest = 20,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.End
            };
            chatIcon.SetBinding(Image.SourceProperty, "Value");
            var chatIconTap = new TapGestureRecognizer();
            chatIconTap.Tapped += ClickButton_Clicked;
            chatIcon.GestureRecognizers.Add(chatIconTap);
            chatLayout.Children.Add(chatIcon);
            headerGrid.Children.Add(chatLayout);
            DetailView.Children.Add(headerGrid);

            // Managers per location
            layout = new StackLayout();
            var locationGrid = new Grid();
            locationGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            locationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            locationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
            locationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });

            var locationNames = new StackLayout();
            USA = CreateBlackLabel("  USA", true);
            Trivandrum = CreateBlackLabel("  Trivandrum", true);
            Chennai = CreateBlackLabel("  Chennai", true);
            Cochin = CreateBlackLabel("  Cochin", true);
            Manila = CreateBlackLabel("  Manila", true);
            Bangalore = CreateBlackLabel("  Bangalore", true);
            locationNames.Children.Add(USA);
            locationNames.Children.Add(Trivandrum);
            locationNames.Children.Add(Chennai);
            locationNames.Children.Add(Cochin);
            locationNames.Children.Add(Manila);
            locationNames.Children.Add(Bangalore);
            locationGrid.Children.Add(locationNames);

            var separators = new StackLayout();
            Grid.SetColumn(separators, 1);
            for (int i = 0; i < 6; i++)
                separators.Children.Add(CreateBlackLabel(":", false));
            locationGrid.Children.Add(separators);

            var managerIds = new StackLayout();
            Grid.SetColumn(managerIds, 2);
            managerIds.Children.Add(CreateBlackLabel("U10001", true));
            managerIds.Children.Add(CreateBlackLabel("U10002", true));
            managerIds.Children.Add(CreateBlackLabel("U10003", true));
            managerIds.Children.Add(CreateBlackLabel("U10002", true));
            managerIds.Children.Add(CreateBlackLabel("U10004", true));
            managerIds.Children.Add(CreateBlackLabel("U10003", true));
            locationGrid.Children.Add(managerIds);

            layout.Children.Add(locationGrid);
            DetailView.Children.Add(layout);

            DetailView.Children.Add(new BoxView { HeightRequest = 2, WidthRequest = 1, BackgroundColor = Color.FromHex("#F2F3F4") });

            // Reporting change details
            var changeGrid = new Grid();
            for (int i = 0; i < 7; i++)
                changeGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            changeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var changeTitleLayout = new StackLayout { Padding = new Thickness(0, 10, 0, 0) };
            var changeTitle = new Label { Text = "REPORTING CHANGE DETAILS" };
            changeTitle.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_black");
            changeTitle.TextColor = Color.Black;
            changeTitleLayout.Children.Add(changeTitle);
            changeGrid.Children.Add(changeTitleLayout);

            var changeDateLayout = new StackLayout { Padding = new Thickness(0, 50, 0, 0) };
            Reporting_Change_date = CreateBlackLabel("  Reporting Change date :", true);
            changeDateLayout.Children.Add(Reporting_Change_date);
            changeGrid.Children.Add(changeDateLayout);

            var datePickerLayout = new StackLayout { Padding = new Thickness(2, 0, 0, 0) };
            Grid.SetRow(datePickerLayout, 1);
            var datePickerGrid = new Grid();
            datePickerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            datePickerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            fromDatePicker = new DatePicker
            {
                HorizontalOptions = LayoutOptions.Fill,
                BackgroundColor = Color.Transparent,
                Format = "dd/MM/yyyy"
            };
            fromDatePicker.SetBinding(DatePicker.DateProperty, "Date");
            // No fixed last date: 31/12/2025 lies before today, and a DatePicker refuses a last
            // date before its first, so the page could not be built.
            fromDatePicker.MinimumDate = DateTime.Now;
            datePickerGrid.Children.Add(fromDatePicker);
            datePickerGrid.Children.Add(new Image
            {
                Source = "downarrow.ico",
                HeightRequest = 20,
                WidthRequest = 20,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 0, 0, 10)
            });
            datePickerLayout.Children.Add(datePickerGrid);
            changeGrid.Children.Add(datePickerLayout);

            var supervisorLayout = new StackLayout { Padding = new Thickness(0, 20, 0, 0) };
            Grid.SetRow(supervisorLayout, 2);
            Supervisor = CreateBlackLabel("  New Supervisor :", true);
            var supervisorTap = new TapGestureRecognizer();
            supervisorTap.Tapped += OnTapGestureRecognizerTapped;
            Supervisor.GestureRecognizers.Add(supervisorTap);
            supervisorLayout.Children.Add(Supervisor);
            changeGrid.Children.Add(supervisorLayout);

            var searchOuterLayout = new StackLayout { Padding = new Thickness(0) };
            Grid.SetRow(searchOuterLayout, 3);
            var searchGrid = new Grid();
            searchGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            SearchLayout = new StackLayout { Padding = new Thickness(0) };
            Search = new Label { LineBreakMode = LineBreakMode.TailTruncation, HorizontalOptions = LayoutOptions.Fill };
            Search.SetBinding(Label.TextProperty, "ManagerName");
            Search.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_black");
            var searchTap = new TapGestureRecognizer();
            searchTap.Tapped += OnTapGestureRecognizerTapped;
            Search.GestureRecognizers.Add(searchTap);
            SearchLayout.Children.Add(Search);
            SearchLayout.Children.Add(new BoxView { HeightRequest = 1, WidthRequest = 1, BackgroundColor = Color.Black });
            searchGrid.Children.Add(SearchLayout);
            searchGrid.Children.Add(new Image
            {
                Source = "downarrow.ico",
                HeightRequest = 20,
                WidthRequest = 20,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 0, 0, 2)
            });
            searchOuterLayout.Children.Add(searchGrid);
            changeGrid.Children.Add(searchOuterLayout);

            var submitLayout = new StackLayout { Padding = new Thickness(0, 50, 0, 0) };
            Grid.SetRow(submitLayout, 6);
            Submit = new Button { Text = "SUBMIT" };
            Submit.Clicked += SubmitButton_Clicked;
            Submit.SetBinding(VisualElement.IsEnabledProperty, "ButtonVal");
            Submit.BackgroundColor = JalveTo.Style.BrandColor;
            Submit.TextColor = JalveTo.Style.BarTextColor;
            submitLayout.Children.Add(Submit);
            changeGrid.Children.Add(submitLayout);

            DetailView.Children.Add(changeGrid);

            var attachmentScroll = new ScrollView { Orientation = ScrollOrientation.Horizontal };
            AttachmentView = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Spacing = 2
            };
            attachmentScroll.Content = AttachmentView;
            DetailView.Children.Add(attachmentScroll);

            detailStack.Children.Add(DetailView);
            detailScroll.Content = detailStack;
            detailGrid.Children.Add(detailScroll);
            mainGrid.Children.Add(detailGrid);

            // Activity indicators
            ImageSpinner = new ActivityIndicator { Color = JalveTo.Style.BrandColor, VerticalOptions = LayoutOptions.Center };
            Grid.SetRowSpan(ImageSpinner, 2);
            ImageSpinner.SetBinding(ActivityIndicator.IsRunningProperty, "ImageOperationInProgress");
            ImageSpinner.SetBinding(VisualElement.IsVisibleProperty, "ImageOperationInProgress");
            mainGrid.Children.Add(ImageSpinner);

            Spinner1 = new ActivityIndicator { Color = JalveTo.Style.BrandColor, VerticalOptions = LayoutOptions.Center };
            Grid.SetRowSpan(Spinner1, 2);
            Spinner1.SetBinding(ActivityIndicator.IsRunningProperty, "OperationInProgress");
            Spinner1.SetBinding(VisualElement.IsVisibleProperty, "OperationInProgress");
            mainGrid.Children.Add(Spinner1);

            Content = mainGrid;
        }

        /// <summary>
        /// The change of reporting manager for one reportee (opened from RMReporteeList): the new
        /// supervisor is picked on RMManagerSearch and the change is posted by the view model.
        /// </summary>
        public RMDetailPage(Models.reporteeList details)
        {
            // The tree is built before BindingContext is set, so every binding created there
            // resolves against the view model assigned below.
            InitializeComponent();
            // An empty title leaves no text beside the back arrow on pages pushed from this one,
            // such as RMManagerSearch.
            NavigationPage.SetBackButtonTitle(this, "");
            // This enables the page's own tap handlers. Submit's IsEnabled binding reads from the
            // binding context, which becomes the view model, not this page.
            ButtonVal = true;
            BindingContext = viewModel = new ViewModels.RMDetailPageViewModel { RmDetailView = details };
        }

        /// <summary>
        /// Builds the page for an incoming notification record. Only when isFreshLaunch is true
        /// does the code mark the local status and check whether the signed-in user may submit.
        /// </summary>
        public RMDetailPage(ImcCurrentPendingDataInput rmDetail, bool isFreshLaunch, string msgId)
        {
            InitializeComponent();
            apiClient = DependencyService.Get<IApiClient>();
            AzureCustomService = DependencyService.Get<IAzureCustomService>();
            isRMEnable = false;
            isModifyEnable = false;
            // Submitting stays off unless the fresh-launch supervisor check below turns it on.
            ButtonVal = false;

            RmDetailView = rmDetail;
            messageId = msgId;
            // Each lookup takes the first entry whose country matches exactly (case-sensitive);
            // FirstOrDefault gives null when there is none, and the null checks below skip it.
            var USA = RmDetailView.reportingChangeData.Where(c => c.country == "USA").FirstOrDefault();
            var TRI = RmDetailView.reportingChangeData.Where(c => c.country == "Trivandrum").FirstOrDefault();
            var CHN = RmDetailView.reportingChangeData.Where(c => c.country == "Chennai").FirstOrDefault();
            var KOC = RmDetailView.reportingChangeData.Where(c => c.country == "Cochin").FirstOrDefault();
            var MNL = RmDetailView.reportingChangeData.Where(c => c.country == "Manila").FirstOrDefault();
            var BLR = RmDetailView.reportingChangeData.Where(c => c.country == "Bangalore").FirstOrDefault();

            RMChange = "Click on the link below to approve/reject the proposed changes";
            // These edits change the objects inside reportingChangeData in place. For example,
            // employeeId "E1" becomes " E1" and displayName "N" becomes ": N", and any other
            // reader of that list sees the prefixed text.
            if (null!=USA) { USA.employeeId = " "+USA.employeeId; USA.displayName = ": "+USA.displayName; }
            if (null!=TRI) { TRI.employeeId = " "+TRI.employeeId; TRI.displayName = ": "+TRI.displayName; }
            if (null!=CHN) { CHN.employeeId = " "+CHN.employeeId; CHN.displayName = ": "+CHN.displayName; }
            if (null!=KOC) { KOC.employeeId = " "+KOC.employeeId; KOC.displayName = ": "+KOC.displayName; }
            if (null!=MNL) { MNL.employeeId = " "+MNL.employeeId; MNL.displayName = ": "+MNL.displayName; }
            if (null!=BLR) { BLR.employeeId = " "+BLR.employeeId; BLR.displayName = ": "+BLR.displayName; }

            // Marks the notification as under review in the local store before the server is told.
            DbHelperMethods.UpdatemailFlow(rmDetail.id, "Under_Review","RMC_Notification");
            // The returned task is not awaited, so the constructor goes on while the workflow post
            // runs.
            SyncWorkflowStatus();

            // These copy the record's contact and manager fields into notifying properties, one by
            // one.
            RmChangePhoto = rmDetail.photo;
            RmChangeDisplayName = rmDetail.displayName;
            RmChangeEmployeeId = rmDetail.employeeId;
            RmChangeDepartment = rmDetail.department;
            RmChangeLocation = rmDetail.location;
            RmChangeCompany = rmDetail.company;
            RmChangeExtension = rmDetail.extension;
            RmChangeFax = rmDetail.faxNumber;
            RmChangeMobile = rmDetail.mobile;

            RmChangeMinManager = rmDetail.minManagerName;
            RmChangeMaxManager = rmDetail.maxManagerName;
            RmChangeCatManager = rmDetail.categoryManagerName;

            ReportingChangeDate = rmDetail.reportingChangeDate;
            // MinimumDate is set before Date so the date assigned next falls inside the range.
            // It replaces the first date set while building the view. No fixed last date: a
            // change date after it would make the first date lie past the last, and the page
            // could not be built.
            fromDatePicker.MinimumDate = ReportingChangeDate;
            fromDatePicker.Date = ReportingChangeDate;
            SupervisorName = "U10005-Jordan Ellis";
            // A page opened again from an existing notification skips the status change, the
            // supervisor check and the toasts.
            if (isFreshLaunch)
            {
                var authUser = DbHelperMethods.GetCurrentUser();
                // Uses the same status value that SyncWorkflowStatus posts to the server.
                DbHelperMethods.UpdatemailFlowSTatus(rmDetail.id, "WAITING_FOR_RM_ACTION");
                // The supervisor key is compared as "<CinetsEmpId>-<UserID>". Submitting is
                // enabled only for that user.
                if (rmDetail.supervisorName == (authUser.CinetsEmpId+"-"+authUser.UserID))
                {
                    ButtonVal = true;
                    ImageOperationInProgress = false;
                    OperationInProgress = false;
                    // Queues the async work on the main thread, so the service calls and toasts
                    // run after the constructor has returned.
                    MainThread.BeginInvokeOnMainThread(async() =>
                    {

                        var name = authUser.DisplayName.ToString();
                        // Only the exact lowercase strings "approved" and "rejected" lead to any
                        // action; every other status leaves the notification unchanged.
                        switch (rmDetail.messageStatus)
                        {
                            case "approved":
                                // The local record is updated first, then the server, and only
                                // then is the user told that no action is needed.
                                DbHelperMethods.UpdatemailFlow(rmDetail.id, NotificationStatus.APPROVED, "RMC_Notification");
                                await AzureCustomService.UpdateActionPerformed(rmDetail.id, NotificationStatus.APPROVED);
                                DependencyService.Get<IToast>().LongAlert("No action required - Changes has been already made.");
                                break;
                            case "rejected":
                                DbHelperMethods.UpdatemailFlow(rmDetail.id, NotificationStatus.REJECTED, "RMC_Notification");
                                await AzureCustomService.UpdateActionPerformed(rmDetail.id, NotificationStatus.REJECTED);
                                DependencyService.Get<IToast>().LongAlert("No action required - This Change has been rejected by HR.");
                                break;
                        }
                    });
                }
                else
                {
                    ButtonVal = false;
                    ImageOperationInProgress = false;
                    OperationInProgress = false;
                    // Split('-')[1] takes the part after the first dash; for example, "A1-B2"
                    // gives "B2". A key with no dash throws IndexOutOfRangeException here, inside
                    // the constructor.
                    DependencyService.Get<IToast>().LongAlert("This change can be accepted only by " + rmDetail.supervisorName.Split('-')[1] + " always. Please forward email to " + rmDetail.supervisorName.Split('-')[1]+" if you wish to make any changes");
                }

            }
        }


        /// <summary>
        /// Posts the record id, an activity text and the waiting-for-RM status to the
        /// "UpdateWorkflow" custom API.
        /// </summary>
        async Task SyncWorkflowStatus()
        {
            
            Dictionary<string, object> data = new Dictionary<string, object>
             {
                 { "id", RmDetailView.id },
                 { "Activity", "Changes are being made. Waiting for RM's approval" },
                 { "Status", "WAITING_FOR_RM_ACTION" }
             };
            var result = await AzureCustomService.InvokedCustomApiPostAsync("UpdateWorkflow", data);
        }


        /// <summary>
        /// Saves the notification's attachments locally by one of two paths, picked by whether
        /// messageId was given. Each path first skips its work when the target file already exists.
        /// </summary>
        public async void DownloadAttachment()
        {
            if (messageId != null)
            {
                // Creating the folder first lets the existence checks and the writes that follow
                // assume the directory is there.
                if (!Directory.Exists(IMCConstants.attachmentPath))
                    Directory.CreateDirectory(IMCConstants.attachmentPath);

                // The path is built by plain concatenation, so attachmentPath must end with a
                // separator; for example, ".../att/" + "M1" + ".docx" gives ".../att/M1.docx".
                var filePath = IMCConstants.attachmentPath + messageId + ".docx";

                // Only a .docx named after the message id is checked; other files that
                // SaveAttachments may write play no part in this test.
                if (System.IO.File.Exists(filePath))
                {

                    DependencyService.Get<IToast>().LongAlert(filePath + " is already downloaded. Please view the same in Downloads/OUTLOOK attachments folder");
                    
                }
                else
                {
                    var cinetsEmpId = DbHelperMethods.GetCurrentUser().CinetsEmpId;
                    var attachements = await DbHelperMethods.GetAttachementsWithBLogs(cinetsEmpId, messageId);
                    var emailAttachments = await DbHelperMethods.GetEmailAttachmentsWithBLogs(cinetsEmpId, messageId);
                    var emailValuesAttachments = await DbHelperMethods.GetValueEmailAttachmentsWithBLogs(cinetsEmpId, messageId);


                    List<EmailAttachments> attchments = new List<EmailAttachments>();
                    // Null or empty results are skipped. The combined list keeps the order:
                    // attachments, then email attachments, then value-email attachments.
                    if (attachements != null && attachements.Count > 0)
                        attchments.AddRange(attachements);
                    if (emailAttachments != null && emailAttachments.Count > 0)
                        attchments.AddRange(emailAttachments);
                    if (emailValuesAttachments != null && emailValuesAttachments.Count > 0)
                        attchments.AddRange(emailValuesAttachments);


                    // The fourth query runs only when the first three together returned nothing.
                    if (attchments.Count <= 0)
                    {
                        var attachementsValue = await DbHelperMethods.GetAttachementsWithBLogsValue(cinetsEmpId, messageId);
                        if (attachementsValue != null && attachementsValue.Count > 0)
                            attchments.AddRange(attachementsValue);
                    }

                    // Called even when the list is empty.
                    await DbHelperMethods.SaveAttachments(attchments);
                }
            }
            else
            {
                var filePath = IMCConstants.attachmentPath + RmDetailView.messageId + ".docx";

                if (System.IO.File.Exists(filePath))
                {
                    DependencyService.Get<IToast>().LongAlert(filePath + " is  already downloaded. Please view the same in Downloads/OUTLOOK attachments folder");
                }
                else
                {
                    // Fetches the message through the API client and turns its JSON into
                    // attachment objects.
                    var newMessage = await AzureCustomService.GetUnReadMessages(apiClient, RmDetailView.messageId);
                    var attachrlistjson = JsonToObject.AttachMsgConvert(newMessage);
                    // Keeps only attachments whose names equal one of two exact strings
                    // (case-sensitive); every other attachment is ignored.
                    var attachmentlist = attachrlistjson.Where(x => x.name == "Please provide your airport travel details in besecure.xlsx" || x.name == "allowance declaration.docx").ToList();
                    foreach (var att in attachmentlist)
                    {
                        // Attachment content is base64 text; text that is not valid base64 throws
                        // FormatException.
                        ByteArrayToFile(Convert.FromBase64String(att.Attachment), att.name);
                    }
                }
            }
        }
        /// <summary>
        /// Holds a string, not a bool. The handlers set it to the text "false".
        /// </summary>
        string viewActivityIndicatorStatus;
        /// <summary>
        /// InitImageView replaces this stream on each call, with either the decoded photo bytes or
        /// an empty stream.
        /// </summary>
        public MemoryStream ms;
        /// <summary>
        /// Every property below follows one pattern: store the value, then raise PropertyChanged
        /// with a literal name. The event is raised even when the value is unchanged. The literal
        /// must match the property name, or bindings to it will not refresh.
        /// </summary>
        public string ViewActivityIndicatorStatus
        {
            get { return this.viewActivityIndicatorStatus; }
            set
            {
                this.viewActivityIndicatorStatus = value;
                this.OnPropertyChanged("ViewActivityIndicatorStatus");
            }
        }


        string supervisorName;
        public string SupervisorName
        {
            get { return this.supervisorName; }
            set
            {
                this.supervisorName = value;
                this.OnPropertyChanged("SupervisorName");
            }

        }

        bool header;
        public bool Header
        {
            get { return this.header; }
            set
            {
                this.header = value;
                this.OnPropertyChanged("Header");
            }
        }

        /// <summary>
        /// Bound to Submit.IsEnabled. It also decides whether taps do anything and which branch
        /// SubmitButton_Clicked takes.
        /// </summary>
        bool buttonVal;
        public bool ButtonVal
        {
            get { return this.buttonVal; }
            set
            {
                this.buttonVal = value;
                this.OnPropertyChanged("ButtonVal");
            }
        }

        bool successMsg;
        public bool SuccessMsg
        {
            get { return this.successMsg; }
            set
            {
                this.successMsg = value;
                this.OnPropertyChanged("SuccessMsg");
            }
        }
        bool errorMsg;
        public bool ErrorMsg
        {
            get { return this.errorMsg; }
            set
            {
                this.errorMsg = value;
                this.OnPropertyChanged("ErrorMsg");
            }
        }

        #region "Additional details"


        /// <summary>
        /// Shown in the done view's message label. SubmitButton_Clicked and Modify_Button_Clicked
        /// compare it with "Approved" and "Rejected".
        /// </summary>
        string rMChange;
        public string RMChange
        {
            get { return this.rMChange; }
            set
            {
                this.rMChange = value;
                this.OnPropertyChanged("RMChange");
            }
        }


        string rmChangePhoto;
        public string RmChangePhoto
        {
            get { return this.rmChangePhoto; }
            set
            {
                this.rmChangePhoto = value;
                this.OnPropertyChanged("RmChangePhoto");
            }
        }


        string rmChangeDisplayName;
        public string RmChangeDisplayName
        {
            get { return this.rmChangeDisplayName; }
            set
            {
                this.rmChangeDisplayName = value;
                this.OnPropertyChanged("RmChangeDisplayName");
            }
        }


        string rmChangeEmployeeId;
        public string RmChangeEmployeeId
        {
            get { return this.rmChangeEmployeeId; }
            set
            {
                this.rmChangeEmployeeId = value;
                this.OnPropertyChanged("RmChangeEmployeeId");
            }
        }


        string rmChangeDepartment;
        public string RmChangeDepartment
        {
            get { return this.rmChangeDepartment; }
            set
            {
                this.rmChangeDepartment = value;
                this.OnPropertyChanged("RmChangeDepartment");
            }
        }


        string rmChangeLocation;
        public string RmChangeLocation
        {
            get { return this.rmChangeLocation; }
            set
            {
                this.rmChangeLocation = value;
                this.OnPropertyChanged("RmChangeLocation");
            }
        }

        string rmChangeCompany;
        public string RmChangeCompany
        {
            get { return this.rmChangeCompany; }
            set
            {
                this.rmChangeCompany = value;
                this.OnPropertyChanged("RmChangeCompany");
            }
        }

        string rmChangeExtension;
        public string RmChangeExtension
        {
            get { return this.rmChangeExtension; }
            set
            {
                this.rmChangeExtension = value;
                this.OnPropertyChanged("RmChangeExtension");
            }
        }

        string rmChangeFax;
        public string RmChangeFax
        {
            get { return this.rmChangeFax; }
            set
            {
                this.rmChangeFax = value;
                this.OnPropertyChanged("RmChangeFax");
            }
        }

        string rmChangeMobile;
        public string RmChangeMobile
        {
            get { return this.rmChangeMobile; }
            set
            {
                this.rmChangeMobile = value;
                this.OnPropertyChanged("RmChangeMobile");
            }
        }

        string rmChangeMinManager;
        public string RmChangeMinManager
        {
            get { return this.rmChangeMinManager; }
            set
            {
                this.rmChangeMinManager = value;
                this.OnPropertyChanged("RmChangeMinManager");
            }
        }

        string rmChangeMaxManager;
        public string RmChangeMaxManager
        {
            get { return this.rmChangeMaxManager; }
            set
            {
                this.rmChangeMaxManager = value;
                this.OnPropertyChanged("RmChangeMaxManager");
            }
        }

        string rmChangeCatManager;
        public string RmChangeCatManager
        {
            get { return this.rmChangeCatManager; }
            set
            {
                this.rmChangeCatManager = value;
                this.OnPropertyChanged("RmChangeCatManager");
            }
        }
        DateTime reportingChangeDate;
        public DateTime ReportingChangeDate
        {
            get { return this.reportingChangeDate; }
            set
            {
                this.reportingChangeDate = value;
                this.OnPropertyChanged("ReportingChangeDate");
            }
        }


        #endregion

        /// <summary>
        /// Bound to both IsRunning and IsVisible of the image spinner; OperationInProgress drives
        /// the other spinner the same way.
        /// </summary>
        bool imageOperationInProgress;
        public bool ImageOperationInProgress
        {
            get { return this.imageOperationInProgress; }
            set
            {
                this.imageOperationInProgress = value;
                this.OnPropertyChanged("ImageOperationInProgress");
            }
        }

        bool operationInProgress;
        public bool OperationInProgress
        {
            get { return this.operationInProgress; }
            set
            {
                this.operationInProgress = value;
                this.OnPropertyChanged("OperationInProgress");
            }
        }

        /// <summary>
        /// With a view model, it refreshes on every appearance, including the return from
        /// RMManagerSearch, and skips the photo decode.
        /// </summary>
        protected override void OnAppearing()
        {
            if (viewModel != null)
            {
                viewModel.refresh();
                return;
            }
            InitImageView();
        }
        /// <summary>
        /// The method has no await, so both changes to the spinner flag happen before it returns.
        /// </summary>
        private async void InitImageView()
        {
            ImageOperationInProgress = true;
            // A null photo gives an empty stream; a photo string that is not valid base64 throws
            // FormatException.
            if (RmDetailView.photo != null)
            {
                byte[] data = Convert.FromBase64String(RmDetailView.photo);
                ms = new MemoryStream(data);
            }
            else
            {
                ms = new MemoryStream();
            }

            ImageOperationInProgress = false;
        }
        /// <summary>
        /// Writes the bytes to a new file under the attachment folder. When a file of that name
        /// already exists, it is left untouched.
        /// </summary>
        private void ByteArrayToFile(byte[] byteArray, string fileName)
        {
            string attachmentsPath = IMCConstants.attachmentPath;
            if (!Directory.Exists(IMCConstants.attachmentPath))
                Directory.CreateDirectory(IMCConstants.attachmentPath);

            // The existence check uses concatenation, but the write uses Path.Combine; they name
            // the same file only when attachmentPath ends with a separator.
            var filePath = IMCConstants.attachmentPath + fileName;

            if (System.IO.File.Exists(filePath))
            { }
            else
            {
                var path = Path.Combine(attachmentsPath, fileName);
                // FileMode.Create would truncate an existing file, but this branch is reached only
                // when no file is there.
                using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
                {
                    fs.Write(byteArray, 0, byteArray.Length);
                }
            }
        }
        #region manager change methods

        /// <summary>
        /// Handles taps on the supervisor and search labels by taking a manager id from the text
        /// before the first dash and opening a change view for it. An exception anywhere pops this
        /// page.
        /// </summary>
        protected async void OnTapGestureRecognizerTapped(object sender, EventArgs args)
        {
            // Wait(0) tries to take the semaphore without blocking. If ClickButton_Clicked or
            // another tap holds it, this tap is dropped, not queued.
            var isNotBeingUsed = SemaphoreSlimSalesforceAttachmentCall.MyMobileSemaphore.Wait(0);
            try
            {
                // Lock is available.
                if (isNotBeingUsed)
                {
                    // With ButtonVal false, a tap does nothing at all.
                    if (ButtonVal)
                    {
                        ViewActivityIndicatorStatus = "false";
                        // It is for Element and object
                        var currentLabel = (Label)sender;
                        string ClassVal = currentLabel.ClassId;
                        // Neither label wired to this handler in InitializeComponent sets ClassId,
                        // so their taps take the else branch.
                        if (ClassVal == "Reports")
                        {
                            // Takes the part before the first dash; for example, "E7-Sam" gives
                            // "E7". Text with no dash gives the whole string, and a null id throws
                            // NullReferenceException, which the catch turns into a page pop.
                            string managID = RmChangeEmployeeId.Split('-')[0];
                            if (!string.IsNullOrEmpty(managID))
                            {
                                // The popup methods are async void and not awaited, so the
                                // semaphore is released once they reach their first await, not
                                // when the popup closes.
                                ChangeReportingPopup(managID);
                            }
                            else
                            {
                                var result = DisplayAlert("Supermobility ", "Something went wrong, please try again", "OK");
                            }
                        }
                        else
                        {
                            // Text "U10005-X" gives "U10005". Empty text gives an empty id, which
                            // shows the alert.
                            string managID = currentLabel.Text.Split('-')[0];
                            if (!string.IsNullOrEmpty(managID))
                            {
                                ChangeManagerPopup(managID);
                            }
                            else
                            {
                                var result = DisplayAlert("Supermobility ", "Something went wrong, please try again", "OK");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                await Navigation.PopAsync();
            }
            finally
            {
                if (isNotBeingUsed)
                {
                    // Released only when this call took it, so a dropped tap cannot free a lock
                    // another call still holds.
                    SemaphoreSlimSalesforceAttachmentCall.MyMobileSemaphore.Release();
                }
            }
        }



        #endregion


        /// <summary>
        /// With a view model, it awaits the update and swaps the form for the done view, with no
        /// confirmation. Otherwise, when ButtonVal is true, it asks for confirmation, sends
        /// "approved" or "rejected" when RMChange holds that word and differs from the record's
        /// comment, and then pops the page.
        /// </summary>
        protected async void SubmitButton_Clicked(object sender, EventArgs e)
        {
            if (viewModel != null)
            {
                await viewModel.UpdateReportingManager();
                DetailView.IsVisible = false;
                DoneView.IsVisible = true;
                return;
            }
            if (ButtonVal)
            {
                // The spinner is turned on before the dialog, so it shows while the question is
                // open.
                OperationInProgress = true;
                bool result = await DisplayAlert("Supermobility ", "Are you sure to submit the changes?", "Yes", "No");
                if (result)
                {
                    // For example, with RMChange "Approved" and comment "Pending", the id is sent
                    // with "approved" and RMChange becomes "Pending". Any other RMChange value
                    // sends nothing but is still overwritten.
                    if (RMChange != RmDetailView.reportingChangeComment)
                    {
                        switch (RMChange)
                        {
                            case "Approved":
                                var UpdateToServiceNowResult = await DbHelperMethods.UpdateToServicenocw(RmDetailView.id, "approved");
                                break;
                            case "Rejected":
                                var UpdateToServiceNowResult1 = await DbHelperMethods.UpdateToServicenocw(RmDetailView.id, "rejected");
                                break;
                        }
                        RMChange = RmDetailView.reportingChangeComment;
                    }
                    OperationInProgress = false;
                    await Navigation.PopAsync();
                }
                else
                {
                    // Whether the user confirms or cancels, the page is popped.
                    OperationInProgress = false;
                    var result1 = DisplayAlert("Supermobility ", "Cancelled", "OK");
                    await Navigation.PopAsync();
                }
            }
            else
            {
                // With submitting off, the page shows a notice and pops itself.
                var result = DisplayAlert("Supermobility ", "Submit button is preset to False. Please use the excel download section to modify the values and submit the change", "OK");
                await Navigation.PopAsync();
            }
        }

        /// <summary>
        /// Shows the header again, hides the form and toggles the search label through
        /// DisableEnableMetod. DoneView keeps its current visibility.
        /// </summary>
        private void Done_Button_Clicked(object sender, EventArgs args)
        {
            this.ViewActivityIndicatorStatus = "false";
            this.Header = false;
            Summary_view.IsVisible = true;
            DetailView.IsVisible = false;
            isRMEnable = false;
            isModifyEnable = false;
            DisableEnableMetod();
        }

        /// <summary>
        /// Toggles RMChange between "Approved" and "Rejected"; any other value is left as it is.
        /// </summary>
        private void Modify_Button_Clicked(object sender, EventArgs args)
        {
            ViewActivityIndicatorStatus = "false";
            this.Header = false;
            isModifyEnable = true;
            if (RMChange == "Approved")
            {
                RMChange = "Rejected";
            }
            else if (RMChange == "Rejected")
            {
                RMChange = "Approved";
            }
        }

        /// <summary>
        /// Opens a chat for the tapped view. It uses the same drop-if-busy semaphore as the
        /// supervisor tap handler.
        /// </summary>
        protected async void ClickButton_Clicked(object sender, System.EventArgs args)
        {
            var isNotBeingUsed = SemaphoreSlimSalesforceAttachmentCall.MyMobileSemaphore.Wait(0);
            try
            {
                // Lock is available.
                if (isNotBeingUsed)
                {
                    ViewActivityIndicatorStatus = "false";
                    if (ButtonVal)
                    {
                        var spp = (View)sender;
                        // StyleId is read as "name-id". For example, "A-7" gives id "7" and name
                        // "A" and opens "skype:A?chat". A StyleId with no dash throws
                        // IndexOutOfRangeException, which the catch turns into a page pop.
                        string managID1 = spp.StyleId.Split('-')[1];
                        string managName1 = spp.StyleId.Split('-')[0];
                        if (!string.IsNullOrEmpty(managID1))
                        {
                            await Launcher.OpenAsync(new Uri("skype:" + managName1 + "?chat"));
                        }
                        else
                        {
                            var result = DisplayAlert("Supermobility ", "Something went wrong, please try again", "OK");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                await Navigation.PopAsync();
            }
            finally
            {
                if (isNotBeingUsed)
                {
                    SemaphoreSlimSalesforceAttachmentCall.MyMobileSemaphore.Release();
                }
            }
        }

        /// <summary>
        /// Pushes the reporting popup with the id and this page as the popup's arguments.
        /// </summary>
        protected async void ChangeReportingPopup(string managID)
        {
            ViewActivityIndicatorStatus = "false";
            await App.PopupNavigation.PushAsync(new ReportingChangePopup(managID, this));
        }

        /// <summary>
        /// With a view model, it pushes RMManagerSearch onto the navigation stack for the same
        /// record; when that page is popped, OnAppearing refreshes the view model. Otherwise it
        /// opens a popup.
        /// </summary>
        protected async void ChangeManagerPopup(string managID)
        {
            ViewActivityIndicatorStatus = "false";
            if (viewModel != null)
            {
                await Navigation.PushAsync(new RMManagerSearch(viewModel.RmDetailView));
                return;
            }
          await App.PopupNavigation.PushAsync(new ManagerChangePopup(managID, this));
        }
        
        /// <summary>
        /// Uses the search label's StyleId as a stored flag. "True" disables the label, greys its
        /// text and stores "False"; "False" does the reverse. bool.TryParse ignores case, and a
        /// null or unparsable StyleId leaves the label unchanged.
        /// </summary>
        protected void DisableEnableMetod()
        {
            if (Search.StyleId != null)
            {
                string ClassValSearch = Search.StyleId;
                bool IntValSearch;
                bool SuccessSearch = bool.TryParse(ClassValSearch, out IntValSearch);
                if (SuccessSearch)
                {
                    if (IntValSearch)
                    {
                        Search.StyleId = "False";
                        Search.IsEnabled = false;
                        Search.TextColor = Color.FromHex("#737497");
                    }
                    else
                    {
                        Search.StyleId = "True";
                        Search.IsEnabled = true;
                        Search.TextColor = Color.FromHex("#3200BE");
                    }
                }
                
            }
        }
    }
}

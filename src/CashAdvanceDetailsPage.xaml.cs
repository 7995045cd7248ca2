/*
 * Shows one cash advance request for review and lets the user approve, push back or reject it. The
 * constructor builds the view in code through InitializeComponent, binds a
 * CashAdvanceDetailViewModel holding the request and project id, and adds one tappable card per
 * attachment into AttachmentView. Tapping a card runs OpenAttachment, which downloads the file
 * through the view model when it is not already saved under "Attachment", then opens it in a
 * PDFViewer page or the platform file viewer. Each action button sets ViewModel.Action to a code
 * and calls SetApprovl, which swaps the detail cards for DoneView. On iOS an empty comment box
 * shows its placeholder as real text, so the focus handlers and the reject and push-back checks
 * treat text equal to Placeholder as empty.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using JalveTo.Helper.Controls;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.Services.DependencyServices;
using JalveTo.Tasks;
using JalveTo.ViewModels;
using JalveTo.Views;
using JalveTo.Views.Controls;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CashAdvanceDetailsPage : ContentPage
    {
        /// <summary>
        /// Returns null whenever BindingContext holds anything other than a
        /// CashAdvanceDetailViewModel.
        /// </summary>
        public CashAdvanceDetailViewModel ViewModel
        {
            get => BindingContext as CashAdvanceDetailViewModel;
        }

        /// <summary>
        /// InitializeComponent has to run first, because it creates CommentBox, AttachmentView,
        /// SendMail and CallRequestor, which the later steps use. Any exception here is logged, and
        /// the page is left with whatever was built before the failure.
        /// </summary>
        public CashAdvanceDetailsPage(CashAdvance_SelectOutput cashadvance, ObservableCollection<GetFileNameCashAdvanceUSF_ADV_ATT_RECOutput> CashAdvanceAttachment, string projectid)
        {
            try
            {
                InitializeComponent();

                NavigationPage.SetBackButtonTitle(this, "");
                // All bindings made in InitializeComponent resolve against this object, for
                // example CashAdvance.NAME_DISPLAY, Project_ID, Comments, Result and
                // OperationInProgress.
                BindingContext = new CashAdvanceDetailViewModel()
                {
                    CashAdvance = cashadvance,
                    Project_ID = projectid
                };

                SetLabels();
                // Attachment cards are built only once, here. OnAppearing refreshes the view model
                // but does not rebuild them.
                setAttachmentView(CashAdvanceAttachment);

                var CallRequestor_TapGestureRecognizer = new TapGestureRecognizer();
                // Tapping the phone label dials the bound number, and the tap on SendMail below
                // opens a mail draft to the bound address.
                CallRequestor_TapGestureRecognizer.Tapped += (s, e) => {
                    OnLabelClicked();
                };
                CallRequestor.GestureRecognizers.Add(CallRequestor_TapGestureRecognizer);

                var EmailtRequestor_TapGestureRecognizer = new TapGestureRecognizer();
                EmailtRequestor_TapGestureRecognizer.Tapped += (s, e) => {
                    OnMailClicked();
                };
                SendMail.GestureRecognizers.Add(EmailtRequestor_TapGestureRecognizer);

                CommentBox.Unfocus();

            }
            catch (Exception ex)
            {
                Config.WriteLogInfo(nameof(CashAdvanceDetailsPage), ex.Message, "", "", nameof(CashAdvanceDetailsPage), "");
                return;
            }
        }
        private void OnMailClicked()
        {
            // The URI is the "mailto:" scheme followed by whatever text the label currently shows.
            Device.OpenUri(new Uri("mailto:" + SendMail.Text));
        }
        private void OnLabelClicked()
        {
            Device.OpenUri(new Uri("tel:" + CallRequestor.Text));
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs each time the page becomes visible, including when the user returns from a
            // PDFViewer page pushed by OpenAttachment.
            ViewModel.refresh();
        }

        private void InitToolbar()
        {

            if (Device.RuntimePlatform == "iOS")
                return;

            ToolbarItems.Add(new ToolbarItem()
            {
                Icon = "menu_icon.png",
                Command = new Command(() => ToolbarMenu_Clicked()),
                Name = "Toolbar_Menu"
            });
        }
        private void ToolbarMenu_Clicked()
        {
        }
        #region "init set values"
        private void SetLabels()
        {
        }
        private void setAttachmentView(ObservableCollection<GetFileNameCashAdvanceUSF_ADV_ATT_RECOutput> CashAdvanceAttachment)
        {
            try
            {
                // GetThemeColor yields null for a missing resource key. Unboxing null to Color
                // then throws, the catch below logs it, and no cards are added.
                Color iconcolor = (Color)GetThemeColor("IconColor");
                Color Lable_text_whitecolor = (Color)GetThemeColor("LableTextWhiteColor");
                Color Page_Secondary_color = (Color)GetThemeColor("PageSecondaryColor");
                Color Attachment_Frame_color = (Color)GetThemeColor("AttachmentFrameColor");
                Color ListLoader_color = (Color)GetThemeColor("ListLoaderColor");
                for (int i = 0; i < CashAdvanceAttachment.Count; i++)
                {
                    var Attachment = CashAdvanceAttachment[i];

                    if (Attachment == null)
                        return;

                    var attachmentFrame = new Frame()
                    {
                        BorderColor = Attachment_Frame_color,
                        HasShadow = false,
                        Padding = new Thickness(0, 0, 0, 0),
                        Margin = new Thickness(5, 5, 5, 5),
                        BackgroundColor = Page_Secondary_color,
                        CornerRadius = 5
                    };
                    var attchmentStack = new StackLayout()
                    {
                        WidthRequest = 100,
                        Spacing = 5,
                        BackgroundColor = Page_Secondary_color,
                        Padding = new Thickness(5, 5, 5, 5),
                        Margin = new Thickness(5, 5, 5, 5)
                    };
                    // Names longer than 20 characters are cut to their first 20 characters plus
                    // "...". A 25-character name therefore shows as 23 characters.
                    Label AttachmentName = new Label()
                    {
                        Text = Attachment.ATTACHSYSFILENAME.Length > 20 ? Attachment.ATTACHSYSFILENAME.Substring(0, 20) + "..." : Attachment.ATTACHSYSFILENAME,
                        HorizontalTextAlignment = TextAlignment.Center,
                        Font = JalveTo.Style.FontSize_Details,
                        TextColor = Lable_text_whitecolor
                    };
                    attchmentStack.Children.Add(AttachmentName);

                    // The icon and the spinner share the single cell of this grid, so the spinner
                    // draws over the icon while it is visible. OpenAttachment finds this grid as
                    // child 1 of the stack and the spinner as child 1 of the grid, so the order of
                    // the Children.Add calls must stay as it is.
                    var grid = new Grid()
                    {
                        HeightRequest = 35,
                        HorizontalOptions = LayoutOptions.Center
                    };
                    var icon = new Icons
                    {
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalTextAlignment = TextAlignment.Center
                    };

                    // Path.GetExtension keeps the dot, and this switch is case-sensitive.
                    // "scan.PDF" gives ".PDF", which falls to the default icon.
                    switch (Path.GetExtension(Attachment.ATTACHSYSFILENAME))
                    {
                        case ".pdf":
                            icon.Text = FontHelper.File_pdf;
                            icon.TextColor = Lable_text_whitecolor;
                            break;
                        case ".jpg":
                        case ".png":
                        case ".bmp":
                        case ".jpeg":
                            icon.Text = FontHelper.File_img;
                            icon.TextColor = Lable_text_whitecolor;
                            break;
                        case ".txt":
                            icon.Text = FontHelper.File_txt;
                            icon.TextColor = Lable_text_whitecolor;
                            break;
                        case ".docx":
                            icon.Text = FontHelper.File_word;
                            icon.TextColor = Lable_text_whitecolor;
                            break;
                        case ".xlsx":
                            icon.Text = FontHelper.File_excel;
                            icon.TextColor = Lable_text_whitecolor;
                            break;
                        default:
                            icon.Text = FontHelper.File_default;
                            icon.TextColor = Lable_text_whitecolor;
                            break;
                    }
                    icon.FontSize = 25;
                    grid.Children.Add(icon);

                    var spinner = new ActivityIndicator()
                    {
                        WidthRequest = 30,
                        HeightRequest = 30,
                        Color = ListLoader_color,
                        IsVisible = false,
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center
                    };
                    grid.Children.Add(spinner);

                    attchmentStack.Children.Add(grid);
                    attchmentStack.Children.Add(new Label
                    {
                        Text = "view",
                        HorizontalTextAlignment = TextAlignment.Center,
                        TextColor = iconcolor,
                        VerticalOptions = LayoutOptions.End,
                    });
                    // The lambda captures the loop-local Attachment, so each card opens its own
                    // file rather than the last one in the list.
                    var gestrue = new TapGestureRecognizer();
                    gestrue.Tapped += (s, e) =>
                    {
                        // The sender is the StackLayout that owns this recognizer, which is the
                        // view OpenAttachment disables and searches for the spinner.
                        OpenAttachment(s, Attachment.ATTACHSYSFILENAME);
                    };
                    attchmentStack.GestureRecognizers.Add(gestrue);
                    attachmentFrame.Content = attchmentStack;
                    AttachmentView.Children.Add(attachmentFrame);

                }
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("CashAdvanceAttachment", ex.Message, "", "", nameof(CashAdvanceDetailsPage), "");
                return;
            }
        }
        /// <summary>
        /// Looks up the key in the application-wide resource dictionary. Result stays null when the
        /// key is absent.
        /// </summary>
        private object GetThemeColor(string key)
        {
            object Result;
            Application.Current.Resources.TryGetValue(key, out Result);
            return Result;
        }
        #endregion
        #region "OpenAttachment"
        /// <summary>
        /// The tapped card is disabled for the whole operation, so repeated taps cannot start
        /// parallel downloads of the same file. The finally block re-enables it on every exit path,
        /// including the early returns. Exceptions are swallowed here without an alert.
        /// </summary>
        private async void OpenAttachment(object sender, string filename)
        {
            var view = sender as StackLayout;
            view.IsEnabled = false;
            try
            {
                // Relies on the card layout built in setAttachmentView: stack child 0 is the name
                // label, child 1 the icon grid, and grid child 1 the spinner.
                var Main_Grid_View = view.Children[1] as Grid;
                var spinner = Main_Grid_View.Children[1] as ActivityIndicator;

                spinner.IsVisible = true;
                spinner.IsRunning = true;

                var OldFileName = filename;
                // All whitespace is stripped for the local file name, so "Travel Receipt.pdf" is
                // stored as "TravelReceipt.pdf". The server is still asked for OldFileName, the
                // name with spaces.
                filename = Regex.Replace(filename, @"\s", "");

                // The download runs only when no local copy exists in the "Attachment" folder, so
                // a later tap on the same card opens the saved copy without a network call.
                if (!await DependencyService.Get<IFileHelper>().ExistsAsync(filename, "Attachment"))
                {
                    Attachment attachment = await ViewModel.GetAttachmentStream(OldFileName);
                    if (attachment == null)
                    {
                        spinner.IsVisible = false;
                        spinner.IsRunning = false;
                        await DisplayAlert("Error", "Unable to retrieve the file", "Ok");
                        return;
                    }
                    // The attachment payload arrives as base64 text and is decoded into a stream
                    // before it is saved under the stripped name.
                    Stream stream = Common.ConvertBase64StringToMemoryStream(attachment.Data);
                    await DependencyService.Get<IFileViewer>().SaveFile("Attachment", filename, stream);
                }
                // When the name contained whitespace, any copy still stored under the original
                // name is removed, so only the stripped name remains in the folder.
                if (OldFileName != filename)
                {
                    if (await DependencyService.Get<IFileHelper>().ExistsAsync(OldFileName, "Attachment"))
                    {
                        await DependencyService.Get<IFileHelper>().DeleteFileAsync(OldFileName, "Attachment");
                    }
                }

                var extension = Path.GetExtension(filename);
                // On iOS, .xlsx and .docx files open inside the app in PDFViewer with no stream.
                // On other platforms they reach the default branch and open in the external
                // viewer.
                if (Device.RuntimePlatform == "iOS")
                {
                    if (extension.ToLower() == ".xlsx" || extension.ToLower() == ".docx")
                    {
                        spinner.IsVisible = false;
                        spinner.IsRunning = false;
                        await Navigation.PushAsync(new PDFViewer(filename, null, extension.ToLower(), "", null));
                        return;
                    }
                }

                // This switch lowercases the extension, unlike the icon switch. "photo.JPG" shows
                // the default icon but still opens in PDFViewer here. ".jpeg" and ".bmp" are not
                // listed, so they go to the external viewer.
                switch (extension.ToLower())
                {
                    case ".txt":
                    case ".jpg":
                    case ".png":
                        {
                            // Text and image files are passed to PDFViewer as a stream read from
                            // the saved copy. PDFs are passed by file name only.
                            Stream stream = DependencyService.Get<IFileHelper>().GetFileStream(filename, "Attachment");
                            spinner.IsVisible = false;
                            spinner.IsRunning = false;

                            await Navigation.PushAsync(new PDFViewer(filename, stream, extension.ToLower(), "", null));
                            break;
                        }
                    case ".pdf":
                        spinner.IsVisible = false;
                        spinner.IsRunning = false;
                        await Navigation.PushAsync(new PDFViewer(filename, null, extension.ToLower(), "", null));
                        break;
                    default:
                        spinner.IsVisible = false;
                        spinner.IsRunning = false;
                        //Check storage permission.....
                        var storage_permission = new Permissions_Storage();
                        // Storage permission is checked only before handing a file to the external
                        // viewer. If it is not granted, the user sees an alert and the file is not
                        // opened.
                        var storagepermissionstatus = await storage_permission.CheckPermission();
                        if (storagepermissionstatus == Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                        {
                            await DependencyService.Get<IFileViewer>().OpenFile(filename);
                        }
                        else
                        {
                            await DisplayAlert("Alert", "Please give storage access to view file", "OK");
                        }
                        break;
                }
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                view.IsEnabled = true;
            }
        }
        #endregion
        private async void Action_Reject_Clicked(object sender, EventArgs e)
        {
            // A null or empty Text is rejected here. On iOS the box may also hold its placeholder
            // text, which is rejected too.
            if (string.IsNullOrEmpty(CommentBox.Text) || CommentBox.Text == CommentBox.Placeholder)
            {
                await DisplayAlert("Error", "Please leave a comment before you reject", "OK");
            }

            else
            {
                // Rejection needs both a comment and a confirmation. Cancelling the dialog leaves
                // ViewModel.Action unchanged and sends nothing.
                var answer = await DisplayAlert("Alert", "Are you sure you want to reject this request?", "OK", "Cancel");
                if (answer)
                {
                    // Each handler stores its own code before SetApprovl runs: "DNY" for reject,
                    // "APR" for approve and "SBR" for push back. SetCashAdvanceApproval then reads
                    // ViewModel.Action.
                    ViewModel.Action = "DNY";
                    await SetApprovl();
                }
            }
        }
        /// <summary>
        /// The button stays disabled while the dialog is open and until the approval call finishes,
        /// so a second tap cannot submit twice. It is re-enabled afterwards whether the user
        /// confirmed or cancelled.
        /// </summary>
        private async void Action_Approve_Clicked(object sender, EventArgs e)
        {
            (sender as View).IsEnabled = false;
            var answer = await DisplayAlert("Alert", "Are you sure you want to approve this request?", "OK", "Cancel");
            if (answer)
            {
                ViewModel.Action = "APR";
                await SetApprovl();
            }
            (sender as View).IsEnabled = true;
        }
        private async void Action_PushBack_Clicked(object sender, EventArgs e)
        {
            (sender as View).IsEnabled = false;
            // Uses the same comment rule as reject. The button is re-enabled below even when the
            // comment check fails.
            if (string.IsNullOrEmpty(CommentBox.Text) || CommentBox.Text == CommentBox.Placeholder)
            {
                await DisplayAlert("Error", "Please leave a comment before you push back", "OK");
            }

            else
            {
                var answer = await DisplayAlert("Alert", "Are you sure you want to push back this request?", "OK", "Cancel");
                if (answer)
                {
                    ViewModel.Action = "SBR";
                    await SetApprovl();
                }
            }
            (sender as View).IsEnabled = true;
        }

        /// <summary>
        /// ClaimView is hidden before the call. DetailView is hidden and DoneView shown only after
        /// the await completes, and DoneView displays the view model's bound Result text.
        /// </summary>
        private async Task SetApprovl()
        {
            ClaimView.IsVisible = false;
            await ViewModel.SetCashAdvanceApproval();
            DetailView.IsVisible = false;
            DoneView.IsVisible = true;
        }

        private void Done_Button_Clicked(object sender, EventArgs e)
        {
            // The pop is not awaited, so this handler returns before the navigation finishes.
            Navigation.PopAsync();
        }
        #region "focus event for entry control"
        /// <summary>
        /// On iOS, confirming an empty box puts the placeholder back as real text in the
        /// placeholder color, matching Handle_Unfocused.
        /// </summary>
        private void CommentBox_OnCompleted(object sender, EventArgs e)
        {
            var entry = sender as EntryControl;
            if (string.IsNullOrEmpty(entry.Text))
            {
                if (Device.RuntimePlatform == "iOS")
                {
                    entry.Text = entry.Placeholder;
                    entry.TextColor = entry.PlaceholderColor;
                }
            }

        }
        /// <summary>
        /// Focusing on iOS with empty text first writes the placeholder and then clears it at once
        /// because it now equals Placeholder, so the box ends up empty on every platform. Text
        /// equal to Placeholder is always cleared when the box gains focus.
        /// </summary>
        private void Handle_Focused(object sender, FocusEventArgs e)
        {
            var entry = sender as EntryControl;
            if (string.IsNullOrEmpty(entry.Text))
            {
                if (Device.RuntimePlatform == "iOS")
                {
                    entry.Text = entry.Placeholder;
                    entry.TextColor = entry.PlaceholderColor;
                }
            }
            if (entry.Text == entry.Placeholder)
            {
                entry.Text = "";
                entry.TextColor = entry.TextColor;
            }
        }
        /// <summary>
        /// Leaving an empty box on iOS restores the placeholder text, which is why the action
        /// handlers compare Text with Placeholder.
        /// </summary>
        private void Handle_Unfocused(object sender, FocusEventArgs e)
        {
            var entry = sender as EntryControl;
            if (string.IsNullOrEmpty(entry.Text))
            {
                if (Device.RuntimePlatform == "iOS")
                {
                    entry.Text = entry.Placeholder;
                    entry.TextColor = entry.PlaceholderColor;
                }
            }
        }

        #endregion

        /// <summary>
        /// On Android, public document copies are deleted before the page is popped. Returning true
        /// tells the platform the press is handled, so the PopAsync here is the only navigation
        /// step.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();
            if (Device.RuntimePlatform == "Android")
            {
                DependencyService.Get<IFileHelper>().DeletePublicDocuments();
            }
            Navigation.PopAsync();
            return true;
        }

        /// <summary>
        /// These fields are assigned only in InitializeComponent and are used by the constructor
        /// and the event handlers.
        /// </summary>
        private CustomNavigationBar NavBarcontrol;
        private Frame ClaimView;
        private EntryControl CommentBox;
        private StackLayout AttachmentView;
        private Grid Emptyview;
        private ActivityIndicator Spinner;
        private Grid DoneView;
        private Frame DetailView;
        private Label SendMail;
        private Label CallRequestor;
        private Grid ButtonsGrid;
        private Button Action_Approve;
        private Button Action_PushBack;
        private Button Action_Reject;
        private ActivityIndicator ImageSpinner;
        private ActivityIndicator Spinner1;

        /// <summary>
        /// Builds the page in code. The root grid has an auto-height row for CustomNavigationBar
        /// and a star row for a scrolling body. The body stacks the claim card, a loading grid,
        /// DoneView, the contact card and the three action buttons. Two overlay spinners are added
        /// last, so they draw above everything else. The claim card has nine rows, and the comment
        /// entry and attachment strip span the caption and value columns in rows 7 and 8.
        /// </summary>
        private void InitializeComponent()
        {
            Title = "CASH ADVANCE";
            NavigationPage.SetHasNavigationBar(this, false);
            Shell.SetNavBarIsVisible(this, false);
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackgroundColorPrimary");

            Grid rootGrid = new Grid();
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            NavBarcontrol = new CustomNavigationBar();
            NavBarcontrol.SetValue(CustomNavigationBar.TitleProperty, "CASH ADVANCE");
            Grid.SetRow(NavBarcontrol, 0);
            rootGrid.Children.Add(NavBarcontrol);

            Grid bodyGrid = new Grid();
            bodyGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            bodyGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Grid.SetRow(bodyGrid, 1);

            ScrollView pageScroll = new ScrollView { IsClippedToBounds = true };
            Grid.SetRow(pageScroll, 0);

            StackLayout pageStack = new StackLayout();

            // Claim details
            ClaimView = CreateCardFrame();

            Grid claimGrid = new Grid { RowSpacing = 5 };
            for (int row = 0; row < 9; row++)
            {
                claimGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }
            AddDetailColumns(claimGrid);

            claimGrid.Children.Add(CreateSideLine(9));

            claimGrid.Children.Add(CreateCaptionLabel("Name", 0, new Thickness(10, 10, 10, 0)));
            claimGrid.Children.Add(CreateValueLabel(new Binding("CashAdvance.NAME_DISPLAY"), 0, new Thickness(0, 10, 10, 0)));

            claimGrid.Children.Add(CreateCaptionLabel("Employee ID", 1, new Thickness(10, 10, 10, 0)));
            claimGrid.Children.Add(CreateValueLabel(new Binding("CashAdvance.EMPLID"), 1, new Thickness(0, 10, 10, 0)));

            claimGrid.Children.Add(CreateCaptionLabel("Claim", 2, new Thickness(10, 10, 10, 0)));
            claimGrid.Children.Add(CreateValueLabel(new Binding("CashAdvance.ADVANCE_ID"), 2, new Thickness(0, 10, 10, 0)));

            claimGrid.Children.Add(CreateCaptionLabel("Cash Advance", 3, new Thickness(10, 10, 0, 0)));

            Label amountLabel = new Label
            {
                Margin = new Thickness(0, 10, 10, 0),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.End
            };
            amountLabel.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
            Grid.SetRow(amountLabel, 3);
            Grid.SetColumn(amountLabel, 2);

            FormattedString amountText = new FormattedString();
            Span currencySpan = new Span();
            currencySpan.SetBinding(Span.TextProperty, "CashAdvance.CURRENCY_CD");
            amountText.Spans.Add(currencySpan);
            amountText.Spans.Add(new Span { Text = "  " });
            Span totalSpan = new Span();
            totalSpan.SetBinding(Span.TextProperty, "CashAdvance.TOTAL_AMT");
            amountText.Spans.Add(totalSpan);
            amountLabel.FormattedText = amountText;
            claimGrid.Children.Add(amountLabel);

            claimGrid.Children.Add(CreateCaptionLabel("Business Unit", 4, new Thickness(10, 10, 10, 0)));
            claimGrid.Children.Add(CreateValueLabel(new Binding("CashAdvance.BUSINESS_UNIT"), 4, new Thickness(0, 10, 10, 0)));

            claimGrid.Children.Add(CreateCaptionLabel("Project Id", 5, new Thickness(10, 10, 10, 0)));
            claimGrid.Children.Add(CreateValueLabel(new Binding("Project_ID"), 5, new Thickness(0, 10, 10, 0)));

            claimGrid.Children.Add(CreateCaptionLabel("Submitted on", 6, new Thickness(10, 10, 0, 0)));
            claimGrid.Children.Add(CreateValueLabel(new Binding("CashAdvance.SUBMISSION_DATE_label", stringFormat: "{0:dddd, MMMM dd}"), 6, new Thickness(0, 10, 10, 0)));

            CommentBox = new EntryControl
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Placeholder = "your comments",
                HeightRequest = 50,
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(10, 5, 10, 5)
            };
            Grid.SetRow(CommentBox, 7);
            Grid.SetColumn(CommentBox, 1);
            Grid.SetColumnSpan(CommentBox, 2);
            CommentBox.SetDynamicResource(Entry.PlaceholderColorProperty, "LabelSnowWhite");
            CommentBox.SetBinding(Entry.TextProperty, "Comments", BindingMode.TwoWay);
            CommentBox.SetDynamicResource(VisualElement.StyleProperty, "Entry_Normal");
            CommentBox.Focused += Handle_Focused;
            CommentBox.Unfocused += Handle_Unfocused;
            CommentBox.Completed += CommentBox_OnCompleted;
            CommentBox.SetDynamicResource(EntryControl.LineColorProperty, "LineColor");
            claimGrid.Children.Add(CommentBox);

            ScrollView attachmentScroll = new ScrollView
            {
                Orientation = ScrollOrientation.Horizontal,
                Margin = new Thickness(0, 0, 0, 10),
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never
            };
            attachmentScroll.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageSecondaryColor");
            Grid.SetRow(attachmentScroll, 8);
            Grid.SetColumn(attachmentScroll, 1);
            Grid.SetColumnSpan(attachmentScroll, 2);

            AttachmentView = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Spacing = 2
            };
            attachmentScroll.Content = AttachmentView;
            claimGrid.Children.Add(attachmentScroll);

            ClaimView.Content = claimGrid;
            pageStack.Children.Add(ClaimView);

            // Loading placeholder
            Emptyview = new Grid { IsVisible = false, HeightRequest = 150 };

            Spinner = new ActivityIndicator { VerticalOptions = LayoutOptions.Center };
            Spinner.SetBinding(ActivityIndicator.IsRunningProperty, "OperationInProgress");
            Spinner.SetBinding(VisualElement.IsVisibleProperty, "OperationInProgress");
            Spinner.SetDynamicResource(ActivityIndicator.ColorProperty, "ListLoaderColor");
            Emptyview.Children.Add(Spinner);
            pageStack.Children.Add(Emptyview);

            // Result confirmation
            DoneView = new Grid { IsVisible = false, HeightRequest = 150 };

            Label resultLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 0, 0, 20)
            };
            resultLabel.SetBinding(Label.TextProperty, "Result");
            resultLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
            DoneView.Children.Add(resultLabel);

            Button doneButton = new Button
            {
                Text = "Done",
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(10)
            };
            doneButton.Clicked += Done_Button_Clicked;
            doneButton.SetDynamicResource(VisualElement.StyleProperty, "OKButtonStyle");
            DoneView.Children.Add(doneButton);
            pageStack.Children.Add(DoneView);

            // Requestor contact details
            DetailView = CreateCardFrame();

            Grid contactGrid = new Grid();
            for (int row = 0; row < 3; row++)
            {
                contactGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }
            AddDetailColumns(contactGrid);

            contactGrid.Children.Add(CreateSideLine(3));

            contactGrid.Children.Add(CreateCaptionLabel("Email", 1, new Thickness(10, 10, 0, 0)));
            SendMail = CreateValueLabel(new Binding("CashAdvance.EMPLOYEE_EMAIL"), 1, new Thickness(0, 10, 10, 0));
            contactGrid.Children.Add(SendMail);

            contactGrid.Children.Add(CreateCaptionLabel("Phone", 2, new Thickness(10, 10, 0, 10)));
            CallRequestor = CreateValueLabel(new Binding("CashAdvance.EMPLOYEE_PHONE"), 2, new Thickness(0, 10, 10, 10));
            contactGrid.Children.Add(CallRequestor);

            DetailView.Content = contactGrid;
            pageStack.Children.Add(DetailView);

            // Actions
            ButtonsGrid = new Grid
            {
                VerticalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(2)
            };
            ButtonsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            ButtonsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            ButtonsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            ButtonsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            Action_Approve = CreateActionButton("Approve", "OKButtonStyle", 0, new Thickness(10, 10, 0, 10));
            Action_Approve.Clicked += Action_Approve_Clicked;
            ButtonsGrid.Children.Add(Action_Approve);

            Action_PushBack = CreateActionButton("Pushback", "SaveButtonStyle", 1, new Thickness(0, 10, 0, 10));
            Action_PushBack.Clicked += Action_PushBack_Clicked;
            ButtonsGrid.Children.Add(Action_PushBack);

            Action_Reject = CreateActionButton("Reject", "RejectButtonStyle", 2, new Thickness(0, 10, 10, 10));
            Action_Reject.Clicked += Action_Reject_Clicked;
            ButtonsGrid.Children.Add(Action_Reject);

            pageStack.Children.Add(ButtonsGrid);

            pageScroll.Content = pageStack;
            bodyGrid.Children.Add(pageScroll);
            rootGrid.Children.Add(bodyGrid);

            ImageSpinner = CreateOverlaySpinner("ImageOperationInProgress");
            rootGrid.Children.Add(ImageSpinner);

            Spinner1 = CreateOverlaySpinner("OperationInProgress");
            rootGrid.Children.Add(Spinner1);

            Content = rootGrid;
        }

        private static Frame CreateCardFrame()
        {
            // Background comes from a dynamic resource, so a theme change at run time recolors
            // existing cards.
            Frame frame = new Frame
            {
                Margin = new Thickness(10, 5, 10, 5),
                Padding = new Thickness(0),
                HasShadow = false,
                CornerRadius = 5
            };
            frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageSecondaryColor");
            return frame;
        }

        private static void AddDetailColumns(Grid grid)
        {
            // Star widths of 0.5, 39.5 and 60 add up to 100. This splits the width into 0.5% for
            // the side line, 39.5% for captions and 60% for values.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(39.5, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60, GridUnitType.Star) });
        }

        private static BoxView CreateSideLine(int rowSpan)
        {
            // Drawn in column 0 from row 0 down through rowSpan rows. The claim card passes 9 and
            // the contact card passes 3, which covers all of each card's rows.
            BoxView line = new BoxView();
            line.SetDynamicResource(BoxView.ColorProperty, "ListLineColor");
            Grid.SetRow(line, 0);
            Grid.SetColumn(line, 0);
            Grid.SetRowSpan(line, rowSpan);
            return line;
        }

        private static Label CreateCaptionLabel(string text, int row, Thickness margin)
        {
            // Captions always go in column 1, left-aligned, in the row given by the caller.
            Label label = new Label
            {
                Text = text,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Margin = margin
            };
            label.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
            Grid.SetRow(label, row);
            Grid.SetColumn(label, 1);
            return label;
        }

        private static Label CreateValueLabel(BindingBase binding, int row, Thickness margin)
        {
            // Values always go in column 2, right-aligned, with their text taken from the supplied
            // binding, which may carry its own string format.
            Label label = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalOptions = LayoutOptions.Center,
                Margin = margin
            };
            label.SetBinding(Label.TextProperty, binding);
            label.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
            Grid.SetRow(label, row);
            Grid.SetColumn(label, 2);
            return label;
        }

        private static Button CreateActionButton(string text, string styleKey, int column, Thickness margin)
        {
            // Buttons all sit in row 0 of ButtonsGrid, and each takes the star-width column the
            // caller passes.
            Button button = new Button
            {
                Text = text,
                Margin = margin
            };
            button.SetDynamicResource(VisualElement.StyleProperty, styleKey);
            Grid.SetRow(button, 0);
            Grid.SetColumn(button, column);
            return button;
        }

        private static ActivityIndicator CreateOverlaySpinner(string bindingPath)
        {
            // The spinner spans both root rows so it centers over the whole page. IsRunning and
            // IsVisible bind to the same boolean path, so it shows only while that flag is true.
            ActivityIndicator indicator = new ActivityIndicator { VerticalOptions = LayoutOptions.Center };
            Grid.SetRowSpan(indicator, 2);
            indicator.SetBinding(ActivityIndicator.IsRunningProperty, bindingPath);
            indicator.SetBinding(VisualElement.IsVisibleProperty, bindingPath);
            indicator.SetDynamicResource(ActivityIndicator.ColorProperty, "ThemeBrandColor");
            return indicator;
        }
    }
}

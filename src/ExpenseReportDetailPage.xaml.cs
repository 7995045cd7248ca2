/*
 * A code-built Xamarin.Forms page that shows one expense sheet for approval: the claim header, its
 * selectable expense lines, a comment box, attachment tiles and the employee's contact details.
 * The constructor builds the layout, binds it to a new ExpenseReportDetailViewModel holding the
 * sheet, and then adds one tappable tile per attachment. Tapping a tile downloads the file through
 * the view model if it is not already cached, then opens it in a viewer chosen by extension. The
 * Approve, Pushback and Reject buttons each require at least one checked, enabled line and a
 * confirmation. They then store an action code on the view model and call SetApprovl, which swaps
 * the page to a busy view and then to a result view.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using JalveTo.Models;
using JalveTo.Views;
using JalveTo.ViewModels;
using JalveTo.Tasks;
using JalveTo.Services.DependencyServices;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.IO;
using Xamarin.Auth;
using JalveTo.Helper;
using JalveTo.Helper.Controls;
using JalveTo.Services;
using JalveTo.Views.Controls;
using Xamarin.Forms.Internals;
using IFileHelper = JalveTo.Services.DependencyServices.IFileHelper;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpenseReportDetailPage : ContentPage
    {
        /// <summary>
        /// Typed view of BindingContext; it is null until the constructor assigns the view model.
        /// </summary>
        public ExpenseReportDetailViewModel ViewModel
        {
            get { return BindingContext as ExpenseReportDetailViewModel; }
        }

        /// <summary>
        /// The order matters: InitializeComponent creates the controls, the BindingContext must be
        /// set before setAttachmentView reads ViewModel.Expense, and SendMail and CallRequestor
        /// exist only after InitializeComponent. Any exception here is logged and swallowed, so the
        /// page can still be shown partly built.
        /// </summary>
        public ExpenseReportDetailPage(PSExpenseSheetHdrData expense)
        {
            try
            {
                InitializeComponent();
                NavigationPage.SetBackButtonTitle(this, "");
                BindingContext = new ExpenseReportDetailViewModel { Expense = expense };
                setAttachmentView();
                CommentBox.Unfocus();
                // to make the container clikable
                TapGestureRecognizer PhoneTapGestureRecognizer = new TapGestureRecognizer();
                // The handler reads the label's bound text when tapped, not when it is attached,
                // so it uses whatever phone number the binding has supplied by then.
                PhoneTapGestureRecognizer.Tapped += (s, e) =>
                {
                    // here to call the function to open dialer with label's phone number
                    OnLabelClicked();
                };
                CallRequestor.GestureRecognizers.Add(PhoneTapGestureRecognizer);

                // to make the container clikable
                TapGestureRecognizer MailTapGestureRecognizer = new TapGestureRecognizer();
                MailTapGestureRecognizer.Tapped += (s, e) =>
                {
                    OnMailClicked();
                };
                SendMail.GestureRecognizers.Add(MailTapGestureRecognizer);
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "ExpenseReportDetailPage", "");
            }

        }

        void OnMailClicked()
        {
            var uri = new Uri("mailto:" + this.SendMail.Text);
            Device.OpenUri(uri);
        }

        /// <summary>
        /// Same as OnMailClicked but with a tel: URI, so the platform dialer opens with the phone
        /// label's text.
        /// </summary>
        void OnLabelClicked()
        {
            var uri = new Uri("tel:" + this.CallRequestor.Text);
            Device.OpenUri(uri);
        }

        protected override void OnAppearing()
        {
            // Runs on every appearance, including the return from an attachment viewer, so the
            // view model is re-initialised each time the page is shown again.
            ViewModel.InitialiseViewModel();
        }

        void InitToolbar()
        {
            // iOS gets no toolbar item; other platforms get a menu icon whose command calls
            // ToolbarMenu_Clicked.
            if (Device.RuntimePlatform == Device.iOS)
                return;

            ToolbarItems.Add(new ToolbarItem
            {
                Icon = "menu_icon.png",
                Command = new Command(() => ToolbarMenu_Clicked()),
                Name = "Toolbar_Menu"
            });
        }
        /// <summary>
        /// Looks the key up in the application resources and returns null when it is absent.
        /// Callers cast the result to Color, and unboxing null throws, so a missing key ends
        /// setAttachmentView in its catch block.
        /// </summary>
        object GetThemeColor(string key)
        {
            object Colorkey;
            Application.Current.Resources.TryGetValue(key, out Colorkey);
            return Colorkey;
        }
        /// <summary>
        /// Builds one framed tile per server attachment inside AttachmentView. Each tile is a
        /// CurvedLayout holding the truncated file name (child 0), a Grid with the file-type icon
        /// and a hidden spinner (child 1), and a "view" label (child 2). OpenAttachment depends on
        /// this child order to find the spinner.
        /// </summary>
        private void setAttachmentView()
        {
            try
            {
                Color AttIconColor = (Color)GetThemeColor("IconColor");
                Color AttTextColor = (Color)GetThemeColor("LableTextWhiteColor");
                Color AttSideStackColor = (Color)GetThemeColor("PageSecondaryColor");
                Color AttFrameCol = (Color)GetThemeColor("AttachmentFrameColor");
                Color LoaderColor = (Color)GetThemeColor("ListLoaderColor");
                // If Expense, ExpenseDocuments or the document list is null, Count lifts to null,
                // the comparison is false and no tiles are built.
                for (var i = 0; i < ViewModel.Expense?.ExpenseDocuments?.PSExpenseDocuments?.Count; i++) //this is done to create multiple containers based on the attachment from server
                {
                    var Attachment = ViewModel.Expense.ExpenseDocuments.PSExpenseDocuments[i];
                    // A null entry ends the whole method, so attachments after it get no tile.
                    if (Attachment == null)
                        return;
                    var frame = new Frame
                    {
                        BorderColor = AttFrameCol,
                        HasShadow = false,
                        Padding = new Thickness(0, 0, 0, 0),
                        Margin = new Thickness(5, 5, 5, 5),
                        BackgroundColor = AttSideStackColor,
                        CornerRadius = 5,
                        IsClippedToBounds = true,
                    };
                    var CLayout = new CurvedLayout()
                    {
                        WidthRequest = 100,
                        Spacing = 5,
                        BackgroundColor = AttSideStackColor,
                        Padding = new Thickness(5, 5, 5, 5),
                        Margin = new Thickness(5, 5, 5, 5),
                        CurvedCornerRadius = 5,
                    };
                    // Names longer than 20 characters are cut and given an ellipsis; a
                    // 25-character name shows its first 20 characters followed by "...".
                    CLayout.Children.Add(new Label
                    {
                        Text = Attachment.ATTACHSYSFILENAME.Length > 20 ? Attachment.ATTACHSYSFILENAME.Substring(0, 20) + "..." : Attachment.ATTACHSYSFILENAME,
                        HorizontalTextAlignment = TextAlignment.Center,
                        Font = JalveTo.Style.FontSize_Details,
                        TextColor = AttTextColor
                    });
                    var stack = new Grid { HeightRequest = 35, HorizontalOptions = LayoutOptions.Center };

                    var IconView = new Icons
                    {
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalTextAlignment = TextAlignment.Center,
                    };

                    // The extension is matched exactly as returned, with case kept, so ".PDF" or
                    // ".JPG" falls through to the default icon.
                    switch (Path.GetExtension(Attachment.ATTACHSYSFILENAME))
                    {
                        case ".pdf":
                            IconView.Text = FontHelper.File_pdf;
                            IconView.TextColor = AttTextColor;
                            break;
                        case ".jpg":
                        case ".png":
                        case ".bmp":
                        case ".jpeg":
                            IconView.Text = FontHelper.File_img;
                            IconView.TextColor = AttTextColor;
                            break;
                        case ".txt":
                            IconView.Text = FontHelper.File_txt;
                            IconView.TextColor = AttTextColor;
                            break;
                        case ".docx":
                            IconView.Text = FontHelper.File_word;
                            IconView.TextColor = AttTextColor;
                            break;
                        case ".xlsx":
                            IconView.Text = FontHelper.File_excel;
                            IconView.TextColor = AttTextColor;
                            break;
                        default:
                            IconView.Text = FontHelper.File_default;
                            IconView.TextColor = AttTextColor;
                            break;
                    }
                    IconView.FontSize = 25;

                    stack.Children.Add(IconView);
                    // Starts hidden and stopped; OpenAttachment turns it on while a download is in
                    // progress.
                    var attachmentloding = new ActivityIndicator
                    {
                        WidthRequest = 30,
                        HeightRequest = 30,
                        Color = LoaderColor,
                        IsVisible = false,
                        IsRunning = false,
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center
                    };
                    stack.Children.Add(attachmentloding);

                    CLayout.Children.Add(stack);
                    CLayout.Children.Add(new Label
                    {
                        Text = "view",
                        HorizontalTextAlignment = TextAlignment.Center,
                        TextColor = AttIconColor,
                        VerticalOptions = LayoutOptions.End //adding this to myke the view label appear at the bottom of the container
                    });

                    var TapGestureRecognizer = new TapGestureRecognizer();

                    // The closure captures this iteration's Attachment, so each tile opens its own
                    // file. The tapped layout is passed as the sender.
                    TapGestureRecognizer.Tapped += (s, e) =>
                    {
                        OpenAttachment(s, Attachment.ATTACHSYSFILENAME);
                    };

                    CLayout.GestureRecognizers.Add(TapGestureRecognizer);

                    frame.Content = CLayout;
                    AttachmentView.Children.Add(frame);
                }
            }
            catch (Exception d)
            {
                Models.Config.WriteLogInfo("Expense-AttachmentView", d.Message, "", "", "ExpenseReportDetailPage", "");
            }
        }

        /// <summary>
        /// Opens an attachment from the local "Attachment" folder, downloading it first when it is
        /// missing. The tile is disabled for the whole operation and re-enabled in finally, so
        /// repeated taps cannot start parallel downloads. The sender must be the tile layout built
        /// by setAttachmentView, because the spinner is found at child 1 of its child-1 Grid.
        /// </summary>
        private async void OpenAttachment(object sender, string filename)
        {
            StackLayout StackAttachment = sender as StackLayout;
            StackAttachment.IsEnabled = false;
            try
            {
                var spinner = (((StackAttachment.Children[1] as Grid).Children)[1] as ActivityIndicator);
                spinner.IsVisible = true;
                spinner.IsRunning = true;
                string oldfile = filename;

                // The local copy is stored under the name with all whitespace removed: "my
                // receipt.pdf" is saved as "myreceipt.pdf". The server is still asked for the
                // original name.
                filename = System.Text.RegularExpressions.Regex.Replace(filename, @"\s+", "");


                // A cached copy under the stripped name skips the network call entirely.
                if (!await DependencyService.Get<IFileHelper>().ExistsAsync(filename, "Attachment"))
                {
                    Attachment document = await ViewModel.GetAttachmentStream(oldfile);

                    // A null result means the view model could not fetch the file; the spinner is
                    // stopped before the alert because this early return skips the spinner resets
                    // further down.
                    if (document == null)
                    {
                        spinner.IsVisible = false;
                        spinner.IsRunning = false;
                        await DisplayAlert("Error", "Unable to retrieve the file", "Ok");
                        return;
                    }

                    // The server returns the file as base64 text, which is decoded into a stream
                    // and written to the "Attachment" folder.
                    MemoryStream stream = Common.ConvertBase64StringToMemoryStream(document.Data);
                    await DependencyService.Get<IFileViewer>().SaveFile("Attachment", filename, stream);
                }

                /// This is to delete the temp file that is download in the folder. Usually is triggered if the file name has a spaces.  
                if (oldfile != filename && await DependencyService.Get<IFileHelper>().ExistsAsync(oldfile, "Attachment"))
                {
                    // Runs only when stripping whitespace changed the name, so a copy stored under
                    // the original spaced name is removed and only the stripped copy is kept.
                    await DependencyService.Get<IFileHelper>().DeleteFileAsync(oldfile, "Attachment");
                }

                var extension = Path.GetExtension(filename);
                ///checks if it is iOS and comapres the extension (excel,word)
                if (Device.RuntimePlatform == Device.iOS)
                {
                    // On iOS, Excel and Word files go straight to PDFViewer with no stream, ahead
                    // of the general switch that would otherwise send them to the default branch.
                    if (extension.ToLower() == ".xlsx" || extension.ToLower() == ".docx")
                    {
                        spinner.IsVisible = false;
                        spinner.IsRunning = false;
                        await Navigation.PushAsync(new PDFViewer(filename, null, extension.ToLower(), "", null));
                        return;
                    }
                }
                // Text and image files are handed to PDFViewer as an opened stream, and PDFs by
                // name only. Every other extension is opened by the platform file viewer, but only
                // after storage permission is granted.
                switch (extension.ToLower())
                {
                    case ".txt":
                    case ".jpg":
                    case ".png":
                    case ".jpeg":
                        var stream = DependencyService.Get<IFileHelper>().GetFileStream(filename, "Attachment");
                        spinner.IsVisible = false;
                        spinner.IsRunning = false;
                        await Navigation.PushAsync(new PDFViewer(filename, stream, extension.ToLower(), "", null));
                        break;
                    case ".pdf":
                        spinner.IsVisible = false;
                        spinner.IsRunning = false;
                        await Navigation.PushAsync(new PDFViewer(filename, null, extension.ToLower(), "", null));
                        break;
                    default:
                        spinner.IsVisible = false;
                        spinner.IsRunning = false;
                        Permissions_Storage Givepermit = new Permissions_Storage();
                        if (await Givepermit.CheckPermission() == Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                        {
                            await DependencyService.Get<IFileViewer>().OpenFile(filename);
                            break;
                        }
                        else
                        {
                            await DisplayAlert("Alert", "Please give storage access to view file", "OK");
                        }
                        break;
                }

            }
            catch (Exception c)
            {
                Models.Config.WriteLogInfo("Expense-OpenAttchement", c.Message, "", "", "ExpenseReportDetailPage", "");
            }
            finally
            {
                StackAttachment.IsEnabled = true;
            }
        }
        private void ToolbarMenu_Clicked()
        {

        }

        /// <summary>
        /// Counts lines that are both checked and enabled, so ticks on lines the approver cannot
        /// change do not count. It asks for confirmation and then submits with the action code
        /// "DNY".
        /// </summary>
        private async void Action_Reject_Clicked(object sender, EventArgs e)
        {
            int count = 0;
            // The loop enumerates the list directly, so the ?. operators do not guard against a
            // null Expense or line list here.
            foreach (var Line in ViewModel.Expense?.ExpenseLines?.PSExpenseLines)
            {
                if (Line.IsChecked && Line.IsEnabled)
                    count++;
            }

            if (count == 0)
            {
                await DisplayAlert("Field Required", "Please select atleast one line item.", "OK");
                return;
            }


            if (await DisplayAlert("Alert", "Are you sure you want to reject this request?", "OK", "Cancel"))
            {
                ViewModel.Action = "DNY";

                await SetApprovl();
            }
        }

        /// <summary>
        /// The button stays disabled across both awaits and is re-enabled on every path, so a
        /// double tap cannot submit twice. Otherwise the flow matches Reject, with the code "APR".
        /// </summary>
        private async void Action_Approve_Clicked(object sender, EventArgs e)
        {
            (sender as View).IsEnabled = false;
            int count = 0;
            foreach (var Line in ViewModel.Expense?.ExpenseLines?.PSExpenseLines)
            {
                if (Line.IsChecked && Line.IsEnabled)
                    count++;
            }

            if (count == 0)
            {
                await DisplayAlert("Field Required", "Please select atleast one line item.", "OK");
                (sender as View).IsEnabled = true;
                return;
            }

            if (await DisplayAlert("Alert", "Are you sure you want to approve this request?", "OK", "Cancel"))
            {
                ViewModel.Action = "APR";
                await SetApprovl();
            }
            (sender as View).IsEnabled = true;
        }

        /// <summary>
        /// Same guarded flow as Approve, submitting the action code "SBR".
        /// </summary>
        private async void Action_PushBack_Clicked(object sender, EventArgs e)
        {
            (sender as View).IsEnabled = false;
            int count = 0;
            foreach (var Line in ViewModel.Expense?.ExpenseLines?.PSExpenseLines)
            {
                if (Line.IsChecked && Line.IsEnabled)
                    count++;
            }

            if (count == 0)
            {
                await DisplayAlert("Field Required", "Please select atleast one line item.", "OK");
                (sender as View).IsEnabled = true;
                return;
            }

            if (await DisplayAlert("Alert", "Are you sure you want to push back this request", "OK", "Cancel"))
            {
                ViewModel.Action = "SBR";
                await SetApprovl();
            }
            (sender as View).IsEnabled = true;
        }

        private void Done_Button_Clicked(object sender, EventArgs e)
        {
            // The returned task is not awaited, so the handler returns before the page has been
            // popped.
            base.Navigation.PopAsync();
        }

        /// <summary>
        /// Hides the claim, buttons and details, then shows Emptyview, whose spinner is bound to
        /// OperationInProgress, while the view model submits. Afterwards DoneView shows the bound
        /// Result text with a Done button. Nothing switches the page back, so it can take only one
        /// action.
        /// </summary>
        private async Task SetApprovl()
        {
            ClaimView.IsVisible = false;
            ButtonsGrid.IsVisible = false;
            DetailView.IsVisible = false;
            Emptyview.IsVisible = true;

            await ViewModel.SetExpenseApproval();
            Emptyview.IsVisible = false;
            DoneView.IsVisible = true;
        }

        private void CustomCheckBox_CheckedChanged(object sender, bool e)
        {

        }

        /// <summary>
        /// Emulates a placeholder on iOS by storing it as real text in the placeholder colour. On
        /// focus, text equal to the placeholder is treated as empty and cleared, so an empty iOS
        /// entry gets the placeholder and then immediately loses it.
        /// </summary>
        private void Handle_Focused(object sender, FocusEventArgs e)
        {
            var entry = sender as EntryControl;
            if (string.IsNullOrEmpty(entry.Text) && Device.RuntimePlatform == Device.iOS)
            {
                entry.Text = entry.Placeholder;
                entry.TextColor = entry.PlaceholderColor;
            }

            if (entry.Text == entry.Placeholder)
            {
                entry.Text = "";
                entry.TextColor = entry.TextColor;
            }
        }

        /// <summary>
        /// Puts the placeholder text back when the user leaves an empty entry on iOS. Because Text
        /// is two-way bound to Comments, the placeholder string also becomes the Comments value.
        /// </summary>
        private void Handle_Unfocused(object sender, FocusEventArgs e)
        {
            var entry = sender as EntryControl;
            if (string.IsNullOrEmpty(entry.Text) && Device.RuntimePlatform == Device.iOS)
            {
                entry.Text = entry.Placeholder;
                entry.TextColor = entry.PlaceholderColor;
            }
        }

        /// <summary>
        /// Returns true so that the default back handling is consumed and the page pops itself; on
        /// Android it first clears the public documents.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();

            if (Device.RuntimePlatform == Device.Android)
                DependencyService.Get<IFileHelper>().DeletePublicDocuments();

            this.Navigation.PopAsync();
            return true;
        }

        private void ExpenseLine_Tapped(object sender, ItemTappedEventArgs e)
        {
            // Clearing the selection removes the row highlight, so a tap only toggles the
            // checkbox.
            ExpenseLineList.SelectedItem = null;
            PSExpenseLines Line = e.Item as PSExpenseLines;
            // Lines whose IsEnabled is false stay as they are, matching the disabled checkbox in
            // the row template.
            if (Line.IsEnabled)
                Line.IsChecked = !Line.IsChecked;
        }

        private void CommentBox_OnCompleted(object sender, EventArgs e)
        {
            var entry = sender as EntryControl;
            if (string.IsNullOrEmpty(entry.Text) && Device.RuntimePlatform == Device.iOS)
            {
                entry.Text = entry.Placeholder;
                entry.TextColor = entry.PlaceholderColor;
            }
        }

        #region Fields

        /// <summary>
        /// Controls created in InitializeComponent; the handlers above reach the page's parts
        /// through them.
        /// </summary>
        private CustomNavigationBar NavBarcontrol;
        private Frame ClaimView;
        private ListView ExpenseLineList;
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

        #endregion

        /// <summary>
        /// Builds the whole layout in code. Root rows "Auto,*" hold the navigation bar and a
        /// scrolling content stack, and ImageSpinner spans both rows as an overlay. The claim grid
        /// uses columns 0.5*, 39.5* and 60*: a thin coloured bar in column 0 spans the rows,
        /// captions go in column 1 and bound values in column 2. Rows 5 to 7 hold the line list,
        /// the comment box and the horizontal attachment strip. Emptyview and DoneView start hidden
        /// and are shown only by SetApprovl.
        /// </summary>
        private void InitializeComponent()
        {
            Title = "EXPENSE REPORTS";
            this.SetDynamicResource(BackgroundColorProperty, "PageBackgroundColorPrimary");
            NavigationPage.SetHasNavigationBar(this, false);
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            Shell.SetNavBarIsVisible(this, false);

            var rootGrid = new Grid
            {
                RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto,*")
            };

            NavBarcontrol = new CustomNavigationBar();
            Grid.SetRow(NavBarcontrol, 0);
            NavBarcontrol.SetValue(CustomNavigationBar.TitleProperty, "EXPENSE REPORTS");
            rootGrid.Children.Add(NavBarcontrol);

            var contentGrid = new Grid();
            Grid.SetRow(contentGrid, 1);

            var scrollView = new ScrollView { IsClippedToBounds = true };
            var contentStack = new StackLayout();

            // Claim summary
            ClaimView = new Frame
            {
                Margin = new Thickness(10, 5, 10, 5),
                Padding = new Thickness(0),
                HasShadow = false,
                CornerRadius = 5f,
                IsClippedToBounds = true
            };
            ClaimView.SetDynamicResource(BackgroundColorProperty, "PageSecondaryColor");

            var claimGrid = new Grid
            {
                RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto,Auto,Auto,Auto,Auto,Auto,Auto,Auto"),
                ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("0.5*,39.5*,60*"),
                RowSpacing = 5
            };

            var claimLine = new BoxView();
            claimLine.SetDynamicResource(BoxView.ColorProperty, "ListLineColor");
            Grid.SetRow(claimLine, 0);
            Grid.SetColumn(claimLine, 0);
            Grid.SetRowSpan(claimLine, 8);
            claimGrid.Children.Add(claimLine);

            claimGrid.Children.Add(CreateCaptionLabel("Name", 0, new Thickness(10, 10, 10, 0)));
            claimGrid.Children.Add(CreateValueLabel("Expense.NAME_DISPLAY", 0, new Thickness(0, 10, 10, 0)));
            claimGrid.Children.Add(CreateCaptionLabel("Claim", 1, new Thickness(10, 10, 10, 0)));
            claimGrid.Children.Add(CreateValueLabel("Expense.SHEET_ID", 1, new Thickness(0, 10, 10, 0)));
            claimGrid.Children.Add(CreateCaptionLabel("Employee Expense", 2, new Thickness(10, 10, 0, 0)));

            var totalLabel = new Label
            {
                Margin = new Thickness(0, 10, 10, 0),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.End
            };
            totalLabel.SetDynamicResource(StyleProperty, "Label_Normal");
            Grid.SetRow(totalLabel, 2);
            Grid.SetColumn(totalLabel, 2);
            var totalText = new FormattedString();
            var currencySpan = new Span();
            currencySpan.SetBinding(Span.TextProperty, "Expense.CURRENCY_CD");
            totalText.Spans.Add(currencySpan);
            totalText.Spans.Add(new Span { Text = "  " });
            var amountSpan = new Span();
            amountSpan.SetBinding(Span.TextProperty, "Expense.TOTAL_AMT");
            totalText.Spans.Add(amountSpan);
            totalLabel.FormattedText = totalText;
            claimGrid.Children.Add(totalLabel);

            claimGrid.Children.Add(CreateCaptionLabel("Cash Advance Applied", 3, new Thickness(10, 10, 10, 0)));
            claimGrid.Children.Add(CreateValueLabel("Expense.ADVANCE_AMT", 3, new Thickness(0, 10, 10, 0)));
            claimGrid.Children.Add(CreateCaptionLabel("Business Unit", 4, new Thickness(10, 10, 10, 0)));
            claimGrid.Children.Add(CreateValueLabel("Expense.BUSINESS_UNIT_GL", 4, new Thickness(0, 10, 10, 0)));

            // Expense lines
            var linesStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(10, 10, 10, 0)
            };
            linesStack.SetDynamicResource(BackgroundColorProperty, "PageHighlited");
            Grid.SetRow(linesStack, 5);
            Grid.SetColumn(linesStack, 1);
            Grid.SetColumnSpan(linesStack, 2);

            ExpenseLineList = new ListView
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                HasUnevenRows = true
            };
            ExpenseLineList.SetBinding(ListView.ItemsSourceProperty, "Expense.ExpenseLines.PSExpenseLines");
            ExpenseLineList.SetBinding(HeightRequestProperty, "ListHeight");
            ExpenseLineList.SetDynamicResource(ListView.SeparatorColorProperty, "TransperantBackgroundColor");
            ExpenseLineList.ItemTapped += ExpenseLine_Tapped;
            ExpenseLineList.SetDynamicResource(BackgroundColorProperty, "PageSecondaryColor");
            var expenseLineTemplate = new ExpenseLineTemplate { root = this };
            ExpenseLineList.ItemTemplate = new DataTemplate(expenseLineTemplate.LoadDataTemplate);
            linesStack.Children.Add(ExpenseLineList);
            claimGrid.Children.Add(linesStack);

            // Comment entry
            CommentBox = new EntryControl
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Placeholder = "Your Comments",
                HeightRequest = 40,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(10, 0, 10, 10)
            };
            Grid.SetRow(CommentBox, 6);
            Grid.SetColumn(CommentBox, 1);
            Grid.SetColumnSpan(CommentBox, 2);
            CommentBox.SetBinding(Entry.TextProperty, new Binding("Comments", BindingMode.TwoWay));
            CommentBox.SetDynamicResource(StyleProperty, "Entry_Normal");
            CommentBox.Focused += Handle_Focused;
            CommentBox.Unfocused += Handle_Unfocused;
            CommentBox.Completed += CommentBox_OnCompleted;
            CommentBox.SetDynamicResource(EntryControl.LineColorProperty, "EntryLineColor");
            claimGrid.Children.Add(CommentBox);

            // Attachments
            var attachmentScroll = new ScrollView
            {
                Orientation = ScrollOrientation.Horizontal,
                Margin = new Thickness(0, 0, 0, 10),
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never
            };
            attachmentScroll.SetDynamicResource(BackgroundColorProperty, "PageSecondaryColor");
            Grid.SetRow(attachmentScroll, 7);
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
            contentStack.Children.Add(ClaimView);

            // Busy view
            Emptyview = new Grid
            {
                IsVisible = false,
                HeightRequest = 150
            };
            Spinner = new ActivityIndicator { VerticalOptions = LayoutOptions.Center };
            Spinner.SetBinding(ActivityIndicator.IsRunningProperty, "OperationInProgress");
            Spinner.SetBinding(IsVisibleProperty, "OperationInProgress");
            Spinner.SetDynamicResource(ActivityIndicator.ColorProperty, "ThemeBrandColor");
            Emptyview.Children.Add(Spinner);
            contentStack.Children.Add(Emptyview);

            // Result view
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
            resultLabel.SetDynamicResource(StyleProperty, "LableWhiteColor");
            DoneView.Children.Add(resultLabel);
            var doneButton = new Button
            {
                Text = "Done",
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(10)
            };
            doneButton.Clicked += Done_Button_Clicked;
            doneButton.SetDynamicResource(StyleProperty, "OKButtonStyle");
            DoneView.Children.Add(doneButton);
            contentStack.Children.Add(DoneView);

            // Employee details
            DetailView = new Frame
            {
                Margin = new Thickness(10),
                Padding = new Thickness(0),
                HasShadow = false,
                CornerRadius = 5f,
                IsClippedToBounds = true
            };
            DetailView.SetDynamicResource(BackgroundColorProperty, "PageSecondaryColor");

            var detailGrid = new Grid
            {
                RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto,Auto,Auto"),
                ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("0.5*,39.5*,60*")
            };

            var detailLine = new BoxView();
            detailLine.SetDynamicResource(BoxView.ColorProperty, "ListLineColor");
            Grid.SetRow(detailLine, 0);
            Grid.SetColumn(detailLine, 0);
            Grid.SetRowSpan(detailLine, 3);
            detailGrid.Children.Add(detailLine);

            detailGrid.Children.Add(CreateCaptionLabel("Home Project", 0, new Thickness(10, 10, 0, 0)));
            detailGrid.Children.Add(CreateValueLabel("Expense.EMP_HOME_PROJECT", 0, new Thickness(0, 10, 10, 0)));
            detailGrid.Children.Add(CreateCaptionLabel("Email", 1, new Thickness(10, 10, 0, 0)));
            SendMail = CreateValueLabel("Expense.EMPLOYEE_EMAIL", 1, new Thickness(0, 10, 10, 0));
            detailGrid.Children.Add(SendMail);
            detailGrid.Children.Add(CreateCaptionLabel("Phone", 2, new Thickness(10, 10, 0, 10)));
            CallRequestor = CreateValueLabel("Expense.EMPLOYEE_PHONE", 2, new Thickness(0, 10, 10, 10));
            detailGrid.Children.Add(CallRequestor);

            DetailView.Content = detailGrid;
            contentStack.Children.Add(DetailView);

            // Actions
            ButtonsGrid = new Grid
            {
                RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto"),
                VerticalOptions = LayoutOptions.EndAndExpand,
                ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("*,*,*")
            };

            Action_Approve = new Button
            {
                Margin = new Thickness(10, 10, 0, 10),
                Text = "Approve"
            };
            Action_Approve.SetDynamicResource(StyleProperty, "OKButtonStyle");
            Action_Approve.Clicked += Action_Approve_Clicked;
            Grid.SetRow(Action_Approve, 0);
            Grid.SetColumn(Action_Approve, 0);
            ButtonsGrid.Children.Add(Action_Approve);

            Action_PushBack = new Button
            {
                Margin = new Thickness(0, 10, 0, 10),
                Text = "Pushback"
            };
            Action_PushBack.SetDynamicResource(StyleProperty, "SaveButtonStyle");
            Action_PushBack.Clicked += Action_PushBack_Clicked;
            Grid.SetRow(Action_PushBack, 0);
            Grid.SetColumn(Action_PushBack, 1);
            ButtonsGrid.Children.Add(Action_PushBack);

            Action_Reject = new Button
            {
                Margin = new Thickness(0, 10, 10, 10),
                Text = "Reject"
            };
            Action_Reject.SetDynamicResource(StyleProperty, "RejectButtonStyle");
            Action_Reject.Clicked += Action_Reject_Clicked;
            Grid.SetRow(Action_Reject, 0);
            Grid.SetColumn(Action_Reject, 2);
            ButtonsGrid.Children.Add(Action_Reject);

            contentStack.Children.Add(ButtonsGrid);

            scrollView.Content = contentStack;
            contentGrid.Children.Add(scrollView);
            rootGrid.Children.Add(contentGrid);

            ImageSpinner = new ActivityIndicator { VerticalOptions = LayoutOptions.Center };
            Grid.SetRowSpan(ImageSpinner, 2);
            ImageSpinner.SetBinding(ActivityIndicator.IsRunningProperty, "ImageOperationInProgress");
            ImageSpinner.SetBinding(IsVisibleProperty, "ImageOperationInProgress");
            ImageSpinner.SetDynamicResource(ActivityIndicator.ColorProperty, "ThemeBrandColor");
            rootGrid.Children.Add(ImageSpinner);

            Content = rootGrid;
        }

        /// <summary>
        /// Fixed caption text placed in column 1 of the given row, left-aligned.
        /// </summary>
        private static Label CreateCaptionLabel(string text, int row, Thickness margin)
        {
            var label = new Label
            {
                Text = text,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Margin = margin
            };
            Grid.SetRow(label, row);
            Grid.SetColumn(label, 1);
            label.SetDynamicResource(StyleProperty, "Label_Normal");
            return label;
        }

        /// <summary>
        /// Right-aligned label in column 2 whose Text is bound to the given BindingContext path,
        /// such as "Expense.SHEET_ID".
        /// </summary>
        private static Label CreateValueLabel(string path, int row, Thickness margin)
        {
            var label = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalOptions = LayoutOptions.Center,
                Margin = margin
            };
            label.SetBinding(Label.TextProperty, path);
            Grid.SetRow(label, row);
            Grid.SetColumn(label, 2);
            label.SetDynamicResource(StyleProperty, "Label_Normal");
            return label;
        }

        /// <summary>
        /// The row of an expense line: the approver's tick for the line (only the line's own
        /// approver may change it), project and expense type, date, currency and amount.
        /// </summary>
        private sealed class ExpenseLineTemplate
        {
            /// <summary>
            /// Set to the page when the template object is created.
            /// </summary>
            internal ExpenseReportDetailPage root;

            /// <summary>
            /// Used as the DataTemplate factory, so every call builds a fresh row. The checkbox is
            /// two-way bound to the line's IsChecked, which is the flag the action buttons count.
            /// Its IsEnabled is bound to the line's IsEnabled, so lines the user may not change
            /// cannot be ticked.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var grid = new Grid();
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.SetDynamicResource(BackgroundColorProperty, "PageHighlited");

                var tick = new CheckBoxContentView { WidthRequest = 30, HeightRequest = 30, VerticalOptions = LayoutOptions.Center };
                tick.SetBinding(CheckBoxContentView.IsCheckedProperty, "IsChecked", BindingMode.TwoWay);
                tick.SetBinding(IsEnabledProperty, "IsEnabled");
                grid.Children.Add(tick, 0, 0);
                grid.Children.Add(LineLabel(TextAlignment.Start, "{0}\n{1}", "PROJECT_ID", "EXPENSE_TYPE"), 1, 0);
                grid.Children.Add(LineLabel(TextAlignment.End, "{0}\n{1}  {2}", "TRANS_DT_label", "CURRENCY_CD", "MONETARY_AMOUNT"), 2, 0);
                return new ViewCell { View = grid };
            }

            /// <summary>
            /// Joins several bound properties into one Text through MultiBinding.StringFormat. For
            /// example, "{0}\n{1}" with PROJECT_ID and EXPENSE_TYPE shows the project on one line
            /// and the expense type under it.
            /// </summary>
            private static Label LineLabel(TextAlignment alignment, string format, params string[] paths)
            {
                var label = new Label { HorizontalTextAlignment = alignment, VerticalOptions = LayoutOptions.Center, Margin = new Thickness(0, 5, 10, 5) };
                label.SetDynamicResource(StyleProperty, "Label_Normal");
                label.SetBinding(Label.TextProperty, new MultiBinding { StringFormat = format, Bindings = paths.Select(path => (BindingBase)new Binding(path)).ToList() });
                return label;
            }
        }

    }
}

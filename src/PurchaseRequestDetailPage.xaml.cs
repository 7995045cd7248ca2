/*
 * Shows one purchase request for review: header labels, a tappable tile for each attached
 * document, call and mail links for the requestor, and a comment box for Reject, Approve and Push
 * Back. The constructor sets a PurchaseRequestDetailViewModel as BindingContext before anything
 * reads ViewModel, then builds the tiles and labels from its PRRequests. Tapping a tile runs
 * OpenAttachment, which downloads the file through the view model if no local copy exists, caches
 * it in the "Attachment" folder and opens it by extension. Each decision button stores an action
 * code on the view model and calls SetApprovl, which swaps the request view for a done view.
 */
#region

using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;
using JalveTo.Helper.Controls;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.Services.DependencyServices;
using JalveTo.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
#endregion

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PurchaseRequestDetailPage
    { 
        /// <summary>
        /// Returns null if BindingContext is anything other than a PurchaseRequestDetailViewModel,
        /// so every member that reads it relies on the constructor having set the binding context
        /// first.
        /// </summary>
        public PurchaseRequestDetailViewModel ViewModel => BindingContext as PurchaseRequestDetailViewModel;

        private sealed partial class LineTemplate
        {
            /// <summary>
            /// Filled by the constructor with a single element, the page itself, so each row built
            /// from the template can reach the page.
            /// </summary>
            internal object[] parentValues;
        }

        public PurchaseRequestDetailPage(PurchaseRequestOutput purchaseRequest)
        {
            try
            {

                InitializeComponent();
                // The list's row factory is the template loader of a LineTemplate instance that
                // carries this page in parentValues.
                ExpenseLineList.ItemTemplate = new DataTemplate(new LineTemplate { parentValues = new object[] { this } }.LoadDataTemplate);
                NavigationPage.SetBackButtonTitle(this, "");
                // Must come before setAttachmentView and SetLabels, which both read
                // ViewModel.PRRequests and would fail on a null ViewModel.
                this.BindingContext = new PurchaseRequestDetailViewModel()
                {
                    PRRequests = purchaseRequest
                };

                setAttachmentView();
                SetLabels();
                CommentBox.Unfocus();
                var CllphTapGestureRecognizer = new TapGestureRecognizer();
                CllphTapGestureRecognizer.Tapped += (s, e) =>
                {
                    OnLabelClicked();
                };
                CallRequestor.GestureRecognizers.Add(CllphTapGestureRecognizer);
                var tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.Tapped += (s, e) =>
                {
                    OnMailClicked();
                };
                SendMail.GestureRecognizers.Add(tapGestureRecognizer);
            }
            catch (Exception ex)
            {
                // Any failure while building the page is only logged, so the page can still be
                // shown with parts of its setup missing.
                Config.WriteLogInfo(@"PurchaseRequestDetailPage", ex.Message, "", "", "PurchaseRequestDetailPage");
            }
        }
        void OnMailClicked()
        {
            Device.OpenUri(new Uri("mailto:" + SendMail.Text));
        }
        void OnLabelClicked()
        {
            // Same pattern as the mail link, using the phone label's text after "tel:".
            Device.OpenUri(new Uri("tel:" + CallRequestor.Text));
        }

        protected override void OnAppearing()
        {
            // Runs each time the page comes into view, not only on first display.
            ViewModel.InitialiseViewModel();
        }
        void InitToolbar()
        {
            // On iOS no toolbar item is added; on other platforms a single menu item is bound to
            // ToolbarMenu_Clicked.
            if (Device.RuntimePlatform == "iOS")
                return;
            this.ToolbarItems.Add(new ToolbarItem { Icon = "menu_icon.png",  Command = new Command(() => ToolbarMenu_Clicked()), Name = "Toolbar_Menu" });
        }

        void ToolbarMenu_Clicked()
        {
           
        }
        void SetLabels()
        {
            Employee_PurchaseRequest.Text = "Purchase Request";
            Business_unit.Text = "Business Unit";
            Project_ID.Text = "Project ID";
            Action_Reject.Text = "REJECT";
            Action_Approve.Text = "APPROVE";
            Action_PushBack.Text = "PUSHBACK";
            // Reads REQ_ID from the request passed to the constructor, e.g. REQ_ID 42 gives "Claim
            // #42".
            Claim_label.Text = "Claim #" + ViewModel.PRRequests.REQ_ID;
            Detail_label.Text = "Detail";
            Busineess_purpose.Text= "Business Purpose" ;
            Email.Text="Email";
            Priority.Text="Priority";
            Emp_home_Project.Text= "Home Project" ;
            Phone.Text= "Phone";
        }
        object GetThemeColor(string key)
        {
            // TryGetValue leaves value null when the key is missing from the application
            // resources, so the caller gets null rather than an exception here.
            Application.Current.Resources.TryGetValue(key, out object value);
            return value;
        }
        void setAttachmentView()
        {
            try
            {
                // Unboxing a null from a missing resource key into Color throws, which the catch
                // below logs, and no tiles are built.
                var IconColor = (Color)GetThemeColor("IconColor");
                var LabelTextWhiteColor = (Color)GetThemeColor("LableTextWhiteColor");
                var PageSecondaryColor = (Color)GetThemeColor("PageSecondaryColor");
                var AttachmentFrameColor = (Color)GetThemeColor("AttachmentFrameColor");
                var ListLoaderColor = (Color)GetThemeColor("ListLoaderColor");
                // When PRRequests or its document list is null, the lifted comparison with a null
                // Count is false and the loop runs zero times.
                for (int i = 0; i < ViewModel.PRRequests?.purchaseReq_document?.Count; i++)
                {
                    Models.purchaseReq_document Attachment = ViewModel.PRRequests.purchaseReq_document[i];
                    // A null entry ends the whole method, so no tile is built for it or for any
                    // later document.
                    if (Attachment == null)
                        return;
                    var frame = new Frame();
                    frame.BorderColor = AttachmentFrameColor;
                    frame.HasShadow = false;
                    frame.Padding = new Thickness(0, 0, 0, 0);
                    frame.Margin = new Thickness(5, 5, 5, 5);
                    frame.BackgroundColor = PageSecondaryColor;
                    frame.CornerRadius = 5;
                    var curve = new CurvedLayout();
                    curve.WidthRequest = 100;
                    curve.Spacing = 5;
                    curve.BackgroundColor = PageSecondaryColor;
                    curve.Padding = new Thickness(0, 0, 0, 0);
                    curve.Margin = new Thickness(5, 5, 5, 5);
                    curve.CurvedCornerRadius = 5;
                    // The shown name is cut to its first 18 characters and "..." is always
                    // appended, so "receipt.pdf" shows as "receipt.pdf..." and a 25-character name
                    // shows its first 18 characters plus "...".
                    curve.Children.Add(new Label() { Text = (Attachment.ATTACHSYSFILENAME.Length > 18 ? Attachment.ATTACHSYSFILENAME.Substring(0, 18) : Attachment.ATTACHSYSFILENAME) + "...", HorizontalTextAlignment = TextAlignment.Center, Font = JalveTo.Style.FontSize_Details, TextColor = LabelTextWhiteColor });
                    var iconGrid = new Grid() { HeightRequest = 35, HorizontalOptions = LayoutOptions.Center };
                    var icon = new Icons()
                    {
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center
                    };
                    icon.HorizontalTextAlignment = TextAlignment.Center;
                    // The extension match ignores case, so "SCAN.PNG" gets the image icon; any
                    // extension not listed gets the default icon.
                    switch (System.IO.Path.GetExtension(Attachment.ATTACHSYSFILENAME).ToLower())
                    {
                        case ".pdf":
                            icon.Text = FontHelper.File_pdf;
                            icon.TextColor = LabelTextWhiteColor;
                            break;
                        case ".jpg":
                        case ".png":
                        case ".bmp":
                        case ".jpeg":
                            icon.Text = FontHelper.File_img;
                            icon.TextColor = LabelTextWhiteColor;
                            break;
                        case ".txt":
                            icon.Text = FontHelper.File_txt;
                            icon.TextColor = LabelTextWhiteColor;
                            break;
                        case ".docx":
                            icon.Text = FontHelper.File_word;
                            icon.TextColor = LabelTextWhiteColor;
                            break;
                        case ".xlsx":
                            icon.Text = FontHelper.File_excel;
                            icon.TextColor = LabelTextWhiteColor;
                            break;
                        default:
                            icon.Text = FontHelper.File_default;
                            icon.TextColor = LabelTextWhiteColor;
                            break;

                    }
                    icon.FontSize = 25;
                    iconGrid.Children.Add(icon);
                    // Hidden loader laid over the icon in the same grid cell; OpenAttachment finds
                    // it by position and shows it while a file is fetched.
                    var loader = new ActivityIndicator { WidthRequest = 30, HeightRequest = 30, Color = JalveTo.Style.BrandColor, IsVisible = false, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
                    iconGrid.Children.Add(loader);
                    curve.Children.Add(iconGrid);
                    curve.Children.Add(new Label() { Text = "view", HorizontalTextAlignment = TextAlignment.Center, TextColor = IconColor, VerticalOptions = LayoutOptions.End });
                    var tapGestureRecognizer = new TapGestureRecognizer();
                    // The lambda captures this iteration's Attachment, so each tile opens its own
                    // file name.
                    tapGestureRecognizer.Tapped += (s, e) =>
                    {
                        OpenAttachment(s, Attachment.ATTACHSYSFILENAME);
                    };
                    curve.GestureRecognizers.Add(tapGestureRecognizer);
                    frame.Content = curve;
                    AttachmentView.Children.Add(frame);
                }
            }
            catch (Exception ex)
            {
               
                Config.WriteLogInfo(@"setAttachmentView", ex.Message, "", "", "PurchaseRequestDetailPage");
            }

        }
        private async void OpenAttachment(object sender, string filename)
        {
            // The sender is the tapped tile; it is disabled for the whole call and re-enabled in
            // finally, which blocks repeated taps while a file loads.
            var layout = sender as StackLayout;
            layout.IsEnabled = false;
            try
            {
                // While the view model reports an operation in progress the tap does nothing
                // except the disable and re-enable of the tile.
                if (!ViewModel.OperationInProgress)
                {
                    // Relies on the tile's child order built in setAttachmentView: name label,
                    // icon grid, "view" label; inside the grid, index 1 is the loader added after
                    // the icon.
                    var spinner = ((layout.Children[1] as Grid).Children[1] as ActivityIndicator);
                    spinner.IsVisible = true;
                    spinner.IsRunning = true;
                    Attachment attachment;
                    MemoryStream stream;
                    var oldfile = filename;
                    // The local cache name drops all whitespace, e.g. "My Receipt.pdf" is stored
                    // as "MyReceipt.pdf", while the download still asks for the name as given.
                    filename = Regex.Replace(filename, @"\s", "");
                    string extension;
                    // A cached copy is reused when present; otherwise the file is fetched as
                    // base64 data, decoded to a stream and saved under the whitespace-free name.
                    if (! await DependencyService.Get<IFileHelper>().ExistsAsync(filename, "Attachment"))
                    {
                        attachment = await ViewModel.GetAttachmentStream(oldfile);
                        if (attachment == null)
                        {
                            spinner.IsVisible = false;
                            spinner.IsRunning = false;
                            await DisplayAlert("Error", "Unable to retrieve the file", "Ok");
                            return;
                        }
                        stream = Common.ConvertBase64StringToMemoryStream(attachment.Data);
                        await DependencyService.Get<IFileViewer>().SaveFile("Attachment", filename, stream);
                    }

                    // If the name had whitespace and a copy under the old name is in the folder,
                    // that copy is deleted so only the whitespace-free file stays.
                    if (oldfile != filename && await DependencyService.Get<IFileHelper>().ExistsAsync(oldfile, "Attachment"))
                    {
                        await DependencyService.Get<IFileHelper>().DeleteFileAsync(oldfile, "Attachment");
                    }
                    extension = System.IO.Path.GetExtension(filename);
                    // On iOS Word and Excel files go to the in-app viewer by name with no stream,
                    // before the general switch below.
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        if (extension.ToLower() == ".xlsx" || extension.ToLower() == ".docx")
                        {
                            spinner.IsVisible = false;
                            spinner.IsRunning = false;
                            await Navigation.PushAsync(new JalveTo.Views.PDFViewer(filename, null, extension.ToLower(), ""));
                            return;
                        }
                    }
                    // Text, JPG and PNG files are passed as an open stream to the viewer, PDFs by
                    // name only; every other extension, .jpeg and .bmp included, takes the default
                    // branch and is handed to the platform file opener.
                    switch (extension.ToLower())
                    {
                        case ".txt":
                        case ".jpg":
                        case ".png":
                            var filestream = DependencyService.Get<IFileHelper>().GetFileStream(filename, "Attachment");
                            spinner.IsVisible = false;
                            spinner.IsRunning = false;
                            await Navigation.PushAsync(new JalveTo.Views.PDFViewer(filename, filestream, extension.ToLower(), ""));
                            return;
                        case ".pdf":
                            spinner.IsVisible = false;
                            spinner.IsRunning = false;
                            await Navigation.PushAsync(new JalveTo.Views.PDFViewer(filename, null, extension.ToLower(), ""));
                            return;
                        default:
                            spinner.IsVisible = false;
                            spinner.IsRunning = false;
                            // The platform opener is used only when storage permission is granted;
                            // otherwise the user is told to grant it and the method ends without
                            // opening anything.
                            var status = await new Permissions_Storage().CheckPermission();
                            if (status == PermissionStatus.Granted)
                            {
                                await DependencyService.Get<IFileViewer>().OpenFile(filename);
                                return;
                            }
                            else
                            {
                                await DisplayAlert("Alert", "Please give storage access to view file", "OK");
                                break;
                            }
                    }
                }
            }
            catch (Exception ex)
            {
                
            
                Config.WriteLogInfo(@"OpenAttachment", ex.Message, "", "", "PurchaseRequestDetailPage");

            }
            finally
            {
                // Runs on every exit path, including the early returns and logged exceptions, so
                // the tile never stays disabled.
                layout.IsEnabled = true;
            }
        }
       
        /// <summary>
        /// A missing, empty or placeholder comment is rejected here. Whitespace passes this check.
        /// Reject sends the code "DNY".
        /// </summary>
        async void Action_Reject_Clicked(object sender, EventArgs e)
        {
            // Comparing with Placeholder is needed because the focus handlers below can put the
            // placeholder text into Text itself.
            if (string.IsNullOrEmpty(CommentBox.Text) || CommentBox.Text == CommentBox.Placeholder)
            {
                await DisplayAlert("Error", "Please leave a comment before you reject", "OK");
            }
            else if (await DisplayAlert("Alert", "Are you sure you want to reject this request?", "OK", "Cancel"))
            {
                ViewModel.Action = "DNY";
                await SetApprovl();
            }
        }
        async void Action_Approve_Clicked(object sender, EventArgs e)
        {
           (sender as View).IsEnabled = false;
            // The Approve button is disabled while the confirmation and the approval run; no
            // comment is required for approval.
            if (await DisplayAlert("Alert", "Are you sure you want to approve this request?", "OK", "Cancel"))
            {
                ViewModel.Action = "APR";
                await SetApprovl();
            }
            (sender as View).IsEnabled = true;
        }

        /// <summary>
        /// Returning true consumes the hardware back press, and the page pops itself; on Android
        /// public documents are deleted first.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();
            if (Device.RuntimePlatform == Device.Android)
                DependencyService.Get<IFileHelper>().DeletePublicDocuments();
            Navigation.PopAsync();
            return true;
        }
        async void Action_PushBack_Clicked(object sender, EventArgs e)
        {
            (sender as View).IsEnabled = false;
            // Push Back needs a comment under the same rule as Reject, and its button is disabled
            // before the check so a rejected attempt also re-enables it.
            if (string.IsNullOrEmpty(CommentBox.Text) || CommentBox.Text == CommentBox.Placeholder)
            {
                await DisplayAlert("Error", "Please leave a comment before you push back", "OK");
            }
            else if (await DisplayAlert("Alert", "Are you sure you want to push back this request", "OK", "Cancel"))
            {
                // Push Back sends the code "SBR"; Approve sends "APR".
                ViewModel.Action = "SBR";
                await SetApprovl();
            }
            (sender as View).IsEnabled = true;
        }
        void Done_Button_Clicked(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
        async Task SetApprovl()
        {
            
            // ClaimView gives way to Emptyview while the approval call is awaited.
            ClaimView.IsVisible = false;
            Emptyview.IsVisible = true;

            await ViewModel.SetPRApproval();

            Emptyview.IsVisible = false;
            DetailView.IsVisible = false;
            // The done view is shown once SetPRApproval returns, whatever it reports; if it
            // throws, Emptyview stays visible.
            DoneView.IsVisible = true;
        }

        /// <summary>
        /// Emulates a placeholder held in Text: on focus, text equal to the placeholder is cleared
        /// so the user types into an empty box.
        /// </summary>
        private void Handle_Focused(object sender, FocusEventArgs e)
        {
            var entry = sender as EntryControl;
            if (string.IsNullOrEmpty(entry.Text) && Device.RuntimePlatform != Device.iOS)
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

        private void Handle_Unfocused(object sender, FocusEventArgs e)
        {
            var entry = sender as EntryControl;
            // On iOS an empty box gets the placeholder written back as text in the placeholder
            // color when focus leaves; CommentBox_OnCompleted does the same when editing
            // completes.
            if (string.IsNullOrEmpty(entry.Text) && Device.RuntimePlatform == Device.iOS)
            {

                entry.Text = entry.Placeholder;
                entry.TextColor = entry.PlaceholderColor;
            }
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
    }
}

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

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpenseReportDetailPage : ContentPage
    {
        public ExpenseReportDetailViewModel ViewModel
        {
            get { return BindingContext as ExpenseReportDetailViewModel; }
        }

        public ExpenseReportDetailPage(PSExpenseSheetHdrData expense)
        {
            try
            {
                InitializeComponent();
                // An empty back-button title leaves only the arrow on the next page.
                NavigationPage.SetBackButtonTitle(this, "");
                BindingContext = new ExpenseReportDetailViewModel { Expense = expense };
                setAttachmentView();
                // Keeps the comment entry from taking focus when the page first shows.
                CommentBox.Unfocus();
                // to make the container clikable
                TapGestureRecognizer PhoneTapGestureRecognizer = new TapGestureRecognizer();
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
            // The label text is inserted unencoded, so a value with characters invalid in a URI
            // makes the Uri constructor throw.
            var uri = new Uri("mailto:" + this.SendMail.Text);
            Device.OpenUri(uri);
        }

        void OnLabelClicked()
        {
            var uri = new Uri("tel:" + this.CallRequestor.Text);
            Device.OpenUri(uri);
        }

        protected override void OnAppearing()
        {
            // Runs each time the page appears, including after returning from an attachment
            // viewer.
            ViewModel.InitialiseViewModel();
        }

        void InitToolbar()
        {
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
        /// Returns null when the key is missing, and the casts in setAttachmentView then throw,
        /// which the catch there logs, leaving no attachments shown.
        /// </summary>
        object GetThemeColor(string key)
        {
            object Colorkey;
            Application.Current.Resources.TryGetValue(key, out Colorkey);
            return Colorkey;
        }
        private void setAttachmentView()
        {
            try
            {
                Color AttIconColor = (Color)GetThemeColor("IconColor");
                Color AttTextColor = (Color)GetThemeColor("LableTextWhiteColor");
                Color AttSideStackColor = (Color)GetThemeColor("PageSecondaryColor");
                Color AttFrameCol = (Color)GetThemeColor("AttachmentFrameColor");
                Color LoaderColor = (Color)GetThemeColor("ListLoaderColor");
                // The lifted comparison is false when any part of the chain is null, so a missing
                // document list simply builds no containers.
                for (var i = 0; i < ViewModel.Expense?.ExpenseDocuments?.PSExpenseDocuments?.Count; i++) //this is done to create multiple containers based on the attachment from server
                {
                    var Attachment = ViewModel.Expense.ExpenseDocuments.PSExpenseDocuments[i];
                    // A null entry stops the loop, so no attachment after it gets a container.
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
                    CLayout.Children.Add(new Label
                    {
                        Text = Attachment.ATTACHSYSFILENAME.Length > 20 ? Attachment.ATTACHSYSFILENAME.Substring(0, 20) + "..." : Attachment.ATTACHSYSFILENAME,
                        HorizontalTextAlignment = TextAlignment.Center,
                        Font = Style.FontSize_Details,
                        TextColor = AttTextColor
                    });
                    var stack = new Grid { HeightRequest = 35, HorizontalOptions = LayoutOptions.Center };

                    var IconView = new Icons
                    {
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalTextAlignment = TextAlignment.Center,
                    };

                    // Extensions are matched exactly, so ".PDF" or ".JPG" get the default icon,
                    // while OpenAttachment lower-cases before matching.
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
                    // Starts hidden; OpenAttachment finds it by position and shows it only while a
                    // file is being retrieved.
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

                    TapGestureRecognizer.Tapped += (s, e) =>
                    {
                        // The tap passes its sender, which is the CurvedLayout; OpenAttachment
                        // depends on receiving this exact layout.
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

        private async void OpenAttachment(object sender, string filename)
        {
            // The sender is the CurvedLayout the tap recognizer was attached to; it is disabled
            // while the file is fetched so repeated taps do not start parallel downloads, and the
            // finally block re-enables it on every path.
            StackLayout StackAttachment = sender as StackLayout;
            StackAttachment.IsEnabled = false;
            try
            {
                // Relies on the layout built in setAttachmentView: child 1 of the container is the
                // Grid, and child 1 of that Grid is the ActivityIndicator added after the icon.
                // Reordering those children breaks this cast.
                var spinner = (((StackAttachment.Children[1] as Grid).Children)[1] as ActivityIndicator);
                spinner.IsVisible = true;
                spinner.IsRunning = true;
                // The server name is kept because the attachment is requested under its original
                // name, while the local copy is stored under the name with whitespace removed,
                // e.g. "my receipt.pdf" is saved as "myreceipt.pdf".
                string oldfile = filename;

                filename = System.Text.RegularExpressions.Regex.Replace(filename, @"\s+", "");


                // A file already saved under the stripped name is reused, so the download only
                // happens on the first open.
                if (!await DependencyService.Get<IFileHelper>().ExistsAsync(filename, "Attachment"))
                {
                    Attachment document = await ViewModel.GetAttachmentStream(oldfile);

                    // On a failed fetch the spinner must be hidden here, because the early return
                    // skips the later branches that hide it.
                    if (document == null)
                    {
                        spinner.IsVisible = false;
                        spinner.IsRunning = false;
                        await DisplayAlert("Error", "Unable to retrieve the file", "Ok");
                        return;
                    }

                    MemoryStream stream = Common.ConvertBase64StringToMemoryStream(document.Data);
                    await DependencyService.Get<IFileViewer>().SaveFile("Attachment", filename, stream);
                }

                /// This is to delete the temp file that is download in the folder. Usually is triggered if the file name has a spaces.  
                if (oldfile != filename && await DependencyService.Get<IFileHelper>().ExistsAsync(oldfile, "Attachment"))
                {
                    await DependencyService.Get<IFileHelper>().DeleteFileAsync(oldfile, "Attachment");
                }

                var extension = Path.GetExtension(filename);
                ///checks if it is iOS and comapres the extension (excel,word)
                if (Device.RuntimePlatform == Device.iOS)
                {
                    // On iOS, Word and Excel files go to the in-app viewer instead of falling
                    // through to the default branch, which asks for storage permission and opens
                    // the file externally.
                    if (extension.ToLower() == ".xlsx" || extension.ToLower() == ".docx")
                    {
                        spinner.IsVisible = false;
                        spinner.IsRunning = false;
                        await Navigation.PushAsync(new PDFViewer(filename, null, extension.ToLower(), "", null));
                        return;
                    }
                }
                switch (extension.ToLower())
                {
                    case ".txt":
                    case ".jpg":
                    case ".png":
                    case ".jpeg":
                        // Text and image files are passed to the viewer as a stream; PDFs and the
                        // iOS office case pass only the name.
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
                        // Any other type is opened outside the app, which needs storage
                        // permission; without it only an alert is shown and nothing opens.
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

        private async void Action_Reject_Clicked(object sender, EventArgs e)
        {
            int count = 0;
            // Only lines that are both checked and enabled count as a selection. A null line list
            // makes the foreach throw.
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


            // The action code is set only after confirmation, so a cancelled dialog leaves the
            // earlier action in place.
            if (await DisplayAlert("Alert", "Are you sure you want to reject this request?", "OK", "Cancel"))
            {
                ViewModel.Action = "DNY";

                await SetApprovl();
            }
        }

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
            base.Navigation.PopAsync();
        }

        /// <summary>
        /// Hides the claim, buttons and details and shows the empty view while the approval is
        /// sent, then swaps to the done view; the detail view is not brought back afterwards.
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

        private void Handle_Focused(object sender, FocusEventArgs e)
        {
            var entry = sender as EntryControl;
            // On iOS an empty entry holds the placeholder as real text in the placeholder colour;
            // when that text is found on focus it is cleared so the user types into an empty
            // field.
            if (string.IsNullOrEmpty(entry.Text) && Device.RuntimePlatform == Device.iOS)
            {
                entry.Text = entry.Placeholder;
                entry.TextColor = entry.PlaceholderColor;
            }

            if (entry.Text == entry.Placeholder)
            {
                entry.Text = "";
                // Assigns the colour to itself, so the placeholder colour set on iOS stays in
                // effect.
                entry.TextColor = entry.TextColor;
            }
        }

        private void Handle_Unfocused(object sender, FocusEventArgs e)
        {
            var entry = sender as EntryControl;
            // Puts the placeholder text back when the entry is left empty on iOS, matching
            // Handle_Focused.
            if (string.IsNullOrEmpty(entry.Text) && Device.RuntimePlatform == Device.iOS)
            {
                entry.Text = entry.Placeholder;
                entry.TextColor = entry.PlaceholderColor;
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // The base result is ignored and true is returned, so this page always handles back
            // itself by popping once.
            base.OnBackButtonPressed();

            // Documents saved to public storage for viewing are removed on Android when leaving
            // with the back button; the Done button does not do this.
            if (Device.RuntimePlatform == Device.Android)
                DependencyService.Get<IFileHelper>().DeletePublicDocuments();

            this.Navigation.PopAsync();
            return true;
        }

        private void ExpenseLine_Tapped(object sender, ItemTappedEventArgs e)
        {
            // Clearing the selection stops the list row from staying highlighted; the check mark
            // shows the choice instead.
            ExpenseLineList.SelectedItem = null;
            PSExpenseLines Line = e.Item as PSExpenseLines;
            // Disabled lines cannot be toggled, matching the count used by the action buttons.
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
    }
}

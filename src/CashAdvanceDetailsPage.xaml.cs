using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using JalveTo.Helper.Controls;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.Services.ApiServices;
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
        public CashAdvanceDetailViewModel ViewModel
        {
            // This returns null if BindingContext is not a CashAdvanceDetailViewModel.
            get => BindingContext as CashAdvanceDetailViewModel;
        }

        public CashAdvanceDetailsPage(CashAdvance_SelectOutput cashadvance, ObservableCollection<GetFileNameCashAdvanceUSF_ADV_ATT_RECOutput> CashAdvanceAttachment, string projectid)
        {
            try
            {
                InitializeComponent();

                NavigationPage.SetBackButtonTitle(this, "");
                // The view model is created here, before SetLabels and setAttachmentView run,
                // because later handlers reach it through ViewModel.
                BindingContext = new CashAdvanceDetailViewModel()
                {
                    CashAdvance = cashadvance,
                    Project_ID = projectid
                };

                SetLabels();
                setAttachmentView(CashAdvanceAttachment);

                var CallRequestor_TapGestureRecognizer = new TapGestureRecognizer();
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
                // A failure while building the page is logged and swallowed, so the page may
                // appear partly set up.
                Config.WriteLogInfo(nameof(CashAdvanceDetailsPage), ex.Message, "", "", nameof(CashAdvanceDetailsPage), "");
                return;
            }
        }
        private void OnMailClicked()
        {
            // The label text is used as the address, so a mailto or tel URI is only as good as the
            // text shown.
            Device.OpenUri(new Uri("mailto:" + SendMail.Text));
        }
        private void OnLabelClicked()
        {
            Device.OpenUri(new Uri("tel:" + CallRequestor.Text));
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            ViewModel.refresh();
        }

        private void InitToolbar()
        {

            // The toolbar menu is added on non-iOS platforms only.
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
                Color iconcolor = (Color)GetThemeColor("IconColor");
                Color Lable_text_whitecolor = (Color)GetThemeColor("LableTextWhiteColor");
                Color Page_Secondary_color = (Color)GetThemeColor("PageSecondaryColor");
                Color Attachment_Frame_color = (Color)GetThemeColor("AttachmentFrameColor");
                Color ListLoader_color = (Color)GetThemeColor("ListLoaderColor");
                for (int i = 0; i < CashAdvanceAttachment.Count; i++)
                {
                    var Attachment = CashAdvanceAttachment[i];

                    // A null entry ends the loop entirely, so attachments after it get no tile.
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
                    Label AttachmentName = new Label()
                    {
                        Text = Attachment.ATTACHSYSFILENAME.Length > 20 ? Attachment.ATTACHSYSFILENAME.Substring(0, 20) + "..." : Attachment.ATTACHSYSFILENAME,
                        HorizontalTextAlignment = TextAlignment.Center,
                        Font = Style.FontSize_Details,
                        TextColor = Lable_text_whitecolor
                    };
                    attchmentStack.Children.Add(AttachmentName);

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

                    // This match is case-sensitive, unlike the one in OpenAttachment. A file
                    // ending in ".PDF" gets the default icon here, but still opens as a PDF.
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
                    var gestrue = new TapGestureRecognizer();
                    // The handler captures the Attachment local, which is declared inside the loop
                    // body, so each tile opens its own file.
                    gestrue.Tapped += (s, e) =>
                    {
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
        private object GetThemeColor(string key)
        {
            object Result;
            // If the key is missing, this returns null, and the (Color) cast in the caller then
            // throws. That exception is caught and logged, and no tiles are built.
            Application.Current.Resources.TryGetValue(key, out Result);
            return Result;
        }
        #endregion
        #region "OpenAttachment"
        private async void OpenAttachment(object sender, string filename)
        {
            var view = sender as StackLayout;
            // The tile stays disabled until the finally block runs, so repeated taps cannot start
            // a second download of the same file while the first is still running.
            view.IsEnabled = false;
            try
            {
                // This relies on the layout built in setAttachmentView: child 0 of the tapped
                // stack is the name label and child 1 is the grid, whose child 0 is the icon and
                // child 1 is the spinner. Reordering those children breaks this cast.
                var Main_Grid_View = view.Children[1] as Grid;
                var spinner = Main_Grid_View.Children[1] as ActivityIndicator;

                spinner.IsVisible = true;
                spinner.IsRunning = true;

                var OldFileName = filename;
                // Spaces are stripped from the name used for the local cached copy, while the
                // server lookup below still uses the original name. Example: "trip receipt.pdf" is
                // cached as "tripreceipt.pdf".
                filename = Regex.Replace(filename, @"\s", "");

                // The file is fetched from the view model only when no cached copy exists, so
                // later taps open the saved copy without fetching it again.
                if (!await DependencyService.Get<IFileHelper>().ExistsAsync(filename, "Attachment"))
                {
                    Attachment attachment = await ViewModel.GetAttachmentStream(OldFileName);
                    // A null result stops here with an alert. The spinner is hidden first because
                    // the return skips the later branches that would hide it.
                    if (attachment == null)
                    {
                        spinner.IsVisible = false;
                        spinner.IsRunning = false;
                        await DisplayAlert("Error", "Unable to retrieve the file", "Ok");
                        return;
                    }
                    Stream stream = Common.ConvertBase64StringToMemoryStream(attachment.Data);
                    await DependencyService.Get<IFileViewer>().SaveFile("Attachment", filename, stream);
                }
                // When the name contained whitespace, any copy saved under the unstripped name is
                // deleted, so only the space-free copy stays in the Attachment folder.
                if (OldFileName != filename)
                {
                    if (await DependencyService.Get<IFileHelper>().ExistsAsync(OldFileName, "Attachment"))
                    {
                        await DependencyService.Get<IFileHelper>().DeleteFileAsync(OldFileName, "Attachment");
                    }
                }

                var extension = Path.GetExtension(filename);
                // On iOS, .xlsx and .docx are shown in the in-app viewer. On other platforms they
                // fall to the default branch, which needs storage permission and opens the file
                // through IFileViewer.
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

                // The extension is lowercased, so ".PDF" and ".pdf" take the same branch. Only
                // .txt, .jpg and .png get a stream passed in, and .pdf is passed by name only.
                switch (extension.ToLower())
                {
                    case ".txt":
                    case ".jpg":
                    case ".png":
                        {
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
            // Only an exactly empty string is rejected here. A null Text passes this check and
            // goes on to the confirmation. On iOS the box may also hold its placeholder text,
            // which passes this check too.
            if (CommentBox.Text == string.Empty)
            {
                await DisplayAlert("Error", "Please leave a comment before you reject", "OK");
            }

            else
            {
                var answer = await DisplayAlert("Alert", "Are you sure you want to reject this request?", "OK", "Cancel");
                if (answer)
                {
                    // The action codes are DNY for reject, APR for approve and SBR for push back.
                    // The view model reads ViewModel.Action when SetCashAdvanceApproval runs, so
                    // it must be set before SetApprovl is called.
                    ViewModel.Action = "DNY";
                    await SetApprovl();
                }
            }
        }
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
            if (CommentBox.Text == string.Empty)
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

        private async Task SetApprovl()
        {
            // The claim view is hidden before the awaited call and the done view is shown only
            // after it finishes. If the call throws, the detail view stays up and the claim view
            // stays hidden.
            ClaimView.IsVisible = false;
            await ViewModel.SetCashAdvanceApproval();
            DetailView.IsVisible = false;
            DoneView.IsVisible = true;
        }

        private void Done_Button_Clicked(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
        #region "focus event for entry control"
        private void CommentBox_OnCompleted(object sender, EventArgs e)
        {
            var entry = sender as EntryControl;
            if (string.IsNullOrEmpty(entry.Text))
            {
                if (Device.RuntimePlatform == "iOS")
                {
                    // On iOS the placeholder is written into Text so that it shows with
                    // placeholder colour. Handle_Focused clears it again when the text equals the
                    // placeholder.
                    entry.Text = entry.Placeholder;
                    entry.TextColor = entry.PlaceholderColor;
                }
            }

        }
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
            // Text that matches the placeholder is treated as empty and cleared when the box gains
            // focus.
            if (entry.Text == entry.Placeholder)
            {
                entry.Text = "";
                entry.TextColor = entry.TextColor;
            }
        }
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
        /// The base result is ignored and true is always returned, so this page handles the back
        /// press itself. On Android the public documents are deleted before the page is popped.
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
    }
}

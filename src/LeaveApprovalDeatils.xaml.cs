/*
 * Shows one pending leave request for approval. The request is wrapped in a
 * LeaveApprovalDetailsModel that becomes the page's binding context and is re-initialised each
 * time the page appears. The approve, reject and pushback handlers each store an action code on
 * that view model and then call SetApprovl. SetApprovl switches several named views around the
 * view model's SetLeaveApproval call. OpenAttachment saves an attachment once to local storage
 * under a name with no whitespace, then chooses a viewer from the file extension.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.Services.DependencyServices;
using JalveTo.Tasks;
using JalveTo.ViewModels;
using JalveTo.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LeaveApprovalDeatils : ContentPage
    {
        /// <summary>
        /// This is null if BindingContext ever holds another type, and every handler below
        /// dereferences it without a check.
        /// </summary>
        public LeaveApprovalDetailsModel ViewModel => BindingContext as LeaveApprovalDetailsModel;

        public LeaveApprovalDeatils(LeavePendingRequest leave)
        {
            try
            {
                InitializeComponent();
                NavigationPage.SetBackButtonTitle(this, "");
                // The binding context is assigned here so that ViewModel is usable by the time
                // OnAppearing calls InitialiseViewModel.
                BindingContext = new LeaveApprovalDetailsModel
                {
                    Leave = leave
                };

                SetLabels();
                LeaveCommentBox.Unfocus();
                TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
                // The phone and email labels respond to taps through gesture recognizers, and each
                // tap hands the label's text to the OS.
                tapGestureRecognizer.Tapped += (s, e) =>
                {
                    // handle the tap
                    this.OnLabelClicked();
                };
                this.CallRequestor.GestureRecognizers.Add(tapGestureRecognizer);

                TapGestureRecognizer tapGestureRecognizer2 = new TapGestureRecognizer();
                tapGestureRecognizer2.Tapped += (s, e) =>
                {
                    // handle the tap
                    this.OnMailClicked();
                };
                this.SendMail.GestureRecognizers.Add(tapGestureRecognizer2);
            }
            catch (Exception)
            {
            }
        }

        protected override void OnAppearing()
        {
            // This runs on every appearance, including a return from a viewer page that
            // OpenAttachment pushed, so the view model is initialised again each time.
            this.ViewModel.InitialiseViewModel();
        }

        void OnMailClicked()
        {
            // SendMail's text is used unchanged after the mailto: prefix, so it must already be a
            // bare address.
            Device.OpenUri(new Uri("mailto:" + this.SendMail.Text));
        }

        void OnLabelClicked()
        {
            Device.OpenUri(new Uri("tel:" + this.CallRequestor.Text));
        }

        void InitToolbar()
        {
            // Only non-iOS platforms get the menu item, and its command calls ToolbarMenu_Clicked,
            // whose body is empty.
            if (Device.RuntimePlatform == Device.iOS)
            {
                return;
            }
            ToolbarItems.Add(new ToolbarItem
            {
                Icon = "menu_icon.png",
                Command = new Command(() => ToolbarMenu_Clicked()),
                Name = "Toolbar_Menu"
            });
        }

        /// <summary>
        /// The sender must be a StackLayout whose second child is a Grid whose second child is an
        /// ActivityIndicator. Any other layout makes the casts fail inside the try.
        /// </summary>
        async void OpenAttachment(object sender, string filename)
        {
            // to avoid tapping it twice
            var s = (StackLayout)sender;
            // The layout is disabled so that a second tap cannot start a second download, and the
            // finally block re-enables it on every path.
            s.IsEnabled = false;
            try
            {

                var spinner = ((Grid)((StackLayout)sender).Children[1]).Children[1] as ActivityIndicator;
                spinner.IsVisible = true;
                spinner.IsRunning = true;
                string oldfile = filename;
                // All whitespace is removed, so "Sick Note.pdf" becomes "SickNote.pdf". The local
                // copy uses this name, while the fetch from the view model still uses oldfile.
                filename = Regex.Replace(filename, @"\s", "");

                string ext;
                // The file is downloaded only when the "Attachment" folder lacks it, so later taps
                // reuse the saved copy.
                if (!await DependencyService.Get<IFileHelper>().ExistsAsync(filename, "Attachment"))
                {
                    var attachment = await ViewModel.GetAttachmentStream(oldfile);
                    if (attachment == null)
                    {
                        spinner.IsVisible = false;
                        spinner.IsRunning = false;
                        await DisplayAlert("Error", "Unable to retrieve the file", "Ok");
                        return;
                    }
                    // The attachment arrives as a Base64 string and is decoded into a stream
                    // before it is written to disk.
                    Stream stream = Common.ConvertBase64StringToMemoryStream(attachment.Data);
                    await DependencyService.Get<IFileViewer>().SaveFile("Attachment", filename, stream);

                }

                // When stripping changed the name, any copy stored under the original spaced name
                // is deleted so only the stripped file remains.
                if (oldfile != filename)
                {
                    if (await DependencyService.Get<IFileHelper>().ExistsAsync(oldfile, "Attachment"))
                    {
                        await DependencyService.Get<IFileHelper>().DeleteFileAsync(oldfile, "Attachment");
                    }
                }
                ext = Path.GetExtension(filename);
                #region IOS
                // On iOS, .xlsx and .docx are sent to PDFViewer by name with no stream, before the
                // switch below is reached.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    if (ext.ToLower() == ".xlsx" || ext.ToLower() == ".docx")
                    {
                        spinner.IsVisible = false;
                        spinner.IsRunning = false;
                        await Navigation.PushAsync(new PDFViewer(filename, null, ext.ToLower(), "", null));
                        return;
                    }
                }
                #endregion

                // The extension is lowercased for matching, so ".PDF" follows the ".pdf" case.
                switch (ext.ToLower())
                {
                    case ".txt":
                        // Text and image files are opened as streams from local storage, whereas
                        // the .pdf case passes only the file name.
                        Stream fileStream = DependencyService.Get<IFileHelper>().GetFileStream(filename, "Attachment");
                        spinner.IsVisible = false;
                        spinner.IsRunning = false;
                        await Navigation.PushAsync(new PDFViewer(filename, fileStream, ext.ToLower(), "", null));
                        break;

                    case ".jpg":
                    case ".png":
                        Stream stream = DependencyService.Get<IFileHelper>().GetFileStream(filename, "Attachment");
                        spinner.IsVisible = false;
                        spinner.IsRunning = false;
                        await Navigation.PushAsync(new PDFViewer(filename, stream, ext.ToLower(), "", null));
                        break;

                    case ".pdf":

                        spinner.IsVisible = false;
                        spinner.IsRunning = false;
                        await Navigation.PushAsync(new PDFViewer(filename, null, ext.ToLower(), "", null));
                        break;

                    // Any other extension goes to the platform file viewer, but only if storage
                    // permission is granted. Otherwise an alert is shown and the saved file is
                    // left in place.
                    default:

                        spinner.IsVisible = false;
                        spinner.IsRunning = false;

                        Permissions_Storage storage = new Permissions_Storage();
                        var status = await storage.CheckPermission();
                        if (status == Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                        {
                            await DependencyService.Get<IFileViewer>().OpenFile(filename);
                            return;
                        }
                        await DisplayAlert("Alert", "Please give storage access to view file", "OK");
                        break;
                }
            }
            catch (Exception)
            {
            }
            finally { s.IsEnabled = true; }
        }

        private void ToolbarMenu_Clicked()
        {
        }



        void SetLabels()
        {

            // These are fixed English captions for the named labels from the XAML.
            Employee_Leave.Text = "Start Date :";
            Leave_A.Text = "End Date :";
            Leave_B.Text = "Duration :";
            Leave_C.Text = "REJECT";
            Leave_D.Text = "APPROVE";
            Leave_E.Text = "PUSHBACK";
            Leave_G.Text = "Details";
            Leave_H.Text = "Project ID";
            Leave_I.Text = "Email";
            Leave_Z.Text = "Phone no:";
        }
        async void Action_Reject_Clicked(object sender, EventArgs e)
        {
            // Comment text equal to the placeholder counts as empty, because on iOS
            // CommentBox_OnCompleted writes the placeholder into Text.
            if (string.IsNullOrEmpty(this.LeaveCommentBox.Text) || this.LeaveCommentBox.Text == this.LeaveCommentBox.Placeholder)
            {
                await DisplayAlert("Error", "Please leave a comment before you reject", "OK");
                return;
            }
            if (!await DisplayAlert("Alert", "Are you sure you want to reject this request?", "OK", "Cancel"))
            {
                return;
            }
            // The action code is set on the view model before SetApprovl runs SetLeaveApproval.
            ViewModel.Action = "DEN";
            await SetApprovl();
        }

        async void Action_Approve_Clicked(object sender, EventArgs e)
        {
            // Approving needs a confirmation but no comment. The button is disabled only for the
            // duration of the submission.
            if (!await DisplayAlert("Alert", "Are you sure you want to approve this request?", "OK", "Cancel"))
            {
                return;
            }
            ViewModel.Action = "APP";
            (sender as View).IsEnabled = false;
            await SetApprovl();
            (sender as View).IsEnabled = true;
        }
        async void Action_PushBack_Clicked(object sender, EventArgs e)
        {
            (sender as View).IsEnabled = false;

            // Pushback asks for neither a confirmation nor a comment before submitting.
            ViewModel.Action = "SBR";
            await SetApprovl();
            (sender as View).IsEnabled = true;
        }
        void Done_Button_Clicked(object sender, EventArgs e)
        {
            // PopAsync is not awaited, so the handler returns before the pop finishes.
            this.Navigation.PopAsync();
        }

        async System.Threading.Tasks.Task SetApprovl()
        {

            // Leave_L is visible only while SetLeaveApproval runs. Afterwards Leave_M is shown,
            // Leave_N and Leave_head are hidden, and Leave_K stays hidden.
            Leave_K.IsVisible = false;
            Leave_L.IsVisible = true;
            await this.ViewModel.SetLeaveApproval();
            Leave_L.IsVisible = false;
            Leave_N.IsVisible = false;
            Leave_M.IsVisible = true;
            Leave_head.IsVisible = false;

        }
        void CustomCheckBox_CheckedChanged(object sender, bool e)
        {
        }

        void Handle_Focused(object sender, Xamarin.Forms.FocusEventArgs e)
        {

        }

        void Handle_Unfocused(object sender, Xamarin.Forms.FocusEventArgs e)
        {

        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true tells the platform the back press was handled here. On Android,
            // public documents are deleted before the page pops itself.
            base.OnBackButtonPressed();
            if (Device.RuntimePlatform == Device.Android)
            {
                DependencyService.Get<IFileHelper>().DeletePublicDocuments();

            }

            this.Navigation.PopAsync();
            return true;
        }

        void ExpenseLine_Tapped(object sender, ItemTappedEventArgs e)
        {
            // The as-cast yields null when the tapped item is not a PSExpenseLines, and the next
            // line dereferences it.
            var exLine = e.Item as PSExpenseLines;
            exLine.IsChecked = !exLine.IsChecked;
        }

        private void CommentBox_OnCompleted(object sender, EventArgs e)
        {

            var editor = sender as PlaceholderEditor;
            // On iOS an emptied editor gets its placeholder as real text and colour, which the
            // reject check has to account for.
            if (string.IsNullOrEmpty(editor.Text) && Device.RuntimePlatform == Device.iOS)
            {
                editor.Text = editor.Placeholder;
                editor.TextColor = editor.PlaceholderColor;
            }
        }
    }
}

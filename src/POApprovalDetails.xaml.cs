/*
 * Shows one purchase order for approval and lets the user approve or reject it. The constructor
 * copies the header, attachment and line lists into a PODetailViewModel, which serves as the
 * binding context. It then sets the PO number label and builds one tappable tile per attachment.
 * OnAppearing refreshes the view model and rebinds the order lines to StkDistItems. Tapping a tile
 * runs OpenAttachment, which downloads and saves the file when no local copy exists, then opens it
 * in a viewer page or the platform viewer. Approve and Reject set the view model's Action and
 * Comments, then call SetApprovl, which submits through the view model and shows DoneView.
 */
#pragma warning disable CS1591

namespace JalveTo {
	[global::Xamarin.Forms.Xaml.XamlFilePathAttribute("D:\\2021\\Sandbox\\JalveTo\\JalveTo\\Views\\POApprovalDetails.xaml")]
	[global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class POApprovalDetails : global::Xamarin.Forms.ContentPage {
		/// <summary>
		/// A null list leaves the view model's own collection for that slot unchanged. Any
		/// exception is caught here, and the remaining setup steps after the failing one are
		/// skipped.
		/// </summary>
		public POApprovalDetails (global::System.Collections.Generic.List<global::JalveTo.Models.PurchaseOrderReviewResp> a1, global::System.Collections.Generic.List<global::JalveTo.Models.PurchaseOrderAttachFileNamesResp> a2, global::System.Collections.Generic.List<global::JalveTo.Models.PurchaseOrderReviewLineResp> a3)
		{
			try {
				this.InitializeComponent ();
				global::Xamarin.Forms.NavigationPage.SetBackButtonTitle (this, "");
				// One instance serves as both the binding context and the code-behind field, so
				// bindings and handlers read and write the same state.
				this.BindingContext = ViewModel = new PODetailViewModel ();
				if (a1 != null) {
					ViewModel.PurchaseHeaderDetails = new global::System.Collections.ObjectModel.ObservableCollection<global::JalveTo.Models.PurchaseOrderReviewResp> (a1);
				}
				if (a2 != null) {
					ViewModel.PurchaseAttachments = new global::System.Collections.ObjectModel.ObservableCollection<global::JalveTo.Models.PurchaseOrderAttachFileNamesResp> (a2);
				}
				if (a3 != null) {
					ViewModel.PurchaseLineDetails = new global::System.Collections.ObjectModel.ObservableCollection<global::JalveTo.Models.PurchaseOrderReviewLineResp> (a3);
				}
				// This must follow the header copy, because SetLabels reads
				// PurchaseHeaderDetails[0] and fails when the header list is empty.
				SetLabels ();
				// The original a2 list is passed here, not the view model's copy, so tiles are
				// built from the caller's list.
				setAttachmentView (a2);
				ViewModel.listcount = ViewModel.PurchaseLineDetails.Count;
				count = ViewModel.PurchaseLineDetails.Count;
				var gRecognizer = new global::Xamarin.Forms.TapGestureRecognizer ();
				gRecognizer.Tapped += (s, e) => {
					OnLabelClicked ();
				};
				var mailClick = new global::Xamarin.Forms.TapGestureRecognizer ();
				mailClick.Tapped += (s, e) => {
					OnMailClicked ();
				};
				CommentBox.Unfocus ();
			}
			catch (global::System.Exception ex) {
			}
		}

		void OnMailClicked ()
		{
		}

		/// <summary>
		/// TryGetValue leaves result null when the key is not in the application resources. Casting
		/// that null to Color in setAttachmentView then throws, and its catch block logs the error.
		/// </summary>
		object GetThemeColor (string key)
		{
			object result = null;
			global::Xamarin.Forms.Application.Current.Resources.TryGetValue (key, out result);
			return result;
		}

		void OnLabelClicked ()
		{
		}

		/// <summary>
		/// This runs each time the page becomes visible, including on return from a viewer page, so
		/// the line list is refreshed and rebound every time.
		/// </summary>
		protected override void OnAppearing ()
		{
			base.OnAppearing ();
			ViewModel.Refresh ();
			DisplayLineView ();
		}

		void InitToolbar ()
		{
			// On iOS no menu toolbar item is added.
			if (global::Xamarin.Forms.Device.RuntimePlatform == "iOS") {
				return;
			}
			this.ToolbarItems.Add (new global::Xamarin.Forms.ToolbarItem { Icon = "menu_icon.png", Command = new global::Xamarin.Forms.Command (() => {
				ToolbarMenu_Clicked ();
			}), Name =
@"Toolbar_Menu"});
		}

		void DisplayLineView ()
		{
			var PurchaseLineDetails = ViewModel.PurchaseLineDetails;
			int Count = PurchaseLineDetails.Count;
			ViewModel.listcount = ViewModel.PurchaseLineDetails.Count;
			// A single order line gets a 280-wide frame; zero or several lines get 200.
			if (Count == 1) {
				ViewModel.FrameWidth = 280;
			}
			else {
				ViewModel.FrameWidth = 200;
			}
			global::Xamarin.Forms.BindableLayout.SetItemsSource (StkDistItems, PurchaseLineDetails);
		}

		void ToolbarMenu_Clicked ()
		{
		}

		private void SetLabels ()
		{
			// For example, a PO_ID of 1234 gives the label "PO #1234".
			PO_label.Text = "PO #" + ViewModel.PurchaseHeaderDetails [0].PO_ID;
		}

		private void setAttachmentView (global::System.Collections.Generic.List<global::JalveTo.Models.PurchaseOrderAttachFileNamesResp> POAttachment)
		{
			try {
				var themeIconColor = (global::Xamarin.Forms.Color)GetThemeColor ("IconColor");
				var themeLablesColor = (global::Xamarin.Forms.Color)GetThemeColor ("LableTextWhiteColor");
				var themeBackgroundColor = (global::Xamarin.Forms.Color)GetThemeColor ("PageSecondaryColor");
				var themeFrameColor = (global::Xamarin.Forms.Color)GetThemeColor ("AttachmentFrameColor");
				var themeSpinnerColor = (global::Xamarin.Forms.Color)GetThemeColor ("ListLoaderColor");
				// Builds one Frame per attachment and adds it to AttachmentView in list order.
				for (int i = 0; i < POAttachment.Count; i++) {
					var Attachment = POAttachment [i];
					// A null entry ends the loop, so no entries after it get a tile.
					if (Attachment == null) {
						return;
					}
					var attachmentFrame = new global::Xamarin.Forms.Frame ();
					attachmentFrame.BorderColor = themeFrameColor;
					attachmentFrame.HasShadow = false;
					attachmentFrame.Padding = new global::Xamarin.Forms.Thickness (0, 0, 0, 0);
					attachmentFrame.Margin = new global::Xamarin.Forms.Thickness (5, 5, 5, 5);
					attachmentFrame.BackgroundColor = themeBackgroundColor;
					attachmentFrame.CornerRadius = 5;
					attachmentFrame.IsClippedToBounds = true;

					var attachmentStackLayout = new global::JalveTo.CurvedLayout ();
					attachmentStackLayout.WidthRequest = 100;
					attachmentStackLayout.Spacing = 5;
					attachmentStackLayout.BackgroundColor = themeBackgroundColor;
					attachmentStackLayout.Padding = new global::Xamarin.Forms.Thickness (5, 5, 5, 5);
					attachmentStackLayout.Margin = new global::Xamarin.Forms.Thickness (5, 5, 5, 5);
					attachmentStackLayout.CurvedCornerRadius = 5;
					var attachmentTitle = new global::Xamarin.Forms.Label {
						// Names over 20 characters are cut to 20 plus "...". A 25-character name
						// shows its first 20 characters followed by the dots, while the full name
						// is still used when opening.
						Text = Attachment.ATTACHSYSFILENAME.Length > 20 ? Attachment.ATTACHSYSFILENAME.Substring (0, 20) + "..." : Attachment.ATTACHSYSFILENAME,
						HorizontalTextAlignment = global::Xamarin.Forms.TextAlignment.Center,
						Font = global::JalveTo.Style.FontSize_Details,
						TextColor = themeLablesColor
					};

					attachmentStackLayout.Children.Add (attachmentTitle);

					// The icon and the spinner share this grid's single cell, so the spinner can
					// appear over the icon. OpenAttachment relies on this grid being child 1 of
					// the tile and the spinner being child 1 of the grid.
					var ImgLayout = new global::Xamarin.Forms.Grid {
						HeightRequest = 35,
						HorizontalOptions = global::Xamarin.Forms.LayoutOptions.Center
					};

					var attachmentLogo = new global::JalveTo.Icons {
						HorizontalOptions = global::Xamarin.Forms.LayoutOptions.Center,
						VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center,
						HorizontalTextAlignment = global::Xamarin.Forms.TextAlignment.Center
					};
					var buttonImg = global::System.IO.Path.GetExtension (Attachment.ATTACHSYSFILENAME);
					// GetExtension includes the leading dot, and the match is case-sensitive. So
					// ".Pdf" or ".JPG" falls to the default icon.
					switch (buttonImg) {
					case ".pdf":
					case ".PDF":
						attachmentLogo.Text = global::JalveTo.FontHelper.File_pdf;
						attachmentLogo.TextColor = themeLablesColor;
						break;
					case ".jpg":
					case ".png":
					case ".bmp":
					case ".jpeg":
					case ".JPEG":
						attachmentLogo.Text = global::JalveTo.FontHelper.File_img;
						attachmentLogo.TextColor = themeLablesColor;
						break;
					case ".txt":
						attachmentLogo.Text = global::JalveTo.FontHelper.File_txt;
						attachmentLogo.TextColor = themeLablesColor;
						break;
					case ".docx":
					case ".DOCX":
						attachmentLogo.Text = global::JalveTo.FontHelper.File_word;
						attachmentLogo.TextColor = themeLablesColor;
						break;
					case ".xlsx":
					case ".XLSX":
						attachmentLogo.Text = global::JalveTo.FontHelper.File_excel;
						attachmentLogo.TextColor = themeLablesColor;
						break;
					default:
						attachmentLogo.Text = global::JalveTo.FontHelper.File_default;
						attachmentLogo.TextColor = themeLablesColor;
						break;
					}
					attachmentLogo.FontSize = 25;
					ImgLayout.Children.Add (attachmentLogo);

					var spinner = new global::Xamarin.Forms.ActivityIndicator {
						WidthRequest = 30,
						HeightRequest = 30,
						Color = themeSpinnerColor,
						IsVisible = false,
						HorizontalOptions = global::Xamarin.Forms.LayoutOptions.Center,
						VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center
					};

					ImgLayout.Children.Add (spinner);
					attachmentStackLayout.Children.Add (ImgLayout);
					attachmentStackLayout.Children.Add (new global::Xamarin.Forms.Label { Text = "view", HorizontalTextAlignment = global::Xamarin.Forms.TextAlignment.Center, VerticalOptions = global::Xamarin.Forms.LayoutOptions.End, TextColor = themeIconColor });
					var tgr = new global::Xamarin.Forms.TapGestureRecognizer ();
					// Attachment is declared inside the loop, so each tile's handler opens its own
					// file. The sender is the tile layout, and OpenAttachment casts it to
					// StackLayout.
					tgr.Tapped += (s, e) => {
						OpenAttachment (s, Attachment.ATTACHSYSFILENAME);
					};
					attachmentStackLayout.GestureRecognizers.Add (tgr);
					attachmentFrame.Content = attachmentStackLayout;
					AttachmentView.Children.Add (attachmentFrame);
				}
			}
			catch (global::System.Exception ex) {
				global::JalveTo.Models.Config.WriteLogInfo ("Expense-AttachmentView", ex.Message, "", "", "ExpenseReportDetailPage", "");
			}
		}

		/// <summary>
		/// Makes sure the file exists locally under a whitespace-free name with a lower-case
		/// extension, fetching it through the view model if needed. It then chooses a viewer by
		/// extension and platform.
		/// </summary>
		private async void OpenAttachment (object sender, string filename)
		{
			// This flag makes taps on any tile do nothing while an open is in progress.
			if (_userTappedAttachment) return;
			_userTappedAttachment = true;
			var stackLayout = sender as global::Xamarin.Forms.StackLayout;
			stackLayout.IsEnabled = false;
			// This depends on the child order built in setAttachmentView: grid at index 1, spinner
			// at index 1 inside it.
			var spinner = ((stackLayout.Children [1] as global::Xamarin.Forms.Grid).Children [1] as global::Xamarin.Forms.ActivityIndicator);
			try {
				spinner.IsVisible = true;
				spinner.IsRunning = true;
				var oldfile = filename;
				// All whitespace is removed, so "my file.PDF" becomes "myfile.PDF" for the local
				// lookup.
				filename = global::System.Text.RegularExpressions.Regex.Replace (filename, @"\s", "");
				if (!await global::Xamarin.Forms.DependencyService.Get<global::JalveTo.Services.DependencyServices.IFileHelper> ().ExistsAsync (filename, "Attachment")) {
					string filenameWithoutExt = global::System.IO.Path.GetFileNameWithoutExtension (filename);
					string extension = global::System.IO.Path.GetExtension (filename).ToLower ();
					// The extension is lower-cased before saving, so "myfile.PDF" is stored as
					// "myfile.pdf". The fetch below still uses the original name oldfile.
					filename = filenameWithoutExt + extension;
					var attachment = await ViewModel.GetAttachmentStream (oldfile);

					if (attachment == null) {
						spinner.IsVisible = false;
						spinner.IsRunning = false;
						await DisplayAlert ("Error", "Unable to retrieve the file", "Ok");
						_userTappedAttachment = false;
						return;
					}

					// The attachment's Data is base64 text, decoded into a stream that is saved
					// under the normalised name.
					global::System.IO.MemoryStream memoryStream = global::JalveTo.Tasks.Common.ConvertBase64StringToMemoryStream (attachment.Data);
					await global::Xamarin.Forms.DependencyService.Get<JalveTo.Services.DependencyServices.IFileViewer> ().SaveFile ("Attachment", filename, memoryStream);
				}
				// When normalising changed the name, any copy still stored under the original name
				// is deleted, leaving one local copy.
				if (oldfile != filename && await global::Xamarin.Forms.DependencyService.Get<global::JalveTo.Services.DependencyServices.IFileHelper> ().ExistsAsync (oldfile, "Attachment")) {
					await global::Xamarin.Forms.DependencyService.Get<global::JalveTo.Services.DependencyServices.IFileHelper> ().DeleteFileAsync (oldfile, "Attachment");
				}
				var ext = System.IO.Path.GetExtension (filename);
				// On iOS, xlsx and docx files go to PDFViewer with no stream, and the method
				// returns early.
				if (global::Xamarin.Forms.Device.RuntimePlatform == global::Xamarin.Forms.Device.iOS) {
					if (ext.ToLower () == ".xlsx" || ext.ToLower () == ".docx") {
						spinner.IsVisible = false;
						spinner.IsRunning = false;
						await Navigation.PushAsync (new global::JalveTo.Views.PDFViewer (filename, null, ext.ToLower (), "", null));
						_userTappedAttachment = false;
						return;
					}
				}
				// For txt, jpg and png, the saved file's stream is passed to PDFViewer. For pdf,
				// only the name is passed. Any other extension needs storage permission before the
				// platform file viewer opens it.
				switch (ext.ToLower ()) {
				case ".txt":
				case ".jpg":
				case ".png":
					global::System.IO.Stream actualDocumentByteStream = global::Xamarin.Forms.DependencyService.Get<global::JalveTo.Services.DependencyServices.IFileHelper> ().GetFileStream (filename, "Attachment");
					spinner.IsVisible = false;
					spinner.IsRunning = false;
					await Navigation.PushAsync (new global::JalveTo.Views.PDFViewer (filename, actualDocumentByteStream, ext.ToLower (), "", null));
					break;
				case ".pdf":					
					spinner.IsVisible = false;
					spinner.IsRunning = false;
					await Navigation.PushAsync (new global::JalveTo.Views.PDFViewer (filename, null, ext.ToLower (), "", null));
					break;
				default:
					spinner.IsVisible = false;
					spinner.IsRunning = false;
					global::JalveTo.Services.Permissions_Storage storage = null;
					storage = new global::JalveTo.Services.Permissions_Storage ();
					var storagePermission = await storage.CheckPermission ();

					if (storagePermission == global::Plugin.Permissions.Abstractions.PermissionStatus.Granted) {
						await global::Xamarin.Forms.DependencyService.Get<JalveTo.Services.DependencyServices.IFileViewer> ().OpenFile (filename);
					}
					else {
						await DisplayAlert ("Alert", "Please give storage access to view file", "OK");
					}
					break;
				}
			}
			catch (global::System.Exception e) {
				// Every failure on this path, including a download or save error, is reported to
				// the user as a missing file.
				spinner.IsVisible = false;
				spinner.IsRunning = false;
				await DisplayAlert ("Error", "File doesnot Exist", "OK");
			}
			finally {
				// The tile is re-enabled on every path, including the early returns above.
				stackLayout.IsEnabled = true;
			}
			// This is reached after success or after the catch block. The early-return branches
			// reset the flag themselves.
			_userTappedAttachment = false;
		}

		/// <summary>
		/// A rejection needs a real comment. Text equal to the placeholder counts as empty, because
		/// on iOS the editor holds the placeholder as actual text.
		/// </summary>
		private async void Action_Reject_Clicked (object sender, global::System.EventArgs e)
		{
			if (CommentBox.Text == string.Empty || CommentBox.Text == null || CommentBox.Text == "" || CommentBox.Text == CommentBox.Placeholder) {
				await DisplayAlert ("Error", "Please leave a comment before you reject", "OK");
			}
			else {
				ViewModel.Comments = CommentBox.Text;
				if (await DisplayAlert ("Alert", "Are you Sure you want to reject this request", "OK", "Cancel")) {
					// Reject sends action "D" and Approve sends "A", both through
					// ViewModel.Action, which POApproval reads.
					ViewModel.Action = "D";
					Emptyview.IsVisible = true;
					ClaimView.IsVisible = false;
					ActionView.IsVisible = false;
					AttachmentView.IsVisible = false;
					await SetApprovl ();
				}
			}
		}

		private async void Action_Approve_Clicked (object sender, global::System.EventArgs e)
		{
			(sender as global::Xamarin.Forms.View).IsEnabled = false;
			// The button stays disabled during the confirmation and submission to block repeat
			// taps, and is re-enabled whether or not the user confirms.
			if (await DisplayAlert ("Alert", "Are you sure you want to approve this request", "OK", "Cancel")) {
				// Unlike Reject, Approve accepts an empty comment or one still showing the
				// placeholder.
				ViewModel.Comments = CommentBox.Text;
				ViewModel.Action = "A";
				Emptyview.IsVisible = true;
				ClaimView.IsVisible = false;
				ActionView.IsVisible = false;
				AttachmentView.IsVisible = false;
				await SetApprovl ();
			}
			(sender as global::Xamarin.Forms.View).IsEnabled = true;


		}

		/// <summary>
		/// Waits for the view model to submit the decision, then replaces the detail views with
		/// DoneView. Emptyview is left as the caller set it.
		/// </summary>
		private async global::System.Threading.Tasks.Task SetApprovl ()
		{
			await ViewModel.POApproval ();
			ClaimView.IsVisible = false;
			ActionView.IsVisible = false;
			AttachmentView.IsVisible = false;
			DoneView.IsVisible = true;
		}

		private void Done_Button_Clicked (object sender, global::System.EventArgs e)
		{
			// PopAsync is not awaited, so the handler returns before the page is removed.
			Navigation.PopAsync ();
		}

		/// <summary>
		/// Asks the view model for the generated result. A non-null BU_POID is shown as an
		/// information message; otherwise a retry message is shown. The claim and attachment views
		/// are restored afterwards.
		/// </summary>
		private async void Action_Generate_Clicked (object sender, global::System.EventArgs e)
		{

			DoneView.IsVisible = false;
			ClaimView.IsVisible = true;
			AttachmentView.IsVisible = false;
			var res = await ViewModel.GetAttachment ();
			if (res.BU_POID != null) {
				await DisplayAlert ("Information", res.BU_POID, "OK");
			}
			else {
				await DisplayAlert ("Error", "Please try after some time", "OK");
			}
			Emptyview.IsVisible = false;
			ClaimView.IsVisible = true;
			AttachmentView.IsVisible = true;
		}

		/// <summary>
		/// On iOS an empty editor gets the placeholder text and placeholder colour when editing
		/// completes, imitating a placeholder.
		/// </summary>
		void CommentBox_OnCompleted (object sender, global::System.EventArgs e)
		{
			var entry = sender as global::JalveTo.PlaceholderEditor;
			if (string.IsNullOrEmpty (entry.Text) && global::Xamarin.Forms.Device.RuntimePlatform == "iOS") {
				entry.Text = entry.Placeholder;
				entry.TextColor = entry.PlaceholderColor;
			}
		}

		/// <summary>
		/// On iOS an empty editor first gets the placeholder text, which the next check then
		/// clears. So a focused editor showing the placeholder always ends up empty.
		/// </summary>
		void Handle_Focused (object sender, global::Xamarin.Forms.FocusEventArgs e)
		{
			var entry = sender as global::JalveTo.PlaceholderEditor;
			if (string.IsNullOrEmpty (entry.Text) && global::Xamarin.Forms.Device.RuntimePlatform == "iOS") {
				entry.Text = entry.Placeholder;
				entry.TextColor = entry.PlaceholderColor;
			}
			if (entry.Text == entry.Placeholder) {
				entry.Text = "";
				entry.TextColor = entry.TextColor;
			}
		}

		/// <summary>
		/// Puts the iOS placeholder text back when the editor loses focus while empty.
		/// </summary>
		void Handle_Unfocused (object sender, global::Xamarin.Forms.FocusEventArgs e)
		{
			var entry = sender as global::JalveTo.PlaceholderEditor;
			if (string.IsNullOrEmpty (entry.Text) && global::Xamarin.Forms.Device.RuntimePlatform == "iOS") {
				entry.Text = entry.Placeholder;
				entry.TextColor = entry.PlaceholderColor;
			}
		}

		/// <summary>
		/// Returning true stops the default back handling, so the page pops itself. On Android,
		/// public documents are deleted first.
		/// </summary>
		protected override bool OnBackButtonPressed ()
		{

			base.OnBackButtonPressed ();
			if (global::Xamarin.Forms.Device.RuntimePlatform == "Android") {
				global::Xamarin.Forms.DependencyService.Get<global::JalveTo.Services.DependencyServices.IFileHelper> ().DeletePublicDocuments ();
			}
			Navigation.PopAsync ();
			return true;
		}

		private int currentPosition;
		private int count;
		private PODetailViewModel ViewModel;
		/// <summary>
		/// This is set while OpenAttachment runs, so only one attachment open proceeds at a time.
		/// </summary>
		private bool _userTappedAttachment = false;
	}
}
#pragma warning restore CS1591

/*
 * Shows one pending invoice for approval. The constructor binds a new ESettlementDetailViewModel
 * and starts an async load. When the response arrives, the load copies the invoice and its line
 * list into the view model, then builds a card per line and a tile per attachment, and fills the
 * header labels. Tapping a line card pushes a line-detail page for that line's index. Tapping an
 * attachment tile fetches and caches the file, then opens it in a viewer. Approve and Reject set
 * ViewModel.Action and call SetApproval, which swaps the content for a done view. Two flags drop
 * repeated taps while navigation or a download is under way.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.Models;
using Xamarin.Essentials;
using JalveTo.Services;
using Xamarin.Auth;
using Plugin.SecureStorage;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using JalveTo.ViewModels;
using JalveTo.Helper.Controls;
using JalveTo.Views.Controls;
using System.IO;
using System.Text.RegularExpressions;
using System.Linq;
using System.Threading.Tasks;

namespace JalveTo.Views
{
    public partial class ESettlementDetailPage : ContentPage
    {
        /// <summary>
        /// Builds one CurvedLayout card per element of ViewModel.OBLELIN_EM_LNDET_VW and appends it
        /// to SkillsView. SkillsView is cleared first so that calling this again replaces the cards
        /// instead of adding to them. A null element ends the loop with return, which leaves the
        /// cards built so far in place; the finally block still clears OperationInProgress.
        /// </summary>
        private void DisplayLineView()
        {
            SkillsView.Children.Clear();
            var BaseFontColor = (Xamarin.Forms.Color)GetThemeColor("LableTextWhiteColor");
            var backGroundColorRow1 = (Xamarin.Forms.Color)GetThemeColor("PageHighlited");
            // redColor reads the same theme key as BaseFontColor, so the "Distribution Details..."
            // link is drawn in the body text color, only in bold.
            var redColor = (Xamarin.Forms.Color)GetThemeColor("LableTextWhiteColor");
            var fgreenColor = (Xamarin.Forms.Color)GetThemeColor("LableTextGrayColor");
            try
            {
                ViewModel.OperationInProgress = true;

                // lineList is the view model's own list. If it is null, reading Count throws, and
                // the catch below logs the error instead of showing anything.
                List<OBLELIN_EM_LNDET_VW> lineList = ViewModel.OBLELIN_EM_LNDET_VW;
                for (var cong = 0; cong < lineList.Count; cong++)
                {

                    var T = lineList[cong];
                    if (T == null)
                    {
                        return;
                    }

                    CurvedLayout loopDetails1;

                    loopDetails1 = new CurvedLayout();
                    loopDetails1.Spacing = 5;
                    loopDetails1.Padding = new Thickness(5, 5, 5, 5);
                    loopDetails1.Margin = new Thickness(5, 5, 5, 5);
                    loopDetails1.HasStroke = false;
                    loopDetails1.CurvedCornerRadius = 5;
                    loopDetails1.BackgroundColor = backGroundColorRow1;
                    loopDetails1.HorizontalOptions = LayoutOptions.Center;

                    Grid grid = new Grid { };

                    // Seven rows: row 0 holds the position counter, rows 1 to 5 hold label/value
                    // pairs, and row 6 holds the details link. Star weights share the height
                    // proportionally: they total 175, so row 0 gets 20/175 and the link row gets
                    // 30/175.
                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20, GridUnitType.Star) });
                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25, GridUnitType.Star) });
                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25, GridUnitType.Star) });
                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25, GridUnitType.Star) });
                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25, GridUnitType.Star) });
                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25, GridUnitType.Star) });
                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30, GridUnitType.Star) });

                    // Four columns: 10-unit absolute gutters at both edges, column 1 for captions
                    // and column 2 for values.
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) });
                    // A single line on a tablet gets equal 300:300 halves. On a phone it gets
                    // .5:.8, so captions take 0.5/1.3 ≈ 38% of the middle width. With several
                    // lines, both middle columns are 1:1.
                    if (lineList.Count == 1)
                    {
                        if (Device.Idiom == TargetIdiom.Tablet)
                        {
                            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(300, GridUnitType.Star) });
                            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(300, GridUnitType.Star) });
                        }
                        else
                        {
                            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(.5, GridUnitType.Star) });
                            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(.8, GridUnitType.Star) });
                        }
                    }
                    else
                    {
                        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    }
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) });
                    Label inv_doc_no = new Label
                    {
                        Text = "Voucher Line No.",
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        VerticalOptions = LayoutOptions.Center,
                        TextColor = BaseFontColor,
                        Font = JalveTo.Style.FontSize_Medium,
                        FontFamily = "RobotoSlab"
                    };

                    Label inv_doc_date = new Label
                    {
                        Text = "Unit Price",
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        VerticalOptions = LayoutOptions.Center,
                        TextColor = BaseFontColor,
                        Font = JalveTo.Style.FontSize_Medium,
                        FontFamily = "RobotoSlab"
                    };

                    Label invline = new Label
                    {
                        Text = "Quantity",
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        VerticalOptions = LayoutOptions.Center,
                        TextColor = BaseFontColor,
                        Font = JalveTo.Style.FontSize_Medium,
                        FontFamily = "RobotoSlab"
                    };

                    Label invlineamt = new Label
                    {
                        Text = "Merchandise Amt",
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        VerticalOptions = LayoutOptions.Center,
                        TextColor = BaseFontColor,
                        Font = JalveTo.Style.FontSize_Medium,
                        FontFamily = "RobotoSlab"
                    };

                    Label linedesc = new Label
                    {
                        Text = "Merch. Amt BSE",
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        VerticalOptions = LayoutOptions.Center,
                        TextColor = BaseFontColor,
                        Font = JalveTo.Style.FontSize_Medium,
                        FontFamily = "RobotoSlab"
                    };
                    Label start = new Label();
                    // The counter is one-based over LineTotal, e.g. the second card of three reads
                    // "2/3". LineTotal is set from the list's Count before this method runs.
                    start.Text = ((cong + 1).ToString() + "/" + ViewModel.LineTotal.ToString());
                    start.HorizontalOptions = LayoutOptions.End;
                    start.VerticalOptions = LayoutOptions.End;
                    start.TextColor = fgreenColor;
                    start.Font = JalveTo.Style.FontSize_Medium;
                    start.FontFamily = "RobotoSlab";
                    // ClassId carries the zero-based line index as text. ClickedMore parses it
                    // back to pick the line.
                    Label ViewMore = new Label
                    {
                        ClassId = cong.ToString(),
                        Text = "Distribution Details...",
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        VerticalOptions = LayoutOptions.Center,
                        TextColor = redColor,
                        Font = JalveTo.Style.FontSize_Medium,
                        FontFamily = "RobotoSlab",
                        FontAttributes = FontAttributes.Bold,
                    };
                    // One recognizer is attached to both the link label and the whole grid, so
                    // tapping anywhere on the card opens that line. ViewMore is declared inside
                    // the loop body, so each closure reports its own card's index.
                    var tapGestureRecognizer = new TapGestureRecognizer();
                    ViewMore.GestureRecognizers.Add(tapGestureRecognizer);
                    grid.GestureRecognizers.Add(tapGestureRecognizer);
                    tapGestureRecognizer.Tapped += (s, e) => {
                        // handle the tap
                        ClickedMore(ViewMore.ClassId);
                    };

                    Label inv_doc_noval = new Label
                    {
                        Text = T.VOUCHER_LINE_NUM.ToString(),
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        VerticalOptions = LayoutOptions.End,
                        HorizontalTextAlignment = TextAlignment.End,
                        TextColor = BaseFontColor,
                        Font = JalveTo.Style.FontSize_Medium,
                        FontFamily = "RobotoSlab"
                    };

                    Label inv_doc_dateval = new Label
                    {
                        Text = T.BASE_CURRENCY+ " " + T.UNIT_PRICE.ToString(),
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        VerticalOptions = LayoutOptions.Start,
                        HorizontalTextAlignment = TextAlignment.Start,
                        TextColor = BaseFontColor,
                        Font = JalveTo.Style.FontSize_Medium,
                        FontFamily = "RobotoSlab"
                    };

                    Label invlineval = new Label
                    {
                        Text = T.QTY_VCHR,
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalTextAlignment = TextAlignment.End,
                        TextColor = BaseFontColor,
                        Font = JalveTo.Style.FontSize_Medium,
                        FontFamily = "RobotoSlab"
                    };

                    Label invlineamtval = new Label
                    {
                        Text = T.BASE_CURRENCY + " " + T.MERCHANDISE_AMT.ToString(),
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalTextAlignment = TextAlignment.Start,
                        TextColor = BaseFontColor,
                        Font = JalveTo.Style.FontSize_Medium,
                        FontFamily = "RobotoSlab"
                    };

                    Label linedescval = new Label
                    {
                        Text = T.BASE_CURRENCY + " " + T.MERCH_AMT_BSE.ToString(),
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalTextAlignment = TextAlignment.Start,
                        TextColor = BaseFontColor,
                        Font = JalveTo.Style.FontSize_Medium,
                        FontFamily = "RobotoSlab"
                    };

                    // Children.Add takes (view, column, row). The counter sits at column 2, row 0
                    // and spans columns 2 and 3, so it hugs the right edge.
                    grid.Children.Add(start, 2, 0);
                    Grid.SetColumnSpan(start, 2);

                    grid.Children.Add(inv_doc_noval, 2, 1);
                    grid.Children.Add(inv_doc_dateval, 2, 2);
                    grid.Children.Add(invlineval, 2, 3);
                    grid.Children.Add(invlineamtval, 2, 4);
                    grid.Children.Add(linedescval, 2, 5);

                    // Captions go in column 1 beside their values in column 2. The link in row 6
                    // spans columns 1 to 3 so it can stretch to the right edge.
                    grid.Children.Add(inv_doc_no, 1, 1);
                    grid.Children.Add(inv_doc_date, 1, 2);
                    grid.Children.Add(invline, 1, 3);
                    grid.Children.Add(invlineamt, 1, 4);
                    grid.Children.Add(linedesc, 1, 5);
                    grid.Children.Add(ViewMore, 1, 6);
                    Grid.SetColumnSpan(ViewMore, 3);

                    loopDetails1.Children.Add(grid);
                    SkillsView.Children.Add(loopDetails1);
                }

            }
            catch (Exception ex)
            {
                // Failures are only logged; any cards added before the exception stay on screen.
                Models.Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "eSettlementDetailPage", "");
            }
            finally
            {
                ViewModel.OperationInProgress = false;
            }
        }

		/// <summary>
		/// _userTappedAttachment blocks a second OpenAttachment while one is downloading or
		/// navigating. _userTapped does the same for ClickedMore.
		/// </summary>
		private bool _userTappedAttachment = false;
		private bool _userTapped = false;
		/// <summary>
		/// A cast of BindingContext, so it is null if the context is ever set to another type.
		/// Every handler here dereferences it.
		/// </summary>
		public JalveTo.ViewModels.ESettlementDetailViewModel ViewModel => BindingContext as JalveTo.ViewModels.ESettlementDetailViewModel;
		/// <summary>
		/// GetInvoiceDetailsAsync is async void, so the constructor returns before any data
		/// arrives. The page shows Emptyview until the load finishes.
		/// </summary>
		public ESettlementDetailPage(JalveTo.Models.PendingInvoices pendingInvoices)
		{
			InitializeComponent();

			// Blank back button title
			NavigationPage.SetBackButtonTitle(this, " ");

			BindingContext = new JalveTo.ViewModels.ESettlementDetailViewModel();

			// Load the invoice details
			GetInvoiceDetailsAsync(pendingInvoices);
		}

		/// <summary>
		/// Runs HideViews first so no stale content or buttons show while the request is awaited.
		/// ShowViews runs only on success, so on failure the empty view stays up.
		/// </summary>
		private async void GetInvoiceDetailsAsync(JalveTo.Models.PendingInvoices pendingInvoices)
		{
			HideViews();

			//Get invoice details from the backend
			var result = await ViewModel.GetInvoiceDetailsData(pendingInvoices);

			// A null GetPendingInvoiceDetailsResponse is the failure signal.
			// ViewModel.ErrorMessage then describes it.
			if (result.GetPendingInvoiceDetailsResponse != null)
			{
				ViewModel.InvoiceDetail = result;
				ViewModel.OBLELIN_EM_LNDET_VW = result.GetPendingInvoiceDetailsResponse.OBLELIN_EM_LNDET_VW;
				// LineTotal is the denominator of each card's "n/total" counter.
				ViewModel.LineTotal = result.GetPendingInvoiceDetailsResponse.OBLELIN_EM_LNDET_VW.Count;
				ShowViews();
				// The line view and attachment tiles are built from ViewModel state, so
				// InvoiceDetail and OBLELIN_EM_LNDET_VW must be assigned before these calls.
				DisplayLineView();
				setAttachmentView();
				VendorName.Text = result.GetPendingInvoiceDetailsResponse.NAME1;
				VendorID.Text = result.GetPendingInvoiceDetailsResponse.VENDOR_ID;
				// The header shows business unit and voucher id joined by a slash.
				InvoiceFullName.Text = result.GetPendingInvoiceDetailsResponse.BUSINESS_UNIT + "/" + result.GetPendingInvoiceDetailsResponse.VOUCHER_ID;
				InvoiceId.Text = result.GetPendingInvoiceDetailsResponse.INVOICE_ID;
				InvoiceDate.Text = DateSlashFormat(result.GetPendingInvoiceDetailsResponse.INVOICE_DT);
				DueDate.Text = DateSlashFormat(result.GetPendingInvoiceDetailsResponse.DUE_DT);
				// The gross amount uses the transaction currency code, while the line cards use
				// each line's base currency.
				GrossAmt.Text = result.GetPendingInvoiceDetailsResponse.TXN_CURRENCY_CD + " " + result.GetPendingInvoiceDetailsResponse.GROSS_AMT;
				Description.Text = result.GetPendingInvoiceDetailsResponse.DESCR254_MIXED;

				// Arrows
				ViewModel.ArrowImageShowHide();

				SetLabels();
			}
			else
			{
				// An exact match on the default TaskCanceledException message switches the page to
				// its service-down state instead of raising an alert. Any other message is shown
				// to the user as is.
				if (ViewModel.ErrorMessage == "A task was canceled.")
				{
					ViewModel.IsServiceDown = true;
				}
				else
				{
					await DisplayAlert("Error", ViewModel.ErrorMessage, "Ok");
				}
			}
		}
		/// <summary>
		/// HideViews and ShowViews toggle the same three views as opposites: the empty placeholder
		/// against the content and action buttons.
		/// </summary>
		private void HideViews()
		{
			Emptyview.IsVisible = true;
			ClaimView.IsVisible = false;
			ButtonsGrid.IsVisible = false;
		}
		private void ShowViews()
		{
			ClaimView.IsVisible = true;
			Emptyview.IsVisible = false;
			ButtonsGrid.IsVisible = true;
		}
		private void SetLabels()
		{
			Action_Reject.Text = "REJECT";
			Action_Approve.Text = "APPROVE";
		}
		/// <summary>
		/// An empty string returns "--". Text that DateTime.TryParse accepts under the current
		/// culture is reformatted as two-digit day/two-digit month/four-digit year with literal
		/// slashes. Other text falls back to its first 10 characters. Substring throws
		/// ArgumentOutOfRangeException below 10 characters, and that exception reaches the caller.
		/// A null input fails TryParse and comes back as null through the ?. operator.
		/// </summary>
		public string DateSlashFormat(string inputDate)
		{
			string outputDate = inputDate;
			if (outputDate != "")
			{
				DateTime parsedDate;

				if (DateTime.TryParse(outputDate, out parsedDate))
				{
					return parsedDate.ToString("dd'/'MM'/'yyyy");
				}
				else
				{
					return outputDate?.Substring(0, 10);
				}
			}
			else
			{
				return "--";
			}
		}
		/// <summary>
		/// refresh runs on every appearance, including when the user comes back from the
		/// line-detail page or a file viewer.
		/// </summary>
		protected override void OnAppearing()
		{
			base.OnAppearing();
			ViewModel.refresh();
		}
		/// <summary>
		/// Appends one tile per OBLELIN_EM_HDDET_VW entry to AttachmentView without clearing it
		/// first. A null InvoiceDetail or null list throws at the loop bound and is logged by the
		/// catch. A null entry stops the loop, leaving the tiles built so far.
		/// </summary>
		private void setAttachmentView()
		{
			try
			{
				var iconcolor = (Color)GetThemeColor("IconColor");
				var textcolor = (Color)GetThemeColor("LableTextWhiteColor");
				var frameclr = (Color)GetThemeColor("PageSecondaryColor");
				var borderclr = (Color)GetThemeColor("AttachmentFrameColor");
				var stringcount = ViewModel.InvoiceDetail?.GetPendingInvoiceDetailsResponse.OBLELIN_EM_HDDET_VW.Count;
				var listloadercolor = (Color)GetThemeColor("ListLoaderColor");

				for (var i = 0; i < ViewModel.InvoiceDetail.GetPendingInvoiceDetailsResponse.OBLELIN_EM_HDDET_VW.Count; i++)
				{
					var attachment = ViewModel.InvoiceDetail.GetPendingInvoiceDetailsResponse.OBLELIN_EM_HDDET_VW[i];
					if (attachment == null)
					{ return; }
					var frame1 = new Frame
					{
						BorderColor = borderclr,
						HasShadow = false,
						Padding = new Thickness(0, 0, 0, 0),
						Margin = new Thickness(5, 5, 5, 5),
						BackgroundColor = frameclr,
						CornerRadius = 5,
					};
					var grid1 = new CurvedLayout() { WidthRequest = 100, Spacing = 5, BackgroundColor = frameclr,
													Padding = new Thickness(5, 5, 5, 5), Margin = new Thickness(5, 5, 5, 5), HasStroke = false, CurvedCornerRadius = 5, StrokeColor = borderclr};

					// Names longer than 20 characters are cut to their first 20 plus "...", so a
					// 25-character name shows 20 characters and an ellipsis. A null name throws
					// here and is caught below.
					grid1.Children.Add(new Label()
					{
						Text = attachment.ATTACHSYSFILENAME.Length > 20 ? attachment.ATTACHSYSFILENAME.Substring(0, 20) + "..." : attachment.ATTACHSYSFILENAME,
						HorizontalTextAlignment = TextAlignment.Center,
						Font = JalveTo.Style.FontSize_Details,
						TextColor = textcolor
					});

					// The icon and a hidden spinner share this grid's single cell: the icon at
					// child index 0, the spinner at index 1. OpenAttachment finds the spinner by
					// that position.
					var FileTypeStackLayout = new Grid() { HeightRequest = 35, HorizontalOptions = LayoutOptions.Center };

					var FileType = new Icons() { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
					FileType.HorizontalTextAlignment = TextAlignment.Center;

					// The extension match is case-sensitive. Only the spellings listed get a
					// specific icon, so ".jpeg" or ".Pdf" fall through to the default icon.
					switch (Path.GetExtension(attachment.ATTACHSYSFILENAME))
					{
						case ".pdf":
						case ".PDF":
							FileType.Text = FontHelper.File_pdf;
							FileType.TextColor = textcolor;
							break;
						case ".jpg":
						case ".png":
						case ".bmp":
						case ".JPEG":
							FileType.Text = FontHelper.File_img;
							FileType.TextColor = textcolor;
							break;
						case ".txt":
							FileType.Text = FontHelper.File_txt;
							FileType.TextColor = textcolor;
							break;
						case ".docx":
						case ".DOCX":
							FileType.Text = FontHelper.File_word;
							FileType.TextColor = textcolor;
							break;
						case ".xlsx":
						case ".XLSX":
							FileType.Text = FontHelper.File_excel;
							FileType.TextColor = textcolor;
							break;
						default:
							FileType.Text = FontHelper.File_default;
							FileType.TextColor = textcolor;
							break;
					}
					FileType.FontSize = 25;
					FileTypeStackLayout.Children.Add(FileType);

					var FileTypeLoader = new ActivityIndicator()
					{
						WidthRequest = 30,
						HeightRequest = 30,
						Color = listloadercolor,
						IsVisible = false,
						HorizontalOptions = LayoutOptions.Center,
						VerticalOptions = LayoutOptions.Center
					};
					FileTypeStackLayout.Children.Add(FileTypeLoader);
					// Tile children are in a fixed order: name label (0), icon/spinner grid (1),
					// "view" label (2). OpenAttachment reads Children[1] expecting the grid.
					grid1.Children.Add(FileTypeStackLayout);
					grid1.Children.Add(new Label { Text = "view", VerticalOptions = LayoutOptions.End, HorizontalTextAlignment = TextAlignment.Center, TextColor = iconcolor });
					var gesture = new TapGestureRecognizer();
					// attachment is declared inside the loop body, so each tile passes its own
					// file name. The sender is the tile itself, grid1.
					gesture.Tapped += (s, e) => { OpenAttachment(s, attachment.ATTACHSYSFILENAME); };
					grid1.GestureRecognizers.Add(gesture);
					frame1.Content = grid1;
					AttachmentView.Children.Add(frame1);
				}
			}
			catch (Exception e)
			{
				JalveTo.Models.Config.WriteLogInfo(e.Message, e.StackTrace, "", "", "eSettlementDetailsPage_attachment", "");
			}
		}
		/// <summary>
		/// Opens one attachment, downloading it first if no local copy exists. The flag is cleared
		/// on the null-download return, on the iOS office-file return and after the try block, so
		/// the next tap is accepted.
		/// </summary>
		private async void OpenAttachment(object sender, string filename)
		{
			if (_userTappedAttachment) return;
			_userTappedAttachment = true;
			// The tapped tile is cast to StackLayout and disabled for the duration. The finally
			// block re-enables it.
			var StackLayout = sender as StackLayout;
			StackLayout.IsEnabled = false;
			ActivityIndicator spinner = null;
			try
			{
				// The spinner is the second child of the tile's second child, matching the order
				// in which setAttachmentView adds them.
				spinner = ((StackLayout.Children[1] as Grid).Children[1] as ActivityIndicator);
				spinner.IsVisible = true;
				spinner.IsRunning = true;
				string oldfile = filename;
				// Whitespace is stripped for the local cache name, while oldfile keeps the
				// original name for the server request. For example, "my file.PDF" is looked up as
				// "myfile.PDF". If that is not cached, it is saved as "myfile.pdf" with a
				// lowercased extension after decoding the base64 data.
				filename = Regex.Replace(filename, @"\s", "");
				if (!await DependencyService.Get<Services.DependencyServices.IFileHelper>().ExistsAsync(filename, "Attachment"))
				{
					string name = Path.GetFileNameWithoutExtension(filename);
					string extension = Path.GetExtension(filename).ToLower();
					filename = name + extension;

					var attachment = await ViewModel.GetAttachmentStream(oldfile);

					if (attachment == null)
					{
						spinner.IsVisible = false;
						spinner.IsRunning = false;
						await DisplayAlert("Error", "Unable to retrieve the file", "Ok");
						_userTappedAttachment = false;
						return;
					}

					var stream = Tasks.Common.ConvertBase64StringToMemoryStream(attachment.Data);

					await DependencyService.Get<Services.DependencyServices.IFileViewer>().SaveFile("Attachment", filename, stream);
				}
				// When the sanitized name differs from the original, any copy cached under the
				// original name is deleted. Only the normalized file remains in the "Attachment"
				// folder.
				if (oldfile != filename)
				{
					if (await DependencyService.Get<Services.DependencyServices.IFileHelper>().ExistsAsync(oldfile, "Attachment"))
					{
						await DependencyService.Get<Services.DependencyServices.IFileHelper>().DeleteFileAsync(oldfile, "Attachment");
					}
				}
				string extension2 = Path.GetExtension(filename);
				// On iOS, .xlsx and .docx files go straight to PDFViewer with no stream. This
				// bypasses the storage-permission path below.
				if (Device.RuntimePlatform == Device.iOS)
				{
					if (extension2.ToLower() == ".xlsx" || extension2.ToLower() == ".docx")
					{
						spinner.IsVisible = false;
						spinner.IsRunning = false;
						await Navigation.PushAsync(new PDFViewer(filename, null, extension2.ToLower(), "", null));
						_userTappedAttachment = false;
						return;
					}
				}
				// The extension is compared in lower case. .txt, .jpg and .png are passed to
				// PDFViewer as an open stream, and .pdf by name only. Everything else, including
				// .jpeg and .bmp, goes to the platform file viewer once storage permission is
				// granted. The spinner is hidden before each navigation.
				switch (extension2.ToLower())
				{
					case ".txt":
					case ".jpg":
					case ".png":
						Stream fileStream = DependencyService.Get<Services.DependencyServices.IFileHelper>().GetFileStream(filename, "Attachment");
						spinner.IsVisible = false;
						spinner.IsRunning = false;

						await Navigation.PushAsync(new PDFViewer(filename, fileStream, extension2.ToLower(), "", null));
						break;
					case ".pdf":
						spinner.IsVisible = false;
						spinner.IsRunning = false;
						await Navigation.PushAsync(new PDFViewer(filename, null, extension2.ToLower(), "", null));
						break;
					default:
						spinner.IsVisible = false;
						spinner.IsRunning = false;

						var StorageClass = new Services.Permissions_Storage();
						if (await StorageClass.CheckPermission() == Plugin.Permissions.Abstractions.PermissionStatus.Granted)
						{
							await DependencyService.Get<Services.DependencyServices.IFileViewer>().OpenFile(filename);
							break;
						}
						else
						{
							await DisplayAlert("Alert", "Please give storage access to view file", "OK");
							break;
						}
				}
			}
			catch (Exception e)
			{
				// Logs the error, hides the spinner and tells the user. Control then continues to
				// the finally block and the flag reset below.
				JalveTo.Models.Config.WriteLogInfo(e.Message, e.StackTrace, "", "", "eSettlementDetailsPage_openattachment", "");
				spinner.IsVisible = false;
				spinner.IsRunning = false;
				await DisplayAlert("Error", "Unable to open the file", "Ok");
			}
			finally
			{
				StackLayout.IsEnabled = true;
			}
			_userTappedAttachment = false;
		}
		/// <summary>
		/// Reject requires a comment: null or empty text shows an error and stops, though
		/// whitespace-only text is accepted. After the user confirms, Action is set to "R" and the
		/// approval call is made.
		/// </summary>
		private async void Action_Reject_Clicked(System.Object sender, System.EventArgs e)
		{
			bool userRes;
			if (CommentBox.Text == string.Empty || CommentBox.Text == null || CommentBox.Text == "")
			{
				await DisplayAlert("Error", "Please leave a comment before you reject", "OK");
			}
			else
			{
				userRes = await DisplayAlert("Alert", "Are you sure you want to reject this request?", "OK", "Cancel");
				if (userRes)
				{
					ViewModel.Action = "R";
					await SetApproval();
				}
			}
		}
		/// <summary>
		/// Approve takes the comment as optional and copies it into ViewModel.Comments before
		/// setting Action to "A".
		/// </summary>
		private async void Action_Approve_Clicked(System.Object sender, System.EventArgs e)
		{
			var userRes2 = await DisplayAlert("Alert", "Are you sure you want to approve this request?", "OK", "Cancel");
			if (userRes2)
			{
				ViewModel.Comments = CommentBox.Text;
				ViewModel.Action = "A";
				await SetApproval();
			}
		}
		private void Done_Button_Clicked(System.Object sender, System.EventArgs e)
		{
			// PopAsync is not awaited, so the handler returns while the page is still being
			// removed.
			Navigation.PopAsync();
		}
		/// <summary>
		/// Hides the content and buttons and shows the empty placeholder while the approval request
		/// runs. DoneView appears once the awaited call returns.
		/// </summary>
		private async Task SetApproval()
		{
			ButtonsGrid.IsVisible = false;
			ClaimView.IsVisible = false;
			Emptyview.IsVisible = true;
			await ViewModel.SetESettlementApproval();
			Emptyview.IsVisible = false;
			DoneView.IsVisible = true;
		}
		private void OnTappedLeft(System.Object sender, System.EventArgs e)
		{
		}
		private void OnTappedRight(System.Object sender, System.EventArgs e)
		{
		}
		/// <summary>
		/// position is the zero-based index stored in the card's ClassId, so int.Parse always sees
		/// a number produced by cong.ToString(). The whole InvoiceDetail goes to the line page
		/// along with the index. _userTapped is cleared 500 ms after the push completes, so taps
		/// within that window are ignored.
		/// </summary>
		private async void ClickedMore(string position)
		{
			if (_userTapped) return;
			_userTapped = true;
			int index = int.Parse(position);

			await Navigation.PushAsync(new EsettlementLineDetailPage(ViewModel.InvoiceDetail, index));

			await Task.Delay(500);
			_userTapped = false;
		}

		/// <summary>
		/// Looks the key up in application-level resources and returns null if it is absent.
		/// Callers unbox the result straight to Color, so a missing key throws at the cast.
		/// </summary>
		private object GetThemeColor(string key)
		{
			Application.Current.Resources.TryGetValue(key, out object result);
			return result;
		}
    }
}

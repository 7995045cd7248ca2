using System;
using System.Collections.Generic;
using JalveTo.Models;
using JalveTo.Resources;
using JalveTo.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.UserServices.SettingsManager;
using JalveTo.Models.APIRequestResponse.Request.Expenses;
using JalveTo.Models.APIRequestResponse.Response;
using System.IO;
using JalveTo.UserServices.UserDialogs;
using JalveTo.ViewModels;
using JalveTo.Services.DependencyServices;

namespace JalveTo.Views
{
    public partial class ExpenseDetailPage : ContentPage, IDestructible
    {

        private ExpenseDetailPageViewModel ViewModel { get; }

        /// <summary>
        /// Builds one 120x120 tile for a local attachment, picking an icon by extension, and wires
        /// a remove label and a tap that opens the file.
        /// </summary>
        private void ShowAttachment2(ExpenseAttachment at)
        {
            Grid imageGrid = new Grid();
            imageGrid.VerticalOptions = LayoutOptions.CenterAndExpand;
            imageGrid.HeightRequest = 120;
            imageGrid.WidthRequest = 120;
            imageGrid.BackgroundColor = Colors.AttachmentGridBackgrounColor2;
            imageGrid.RowSpacing = 0;

            Label removeAttachment = new Label()
            {
                TextColor = Color.White,
            };

            removeAttachment.HorizontalOptions = LayoutOptions.FillAndExpand;
            removeAttachment.HorizontalTextAlignment = TextAlignment.Center;
            removeAttachment.VerticalOptions = LayoutOptions.End;
            removeAttachment.VerticalTextAlignment = TextAlignment.Center;
            removeAttachment.Text = JalveTo.Resources.Constants.Remove;
            removeAttachment.HeightRequest = 40;
            removeAttachment.BackgroundColor = Colors.AttachmentGridBackgrounColor3;
            var Delete = new TapGestureRecognizer();
            Delete.Tapped += async (s, e) =>
            {
                await TapEffects.ShowFadeEffect(s as View);
                // The tile leaves the screen and the attachment leaves the view model list;
                // nothing here goes to the server, so this only drops an attachment that has not
                // been saved yet.
                AttachMentsContainer.Children.Remove(imageGrid);
                ViewModel.ExpenseDetails.Attachments.Remove(at);
            };
            removeAttachment.GestureRecognizers.Add(Delete);

            // MimeType holds a dotted extension such as ".pdf", not a MIME type; the value is
            // lowercased so ".PDF" and ".pdf" pick the same tile.
            switch (at.MimeType.ToLower())
            {
                case ".pdf":

                    imageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                    imageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

                    Image Pdf = new Image();
                    Pdf.Source = "pdf_icon.png";
                    Pdf.HeightRequest = 50;
                    Pdf.WidthRequest = 50;
                    Pdf.VerticalOptions = LayoutOptions.CenterAndExpand;

                    Label Name = new Label()
                    {
                        Text = at.FileName,
                        TextColor = Color.White,
                        FontSize = 14
                    };
                    Name.VerticalOptions = LayoutOptions.CenterAndExpand;
                    Name.HorizontalTextAlignment = TextAlignment.Center;

                    Grid.SetRow(Pdf, 0);
                    Grid.SetRow(Name, 1);
                    // The remove label spans both rows and is bottom aligned, so it overlays the
                    // lower part of the tile rather than taking a row of its own.
                    Grid.SetRow(removeAttachment, 0);
                    Grid.SetRowSpan(removeAttachment, 2);

                    imageGrid.Children.Add(Pdf);
                    imageGrid.Children.Add(Name);
                    // Children added later draw on top, so the remove label is added last to stay
                    // above the icon and name.
                    imageGrid.Children.Add(removeAttachment);
                    AttachMentsContainer.Children.Add(imageGrid);

                    break;
                case ".docx":
                case ".doc":

                    imageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                    imageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

                    Icons iconWord = new Icons()
                    {

                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalTextAlignment = TextAlignment.Center,
                        Text = FontHelper.File_word
                    };

                    Label wordFileName = new Label()
                    {
                        Text = at.FileName,
                        TextColor = Color.White,
                        FontSize = 14
                    };
                    wordFileName.VerticalOptions = LayoutOptions.CenterAndExpand;
                    wordFileName.HorizontalTextAlignment = TextAlignment.Center;

                    Grid.SetRow(iconWord, 0);
                    Grid.SetRow(wordFileName, 1);
                    Grid.SetRow(removeAttachment, 0);
                    Grid.SetRowSpan(removeAttachment, 2);

                    imageGrid.Children.Add(iconWord);
                    imageGrid.Children.Add(wordFileName);
                    imageGrid.Children.Add(removeAttachment);
                    AttachMentsContainer.Children.Add(imageGrid);
                    break;
                case ".txt":

                    imageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                    imageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

                    Icons iconTXT = new Icons()
                    {
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalTextAlignment = TextAlignment.Center,
                        Text = FontHelper.File_txt
                    };

                    Label txtFileName = new Label()
                    {
                        Text = at.FileName,
                        TextColor = Color.White,
                        FontSize = 14
                    };

                    txtFileName.VerticalOptions = LayoutOptions.CenterAndExpand;
                    txtFileName.HorizontalTextAlignment = TextAlignment.Center;

                    Grid.SetRow(iconTXT, 0);
                    Grid.SetRow(txtFileName, 1);
                    Grid.SetRow(removeAttachment, 0);
                    Grid.SetRowSpan(removeAttachment, 2);

                    imageGrid.Children.Add(iconTXT);
                    imageGrid.Children.Add(txtFileName);
                    imageGrid.Children.Add(removeAttachment);
                    AttachMentsContainer.Children.Add(imageGrid);
                    break;
                case ".xlsx":

                    imageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                    imageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

                    Icons iconXls = new Icons()
                    {
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalTextAlignment = TextAlignment.Center,
                        Text = FontHelper.File_excel
                    };

                    Label xlsFileName = new Label()
                    {
                        Text = at.FileName,
                        TextColor = Color.White,
                        FontSize = 14
                    };

                    xlsFileName.VerticalOptions = LayoutOptions.CenterAndExpand;
                    xlsFileName.HorizontalTextAlignment = TextAlignment.Center;

                    Grid.SetRow(iconXls, 0);
                    Grid.SetRow(xlsFileName, 1);
                    Grid.SetRow(removeAttachment, 0);
                    Grid.SetRowSpan(removeAttachment, 2);

                    imageGrid.Children.Add(iconXls);
                    imageGrid.Children.Add(xlsFileName);
                    imageGrid.Children.Add(removeAttachment);
                    AttachMentsContainer.Children.Add(imageGrid);
                    break;
                case ".jpg":
                case ".jpeg":
                case ".png":

                    // The image branch swaps in a fresh Grid, so the tile built above is
                    // discarded; the remove tap handler captured the variable, not the object, so
                    // it removes this new grid from the container.
                    imageGrid = new Grid();
                    imageGrid.VerticalOptions = LayoutOptions.CenterAndExpand;
                    imageGrid.HeightRequest = 120;
                    imageGrid.WidthRequest = 120;
                    imageGrid.BackgroundColor = Colors.AttachmentGridBackgrounColor2;
                    imageGrid.RowSpacing = 0;

                    Image image = new Image
                    {
                        Source = ImageSource.FromFile(at.ClientPath),
                        ClassId = at.ClientPath,
                        HeightRequest = 120,
                        WidthRequest = 120,
                        BackgroundColor = Colors.AttachmentGridBackgrounColor2
                    };

                    // This tile adds no row definitions, so the image and the remove label share
                    // the single implicit row; the label sits on top of the image and aligns to
                    // the bottom by VerticalOptions.End.
                    imageGrid.Children.Add(image);
                    imageGrid.Children.Add(removeAttachment);
                    AttachMentsContainer.Children.Add(imageGrid);
                    break;
                default:

                    imageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                    imageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

                    Icons iconDefault = new Icons()
                    {
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalTextAlignment = TextAlignment.Center,
                        Text = FontHelper.File_default
                    };

                    Label dfFileName = new Label()
                    {
                        Text = at.FileName,
                        TextColor = Color.White,
                        FontSize = 14
                    };
                    dfFileName.VerticalOptions = LayoutOptions.CenterAndExpand;
                    dfFileName.HorizontalTextAlignment = TextAlignment.Center;

                    Grid.SetRow(iconDefault, 0);
                    Grid.SetRow(dfFileName, 1);
                    Grid.SetRow(removeAttachment, 0);
                    Grid.SetRowSpan(removeAttachment, 2);

                    imageGrid.Children.Add(iconDefault);
                    imageGrid.Children.Add(dfFileName);
                    imageGrid.Children.Add(removeAttachment);
                    AttachMentsContainer.Children.Add(imageGrid);
                    break;

            }

            var tapGestureRecognizer = new TapGestureRecognizer();
            // The tap handler is attached to the whole tile, so it exists for every branch,
            // including the default one.
            tapGestureRecognizer.Tapped += async (s, e) =>
            {
                ContentPage page = new ContentPage();

                if (at.MimeType.ToLower() == ".pdf")
                {
                    page = new PDFViewer(at.FileName, null, at.MimeType, at.FileName, at.ClientPath);
                    await Navigation.PushAsync(page);
                }
                else if (at.MimeType.ToLower() == ".docx" || at.MimeType.ToLower() == ".doc" || at.MimeType.ToLower() == ".txt" || at.MimeType.ToLower() == ".xlsx")
                {
                    IFileHelper fileHelper = DependencyService.Get<IFileHelper>();
                    // The file is written to the "Attachment" folder only the first time; after
                    // that the stored copy is reused, even if FileBase64Data has changed since.
                    bool exists = await fileHelper.ExistsAsync(at.FileName, "Attachment");
                    if (!exists)
                    {
                        MemoryStream file = Common.ConvertBase64StringToMemoryStream(at.FileBase64Data);
                        await DependencyService.Get<IFileViewer>().SaveFile("Attachment", at.FileName, file);
                    }

                    // The extension is read again from FileName, not MimeType, so the two checks
                    // below follow the file name even when the two disagree.
                    var ext = Path.GetExtension(at.FileName);

                    // On iOS, .xlsx and .docx go to PDFViewer with no stream, and the return skips
                    // the platform file viewer used further down.
                    if (Device.RuntimePlatform == "iOS")
                    {
                        if (ext.ToLower() == ".xlsx" || ext.ToLower() == ".docx")
                        {
                            page = new PDFViewer(at.FileName, null, ext.ToLower(), "", null);
                            await Navigation.PushAsync(page);
                            return;
                        }
                    }

                    if (ext.ToLower() == ".txt")
                    {
                        // The stream is opened only after the save above, so the file exists by
                        // the time it is read.
                        Stream fileStream = DependencyService.Get<IFileHelper>().GetFileStream(at.FileName, "Attachment");

                        page = new PDFViewer(at.FileName, fileStream, ext.ToLower(), "", null);
                        await Navigation.PushAsync(page);
                    }
                    else
                    {
                        await DependencyService.Get<IFileViewer>().OpenFile(at.FileName);
                    }

                }
                else
                {
                    page = new ContentPage
                    {
                        Content = new Image
                        {
                            Source = ImageSource.FromFile(at.ClientPath)
                        }
                    };
                    await Navigation.PushAsync(page);
                }
            };
            imageGrid.GestureRecognizers.Add(tapGestureRecognizer);
        }

        /// <summary>
        /// Renders a tile for each attachment in the view model list, in list order.
        /// </summary>
        private void ShowAllAttachments()
        {
            foreach (var at in ViewModel.ExpenseDetails.Attachments)
            {
                ShowAttachment(at);
            }
        }

        private void OnImagePickCancelled()
        {
            ImagePickerView.IsVisible = false;
        }
        private void OnImagePickCancelled2()
        {
            ImagePickerViewIOS.IsVisible = false;
        }
        public void Destroy()
        {
            ViewModel.Destroy();
        }

        /// <summary>
        /// Returns null when the key is not in the application resources; the casts to Color that
        /// use it will then throw.
        /// </summary>
        Object GetThemeColor(string key)
        {
            Application.Current.Resources.TryGetValue(key, out var value);
            return value;
        }

        /// <summary>
        /// Builds a card for each attachment already stored on the server; any exception is only
        /// logged, so the cards added before it stay on screen.
        /// </summary>
        void setAttachmentView(List<Attachement> ExpenseHistoryAttachement)
        {
            try
            {
                Color ColorLableTextColor = (Color)GetThemeColor("IconColor");
                Color ColorTextWhiteColor = (Color)GetThemeColor("LableTextWhiteColor");
                Color ColorPageSecondaryColor = (Color)GetThemeColor("PageSecondaryColor");
                Color ColorAttachmentFrameColor = (Color)GetThemeColor("AttachmentFrameColor");
                Color ColorListLoaderColor = (Color)GetThemeColor("ListLoaderColor");

                // This check comes after the theme colors are read, so a missing color key still
                // fails before a null list is handled.
                if (ExpenseHistoryAttachement == null) return;

                for (int j = 0; j < ExpenseHistoryAttachement.Count; j++)
                {
                    var Attachment = ExpenseHistoryAttachement[j];

                    // A null entry ends the loop with return, not continue, so no card is built
                    // for any attachment after it.
                    if (Attachment == null) return;

                    Frame card = new Frame
                    {
                        BorderColor = ColorAttachmentFrameColor,
                        HasShadow = false,
                        Padding = new Thickness(0, 0, 0, 0),
                        Margin = new Thickness(5, 5, 5, 5),
                        BackgroundColor = ColorPageSecondaryColor,
                        CornerRadius = 5
                    };

                    CurvedLayout view = new CurvedLayout
                    {
                        WidthRequest = 100,
                        Spacing = 5,
                        BackgroundColor = ColorPageSecondaryColor,
                        Padding = new Thickness(0, 0, 0, 0),
                        Margin = new Thickness(5, 5, 5, 5),
                        CurvedCornerRadius = 5,
                    };

                    view.Children.Add(new Label
                    {
                        Text = Attachment.AttachementName.Length > 20 ? Attachment.AttachementName.Substring(0, 20) + "..." : Attachment.AttachementName,
                        HorizontalTextAlignment = TextAlignment.Center,
                        Font = Style.FontSize_Details,
                        TextColor = ColorTextWhiteColor
                    });

                    Grid grid = new Grid
                    {
                        HeightRequest = 35,
                        HorizontalOptions = LayoutOptions.Center,
                    };
                    Icons icn = new Icons
                    {
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalTextAlignment = TextAlignment.Center,
                    };
                    // The extension comes straight from the name with no lowercasing, so ".PDF" or
                    // ".JPG" falls through to the default icon.
                    switch (System.IO.Path.GetExtension(Attachment.AttachementName))
                    {
                        case ".pdf":
                            icn.Text = FontHelper.File_pdf;
                            icn.TextColor = ColorTextWhiteColor;
                            break;
                        case ".jpg":
                            icn.Text = FontHelper.File_img;
                            icn.TextColor = ColorTextWhiteColor;
                            break;
                        case ".png":
                            icn.Text = FontHelper.File_img;
                            icn.TextColor = ColorTextWhiteColor;
                            break;
                        case ".bmp":
                            icn.Text = FontHelper.File_img;
                            icn.TextColor = ColorTextWhiteColor;
                            break;
                        case ".txt":
                            icn.Text = FontHelper.File_txt;
                            icn.TextColor = ColorTextWhiteColor;
                            break;
                        case ".jpeg":
                            icn.Text = FontHelper.File_img;
                            icn.TextColor = ColorTextWhiteColor;
                            break;
                        case ".docx":
                            icn.Text = FontHelper.File_word;
                            icn.TextColor = ColorTextWhiteColor;
                            break;

                        case ".xlsx":
                            icn.Text = FontHelper.File_excel;
                            icn.TextColor = ColorTextWhiteColor;
                            break;
                        default:
                            icn.Text = FontHelper.File_default;
                            icn.TextColor = ColorTextWhiteColor;
                            break;
                    }


                    icn.FontSize = 25;
                    grid.Children.Add(icn);

                    ActivityIndicator progressItem = new ActivityIndicator
                    {
                        WidthRequest = 30,
                        HeightRequest = 30,
                        Color = ColorListLoaderColor,
                        IsRunning = false,
                        IsVisible = false,
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center,
                    };

                    // The spinner shares the single grid cell with the icon and starts hidden and
                    // stopped.
                    grid.Children.Add(progressItem);

                    view.Children.Add(grid);

                    view.Children.Add(new Label
                    {
                        Text = "view",
                        HorizontalTextAlignment = TextAlignment.Center,
                        TextColor = ColorLableTextColor,
                        VerticalOptions = LayoutOptions.End,
                    });

                    Label removeAttachment = new Label()
                    {
                        TextColor = Color.White,
                    };

                    removeAttachment.HorizontalOptions = LayoutOptions.FillAndExpand;
                    removeAttachment.HorizontalTextAlignment = TextAlignment.Center;
                    removeAttachment.VerticalOptions = LayoutOptions.End;
                    removeAttachment.VerticalTextAlignment = TextAlignment.Center;
                    removeAttachment.Text = JalveTo.Resources.Constants.Remove;
                    removeAttachment.HeightRequest = 40;
                    removeAttachment.BackgroundColor = Colors.AttachmentGridBackgrounColor3;
                    var Delete = new TapGestureRecognizer();
                    Delete.Tapped += async (s, e) =>
                    {
                        bool confirm = await DisplayAlert("Alert", "Do you want to delete this attachment ?", "Yes", "NO");
                        if (confirm)
                        {
                            string attachname = Attachment.AttachementName;
                            // Deletion goes through the server first; the card and the list entry
                            // are removed only after it reports success.
                            bool isdeleted = await ViewModel.DeleteAttachment(ViewModel.Expenseheader, attachname);

                            if (isdeleted)
                            {

                                // A successful call can still carry an error text in
                                // App.ExpMessage; the card is removed only when that text is
                                // empty.
                                if (string.IsNullOrEmpty(App.ExpMessage))
                                {
                                    await Application.Current.MainPage.DisplayAlert("Alert", "The attachment  " + attachname + "  is deleted", "OK");

                                    // The alert is awaited first, so the fade and the removal run
                                    // only after the user dismisses it.
                                    await TapEffects.ShowFadeEffect(s as View);
                                    ViewModel.ExpenseDetails.H_Attachments.Remove(Attachment);
                                    AttachmentsView.Children.Remove(card);
                                }
                                else
                                {
                                    await Application.Current.MainPage.DisplayAlert("Error", App.ExpMessage, "OK");
                                }
                                // App.ExpMessage is shared state, so it is cleared after each
                                // delete attempt, or a stale error would block the next delete.
                                App.ExpMessage = "";

                            }
                            else
                            {
                                await DisplayAlert("Alert", "Some error occured. This attachment is not deleted ", "OK");
                            }
                        }
                    };
                    removeAttachment.GestureRecognizers.Add(Delete);
                    view.Children.Add(removeAttachment);


                    var tapGestureRecognizer = new TapGestureRecognizer();
                    tapGestureRecognizer.Tapped += (s, e) =>
                    {
                        // The name goes to OpenAttachment together with the sender, which is the
                        // tapped layout.
                        OpenAttachment(s, Attachment.AttachementName);
                    };
                    view.GestureRecognizers.Add(tapGestureRecognizer);


                    card.Content = view;
                    // Cards are added in list order, so the screen keeps the order of
                    // ExpenseHistoryAttachement.
                    AttachmentsView.Children.Add(card);




                }



            }
            catch (Exception ex)
            {
                Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "ExpenseDetailPage_attachment", "");
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Plugin.Permissions.Abstractions;
using JalveTo.Models;
using JalveTo.Resources;
using JalveTo.Services;
using JalveTo.Services.DependencyServices;
using JalveTo.Tasks;
using JalveTo.ViewModels;
using Xamarin.Forms;

namespace JalveTo.Views
{
    public partial class ExpenseDetailPage : ContentPage, IDestructible
    {
        #region open attachments
        /// <summary>
        /// Function call to open an attachment.
        /// </summary>
        /// <param name="sender">Clicked element.</param>
        /// <param name="filename">File name.</param>
        async void OpenAttachment(object sender,string filename)
        {
            // Shows a busy spinner and disables the tapped card while the file loads. The finally
            // block always re-enables it, including after an early return or a caught exception.
            try
            {
                StackLayout click = sender as StackLayout;
                click.IsEnabled = false;
                // This depends on the card's layout order. The sender's second child must be a
                // Grid, and that Grid's second child must be the ActivityIndicator. Reordering the
                // children will break this cast.
                var spinner = (((click.Children[1] as Grid).Children[1]) as ActivityIndicator);
                spinner.IsVisible = true;
                spinner.IsRunning = true;
                //if it already exists in cache,then directly open it
                string oldfile = filename;
                // Whitespace is stripped to form the cache name, so "my receipt.pdf" is cached as
                // "myreceipt.pdf". The original name is still used to fetch from the server.
                filename = Regex.Replace(filename, @"\s", "");
                // The download is skipped when the whitespace-free copy already exists under
                // "Attachment".
                if (! await DependencyService.Get<IFileHelper>().ExistsAsync(filename, "Attachment"))
                {
                    // A null result means the server returned nothing. The user is told and the
                    // method returns. The spinner is hidden here because the finally block only
                    // re-enables the card.
                    Attachment att = await this.ViewModel.GetAttachmentStream(oldfile);
                    if (att == null)
                    {
                        spinner.IsVisible = false;
                        spinner.IsRunning = false;
                        await DisplayAlert("Error", "Unable to retrieve the file","Ok");
                        return;
                    }
                    // Attachment data arrives as Base64 and is decoded to a stream before being
                    // written to the cache.
                    MemoryStream att_stream = Tasks.Common.ConvertBase64StringToMemoryStream(att.Data);
                    await DependencyService.Get<IFileViewer>().SaveFile("Attachment", filename, att_stream);
                }
                // A copy may exist under the original name with spaces. It is deleted so only the
                // stripped name stays cached. This runs only when stripping changed the name.
                if (oldfile != filename)
                {
                    if (await DependencyService.Get<IFileHelper>().ExistsAsync(oldfile, "Attachment"))
                        await DependencyService.Get<IFileHelper>().DeleteFileAsync(oldfile, "Attachment");
                }

                // Every branch below compares the extension in lower case, so ".PDF" and ".pdf"
                // are handled the same.
                string Extension = System.IO.Path.GetExtension(filename);

                // ios always retrieves file as stream but does not support xlsx & docx,
                // whereas android supports file path but doesnot support streams in excel
                if (Device.RuntimePlatform == "iOS")
                {
                    // On iOS, Office files are handed to the viewer by name with no stream. This
                    // branch returns before the switch.
                    if (Extension.ToLower() == ".xlsx" || Extension.ToLower() == ".docx" || Extension.ToLower() == ".doc")
                    {
                        spinner.IsVisible = false;
                        spinner.IsRunning = false;
                        await Navigation.PushAsync(new PDFViewer(filename,null, Extension.ToLower()));
                        return;
                    }
                }
                switch (Extension.ToLower())
                {
                    // Text and image files are passed to the built-in viewer as an open stream
                    // over the cached file.
                    case ".txt":
                    case ".jpg":
                    case ".png":
                    case ".jpeg":
                        Stream FileStreamData = DependencyService.Get<IFileHelper>().GetFileStream(filename, "Attachment");
                        spinner.IsVisible = false;
                        spinner.IsRunning = false;
                        await Navigation.PushAsync(new PDFViewer(filename, FileStreamData, Extension.ToLower()));
                        break;
                    // PDFs are opened by file name only, with no stream.
                    case ".pdf":
                        spinner.IsVisible = false;
                        spinner.IsRunning = false;
                        await Navigation.PushAsync(new PDFViewer(filename, null, Extension.ToLower()));
                        break;
                    // Every other type is opened in an external app, which needs storage
                    // permission first. Without it the user only sees an alert.
                    default:

                        Permissions_Storage permission_storage = new Permissions_Storage();


                        var CheckPermissionStatus = await permission_storage.CheckPermission();
                        if (CheckPermissionStatus == PermissionStatus.Granted)
                            await DependencyService.Get<IFileViewer>().OpenFile(filename);
                        else
                            await DisplayAlert("Alert", "Please give storage access to view file", "OK");
                        break;
                }
            }
            catch (Exception ex)
            {
                return;
            }
            finally
            {
                // Re-enabling here means a failed open never leaves the card permanently
                // untappable.
                StackLayout click = sender as StackLayout;
                click.IsEnabled = true;
            }
        }
        #endregion

        #region show attachments
        /// <summary>
        /// Builds one card for an attachment and appends it to AttachMentsContainer. If any step
        /// throws, the error is logged and no card is added.
        /// </summary>
        private void ShowAttachment(ExpenseAttachment at)
        {
            try
            {
                // Theme colours are resolved before the null check, so a missing theme key fails
                // even for a null attachment.
                var IconColor = (Color)GetThemeColor("IconColor");
                var TextColor = (Color)GetThemeColor("LableTextWhiteColor");
                var AttachmentFrameColor = (Color)GetThemeColor("PageSecondaryColor");
                var AttachmentColor = (Color)GetThemeColor("AttachmentFrameColor");
                var ListcompaniescolorLoader = (Color)GetThemeColor("ListLoaderColor");
                if (at == null)
                    return;
                var Attachment = at;
                var card = new Frame()
                {
                    BorderColor= AttachmentColor,
                    HasShadow = false,
                    Padding = new Thickness(0, 0, 0, 0),
                    Margin = new Thickness(5, 5, 5, 5),
                    BackgroundColor = AttachmentFrameColor,
                    CornerRadius = 5,
                };
                CurvedLayout curvedLayout = new CurvedLayout
                {
                    WidthRequest = 100,
                    HeightRequest = 130,
                    Spacing = 10,
                    BackgroundColor = AttachmentFrameColor,
                    Padding = new Thickness(0, 0, 0, 0),
                    Margin = new Thickness(5, 5, 5, 5),
                    CurvedCornerRadius = 5,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                Grid FileRightGrid = new Grid
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    HeightRequest = 130
                };
                Label RemoveIcon = new Label
                {
                    TextColor = Xamarin.Forms.Color.White,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.End,
                    VerticalTextAlignment = TextAlignment.Center,
                    Text = Constants.Remove,
                    HeightRequest = 40,
                    BackgroundColor = Colors.AttachmentGridBackgrounColor3
                };
                TapGestureRecognizer RemoveTap = new TapGestureRecognizer();
                // The handler captures this card and this attachment, so Remove drops exactly this
                // card from the view and its entry from the view model.
                RemoveTap.Tapped += async (s, e) =>
                {
                    await TapEffects.ShowFadeEffect(s as View);
                    AttachMentsContainer.Children.Remove(card);
                    ViewModel.ExpenseDetails.Attachments.Remove(Attachment);
                };
                RemoveIcon.GestureRecognizers.Add(RemoveTap);

                var IconsGrid = new Grid
                {
                    HeightRequest = 35,
                    HorizontalOptions = LayoutOptions.Center
                };
                Icons Icon = new Icons
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0, 0, 0, 10),
                    HorizontalTextAlignment = TextAlignment.Center
                };
                var spinner = new ActivityIndicator
                {
                    WidthRequest = 30,
                    HeightRequest = 30,
                    Color = ListcompaniescolorLoader,
                    IsVisible = false,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                // The extension is read from MimeType, not FileName. A value such as ".PDF"
                // becomes ".pdf". A MimeType with no dot yields an empty extension and falls to
                // the default case.
                switch (System.IO.Path.GetExtension(Attachment.MimeType.ToLower()))
                {
                    case ".pdf":
                        Icon.FontSize = 25;
                        Icon.Text = FontHelper.File_pdf;
                        Icon.TextColor = TextColor;
                        IconsGrid.Children.Add(Icon);
                        // The icon and spinner share a cell in IconsGrid. The spinner stays hidden
                        // until an open is in progress.
                        IconsGrid.Children.Add(spinner);
                        FileRightGrid.Children.Add(new Label
                        {
                            VerticalOptions = LayoutOptions.StartAndExpand,
                            Text = Attachment.FileName + "...",
                            HorizontalTextAlignment = TextAlignment.Center,
                            Font = Style.FontSize_Details,
                            TextColor = TextColor
                        });
                        // The label, icon grid and remove bar are added in this order; the Grid's
                        // second child must be IconsGrid for the spinner lookup in OpenAttachment.
                        FileRightGrid.Children.Add(IconsGrid);
                        FileRightGrid.Children.Add(RemoveIcon);
                        curvedLayout.Children.Add(FileRightGrid);
                        break;
                    case ".jpg":
                    case ".png":
                    case ".jpeg":

                        // Images preview straight from the local ClientPath. ClassId keeps that
                        // path on the view.
                        Image Image = new Image
                        {
                            Source = Xamarin.Forms.ImageSource.FromFile(Attachment.ClientPath),
                            ClassId = at.ClientPath,
                            BackgroundColor = Colors.AttachmentGridBackgrounColor2,
                            Aspect=Aspect.AspectFill
                        };
                        FileRightGrid.Children.Add(Image);
                        FileRightGrid.Children.Add(RemoveIcon);
                        curvedLayout.Children.Add(FileRightGrid);
                        break;
                    case ".txt":
                        // Non-PDF file cards place the label, icons and remove bar directly in the
                        // curved layout, without the inner Grid.
                        curvedLayout.Children.Add(new Label
                        {
                            Text = Attachment.FileName + "...",
                            HorizontalTextAlignment = TextAlignment.Center,
                            Font = Style.FontSize_Details,
                            TextColor = TextColor
                        });
                        Icon.FontSize = 25;
                        Icon.Text = FontHelper.File_txt;
                        Icon.TextColor = TextColor;
                        IconsGrid.Children.Add(Icon);
                        IconsGrid.Children.Add(spinner);
                        curvedLayout.Children.Add(IconsGrid);
                        curvedLayout.Children.Add(RemoveIcon);
                        break;
                    case ".docx":
                        curvedLayout.Children.Add(new Label
                        {
                            Text = Attachment.FileName + "...",
                            HorizontalTextAlignment = TextAlignment.Center,
                            Font = Style.FontSize_Details,
                            TextColor = TextColor
                        });
                        Icon.FontSize = 25;
                        IconsGrid.Children.Add(Icon);
                        Icon.Text = FontHelper.File_word;
                        Icon.TextColor = TextColor;
                        IconsGrid.Children.Add(spinner);
                        curvedLayout.Children.Add(IconsGrid);
                        curvedLayout.Children.Add(RemoveIcon);
                        break;
                    case ".xlsx":
                        curvedLayout.Children.Add(new Label
                        {
                            Text = Attachment.FileName + "...",
                            HorizontalTextAlignment = TextAlignment.Center,
                            Font = Style.FontSize_Details,
                            TextColor = TextColor
                        });
                        Icon.FontSize = 25;
                        Icon.Text = FontHelper.File_excel;
                        Icon.TextColor = TextColor;
                        IconsGrid.Children.Add(Icon);
                        IconsGrid.Children.Add(spinner);
                        curvedLayout.Children.Add(IconsGrid);
                        curvedLayout.Children.Add(RemoveIcon);
                        break;
                    default:
                        curvedLayout.Children.Add(new Label
                        {
                            Text = Attachment.FileName + "...",
                            HorizontalTextAlignment = TextAlignment.Center,
                            Font = Style.FontSize_Details,
                            TextColor = TextColor
                        });
                        Icon.FontSize = 25;
                        Icon.Text = FontHelper.File_default;
                        Icon.TextColor = TextColor;
                        IconsGrid.Children.Add(spinner);
                        IconsGrid.Children.Add(Icon);
                        curvedLayout.Children.Add(IconsGrid);
                        curvedLayout.Children.Add(RemoveIcon);
                        break;
                }

                TapGestureRecognizer OpenInfo = new TapGestureRecognizer();
                // This tap handler opens the attachment from data already held on the model, not
                // from the server.
                OpenInfo.Tapped += async (s, e) =>
                {
                    ContentPage Page;
                    // MimeType is compared as a whole value here, so only an exact ".pdf",
                    // ignoring case, takes the PDF path.
                    if (at.MimeType.ToLower() == ".pdf")
                        Page = new PDFViewer(at.FileName, null, at.MimeType, at.FileName, at.ClientPath);
                    else
                    {
                        // Document types are cached from the in-memory Base64 data under the
                        // unmodified FileName, without stripping whitespace.
                        if (at.MimeType.ToLower() == ".docx" || at.MimeType.ToLower() == ".doc" || at.MimeType.ToLower() == ".txt" || at.MimeType.ToLower() == ".xlsx")
                        {
                            if (!await DependencyService.Get<IFileHelper>().ExistsAsync(at.FileName, "Attachment"))
                            {
                                var att = Tasks.Common.ConvertBase64StringToMemoryStream(at.FileBase64Data);
                                await DependencyService.Get<IFileViewer>().SaveFile("Attachment", at.FileName, att);
                            }
                            string Extension = System.IO.Path.GetExtension(at.FileName);

                            // ios always retrieves file as stream but does not support xlsx & docx,
                            // whereas android supports file path but doesnot support streams in excel
                            if (Device.RuntimePlatform == "iOS")
                            {
                                // On iOS, .xlsx and .docx go to the viewer by name and return
                                // early.
                                if (Extension.ToLower() == ".xlsx" || Extension.ToLower() == ".docx")
                                {
                                    await Navigation.PushAsync(new PDFViewer(at.FileName, null, Extension.ToLower()));
                                    return;
                                }
                            }
                            // Text files go to the built-in viewer as a stream. Other document
                            // types open in an external app.
                            if (Extension.ToLower() == ".txt")
                            {
                                Stream FileStreamData = DependencyService.Get<IFileHelper>().GetFileStream(at.FileName, "Attachment");
                                await Navigation.PushAsync(new PDFViewer(at.FileName, FileStreamData, Extension.ToLower()));
                            }
                            else
                                await DependencyService.Get<IFileViewer>().OpenFile(at.FileName);
                            // Returning here skips the final PushAsync, because document types
                            // have already been shown.
                            return;
                        }
                        // Anything not handled above is treated as an image and shown from
                        // ClientPath.
                        Page = new ShowImagePage(at.ClientPath);
                    }
                    await Navigation.PushAsync(Page);
                };
                curvedLayout.GestureRecognizers.Add(OpenInfo);
                card.Content = curvedLayout;
                // The card is added to the page only after its content and tap handlers are fully
                // set up.
                this.AttachMentsContainer.Children.Add(card);
            }

            catch (Exception ex)
            {
                // Failures are logged under this method's tag and the card is dropped without
                // telling the user.
                Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "ExpenseDetailPage_showattachment", "");
                return;
            }
        }
        #endregion
    }
}

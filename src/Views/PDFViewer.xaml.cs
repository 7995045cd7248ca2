/*
 * Shows an attached file in a way chosen by its type. PDF and Office types are loaded into the
 * XAML web viewer by file path, plain text is read into a generated label layout, and images are
 * shown in a generated image layout. Link taps in the viewer are routed by Viewer_Navigating. PDF
 * links go to ViewPDFAsync, which refetches the file as base64, saves it over Pdf_file.pdf and
 * pushes a new PDFViewer on it; other links open in DisplayWebView. The static currentUrl is
 * shared by both navigation handlers and by ViewPDFAsync, which fetches from it.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.Services.DependencyServices;
using JalveTo.Tasks;
using JalveTo.ViewModels;
using JalveTo.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo.Views
{
    [XamlCompilationAttribute(XamlCompilationOptions.Compile)]
    public partial class PDFViewer
    {
        /// <summary>
        /// Static, so it is shared by every PDFViewer on the navigation stack, and each navigation
        /// overwrites it.
        /// </summary>
        public static string currentUrl = "";
        /// <summary>
        /// Null until the constructor sets BindingContext, or whenever BindingContext is not a
        /// PdfViewerViewModel.
        /// </summary>
        public PdfViewerViewModel vm => BindingContext as PdfViewerViewModel;

        /// <summary>
        /// stream is read only for text and image types. For document types a null fileUri is
        /// resolved from filename inside the Attachment folder.
        /// </summary>
        public PDFViewer(string filename, Stream stream, string type, string sTitle = "", string fileUri = null)
        {
            InitializeComponent();
            // Runs before BindingContext is set, so PresentView must not use vm. For text and
            // image types it replaces Content entirely, so the XAML viewer is no longer on screen.
            PresentView(filename, stream, type, fileUri);
            BindingContext = new PdfViewerViewModel();
            this.viewer.Navigating += Viewer_Navigating;
            if (!string.IsNullOrEmpty(sTitle))
            {
                NavigationBar.Title = sTitle;
                this.Title = sTitle;
            }
        }

        /// <summary>
        /// Runs fire-and-forget from OnAppearing, which returns before the document is fetched and
        /// saved.
        /// </summary>
        private async void GetTravelPolicy()
        {
            TravelViewModel obj = new TravelViewModel();
            // Cleared before the first await, so another OnAppearing during the fetch does not
            // start a second save.
            App.Travel_from_ms = string.Empty;
            var base64String = await obj.GetTraveldoc();
            MemoryStream currentFileStream = Tasks.Common.ConvertBase64StringToMemoryStream(base64String);
            await DependencyService.Get<IFileViewer>().SaveFile("Attachment", "TravelPolicyDoc.pdf", currentFileStream);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Acts only when App.Travel_from_ms holds this exact marker string, which
            // GetTravelPolicy then clears.
            if (App.Travel_from_ms == "Travelfrom_ms")
            {
                GetTravelPolicy();
            }

        }
        private object GetThemeColor(string key)
        {
            Application.Current.Resources.TryGetValue(key, out var primary);
            return primary;
        }
        private void PresentView(string filename, Stream stream, string type, string fileUri = null)
        {
            try
            {
                // If the resource key is missing, primary is null and the unboxing cast throws.
                // The catch below logs it, and the page keeps its XAML content.
                var primary = (Color)GetThemeColor("LabelBrandColor");
                // Matching is exact and case-sensitive. A type such as ".PDF", or any unlisted
                // type, changes nothing, and the viewer gets no Uri.
                switch (type)
                {
                    case ".xlsx":
                    case ".docx":
                    case ".doc":
                    case ".pdf":
                    case "application/pdf":
                    case "application/doc":
                    case "application/docx":
                    case "application/msword":
                    case "application/vnd.openxmlformats-officedocument.wordprocessingml.document":
                        // A caller-supplied fileUri is used as given; only a null one is built
                        // from filename.
                        if (fileUri == null)
                            fileUri = DependencyService.Get<IFileHelper>().GetFilePath(filename, "Attachment");
                        viewer.Uri = fileUri;
                        break;
                    case ".txt":
                        var scrollView = new ScrollView();
                        var grid = new Grid();
                        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

                        var content = new Grid();
                        content.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                        content.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                        content.Padding = new Thickness(15, 15, 15, 15);
                        var navigation = new CustomNavigationBar();
                        // Reads the entire stream into memory. A null stream throws here, and the
                        // exception is logged by the catch below.
                        var text = new StreamReader(stream).ReadToEnd();
                        content.Children.Add(new Label
                        {
                            Text = filename,
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            FontAttributes = FontAttributes.Bold,
                            TextColor = primary,
                            Margin = new Thickness(0, 10, 0, 0)
                        }, 0, 0);
                        // The plain string is converted to a FormattedString by implicit
                        // conversion.
                        content.Children.Add(new Label
                        {
                            FormattedText = text,
                            HorizontalOptions = LayoutOptions.Center,
                            VerticalOptions = LayoutOptions.Start
                        }, 0, 1);

                        grid.Children.Add(navigation, 0, 0);
                        grid.Children.Add(scrollView, 0, 1);
                        scrollView.Content = content;
                        Content = grid;
                        break;
                    case ".png":
                    case ".jpg":
                    case ".jpeg":
                        // Three rows, from top to bottom: the navigation bar, the filename label
                        // and the image.
                        var outer = new Grid();
                        outer.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                        outer.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                        outer.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

                        outer.Padding = new Thickness(15, 15, 15, 15);
                        // The negative margin cancels the 15-unit padding of outer, so the bar
                        // reaches the page edges.
                        var nav = new CustomNavigationBar
                        {
                            Margin = new Thickness(-15)
                        };
                        var image = new Image
                        {
                            HorizontalOptions = LayoutOptions.Center,
                            VerticalOptions = LayoutOptions.Start,
                            Aspect = Aspect.AspectFit,
                            Source = ImageSource.FromStream(() => stream)
                        };
                        outer.Children.Add(nav, 0, 0);
                        outer.Children.Add(new Label
                        {
                            Text = filename,
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            FontAttributes = FontAttributes.Bold,
                            TextColor = primary,
                            Margin = new Thickness(0, 10, 0, 0)
                        }, 0, 1);
                        outer.Children.Add(image, 0, 2);
                        Content = outer;
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any failure while building a layout is logged, and the page keeps whatever
                // Content it already had.
                Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "PDFViewer", "");
            }
        }

        private void Viewer_Navigating(object sender, WebNavigatingEventArgs e)
        {
            // Recorded before the checks, because ViewPDFAsync fetches from currentUrl rather than
            // from its argument.
            currentUrl = e.Url;
            if (Path.GetExtension(currentUrl) == ".pdf")
            {
                // e.Cancel stays false here, so the viewer also carries on with the PDF navigation
                // itself.
                App.fromWebPage = false;
                // Skips the handbook viewer URL and the saved Pdf_file.pdf, so this page loading its
                // own PDF does not fetch and push another copy of itself.
                if (currentUrl != "file:///android_asset/pdfjs/web/viewer.html?file=file:///data/user/0/com.example.jalveto/files/Attachment/PM_Handbook.pdf"
                    && !currentUrl.EndsWith("/Attachment/Pdf_file.pdf"))
                    ViewPDFAsync(currentUrl);
            }
            else
            {
                // The push is not awaited. Cancelling keeps the viewer on its current page, while
                // fromWebPage records that a web page was opened.
                Navigation.PushAsync(new DisplayWebView(currentUrl));
                App.fromWebPage = true;
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Acts only when the URL differs from currentUrl. A URL already recorded by
        /// Viewer_Navigating is therefore not fetched a second time.
        /// </summary>
        public void OnNavigatedHandlerAsync(object sender, WebNavigatedEventArgs args)
        {
            if (args.Url != currentUrl)
            {
                currentUrl = args.Url;
                if (Path.GetExtension(currentUrl) == ".pdf")
                {
                    if (currentUrl != "file:///android_asset/pdfjs/web/viewer.html?file=file:///data/user/0/com.example.jalveto/files/Attachment/PM_Handbook.pdf")
                        ViewPDFAsync(currentUrl);
                }
            }
        }

        /// <summary>
        /// The url argument is not read; the fetch uses currentUrl. Every caller shown passes
        /// currentUrl, so the two agree.
        /// </summary>
        public async Task ViewPDFAsync(string url)
        {
            // Set to true unconditionally before the fetch.
            App.IsNetOn = true;
            try
            {
                // Awaited, so the old Pdf_file.pdf is gone before the existence check below.
                if (await DependencyService.Get<IFileHelper>().ExistsAsync("Pdf_file.pdf", "Attachment"))
                    await DependencyService.Get<IFileHelper>().DeleteFileAsync("Pdf_file.pdf", "Attachment");
                // Normally false after the delete above, so the file is refetched on every call.
                // If the delete failed, the old copy is shown instead.
                var getIsExists = await DependencyService.Get<IFileHelper>().ExistsAsync("Pdf_file.pdf", "Attachment");
                if (!getIsExists)
                {
                    string data = await vm.getPdfFile(currentUrl);
                    // A null result means the view model returned no file. The user is alerted,
                    // and no page is pushed.
                    if (data == null)
                    {
                        await DisplayAlert("Error", "Unable to retrieve the file", "Ok");
                        return;
                    }
                    MemoryStream currentFileStream = Tasks.Common.ConvertBase64StringToMemoryStream(data);
                    await DependencyService.Get<IFileViewer>().SaveFile("Attachment", "Pdf_file.pdf", currentFileStream);
                }
                // The new page gets a null stream and type ".pdf", so PresentView resolves
                // Pdf_file.pdf in Attachment for the viewer. Its title is always "PM HandBook",
                // whatever the link was.
                await Navigation.PushAsync(new PDFViewer("Pdf_file.pdf", null, ".pdf", "PM HandBook"));
            }
            catch (Exception ex)
            {
                // Exceptions are only logged. Unlike the null-data case, the user sees no alert.
                Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "PDFViwer_view", "");
            }
        }

        /// <summary>
        /// Deletes the shared Pdf_file.pdf if present. Being async void, it cannot be awaited, so
        /// callers cannot know when the delete has finished.
        /// </summary>
        public async void deleteCurrentFileAsync()
        {
            var getIsExists = await DependencyService.Get<IFileHelper>().ExistsAsync("Pdf_file.pdf", "Attachment");
            if (getIsExists)
            {
                await DependencyService.Get<IFileHelper>().DeleteFileAsync("Pdf_file.pdf", "Attachment");
            }
        }
    }
}

using System;
using System.CodeDom.Compiler;
using System.Globalization;
using Rg.Plugins.Popup.Services;
using JalveTo.Helper;
using JalveTo.Messages;
using JalveTo.Models;
using JalveTo.Resources;
using JalveTo.Views.ViewUtilities;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Xamarin.Forms.Application;
using System.Collections.Generic;
using JalveTo.Tasks;
using JalveTo.Models.APIRequestResponse.Response;
using System.IO;
using JalveTo.ViewModels;
using JalveTo.Services.DependencyServices;
using System.Text.RegularExpressions;
using Plugin.Permissions.Abstractions;
using JalveTo.Services;
using System.ComponentModel;
using Rg.Plugins.Popup.Extensions;
using JalveTo.Views.Controls;
using JalveTo.Views.ViewUtilities.Converter;
using Colors = JalveTo.Resources.Colors;
using IFileHelper = JalveTo.Services.DependencyServices.IFileHelper;

namespace JalveTo.Views
{
    /// <summary>
    /// Represent the expense detail view
    /// </summary>
    ///
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpenseDetailPage : ContentPage, IDestructible
    {
        #region Private variables

        private FilePicker _filePicker;
        private FileHelper _fileHelper;
        private IViewMessages _viewMessages;
        #endregion

        #region Private fields
        private string sheetID;
        private double OldAmount = 0;
        private bool isFirstTime;
        #endregion Private fields

        #region Bindable Properties
        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private Controls.PickerFieldValueGrid pickerLocation;

        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private Controls.PickerFieldValueGrid Project;

        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private Controls.PickerFieldValueGrid ApproverIDEntry;

        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private Controls.DateFieldValueGrid datePicker;

        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private Controls.PickerFieldValueGrid pickerExpensType;
        
        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private Controls.EntryFieldValueGrid entryDescription;
        
        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private Controls.PickerFieldValueGrid pickerPayment;

        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private Controls.CurrencyFieldValueGrid pickerCurrency;
        
        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private Controls.EntryFieldValueGrid ExchangeRate;

        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private Grid ExchangeAmount;

        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private Controls.PickerFieldValueGrid pickerInvoice;

        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private CurvedLayout AttachmentsView;

        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private StackLayout AttachMentsContainer;

        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private Grid ImagePickerView;

        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private Controls.ScanOptionSelector ImageSelector;
        
        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private Grid ImagePickerViewIOS;
        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private Controls.ScanOptionSelector ImageSelectorIOS;

        #endregion

        #region Public Events

        public event Action<ExpenseDetails> OnSave;

        #endregion Public Events

        #region Bindable Properties

        private ViewModels.ExpenseDetailPageViewModel ViewModel => BindingContext as ViewModels.ExpenseDetailPageViewModel;

        #endregion

        #region Constructor

        /// <summary>
        /// Page for expense detail editing
        /// </summary>
        public ExpenseDetailPage(ExpenseDetails expense, ExpenseTicket ExpenseHeader, FilePickedResult fileresults, bool isReadOnly = false,bool ismodified=false)
        {

            InitializeComponent();
            isFirstTime = true;

            NavigationPage.SetBackButtonTitle(this, "");

            BindingContext = new ViewModels.ExpenseDetailPageViewModel(expense,ExpenseHeader, isReadOnly,ismodified);

            Title = Constants.ExpenseDetails;
            _filePicker = new FilePicker();
            _fileHelper = new FileHelper();
            _viewMessages = new ViewMessages();
            ShowAllAttachments();
            setAttachmentView(ViewModel.ExpenseDetails.H_Attachments);
            if (fileresults != null && !string.IsNullOrEmpty(fileresults.Base64String))
            {
                var Base64String = fileresults.Base64String;
                var bytes = 0;
                if (!string.IsNullOrEmpty(Base64String))
                {
                    bytes = System.Convert.FromBase64String(Base64String).Length;
                }

                var mb = (float)bytes / (float)(1024 * 1024);
                if (mb <= 4)
                {
                    var ClientPath = fileresults.Info.FullName;
                    var attachment = new ExpenseAttachment
                    {
                        FileBase64Data = fileresults.Base64String,
                        FileName = fileresults.FullName,
                        ExpenseID = ViewModel.ExpenseDetails.ID.ToString(),
                        Name = fileresults.Info.Name,
                        ClientPath = ClientPath,
                        MimeType = fileresults.Info.Extension
                    };
                    if (App.isattach)
                    {
                        ViewModel.ExpenseDetails.Attachments.Add(attachment);
                    }
                    App.isattach = false;
                    ShowAttachment(attachment);
                }
            }
            
                if (expense != null && !string.IsNullOrEmpty(expense.Date))
                {
                    try
                    {
                    DateTime date;    
                    DateTimeFormatInfo dtInfo=new DateTimeFormatInfo();
                        dtInfo.DateSeparator = "/";
                    try
                    {
                    if (DateTime.TryParseExact(expense.Date,
                        "dd/MM/yyyy", dtInfo,System.Globalization.DateTimeStyles.AllowWhiteSpaces, out date))
                        {
                            DateTime.TryParse(DateTime.ParseExact(expense.Date, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture).ToString("yyyy-MM-dd"), out date);
                        }
                        else if (DateTime.TryParseExact(expense.Date,
                           "MM/dd/yyyy", dtInfo, System.Globalization.DateTimeStyles.AllowWhiteSpaces, out date))
                        {
                            DateTime.TryParse(DateTime.ParseExact(expense.Date, "MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture).ToString("yyyy-MM-dd"), out date);
                        }
                        else
                        {
                            DateTime.TryParse(expense.Date, out date);
                        }
                        
                    }
                    catch(Exception ex)
                    {
                        if(DateTime.TryParseExact(expense.Date,
                        "MM/dd/yyyy", dtInfo, System.Globalization.DateTimeStyles.AllowWhiteSpaces, out date))
                        {
                            DateTime.TryParse(DateTime.ParseExact(expense.Date, "MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture).ToString("yyyy-MM-dd"), out date);
                        }
                    }


                        datePicker.Date = date;

                    }
                    catch (Exception ex)
                    {
                    Models.Config.WriteLogInfo(ex.Message, ex.StackTrace,"", "", "ExpenseDetailPage_date", "");
                        Console.WriteLine(ex.Message);
                    }
                }

            if (String.IsNullOrEmpty(entryDescription.Value))
            {
                entryDescription.Value = ExpenseHeader.GeneralInfo.Description;
            }
             datePicker.DatePropertyChanged -= DatePicker_DatePropertyChanged;
            datePicker.DatePropertyChanged += DatePicker_DatePropertyChanged;
            ExchangeRate.ValueField.IsEnabled = false;
            ExchangeRate.ValueField.FontAttributes = FontAttributes.Bold;
            ExchangeRate.ValueField.TextColor = Color.Black;
            if (ViewModel.ExpenseDetails != null && ViewModel.ExpenseDetails.Currency!=null 
                && ViewModel.ExpenseDetails.Currency== Models.User.CurrencyCode)
            {
                isFirstTime = true;
                OldAmount = ViewModel.ExpenseDetails.Amount;
            }
        }
        #endregion Construcotor

        #region events

        private  void Handle_SaveClicked(object sender, EventArgs e)
        {
            if (!ViewModel.ValidateExpenseDetails())
            {
                _viewMessages.ShowAlert("Required Validation Failed", "Please fill all required fields", "Ok", "Cancel");
                return;
            }
            if((ViewModel.ExpenseDetails != null) && ViewModel.ExpenseDetails.ExchangeRate == 0 && ViewModel.ExpenseDetails.Currency != Models.User.CurrencyCode)
            {
                _viewMessages.ShowAlert("Failed", "Exchange Rate Should not be '0', please select valid currency type", "Ok", "Cancel");
                return;
            }
            ViewModel.ExpenseDetailsSave.ExpenseLocation= ViewModel.ExpenseDetails.ExpenseLocation;
            ViewModel.ExpenseDetailsSave.ExpenseProject = ViewModel.ExpenseDetails.ExpenseProject;
            ViewModel.ExpenseDetailsSave.ExpenseApproverID = ViewModel.ExpenseDetails.ExpenseApproverID;
            ViewModel.ExpenseDetailsSave.Date = ViewModel.ExpenseDetails.Date;
            ViewModel.ExpenseDetailsSave.ExpenseType = ViewModel.ExpenseDetails.ExpenseType;
            ViewModel.ExpenseDetailsSave.ExpenseDescription = ViewModel.ExpenseDetails.ExpenseDescription;
            ViewModel.ExpenseDetailsSave.Payment = ViewModel.ExpenseDetails.Payment;
            ViewModel.ExpenseDetailsSave.Currency = ViewModel.ExpenseDetails.Currency;
            ViewModel.ExpenseDetailsSave.Amount = ViewModel.ExpenseDetails.Amount;
            ViewModel.ExpenseDetailsSave.InvoiceToClient = ViewModel.ExpenseDetails.InvoiceToClient;
            ViewModel.ExpenseDetailsSave.ExchangeRate = ViewModel.ExpenseDetails.ExchangeRate;
            ViewModel.ExpenseDetailsSave.Attachments = ViewModel.ExpenseDetails.Attachments;
            ViewModel.ExpenseDetailsSave.H_Attachments = ViewModel.ExpenseDetails.H_Attachments;
            ViewModel.ExpenseDetails = new TempExpenseDetails();

            this.OnSave?.Invoke(ViewModel.ExpenseDetailsSave);
            this.Navigation.PopAsync();
        }

        private async void Handle_ProjectSelected(string project)
        {
            await ViewModel.GetApproverIDs(project);
        }

        private async void Handle_CurrencySelected(string currency)
        {
            await ViewModel.GetExchangeRate(currency, datePicker.Value);
            if (isFirstTime)
            {
                isFirstTime = false;
                if (ViewModel.ExpenseDetails != null && ViewModel.ExpenseDetails.Currency != null
                    && ViewModel.ExpenseDetails.Currency != Models.User.CurrencyCode)
                {
                    OldAmount = ViewModel.ExpenseDetails.ExchangeAmount;
                }
                else if (ViewModel.ExpenseDetails != null)
                {
                    OldAmount = ViewModel.ExpenseDetails.Amount;
                }
            }
        }
        async void DatePicker_DatePropertyChanged()
        {
            if (!String.IsNullOrEmpty(datePicker.Value))
            {
                await this.ViewModel.GetExchangeRate(pickerCurrency.Currency, datePicker.Value);
            }
        }

        #endregion Events

        #region Attachment


        void OnAddAttachment_Tapped(object sender, EventArgs e)
        {
           
            ImagePickerView.IsVisible = true;
        }


        async void OnImageSelected(string option)
        {
                ImagePickerView.IsVisible = false;
                try
                {
                    var result = await _filePicker.PickFileAsync(option);
                    if (result != null)
                    {
                        var ClientPath = result.Info.FullName;

                        var Base64String = result.Base64String;
                        var bytes = System.Convert.FromBase64String(Base64String).Length;
                        var mb = (float)bytes / (float)(1024 * 1024);

                        if (mb > 4)
                        {
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", "Image size is large , Please add below 4MB", "OK");
                            return;
                        }




                        if (result.FullName.Length > 50 || result.Info.Name.Length > 50)
                        {
                            await DisplayAlert("Error", "File name too long. The file name can contain maximum upto 50 characters. Reduce the length of the file name and try to upload again.", "OK");
                            return;
                        }



                        ExpenseAttachment attachment = new ExpenseAttachment
                        {
                            FileBase64Data = result.Base64String,
                            FileName = result.FullName,
                            ExpenseID = ViewModel.ExpenseDetails.ID.ToString(),
                            Name = result.Info.Name,
                            ClientPath = ClientPath,
                            MimeType = result.Info.Extension
                        };
                        ViewModel.ExpenseDetails.Attachments.Add(attachment);
                        ShowAttachment(attachment);
                    }

                }

                catch (NullReferenceException ex)
                {


                }
                catch (System.IO.FileNotFoundException ex)
                {


                }
                catch (Exception ex)
                {
                Models.Config.WriteLogInfo("Expense-OnImageSelected", ex.Message, "", "", "ExpenseDetailPage", "");
                }
        }


        async void OnImageSelected2(string option)
        {
            ImagePickerViewIOS.IsVisible = false;
            try
            {
                var result = await _filePicker.PickFileAsync(option);
                if (result != null)
                {

                    var ClientPath = result.Info.FullName;
                    var fname = result.FullName;

                    if (string.IsNullOrEmpty(fname))
                    {
                        fname = result.Info.Name;
                    }
                    else
                    {
                        fname = result.FullName;
                    }


                    if (fname.Length > 50)
                    {
                        await DisplayAlert("Error", "File name too long. The file name can contain maximum upto 50 characters. Reduce the length of the file name and try to upload again.", "OK");
                        return;
                    }

                    var Base64String = result.Base64String;

                    var bytes = 0;
                    if (!string.IsNullOrEmpty(Base64String))
                    {
                        bytes = System.Convert.FromBase64String(Base64String).Length;
                    }

                    
                    var mb = (float)bytes / (float)(1024 * 1024);

                    if (mb > 4)
                    {
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", "Image size is large , Please add below 4MB", "OK");
                        return;
                    }


                    ExpenseAttachment attachment = new ExpenseAttachment
                    {
                        FileBase64Data = result.Base64String,
                        FileName = fname,
                        ExpenseID = ViewModel.ExpenseDetails.ID.ToString(),
                        Name = result.Info.Name,
                        ClientPath = ClientPath,
                        MimeType = result.Info.Extension
                    };
                   
                    ViewModel.ExpenseDetails.Attachments.Add(attachment);

                    ShowAttachment(attachment);
                }

            }

            catch (NullReferenceException ex)
            {

            }
            catch (System.IO.FileNotFoundException ex)
            {

            }
            catch (Exception ex)
            {
            Models.Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "ExpenseDetailPage_image", "");
            }
        }

        #endregion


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
                await ViewEffects.ShowTapEffect(s as View);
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
                        Font = JalveTo.Style.FontSize_Details,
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
                                    await ViewEffects.ShowTapEffect(s as View);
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
            ActivityIndicator spinner = null;
            try
            {
                StackLayout click = sender as StackLayout;
                click.IsEnabled = false;
                // This depends on the card's layout order. The sender's second child must be a
                // Grid, and that Grid's second child must be the ActivityIndicator. Reordering the
                // children will break this cast.
                spinner = (((click.Children[1] as Grid).Children[1]) as ActivityIndicator);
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
                Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "ExpenseDetailPage_openattachment", "");
                spinner.IsVisible = false;
                spinner.IsRunning = false;
                await DisplayAlert("Error", "Unable to open the file", "Ok");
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
                    await ViewEffects.ShowTapEffect(s as View);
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
                            Font = JalveTo.Style.FontSize_Details,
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
                            Font = JalveTo.Style.FontSize_Details,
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
                            Font = JalveTo.Style.FontSize_Details,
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
                            Font = JalveTo.Style.FontSize_Details,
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
                            Font = JalveTo.Style.FontSize_Details,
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

        private void InitializeComponent()
        {
            var stringToBooleanConverter = new StringToBooleanConverter();
            var exchangeAmountVisibilityConverter = new ExchangeAmountVisibilityConverter();

            NavigationPage.SetHasNavigationBar(this, false);
            SetDynamicResource(BackgroundColorProperty, "PageBackgroundColorPrimary");
            Shell.SetNavBarIsVisible(this, false);
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);

            var pageGrid = new Grid { RowSpacing = 7 };
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var navigationBar = new CustomNavigationBar();
            navigationBar.SetValue(CustomNavigationBar.TitleProperty, "Expense Details");
            Grid.SetRow(navigationBar, 0);
            pageGrid.Children.Add(navigationBar);

            var contentGrid = new Grid { RowSpacing = 5 };
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            contentGrid.Resources = new ResourceDictionary
            {
                { "stb", stringToBooleanConverter },
                { "etv", exchangeAmountVisibilityConverter }
            };

            var sectionsStack = new StackLayout();
            sectionsStack.SetDynamicResource(StyleProperty, "StackPageColor");
            Grid.SetRow(sectionsStack, 0);

            // General information
            var generalGrid = CreateSectionGrid(Constants.GeneralInformation, 4, true);

            pickerLocation = new PickerFieldValueGrid
            {
                IsFieldRequired = true,
                IsSearchEnabled = true,
                Type = FieldValueType.Location,
                Margin = new Thickness(5, 0, 10, 0)
            };
            BindPickerField(pickerLocation, Constants.ExpenseLocation, "Lookups.Locations", "ExpenseDetails.ExpenseLocation", "ExpenseLocation");
            AddToSection(generalGrid, pickerLocation, 1);

            Project = new PickerFieldValueGrid
            {
                IsSearchEnabled = true,
                IsFieldRequired = true,
                Margin = new Thickness(5, 0, 10, 0)
            };
            BindPickerField(Project, Constants.Project, "Lookups.Projects", "ExpenseDetails.ExpenseProject", "ExpenseProject");
            Project.ItemSelected += Handle_ProjectSelected;
            AddToSection(generalGrid, Project, 2);

            ApproverIDEntry = new PickerFieldValueGrid
            {
                IsFieldRequired = true,
                Type = FieldValueType.Approver,
                Margin = new Thickness(5, 0, 10, 10)
            };
            ApproverIDEntry.SetBinding(IsEnabledProperty, new Binding("Value", converter: stringToBooleanConverter, source: Project));
            BindPickerField(ApproverIDEntry, Constants.ApproverID, "Lookups.ApproverIDs", "ExpenseDetails.ExpenseApproverID", "ExpenseApproverID");
            AddToSection(generalGrid, ApproverIDEntry, 3);

            sectionsStack.Children.Add(CreateSectionFrame(0, new Thickness(10, 5, 10, 0), generalGrid));

            // Expense details
            var detailsGrid = CreateSectionGrid(Constants.ExpenseDetails, 4);

            datePicker = new DateFieldValueGrid
            {
                IsFieldRequired = true,
                Type = FieldValueType.DateTime,
                Margin = new Thickness(5, 0, 10, 0)
            };
            BindField(datePicker, Constants.Date, "ExpenseDetails.Date", "Date");
            AddToSection(detailsGrid, datePicker, 1);

            pickerExpensType = new PickerFieldValueGrid
            {
                IsFieldRequired = true,
                IsSearchEnabled = true,
                Margin = new Thickness(5, 0, 10, 0)
            };
            BindPickerField(pickerExpensType, Constants.ExpenseType, "Lookups.ExpenseTypes", "ExpenseDetails.ExpenseType", "ExpenseType");
            AddToSection(detailsGrid, pickerExpensType, 2);

            entryDescription = new EntryFieldValueGrid
            {
                IsFieldRequired = true,
                Margin = new Thickness(5, 0, 10, 10)
            };
            BindField(entryDescription, Constants.Description, "ExpenseDetails.ExpenseDescription", "ExpenseDescription");
            AddToSection(detailsGrid, entryDescription, 3);

            sectionsStack.Children.Add(CreateSectionFrame(1, new Thickness(10, 5, 10, 0), detailsGrid));

            // Payment details
            var paymentGrid = CreateSectionGrid(Constants.PaymentDetails, 10);

            pickerPayment = new PickerFieldValueGrid
            {
                IsFieldRequired = true,
                Margin = new Thickness(5, 0, 10, 0)
            };
            BindPickerField(pickerPayment, Constants.Payment, "Lookups.PaymentMethods", "ExpenseDetails.Payment", "Payment");
            AddToSection(paymentGrid, pickerPayment, 1);

            pickerCurrency = new CurrencyFieldValueGrid
            {
                IsFieldRequired = true,
                IsSearchEnabled = true,
                Margin = new Thickness(5, 0, 10, 0)
            };
            BindPickerField(pickerCurrency, Constants.Amount, "Lookups.Currencies", "ExpenseDetails.Amount", "Amount");
            pickerCurrency.SetBinding(CurrencyFieldValueGrid.CurrencyProperty, new Binding("ExpenseDetails.Currency", BindingMode.TwoWay));
            pickerCurrency.ItemSelected += Handle_CurrencySelected;
            AddToSection(paymentGrid, pickerCurrency, 2);

            ExchangeRate = new EntryFieldValueGrid
            {
                IsFieldRequired = false,
                Margin = new Thickness(5, 0, 10, 0)
            };
            BindField(ExchangeRate, Constants.ExchangeRate, "ExpenseDetails.ExchangeRate", "ExchangeRate");
            ExchangeRate.SetBinding(IsVisibleProperty, new Binding("ExpenseDetails.Currency", converter: exchangeAmountVisibilityConverter));
            AddToSection(paymentGrid, ExchangeRate, 3);

            ExchangeAmount = new Grid
            {
                ColumnSpacing = 10,
                Padding = new Thickness(0, 25, 0, 10),
                Margin = new Thickness(5, 0, 10, 0)
            };
            ExchangeAmount.SetBinding(IsVisibleProperty, new Binding("ExpenseDetails.Currency", converter: exchangeAmountVisibilityConverter));
            ExchangeAmount.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            ExchangeAmount.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var exchangeAmountCaption = new Label { Text = "Exchange Amount:" };
            exchangeAmountCaption.SetDynamicResource(StyleProperty, "Label_Normal");
            Grid.SetColumn(exchangeAmountCaption, 0);
            ExchangeAmount.Children.Add(exchangeAmountCaption);

            var exchangeAmountValue = new Label
            {
                FontSize = Fonts.FontSize_Options,
                FontFamily = Fonts.DefaultFontFamily
            };
            exchangeAmountValue.SetBinding(Label.TextProperty, "ExpenseDetails.ExchangeAmountWithType");
            exchangeAmountValue.SetDynamicResource(Label.TextColorProperty, "ListFrameSideColor");
            Grid.SetColumn(exchangeAmountValue, 1);
            ExchangeAmount.Children.Add(exchangeAmountValue);

            AddToSection(paymentGrid, ExchangeAmount, 4);

            pickerInvoice = new PickerFieldValueGrid
            {
                IsFieldRequired = true,
                Margin = new Thickness(5, 0, 10, 0)
            };
            BindPickerField(pickerInvoice, Constants.InvoiceToClient, "Lookups.InvoiceToClients", "ExpenseDetails.InvoiceToClient", "InvoiceToClient");
            AddToSection(paymentGrid, pickerInvoice, 5);

            var attachmentsLabel = new Label
            {
                Text = "Attachments",
                Margin = new Thickness(10, 15, 0, 5)
            };
            attachmentsLabel.SetDynamicResource(StyleProperty, "LableWhiteColor");
            AddToSection(paymentGrid, attachmentsLabel, 6);

            var attachmentsHint = new Label
            {
                Text = "* Please keep copies of your attachments till your expense is paid",
                Margin = new Thickness(10, 5)
            };
            attachmentsHint.SetDynamicResource(Label.TextColorProperty, "LableTextBitterSweetColor");
            AddToSection(paymentGrid, attachmentsHint, 7);

            AttachmentsView = new CurvedLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Spacing = 2
            };
            var attachmentsScroll = new ScrollView
            {
                Orientation = ScrollOrientation.Horizontal,
                Content = AttachmentsView
            };
            AddToSection(paymentGrid, attachmentsScroll, 8);

            var addAttachmentTap = new TapGestureRecognizer();
            addAttachmentTap.Tapped += OnAddAttachment_Tapped;

            var addAttachmentTile = new Grid
            {
                HeightRequest = 120,
                WidthRequest = 100,
                Margin = new Thickness(5),
                BackgroundColor = Colors.AttachmentGridBackgrounColor
            };
            addAttachmentTile.GestureRecognizers.Add(addAttachmentTap);
            addAttachmentTile.Children.Add(new Image
            {
                Source = "add_icon.png",
                Aspect = Aspect.AspectFit,
                HeightRequest = 30,
                WidthRequest = 30,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            });

            AttachMentsContainer = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 10
            };
            AttachMentsContainer.Children.Add(addAttachmentTile);

            var attachmentsContainerScroll = new ScrollView
            {
                Orientation = ScrollOrientation.Horizontal,
                Padding = new Thickness(0),
                Margin = new Thickness(10, 0, 0, 10),
                Content = AttachMentsContainer
            };
            AddToSection(paymentGrid, attachmentsContainerScroll, 9);

            sectionsStack.Children.Add(CreateSectionFrame(2, new Thickness(10, 5, 10, 5), paymentGrid));

            var saveButton = new Button
            {
                Margin = new Thickness(10, 15, 10, 10),
                Text = Constants.Save
            };
            saveButton.SetDynamicResource(StyleProperty, "OKButtonStyle");
            saveButton.Clicked += Handle_SaveClicked;
            saveButton.SetBinding(IsVisibleProperty, "IsEditMode");
            sectionsStack.Children.Add(saveButton);

            contentGrid.Children.Add(sectionsStack);

            var pageScroll = new ScrollView { Content = contentGrid };
            Grid.SetRow(pageScroll, 1);
            pageGrid.Children.Add(pageScroll);

            var rootGrid = new Grid();
            rootGrid.Children.Add(pageGrid);

            // Scan option picker overlay
            ImagePickerView = new Grid { IsVisible = false };
            var imagePickerBackground = new Grid { VerticalOptions = LayoutOptions.FillAndExpand };
            imagePickerBackground.SetDynamicResource(BackgroundColorProperty, "TransperantBackgroundColor_Black");
            ImagePickerView.Children.Add(imagePickerBackground);

            ImageSelector = new ScanOptionSelector
            {
                IsManualOptionEnabled = false,
                VerticalOptions = LayoutOptions.Center
            };
            ImageSelector.ScanOptionSelected += OnImageSelected;
            ImageSelector.Cancelled += OnImagePickCancelled;
            ImagePickerView.Children.Add(ImageSelector);
            rootGrid.Children.Add(ImagePickerView);

            // Scan option picker overlay for iOS
            ImagePickerViewIOS = new Grid { IsVisible = false };
            var imagePickerBackgroundIOS = new Grid { VerticalOptions = LayoutOptions.FillAndExpand };
            imagePickerBackgroundIOS.SetDynamicResource(BackgroundColorProperty, "TransperantBackgroundColor_Black");
            ImagePickerViewIOS.Children.Add(imagePickerBackgroundIOS);

            ImageSelectorIOS = new ScanOptionSelector { VerticalOptions = LayoutOptions.Center };
            ImageSelectorIOS.ScanOptionSelected += OnImageSelected2;
            ImageSelectorIOS.Cancelled += OnImagePickCancelled2;
            ImagePickerViewIOS.Children.Add(ImageSelectorIOS);
            rootGrid.Children.Add(ImagePickerViewIOS);

            var activityIndicator = new OverlayActivityIndicator
            {
                HeightRequest = 50,
                WidthRequest = 50,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            activityIndicator.SetDynamicResource(ActivityIndicator.ColorProperty, "ThemeBrandColor");
            activityIndicator.SetBinding(IsVisibleProperty, "OperationInProgress");
            activityIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "OperationInProgress");
            rootGrid.Children.Add(activityIndicator);

            Content = rootGrid;
        }

        private static Frame CreateSectionFrame(int row, Thickness margin, View content)
        {
            var frame = new Frame
            {
                Margin = margin,
                Padding = new Thickness(0),
                HasShadow = false,
                CornerRadius = 5,
                IsClippedToBounds = true,
                Content = content
            };
            frame.SetDynamicResource(BackgroundColorProperty, "PageSecondaryColor");
            Grid.SetRow(frame, row);
            return frame;
        }

        /// <summary>
        /// rowCount must cover the header in row 0 plus every row a field is added to, because the
        /// line spans all rowCount rows. The payment section uses 10 for rows 0 to 9.
        /// </summary>
        private static Grid CreateSectionGrid(string title, int rowCount, bool alignLineToStart = false)
        {
            var grid = new Grid();
            for (var i = 0; i < rowCount; i++)
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }
            // Star widths are proportional, so the marker line column gets 0.5 of every 100 units
            // of width and the content column gets the rest.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(99.5, GridUnitType.Star) });

            var line = new BoxView();
            line.SetDynamicResource(BoxView.ColorProperty, "ListLineColor");
            if (alignLineToStart)
            {
                // With Start alignment the line keeps its own width instead of filling the narrow
                // column.
                line.HorizontalOptions = LayoutOptions.Start;
            }
            Grid.SetRow(line, 0);
            Grid.SetColumn(line, 0);
            Grid.SetRowSpan(line, rowCount);
            grid.Children.Add(line);

            var header = new Label
            {
                Text = title,
                Margin = new Thickness(5, 10, 0, 0)
            };
            header.SetDynamicResource(StyleProperty, "LableWhiteColor");
            Grid.SetRow(header, 0);
            Grid.SetColumn(header, 1);
            grid.Children.Add(header);

            return grid;
        }

        /// <summary>
        /// Column 1 keeps section content clear of the marker line in column 0.
        /// </summary>
        private static void AddToSection(Grid section, View view, int row)
        {
            Grid.SetRow(view, row);
            Grid.SetColumn(view, 1);
            section.Children.Add(view);
        }

        private static void BindField(BindableObject field, string title, string valuePath, string validationKey)
        {
            field.SetValue(FieldValueGrid.TitleProperty, title);
            field.SetBinding(FieldValueGrid.ValueProperty, new Binding(valuePath, BindingMode.TwoWay));
            // This is a one-way binding, so fields turn read-only or editable whenever IsEditMode
            // changes.
            field.SetBinding(FieldValueGrid.IsEditableProperty, new Binding("IsEditMode"));
            // Indexer path, so validationKey must match the key the validation helper reports
            // errors under. A mismatched key leaves the field never flagged.
            field.SetBinding(FieldValueGrid.HasErrorsProperty, new Binding("ValidationHelper[" + validationKey + "]"));
        }

        /// <summary>
        /// Lookup items are bound from a separate path and are not written back to.
        /// </summary>
        private static void BindPickerField(BindableObject picker, string title, string lookupPath, string valuePath, string validationKey)
        {
            picker.SetBinding(PickerFieldValueGrid.LookupItemsProperty, new Binding(lookupPath));
            BindField(picker, title, valuePath, validationKey);
        }
    }
}

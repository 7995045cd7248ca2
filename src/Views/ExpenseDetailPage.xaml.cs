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
        private Controls.ScanOptionIOS ImageSelectorIOS;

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
    }
}

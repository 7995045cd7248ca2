/*
 * Shows a handbook PDF and downloads it only when no local copy exists. On click, the handler
 * checks the "Attachment" folder, fetches a base64 string from the view model if the file is
 * missing, decodes it, saves it, then opens a PDF viewer page. The view model's
 * OperationInProgress flag is set during the work and cleared before each exit.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.Services.DependencyServices;
using JalveTo.Tasks;
using JalveTo.Views;
using System.IO;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EmpHandbook : ContentPage
	{
        public EmpHandbook()
        {
            InitializeComponent();

            BindingContext = new EmpHandbookViewModel();
        }

        public EmpHandbookViewModel ViewModel
        {
            // Returns null if BindingContext has been replaced with another type.
            get { return BindingContext as EmpHandbookViewModel; }
        }

        public async void ViewButton_Clicked(object sender, EventArgs e)
        {
            App.IsNetOn = true;
            ViewModel.OperationInProgress = true;
            try
            {
                // A saved copy is reused, so the download happens only on the first view.
                var IsExistsAsync = await DependencyService.Get<IFileHelper>().ExistsAsync("PM_Handbook.pdf", "Attachment");
                if (!IsExistsAsync)
                {
                    var result = await ViewModel.getEmployeeHandbook();

                    // Null means the fetch failed; the handler alerts and stops without
                    // navigating.
                    if (result == null)
                    {
                        await DisplayAlert("Error", "Unable to retrieve the file", "Ok");
                        ViewModel.OperationInProgress = false;
                        return;
                    }

                    MemoryStream FileStream = Common.ConvertBase64StringToMemoryStream(result);

                    await DependencyService.Get<IFileViewer>().SaveFile("Attachment", "PM_Handbook.pdf", FileStream);

                }
                ViewModel.OperationInProgress = false;
                await Navigation.PushAsync(new PDFViewer("PM_Handbook.pdf", null, ".pdf", "PM HandBook", null));
            }
            catch (Exception)
            {
                // Exceptions are swallowed here; only the busy flag is reset and no message is
                // shown.
                ViewModel.OperationInProgress = false;
            }
        }
    }
}

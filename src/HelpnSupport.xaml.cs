/*
 * Shows a help-and-support page bound to a HelpnSupportVM. Tapping the mail label opens a mail
 * draft, and the button handler gets a help PDF, caches it as a file, then opens it in a viewer.
 * The handler uses the view model's DisMultiTap flag to ignore taps while a request runs. It
 * resets that flag and OperationInProgress on the success, missing-file and error paths.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.SecureStorage;
using JalveTo.Tasks;
using Xamarin.Essentials;
using JalveTo.Services.DependencyServices;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using JalveTo.Models;
using JalveTo.Views;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HelpnSupport : ContentPage
    {

        public HelpnSupportVM HelpnSupportVMObject
        {
            get
            {
                // Yields null if BindingContext is ever set to something other than a
                // HelpnSupportVM.
                return BindingContext as HelpnSupportVM;
            }
        }

        public HelpnSupport()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            // Must be set before OnAppearing, which reads the view model through
            // HelpnSupportVMObject.
            BindingContext = new HelpnSupportVM();

            var tapGestureRecognizer = new TapGestureRecognizer();


            tapGestureRecognizer.Tapped += (s, e) =>
            {
                OnMailClicked();
            };


            SendMail.GestureRecognizers.Add(tapGestureRecognizer);
        }

        private void OnMailClicked()
        {            
            // The address comes from the label text bound to OblelinDomain, so the draft is only as
            // valid as that bound value.
            Device.OpenUri(new Uri("mailto:" + SendMail.Text + "?subject=JalveTo Support"));
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            HelpnSupportVMObject.refreshAsync();
            HelpnSupportVMObject.OperationInProgress = false;

        }

        public async void ClickButton_Clicked(object sender, EventArgs e)
        {
            App.IsNetOn = true;
            HelpnSupportVM vm = HelpnSupportVMObject;
            vm.OperationInProgress = true;
            // The first tap clears DisMultiTap and goes on; any further tap returns here until the
            // flag is set back to true.
            if (vm.DisMultiTap)
            {
                vm.DisMultiTap = false;
            }
            else
                return;

            try
            {
                // The PDF is downloaded only when no cached copy exists in the Attachment folder,
                // so later taps reuse the saved file.
                if (!await DependencyService.Get<IFileHelper>().ExistsAsync("HelpNsupport.pdf", "Attachment"))
                {
                    var Result = await HelpnSupportVMObject.GetHelpDocumentAsync(false);
                    if (Result != null)
                    {
                        // The view model returns the document as base64 text, which is decoded
                        // into a stream for saving.
                        var stream = Common.ConvertBase64StringToMemoryStream(Result);
                        await DependencyService.Get<IFileViewer>().SaveFile("Attachment", "HelpNsupport.pdf", stream);

                    }
                    else
                    {
                        await DisplayAlert("Error", "Unable to retrieve the file", "Ok");
                        vm.OperationInProgress = false;
                        vm.DisMultiTap = true;
                        return;
                    }
                }
                else
                    HelpnSupportVMObject.GetHelpDocumentAsync(true);
                    
                vm.OperationInProgress = false;
                vm.DisMultiTap = true;
                // The viewer opens the file by name, so it has to be saved under this same name
                // first.
                await Navigation.PushAsync(new PDFViewer("HelpNsupport.pdf", null, ".pdf", "HELP DOCUMENT", null));

            }
            catch(Exception)
            {
                vm.OperationInProgress = false;
                vm.DisMultiTap = true;
                await DisplayAlert("Error", "Unable to open the file", "Ok");
            }
        }
    }
}

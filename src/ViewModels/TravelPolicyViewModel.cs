/*
 * Opens the travel policy PDF. A click handler asks the file helper whether TravelPolicy.pdf is in
 * the Attachment folder, downloads it only when it is absent, and then pushes a PDFViewer page.
 * The download GETs Config.HelpnSupportUrl, reads a base64 string from the response and saves the
 * decoded bytes under that name, so later clicks reuse the saved copy. IsBusy covers the check and
 * the download.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.Services.DependencyServices;
using JalveTo.Tasks;
using JalveTo.Views;
using Xamarin.Forms;

namespace JalveTo.ViewModels
{
    public class TravelPolicyViewModel : BaseViewModel
    {
        #region constructor
        public TravelPolicyViewModel()
        {
        }
        #endregion constructor

        #region ui display
        bool _IsBusy;
        public bool IsBusy
        {
            get { return _IsBusy; }
            set
            {
                if (_IsBusy != value)
                {
                    _IsBusy = value;
                    this.OnPropertyChanged("IsBusy");
                }
            }
        }

        #endregion ui display

        #region Tasks
        #region populate data
        /// <summary>
        /// Only raises OperationInProgress; nothing in this class lowers it.
        /// </summary>
        public void InitialiseViewModel()
        {
            OperationInProgress = true;
        }
        #endregion populate data


        #region Api calls
        public async Task<string> GetTravelPolicyAsync()
        {
            string link = Config.HelpnSupportUrl;

            string endpoint = "";
            StringBuilder sb = new StringBuilder();
            var result = await ServiceProvider.GetHttpService().GetAsync<PDFfromSharepoint>(endpoint, link, sb, true, true, false, false);
            return result.base64string;
        }
        #endregion Api calls

        #region button action
        /// <summary>
        /// As an async void event handler it cannot be awaited, so exceptions are logged in the
        /// catch rather than passed to the caller.
        /// </summary>
        public async void ClickButton_Clicked(object sender, EventArgs e)
        {
            App.IsNetOn = true;
            try
            {
                IsBusy = true;
                if (!await DependencyService.Get<IFileHelper>().ExistsAsync("TravelPolicy.pdf", "Attachment"))
                {
                    var b64String = await GetTravelPolicyAsync();
                    // A null string stops before saving, shows an error and returns; the finally
                    // also clears IsBusy.
                    if (b64String == null)
                    {
                        await App.Current.MainPage.DisplayAlert("Error", "Unable to retrieve the file", "Ok");
                        IsBusy = false;
                        return;
                    }
                    System.IO.MemoryStream ms = Common.ConvertBase64StringToMemoryStream(b64String);
                    await DependencyService.Get<IFileViewer>().SaveFile("Attachment", "TravelPolicy.pdf", ms);
                }

                // Busy is cleared before navigation, so the indicator is gone while the viewer
                // page opens.
                IsBusy = false;
                await App.Current.MainPage.Navigation.PushAsync(new PDFViewer("TravelPolicy.pdf", null, ".pdf"));
            }
            catch (Exception exe)
            {
                Config.WriteLogInfo(exe.Message, exe.StackTrace, "", "", "Leapover_travelpolicy", "");
            }
            finally { IsBusy = false; }
        }
        #endregion button action
        #endregion Tasks
    }
}

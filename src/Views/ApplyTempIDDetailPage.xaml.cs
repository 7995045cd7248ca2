/*
 * Shows the details of one temporary card request on a page that shares the view model passed in.
 * The constructor resets the view model, fills labels from the request, and then starts two async
 * void calls without awaiting them. One call loads facility data if needed and sets the issued
 * location label. The other fetches a base64 QR image and reveals the detail view. Requests with
 * status 3 to 7 skip the QR fetch, so this code never makes the detail view visible for them.
 */
using System;
using System.IO;
using System.Linq;
using JalveTo.Models;
using JalveTo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class ApplyTempIDDetailPage : ContentPage
    {
        ApplyTempIDViewModel _viewmodel;
        /// <summary>
        /// Gets the actual location name by Location Code
        /// </summary>
        /// <param name="locationcode"></param>
        /// <returns></returns>
        private string GetLocationName(string locationcode)
        {
            // Returns the code itself when the category list is empty or has no matching entry.
            if (_viewmodel.FacilityCategory.Count > 0)
            {
                var location = _viewmodel.FacilityCategory.Where(x => x.LOCATION_CODE == locationcode).FirstOrDefault();
                if (location != null)
                {
                    return location.LOCATION_NAME;
                }
                else
                {
                    return locationcode;
                }
            }
            else
            {
                return locationcode;
            }
        }
        public ApplyTempIDDetailPage(TEMPCARDREQUEST item, ApplyTempIDViewModel viewModel)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = _viewmodel = viewModel;
            _viewmodel.ResetValues();
            CheckDataAvailble(item);
            tempid.Text = item.TEMP_CARD_ID;

            Issueddate.Text = item.dateTimeOffset;

            Project.Text = item.EMP_PROJECT;
            Account.Text = item.EMP_ACCOUNT;
            Manager.Text = item.EMP_MANAGER;
            tempnum.Text = item.TEMP_PIN;
            lblLocation.Text = item.EMP_LOCATION;

            // Statuses 3, 4, 5, 6 and 7 end the constructor here, so no QR request is made.
            if (item.STATUS_ID == 3 || item.STATUS_ID == 4 || item.STATUS_ID == 5 || item.STATUS_ID == 6 || item.STATUS_ID == 7)
            {
                return;
            }
            // The local UTC offset is sent in hours; for example, UTC+05:30 gives 5.5.
            var offset = TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow);

            TempPinInfo vObj = new TempPinInfo();
            vObj.RequestedDate = item.REQUESTED_DATE;
            vObj.TempPin = item.TEMP_PIN;
            vObj.OffsetTime = offset.TotalHours;
            GetQRCode(vObj);
        }
        /// <summary>
        /// Check whether imported data is available, if not call the API to get the value
        /// </summary>
        private async void CheckDataAvailble(TEMPCARDREQUEST item)
        {
            // The facility API is only called when the list is empty; the label is set after the
            // await, so it can update after the constructor has returned.
            if (_viewmodel.FacilityCategory.Count <= 0)
            {
                await _viewmodel.GetFacilityDetails();
            }
            lblIssuedLocation.Text = string.IsNullOrEmpty(item.ISSUED_LOCATION) ? "-" : GetLocationName(item.ISSUED_LOCATION);
        }
        /// <summary>
        /// Gets the qr code 
        /// </summary>
        /// <param name="tempInfo"></param>
        private async void GetQRCode(TempPinInfo tempInfo)
        {
            var imgstring = await _viewmodel.GetQRDetails(tempInfo);

            // A null result leaves the image and the detail view unchanged.
            if (imgstring != null)
            {

                // The factory decodes the base64 text each time the image asks for a stream; text
                // that is not valid base64 makes Convert.FromBase64String throw a FormatException
                // at that point.
                imgQR.Source = ImageSource.FromStream(() =>
                {

                    Stream stream = new MemoryStream(Convert.FromBase64String(imgstring));
                    return stream;
                });
                DetailView.IsVisible = true;

            }
        }
        /// <summary>
        /// Page back tapped
        /// </summary>
        /// <param name="obj"></param>
        private async void BackTapped(Page obj)
        {
            await Navigation.PopAsync();
        }
    }
}

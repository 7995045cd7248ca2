/*
 * Sends scanned visiting-card content to a recognition service and saves the result as a device
 * contact. The constructor records network reachability, hiding the main view when offline, and
 * creates the VisitingCardService that RequestScan uses. RequestScan judges from the returned
 * fields whether anything was recognised. An entirely empty result gets a dialog offering manual
 * entry or retry, a result without error text goes straight to the platform IVisitingCardContact
 * service, and anything else gets an error alert. Each dialog is posted to the main thread and not
 * awaited.
 */
using System;
using System.Threading.Tasks;
using Plugin.Media;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using JalveTo.Models;
using JalveTo.Services;
using Xamarin.Forms;

namespace JalveTo
{
    public class VisitingCardViewModel : BaseViewModel
    {
        private bool _mainViewVisible = true;
        private bool _nointernet;
        /// <summary>
        /// The popup and indicator flags start with the main popup enabled and the rest off; this
        /// class only stores them and raises change notifications.
        /// </summary>
        private bool isEnableMainPopup = true;
        private bool isRunning = false;
        private bool isEnableSecondPopup = false;
        private bool isActiveIndicater = false;
        /// <summary>
        /// Assigned in the constructor; RequestScan calls it without a null check.
        /// </summary>
        private IVisitingCardService _vsrcService;
        public VisitingCardViewModel()
        {
            // After construction, NoInternet and MainViewVisible are always opposite.
            if (!(DependencyService.Get<IDeviceState>().isNetworkReachable(false)))
            {
                NoInternet = true;
                MainViewVisible = false;
            }
            else
            {
                NoInternet = false;
                MainViewVisible = true;
            }
            _vsrcService = new VisitingCardService();
        }

        public bool NoInternet
        {
            get
            {
                return _nointernet;
            }

            set
            {
                if (_nointernet != value)
                {
                    _nointernet = value;
                    OnPropertyChanged("NoInternet");
                }
            }
        }

        public bool MainViewVisible
        {
            get
            {
                return _mainViewVisible;
            }

            set
            {
                if (_mainViewVisible != value)
                {
                    _mainViewVisible = value;
                    OnPropertyChanged("MainViewVisible");
                }
            }
        }
        public bool IsEnableMainPopup
        {
            get
            {
                return isEnableMainPopup;
            }

            set
            {
                if (value != isEnableMainPopup)
                {
                    isEnableMainPopup = value;
                    OnPropertyChanged("IsEnableMainPopup");
                }
            }
        }
        public bool IsRunning
        {
            get
            {
                return isRunning;
            }

            set
            {
                if (value != isRunning)
                {
                    isRunning = value;
                    OnPropertyChanged("IsRunning");
                }
            }
        }
        public bool IsEnableSecondPopup
        {
            get
            {
                return isEnableSecondPopup;
            }

            set
            {
                if (value != isEnableSecondPopup)
                {
                    isEnableSecondPopup = value;
                    OnPropertyChanged("IsEnableSecondPopup");
                }
            }
        }
        public bool IsActiveIndicater
        {
            get
            {
                return isActiveIndicater;
            }
            set
            {
                if (value != isActiveIndicater)
                {
                    isActiveIndicater = value;
                    this.OnPropertyChanged("IsActiveIndicater");
                }
            }
        }

        public async Task<VisitingCardContacts> RequestScan(string fileContent)
        {  
            // The file content is passed to the service unchanged, and the response is used as
            // returned.
            VisitingCardContacts response = await _vsrcService.RequestScanForVisitingCard(fileContent);
            VisitingCardContacts vsrc = response;
            // A result counts as empty only when Email, PhoneNumber and AddressLines are each null
            // or empty and both Designation and Name are null or empty. A card that yields just a
            // phone number, for example, skips this block.
            if (vsrc != null)
            {
                if(vsrc.Email == null || vsrc.Email.Count == 0)
                {
                    if(string.IsNullOrEmpty(vsrc.Designation) && string.IsNullOrEmpty(vsrc.Name))
                    {
                        if (vsrc.PhoneNumber == null || vsrc.PhoneNumber.Count == 0)
                        {
                            if(vsrc.AddressLines == null || vsrc.AddressLines.Count == 0)
                            {
                                // The dialog text is chosen by substring of the service's
                                // ErrorMessage: "Network issue." is checked first, then "Back-end
                                // service not available", and otherwise a not-found text is used.
                                // No contact is added unless the user picks manual entry in
                                // ShowErrorMessage.
                                Device.BeginInvokeOnMainThread(async () =>
                                {
                                    if (!string.IsNullOrEmpty(vsrc.ErrorMessage) && vsrc.ErrorMessage.Contains("Network issue."))
                                    {
                                        ShowErrorMessage("Data not found!", "Network issue, Please check and try again.", vsrc);
                                    }
                                    else if (!string.IsNullOrEmpty(vsrc.ErrorMessage) && vsrc.ErrorMessage.Contains("Back-end service not available"))
                                    {
                                        ShowErrorMessage("Data not found!", "Back-end service is not available, Please try again later.", vsrc);
                                    }
                                    else
                                    {
                                        ShowErrorMessage("Data not found!", "Visiting card details are not Found.", vsrc);
                                    }
                                });
                                // Returns before the user answers, because the posted dialog is
                                // not awaited.
                                return vsrc;                           

                            }
                        }
                    }
                }
            }
            // Any non-null result with a null or empty ErrorMessage is saved at once, even if only
            // some fields were read. A null response, or one with error text and some fields, gets
            // the generic back-end alert and is not saved.
            if (vsrc != null && string.IsNullOrEmpty(vsrc.ErrorMessage))
            {
                DependencyService.Get<IVisitingCardContact>().AddContact(vsrc);
            }
            else
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Application.Current.MainPage.DisplayAlert("Error!", "Back-end service not available, Please try again later.", "Ok");
                });
            }
            return vsrc;
        }
        /// <summary>
        /// DisplayAlert returns true for the accept button. "Continue To Enter Manually" therefore
        /// passes the empty contact to the platform service, while "Try again" only closes the
        /// dialog; nothing here scans again.
        /// </summary>
        private void ShowErrorMessage(string title, string Message, VisitingCardContacts visitingCardContacts)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (await Application.Current.MainPage.DisplayAlert(title, Message, "Continue To Enter Manually", "Try again"))
                {
                    DependencyService.Get<IVisitingCardContact>().AddContact(visitingCardContacts);
                }
            });
        }
    }
}

/*
 * Backs the partners listing and detail pages with data read from the HTTP service. refresh reads
 * the service list, then the partner list, and replaces both, using empty lists where a response
 * is missing. refresh2 reads the details of the service in PartnerDetails and publishes them
 * through MessagingCenter. Both methods return early with NoInternet set when the device is
 * offline, leaving earlier data in place, and both log exceptions instead of throwing.
 * PartnerDetails must be set before refresh2 runs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Services;
using Xamarin.Forms;

namespace JalveTo.ViewModels
{
    /// <summary>
    /// Partners: the service list and the partners of every service (listing page), and one
    /// partner's details (detail page), which are announced with the "Partners" message once read.
    /// </summary>
    public class PartnersViewModel : BaseViewModel
    {
        private string pageTitle;
        public string PageTitle
        {
            get { return pageTitle; }
            set { pageTitle = value; OnPropertyChanged("PageTitle"); }
        }

        private List<SResult> services;
        public List<SResult> Services
        {
            get { return services; }
            set { services = value; OnPropertyChanged("Services"); }
        }

        private List<SPResult> myPartners;
        public List<SPResult> MyPartners
        {
            get { return myPartners; }
            set { myPartners = value; OnPropertyChanged("MyPartners"); }
        }

        private bool isCountNull;
        public bool IsCountNull
        {
            get { return isCountNull; }
            set { isCountNull = value; OnPropertyChanged("IsCountNull"); }
        }

        private bool isDataEnable;
        public bool IsDataEnable
        {
            get { return isDataEnable; }
            set { isDataEnable = value; OnPropertyChanged("IsDataEnable"); }
        }

        private string noPendingImage;
        public string NoPendingImage
        {
            get { return noPendingImage; }
            set { noPendingImage = value; OnPropertyChanged("NoPendingImage"); }
        }

        /// <summary>
        /// Set by the listing page before refresh2; only its ServiceID is read here.
        /// </summary>
        public SPResult PartnerDetails { get; set; }

        public ServicePartnerDetail SPdetails { get; set; }

        /// <summary>
        /// Reads the services and all partners; with no service, the "no partners" notice shows.
        /// </summary>
        public async Task refresh()
        {
            // Offline, nothing else changes, so the lists from the last successful read stay on
            // screen.
            if (!DependencyService.Get<IDeviceState>().isNetworkReachable())
            {
                NoInternet = true;
                return;
            }
            NoInternet = false;
            OperationInProgress = true;
            try
            {
                // One builder is shared by both requests.
                StringBuilder message = new StringBuilder();
                var serviceList = await ServiceProvider.GetHttpService().GetAsync<ServicesList>("", Config.GetPartnerServiceList, message);
                // Runs after the service list, not at the same time. An exception from either
                // request skips both assignments, so the earlier lists stay.
                var partnerList = await ServiceProvider.GetHttpService().GetAsync<ServicesPartnerList>("", Config.GetPartner, message);
                Services = serviceList?.sresult ?? new List<SResult>();
                MyPartners = partnerList?.spresult ?? new List<SPResult>();
                // Only the service count decides the notice; an empty partner list does not set
                // it.
                IsCountNull = Services.Count == 0;
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("refresh", ex.Message, "", "", "PartnersViewModel", "");
            }
            finally
            {
                OperationInProgress = false;
            }
        }

        /// <summary>
        /// Reads the details of PartnerDetails and sends them as the "Partners" message; with none,
        /// the "no data" notice shows.
        /// </summary>
        public async void refresh2()
        {
            // Being async void, this method cannot be awaited. The page learns the result only
            // through the message or the bound properties, and exceptions inside the try are
            // logged below.
            if (!DependencyService.Get<IDeviceState>().isNetworkReachable())
            {
                NoInternet = true;
                return;
            }
            NoInternet = false;
            OperationInProgress = true;
            try
            {
                StringBuilder message = new StringBuilder();
                // A null ServiceID becomes an empty parameter, and the value is escaped for the
                // query. A null PartnerDetails throws here, and the catch logs it.
                string query = "?ServiceID=" + Uri.EscapeDataString(PartnerDetails.ServiceID ?? "");
                SPdetails = await ServiceProvider.GetHttpService().GetAsync<ServicePartnerDetail>(query, Config.GetPartnerDetails, message);
                // IsCountNull is shared with refresh, so after a detail read it reflects the
                // detail and no longer the service list.
                IsCountNull = SPdetails == null;
                // The sender is the detail object itself, so a subscriber must use
                // ServicePartnerDetail as the sender type together with the "Partners" message
                // name.
                if (SPdetails != null)
                    MessagingCenter.Send(SPdetails, "Partners");
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("refresh2", ex.Message, "", "", "PartnersViewModel", "");
            }
            finally
            {
                OperationInProgress = false;
            }
        }
    }
}

using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.Tasks;

namespace JalveTo.ViewModels
{
    /// <summary>
    /// The admin page's model: the feedback forms' configuration that the admin saves, the push
    /// message sent to all users, and the device's removal from push messages at sign-out.
    /// </summary>
    public class MeassageAdminViewmodel : BaseViewModel
    {
        private int id;
        public int Id
        {
            get { return id; }
            set { id = value; OnPropertyChanged("Id"); }
        }

        private string effectiveDate;
        public string EffectiveDate
        {
            get { return effectiveDate; }
            set { effectiveDate = value; OnPropertyChanged("EffectiveDate"); }
        }

        private int dateRange;
        public int DateRange
        {
            get { return dateRange; }
            set { dateRange = value; OnPropertyChanged("DateRange"); }
        }

        private int onboardingDays;
        public int OnboardingDays
        {
            get { return onboardingDays; }
            set { onboardingDays = value; OnPropertyChanged("OnboardingDays"); }
        }

        private int supervisorEnableMonths;
        public int SupervisorEnableMonths
        {
            get { return supervisorEnableMonths; }
            set { supervisorEnableMonths = value; OnPropertyChanged("SupervisorEnableMonths"); }
        }

        private int onboardingExpMonths;
        public int OnboardingExpMonths
        {
            get { return onboardingExpMonths; }
            set { onboardingExpMonths = value; OnPropertyChanged("OnboardingExpMonths"); }
        }

        /// <summary>
        /// Starts from the configuration the server gives (its first entry, as the login reads it),
        /// so that a save changes only what the admin typed.
        /// </summary>
        public async void GetFeedbackInfo()
        {
            try
            {
                var configuration = await ServiceProvider.GetHttpService().GetAsync<Forms_configurationInfoList>("", Config.GetFeedbackBasicValues, new StringBuilder());
                if (configuration != null && configuration.jalveto_forms_configuration.Count > 0)
                {
                    var config = configuration.jalveto_forms_configuration[0];
                    Id = config.id;
                    EffectiveDate = config.Effective_date;
                    DateRange = config.date_range_in_months;
                    OnboardingDays = config.enable_onboard_days;
                    SupervisorEnableMonths = config.supervisor_enable_months;
                    OnboardingExpMonths = config.expire_onboard_months;
                }
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("GetFeedbackInfo", ex.Message, "", "", "MeassageAdminViewmodel", "");
            }
        }

        /// <summary>
        /// Saves the configuration; true when the service accepts it.
        /// </summary>
        public async Task<bool> AddOrUpdateFeedbackInfo(jalveto_forms_configuration config)
        {
            return await Post(config, Config.AddOrUpdateFeedbackBasicValues, "AddOrUpdateFeedbackInfo");
        }

        /// <summary>
        /// Sends the message to the devices of the category ("all": every user).
        /// </summary>
        public async Task<bool> SendGenericNotification(string message, string deviceCategory)
        {
            var notification = new GenericNotification { Message = message, DeviceCategory = deviceCategory };
            return await Post(notification, Config.GenericNotiSender, "SendGenericNotification");
        }

        /// <summary>
        /// Stops push messages to this user's device (at sign-out).
        /// </summary>
        public async Task<bool> UnregisterUser(string userId, string deviceId)
        {
            return await Post(new { UserId = userId, DeviceId = deviceId }, Config.PushUnregUserUrl, "UnregisterUser");
        }

        async Task<bool> Post(object body, string url, string method)
        {
            OperationInProgress = true;
            try
            {
                StringBuilder message = new StringBuilder();
                HttpResponseMessage response = await ServiceProvider.GetHttpService()
                    .PostAsyncAsString<string>(HttpMethod.Post, Common.Serialise(body), url, message);
                return response != null && response.StatusCode == HttpStatusCode.OK;
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo(method, ex.Message, "", "", "MeassageAdminViewmodel", "");
                return false;
            }
            finally
            {
                OperationInProgress = false;
            }
        }
    }
}

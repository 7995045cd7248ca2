/*
 * Backs a chatbot web view with loading and no-internet flags plus the user's name and id. The
 * constructor takes the first word of the user's name for greeting use, then checks network
 * reachability. When the network is unreachable it sets NoInternet and stops. Otherwise it starts
 * GetUserId, which fills encUserId from an HTTP GET.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using System.Timers;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Extensions;


namespace JalveTo.ViewModels
{
    public class ChatBotWebViewVM : BaseViewModel
    {
        bool loadingprogress;
        public bool Loadingprogress
        {
            get { return loadingprogress; }
            set
            {
                if (loadingprogress != value)
                {
                    loadingprogress = value;
                    OnPropertyChanged(nameof(Loadingprogress));
                }
            }
        }
        bool noInternet;
        public bool NoInternet
        {
            get { return noInternet; }
            set
            {
                if (noInternet != value)
                {
                    noInternet = value;
                    OnPropertyChanged(nameof(NoInternet));
                }
            }
        }
        private string _username;
        public string UserName
        {
            get { return _username; }
            set
            {
                if (_username != value)
                {
                    _username = value;
                    OnPropertyChanged(nameof(UserName));
                }
            }
        }
        private string _userid;
        public string UserId
        {
            get { return _userid; }
            set
            {
                if (_userid != value)
                {
                    _userid = value;
                    OnPropertyChanged(nameof(UserId));
                }
            }
        }
        public string username;
        public ChatBotWebViewVM()
        {
            this.UserName = Models.User.Name;
            int spaceIndex = UserName.IndexOf(' ');
            // Keeps the text before the first space: "Ann Lee" gives "Ann", and a name with no
            // space is used whole.
            username = spaceIndex >= 0 ? UserName.Substring(0, spaceIndex) : UserName;
            this.UserId = Models.User.Id;

            // Reset first so the view starts in the connected state unless the check below fails.
            NoInternet = false;
            if (!DependencyService.Get<IDeviceState>(DependencyFetchTarget.GlobalInstance)
                .isNetworkReachable(false))
            {
                NoInternet = true;
                return;
            }
            // Not awaited, so the constructor returns before encUserId is set. Callers reading
            // encUserId right away may see null.
            GetUserId().ConfigureAwait(false);
        }
        public string encUserId;
        public async Task GetUserId()
        {
            try
            {
                string url = Config.GetDiaUserId;
                // For Config.UserId "E1" this gives "?EmpId=E1", which is sent to the
                // Config.GetDiaUserId endpoint.
                string queryString = "?" + "EmpId=" + Config.UserId;
                StringBuilder internalLogs = new StringBuilder();
                string getResponse = await ServiceProvider.GetHttpService().GetAsync<string>(
                   queryString, url, internalLogs, true, true, false, false);
                // A null response leaves encUserId at its earlier value.
                if (getResponse != null)
                {
                    encUserId = getResponse;
                }

            }
            catch (Exception)
            { }
        }
    }
}

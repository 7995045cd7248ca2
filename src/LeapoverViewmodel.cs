/*
 * Holds LeapoverURL and the visibility state for a screen that switches between a main view and a
 * no-internet state. The constructor checks the network once and sets NoInternet and ISMainView as
 * opposites: offline gives NoInternet true and ISMainView false, and online gives the reverse.
 */
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.Tasks;
using Xamarin.Forms;

namespace JalveTo
{
    public class LeapoverViewmodel : BaseViewModel
    {
        /// <summary>
        /// Declared in this class with its own backing field; only the constructor sets it here,
        /// from the device state.
        /// </summary>
        private bool _nointernet;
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
                    OnPropertyChanged(nameof(NoInternet));

                }
            }
        }
         bool iSMainView=true;

        public bool ISMainView
        {
            get { return iSMainView; }
            set
            {
                if (iSMainView != value)
                {
                    iSMainView = value;
                    OnPropertyChanged(nameof(ISMainView));
                }
            }
        }
        public LeapoverViewmodel()
        {
            var networkalert = DependencyService.Get<IDeviceState>();
            if (!networkalert.isNetworkReachable(false))
            {
                NoInternet = true;
                ISMainView = false;
                
            }
            else
            {
                NoInternet = false;
                ISMainView = true;
        }


    }
        private string leapoverURL;
        public string LeapoverURL
        {
            get { return leapoverURL; }
            set
            {
                if (leapoverURL != value)
                {
                    leapoverURL = value;
                    OnPropertyChanged(nameof(LeapoverURL));
                }
            }
        }

        /// <summary>
        /// Starts true; nothing in this class changes it.
        /// </summary>
        bool _isVisibleStackNavigation=true;
        public bool IsVisibleStackNavigation
        {
            get
            {
                return _isVisibleStackNavigation;
            }
            set
            {
                if (_isVisibleStackNavigation != value)
                {
                    _isVisibleStackNavigation = value;
                    OnPropertyChanged(nameof(IsVisibleStackNavigation));
                }
            }
        }

    }
}

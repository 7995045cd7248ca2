/*
 * Loads the expense sheets waiting for the current approver and sets the flags the list page uses
 * for its empty and offline states. InitialiseViewModel, which refresh also runs, awaits
 * GetExpenseReports. That method queries by Config.UserId and returns an empty collection on any
 * failure, logging exceptions or keeping the service message in ErrorMessage. When the result is
 * empty, device connectivity decides whether NoInternet or IsCountNull is set.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.Tasks;
using Xamarin.Forms;

namespace JalveTo
{
    public class ExpenseReportsViewModel : BaseViewModel
    {

        private int _newrequests;
        private ImageSource _background;
        private int _pendingrequests;
        private string _errormessage;
        public const string ScreenID_for_bg = "5";

        public string ErrorMessage
        {
            get
            {
                return _errormessage;
            }
            set
            {
                if (_errormessage != value)
                {
                    _errormessage = value;
                    OnPropertyChanged("ErrorMessage");
                }
            }
        }


        public int NewRequests
        {
            get
            {
                return _newrequests;
            }
            set
            {
                if (_newrequests != value)
                {
                    _newrequests = value;
                    OnPropertyChanged("NewRequests");
                }
            }
        }

        public ImageSource Background
        {
            get
            {
                return _background;
            }
            set
            {
                if (_background != value)
                {
                    _background = value;
                    OnPropertyChanged("Background");

                }
            }
        }

        public int PendingRequests
        {
            get
            {
                return _pendingrequests;
            }
            set
            {
                if (_pendingrequests != value)
                {
                    _pendingrequests = value;
                    OnPropertyChanged("PendingRequests");
                }
            }
        }

        

        /// <summary>
        /// Every load assigns a new collection instance, so the setter always raises
        /// ExpenseRequests.
        /// </summary>
        private ObservableCollection<PSExpenseSheetHdrData> _expenserequests = new ObservableCollection<PSExpenseSheetHdrData>();
        public ObservableCollection<PSExpenseSheetHdrData> ExpenseRequests
        {
            get
            {
                return _expenserequests;
            }
            set
            {
                if (_expenserequests != value)
                {
                    _expenserequests = value;
                    OnPropertyChanged("ExpenseRequests");
                }
            }
        }

        private string _NoPendingImage;
        private bool _isCountNull;

        public string NoPendingImage
        {
            get
            {
                return _NoPendingImage;
            }
            set
            {
                if (_NoPendingImage != value)
                {
                    _NoPendingImage = value;
                    OnPropertyChanged("NoPendingImage");
                }
            }
        }
        public bool IsCountNull
        {
            get
            {
                return _isCountNull;
            }
            set
            {
                if (_isCountNull != value)
                {
                    _isCountNull = value;
                    OnPropertyChanged("IsCountNull");
                }
            }
        }

        public ExpenseReportsViewModel()
        {
            // NoPendingImage is set once here from CommonSettings and not changed elsewhere in
            // this class.
            NoPendingImage = CommonSettings.NoPendingRegImage;
        }

        /// <summary>
        /// An empty result counts as offline when the device reports no network, and IsCountNull is
        /// then left as it was. With a network, an empty result is a real empty list, so
        /// IsCountNull is set. Any non-empty result clears both flags. Example: a first load while
        /// offline sets NoInternet; a later online refresh with no sheets clears NoInternet and
        /// sets IsCountNull.
        /// </summary>
        public async void InitialiseViewModel()
        {
            ExpenseRequests = await GetExpenseReports();

            if (ExpenseRequests.Count < 1)
            {
                if (!DependencyService.Get<IDeviceState>().isNetworkReachable(false))
                {
                    NoInternet = true;
                }
                else
                {
                    NoInternet = false;
                    IsCountNull = true;
                }
            }
            else
            {
                NoInternet = false;
                IsCountNull = false;
            }
        }
        /// <summary>
        /// Starts InitialiseViewModel without waiting for it, since that method is async void.
        /// </summary>
        public void refresh()
        {
            InitialiseViewModel();
        }

        /// <summary>
        /// OperationInProgress is raised for the call, and the finally block lowers it on every
        /// exit. The reply must be of the exact Expense type with a non-null sheet collection;
        /// otherwise the service message goes into ErrorMessage. If the inner header list is null,
        /// the ObservableCollection constructor throws, and the catch logs it and returns an empty
        /// collection.
        /// </summary>
        public async Task<ObservableCollection<PSExpenseSheetHdrData>> GetExpenseReports()
        {
            OperationInProgress = true;
            try
            {
                string uri = Config.GetExpenseList;
                string getrequest = "?apprid=" + Config.UserId;

                StringBuilder message = new StringBuilder();
                Expense expense = await ServiceProvider.GetHttpService().GetAsync<Expense>(
                    getrequest, uri, message, true, true, true, false);
                if (expense != null && expense.GetType() == typeof(Expense) && expense.PSExpenseSheetCollection != null)
                {
                    return new ObservableCollection<PSExpenseSheetHdrData>(expense?.PSExpenseSheetCollection?.PSExpenseSheetHdrData);
                }
                else
                    ErrorMessage = message.ToString();
                return new ObservableCollection<PSExpenseSheetHdrData>();
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "ExpenseReports", "");
            }
            finally
            {
                OperationInProgress = false;
            }
            return new ObservableCollection<PSExpenseSheetHdrData>();
        }

    }
}

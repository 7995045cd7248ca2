/*
 * Fetches Newsbytes items over HTTP, hands the same collection to every subscriber through a
 * static event, and filters a stored full list by search text into the list shown. Most bindable
 * properties raise a change notification only when the new value differs, but NewsItems,
 * NewsBytesData and FilterText notify on every set. GetAllMenuTitles supplies the tab names from
 * the app's menu list. NewsBytesData should be set before FilterText, because the filter reads the
 * stored full list when the text is assigned.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Services;
using Xamarin.Forms;



namespace JalveTo.ViewModels
{
    /// <summary>
    /// Hands the Newsbytes items, once fetched, to every tab.
    /// </summary>
    public delegate void mydeligate(ObservableCollection<NewsBytesData> newsData);

    public partial class NewsBytesViewModel : BaseViewModel
    {
        /// <summary>
        /// Set by FilterText to true when the filtered list has no items.
        /// </summary>
        bool _IsNoNews;
        public bool IsNoNews
        {
            get
            {
                return _IsNoNews;
            }
            set
            {
                // The equality check skips the notification when the same value is assigned again.
                if (_IsNoNews != value)
                {
                    _IsNoNews = value;
                    OnPropertyChanged("IsNoNews");
                }
            }
        }

        string _errormessage;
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

        string _background;
        public string Background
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

        string _shareicon;
        public string ShareIcon
        {
            get
            {
                return _shareicon;
            }
            set
            {
                if (_shareicon != value)
                {
                    _shareicon = value;
                    OnPropertyChanged("ShareIcon");
                }
            }
        }

        string _browseicon;
        public string BrowseIcon
        {
            get
            {
                return _browseicon;
            }
            set
            {
                if (_browseicon != value)
                {
                    _browseicon = value;
                    OnPropertyChanged("BrowseIcon");
                }
            }
        }


        string _keywordText;
        public string KeywordText
        {
            get
            {
                return _keywordText;
            }
            set
            {
                if (_keywordText != value)
                {
                    _keywordText = value;
                    OnPropertyChanged("KeywordText");
                }
            }
        }

        bool _imageoperations;
        public bool ImageOperationInProgress
        {
            get
            {
                return _imageoperations;
            }
            set
            {
                if (_imageoperations != value)
                {
                    _imageoperations = value;
                    OnPropertyChanged("ImageOperationInProgress");
                }
            }
        }

        IEnumerable<NewsBytesData> _NewsBytes;

        IEnumerable<NewsBytesData> _newsItems;
        /// <summary>
        /// Blocks overlapping calls to GetNewsBytesData; the finally block clears it even when the
        /// fetch throws.
        /// </summary>
        public bool isProcessing = false;


        /// <summary>
        /// Static, so a fetch by any instance reaches the handlers of all instances; handlers get
        /// null when the HTTP call returned null.
        /// </summary>
        public static event mydeligate myEvent;

        /// <summary>
        /// Starts empty rather than null, so the getter returns an empty string before any search.
        /// </summary>
        string _filterText = string.Empty;

        string _message;
        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                if (_message != value)
                {
                    _message = value;
                    OnPropertyChanged("Message");                    
                }
            }
        }
      
        /// <summary>
        /// The items shown: a tab's own items, or the search's matches.
        /// </summary>
        public IEnumerable<NewsBytesData> NewsItems
        {
            get
            {
                return _newsItems;
            }
            set
            {
                // No equality check, so assigning the same list again still makes bound views
                // refresh.
                _newsItems = value;
                OnPropertyChanged("NewsItems");
            }
        }

        /// <summary>
        /// All the items that the search filters.
        /// </summary>
        public IEnumerable<NewsBytesData> NewsBytesData
        {
            get
            {
                return _NewsBytes;
            }
            set
            {
                _NewsBytes = value;
                OnPropertyChanged("NewsBytesData");
            }
        }

        /// <summary>
        /// The search text: the items whose title or text holds it (case ignored) are shown.
        /// </summary>
        public string FilterText
        {
            get
            {
                return _filterText;
            }
            set
            {
                _filterText = value;
                OnPropertyChanged("FilterText");
                // A null full list counts as empty, so searching before data arrives shows nothing
                // and sets IsNoNews to true.
                var all = _NewsBytes ?? new List<NewsBytesData>();
                // Whitespace-only text shows the whole list. Otherwise the text is trimmed and
                // matched without regard to case: "  rain " finds "Heavy Rain", and a null Title
                // or Body counts as "". ToList evaluates the matches once, when the text is
                // assigned.
                NewsItems = string.IsNullOrWhiteSpace(value) ? all : all.Where(x =>
                    (x.Title ?? "").IndexOf(value.Trim(), System.StringComparison.OrdinalIgnoreCase) >= 0 ||
                    (x.Body ?? "").IndexOf(value.Trim(), System.StringComparison.OrdinalIgnoreCase) >= 0).ToList();
                // Reads back the list just assigned, so IsNoNews always agrees with the current
                // filter.
                IsNoNews = !NewsItems.Any();
            }
        }

        /// <summary>
        /// The Newsbytes tabs: the server's menus under the NEWSBYTES tile, in upper case as the
        /// items' partition keys are matched.
        /// </summary>
        public List<string> GetAllMenuTitles()
        {
            // A null menu list gives no tabs, and a menu with a null ParentTile is skipped by the
            // `== true` test. Names are upper-cased before Distinct, so "Sports" and "SPORTS"
            // become a single tab.
            return (App.GetMenuItems ?? new List<ExternalMenus>())
                .Where(x => x.ParentTile?.ToUpper().Contains("NEWSBYTES") == true && !string.IsNullOrWhiteSpace(x.MenuName))
                .Select(x => x.MenuName.ToUpper()).Distinct().ToList();
        }

        /// <summary>
        /// Fetches every Newsbytes item and hands them to the tabs through myEvent; null when the
        /// call failed or a fetch is already running.
        /// </summary>
        public async Task<ObservableCollection<NewsBytesData>> GetNewsBytesData(bool noAlertEvenIfOff)
        {
            // A call made while a fetch is running returns null at once and does not raise
            // myEvent.
            if (isProcessing)
            {
                return null;
            }
            try
            {
                isProcessing = true;
                OperationInProgress = true;
                var result = await ServiceProvider.GetHttpService().GetAsync<List<NewsBytes>>("", Config.GetNewsbytesUrl, new StringBuilder(), true, true, noAlertEvenIfOff);
                // A null result stays null, and entries that are null or have a null newsbytes are
                // dropped before the collection is built.
                var newsData = result == null ? null : new ObservableCollection<NewsBytesData>(result.Where(x => x?.newsbytes != null).Select(x => x.newsbytes));
                // Subscribers receive the same collection instance that the caller gets back.
                myEvent?.Invoke(newsData);
                return newsData;
            }
            finally
            {
                // There is no catch, so an exception from the HTTP call still reaches the caller
                // after the flag is cleared.
                isProcessing = false;
            }
        }
    }

}

using System.Collections.Generic;
using JalveTo.Models;
using Xamarin.Forms;



namespace JalveTo.ViewModels
{
    public partial class NewsBytesViewModel : BaseViewModel
    {
        /// <summary>
        /// Each setter below raises a change notice only when the new value differs, so assigning
        /// the same value again does not refresh bound views.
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
                if (_IsNoNews != value)
                {
                    _IsNoNews = value;
                    // The string passed must match the property name exactly, or bindings on this
                    // property will not update.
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
                // Strings compare by value here, so an equal string in a new instance raises no
                // notice; a change between null and empty text does raise one.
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

        /// <summary>
        /// These fields and the filter text have no property wrapper, so changing them sends no
        /// change notice to the screen.
        /// </summary>
        IEnumerable<NewsBytesData> _NewsBytes;

        IEnumerable<NewsBytesData> _newsItems;
        /// <summary>
        /// A public field rather than a property, so bindings cannot observe it and setting it
        /// raises no notice.
        /// </summary>
        public bool isProcessing = false;


        /// <summary>
        /// A static event is shared by every instance, and handlers stay attached until removed,
        /// which keeps their subscribers reachable.
        /// </summary>
        public static event mydeligate myEvent;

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
      
    }

}

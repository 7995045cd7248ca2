/*
 * Holds the header fields shared by a whole expense claim as six bindable strings. Each is stored
 * in a backing field and reported through OnPropertyChanged only when the assigned value differs
 * from the stored one.
 */
using System.ComponentModel;

namespace JalveTo.Models
{
    /// <summary>
    /// ExpenseTicket's constructor creates one of these as its GeneralInfo, so a new ticket's
    /// header starts with all six fields null.
    /// </summary>
    public class GeneralExpenseInfo : INotifyPropertyChanged
    {

        public event PropertyChangedEventHandler PropertyChanged;


        private string _businessPurpose;
        public string BusinessPurpose
        {
            get => _businessPurpose;
            set
            {
                // String != compares contents, so reassigning an equal string, or null over null,
                // raises no event.
                if (_businessPurpose != value)
                {
                    _businessPurpose = value;
                    OnPropertyChanged("BusinessPurpose");
                }
            }
        }

        private string _description;
        public string Description
        {
            get => _description;
            set
            {
                if (_description != value)
                {
                    _description = value;
                    OnPropertyChanged("Description");
                }
            }
        }

        private string _defaultLocation;
        public string DefaultLocation
        {
            get => _defaultLocation;
            set
            {
                if (_defaultLocation != value)
                {
                    _defaultLocation = value;
                    OnPropertyChanged("DefaultLocation");
                }
            }
        }

        private string _reference;
        public string Reference
        {
            get => _reference;
            set
            {
                if (_reference != value)
                {
                    _reference = value;
                    OnPropertyChanged("Reference");
                }
            }
        }

        private string _project;
        public string Project
        {
            get => _project;
            set
            {
                if (_project != value)
                {
                    _project = value;
                    OnPropertyChanged("Project");
                }
            }
        }

        private string _approverID;
        public string ApproverID
        {
            get => _approverID;
            set
            {
                if (_approverID != value)
                {
                    _approverID = value;
                    OnPropertyChanged("ApproverID");
                }
            }
        }

        /// <summary>
        /// Raises nothing when no handler is attached; it is public, so code outside the class can
        /// announce a property name itself.
        /// </summary>
        public void OnPropertyChanged(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));

    }

}

/*
 * Groups a header of general details with a collection of expense lines and keeps TotalAmount
 * equal to the sum of the lines' Amount values. The constructor creates both parts, then
 * subscribes to the collection's CollectionChanged event. From then on, each change to the
 * collection recomputes the total and raises PropertyChanged for it.
 */
using Microsoft.AppCenter.Crashes;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace JalveTo.Models
{
    public class ExpenseTicket : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private GeneralExpenseInfo _generalInfo;
        public GeneralExpenseInfo GeneralInfo
        {
            get => _generalInfo;
            set
            {
                if (_generalInfo != value)
                {
                    _generalInfo = value;
                    OnPropertyChanged("GeneralInfo");
                }
            }
        }

        private ObservableCollection<ExpenseDetails> _expenseDetails;
        public ObservableCollection<ExpenseDetails> ExpenseDetails
        {
            get => _expenseDetails;
            set
            {
                if (_expenseDetails != value)
                {
                    _expenseDetails = value;
                    OnPropertyChanged(nameof(ExpenseDetails));
                }
            }
        }

        private double _totalAmount;
        public double TotalAmount
        {
            get
            {
                return this._totalAmount;


            }
            set
            {
                // No equality check: every assignment raises PropertyChanged, even when the value
                // is the same.
                this._totalAmount = value;
                OnPropertyChanged(nameof(TotalAmount));
            }
        }

        /// <summary>
        /// Skipped by Newtonsoft serialization and raises no change event.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public double TrxAmount { get; set; }


        private string _sheetid;
        public string sheetid
        {
            get => _sheetid;
            set
            {
                // Raises PropertyChanged on every assignment, changed or not.
                _sheetid = value;
                OnPropertyChanged(nameof(sheetid));
            }
        }


        public bool HasError { get; set; }
        public ExpenseTicket()
        {
            this.ExpenseDetails = new ObservableCollection<ExpenseDetails>();
            GeneralInfo = new GeneralExpenseInfo();
            GetTotalAmount();
            // Only this collection instance is subscribed. Editing an existing line's Amount does
            // not fire CollectionChanged, so the total is recomputed only when lines are added,
            // removed, moved, replaced or cleared.
            this.ExpenseDetails.CollectionChanged += ExpenseDetails_CollectionChanged;
        }

        /// <summary>
        /// Sums Amount, not ExchangeAmount. An empty collection gives 0, and lines of 10 and 2.5
        /// give 12.5.
        /// </summary>
        private double GetTotalAmount()
        {
            double amount = 0;
            foreach (var item in ExpenseDetails)
            {
                amount += item.Amount;
            }
            return amount;
        }

        private void ExpenseDetails_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            TotalAmount = GetTotalAmount();
        }

        public void OnPropertyChanged(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}

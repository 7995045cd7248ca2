/*
 * Holds one expense line as a bindable object. Every settable property except ID, HasError and
 * Locale writes to a backing field and raises PropertyChanged through OnPropertyChanged, but only
 * when the new value differs from the stored one. Amount and ExchangeRate also announce
 * ExchangeAmount and ExchangeAmountWithType. Those two are computed on each read rather than
 * stored, so views bound to them refresh when either input changes. The constructor gives each
 * instance a fresh ID, today's date as text and an empty attachment list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using JalveTo.Models.APIRequestResponse.Response;

namespace JalveTo.Models
{
    public class ExpenseDetails : INotifyPropertyChanged
    {
       /// <summary>
       /// Gets a new random Guid in the constructor; the public setter lets a deserializer or
       /// caller overwrite it, and no change event is raised.
       /// </summary>
       public Guid ID { get; set; }

        private string _date;
        /// <summary>
        /// Kept as text rather than DateTime. The constructor fills it in dd/MM/yyyy form, so day 5
        /// of month 3 becomes 05/03 followed by the four-digit year.
        /// </summary>
        public string Date
        {
            get => _date;
            set
            {
                // String != compares contents, so assigning an equal string raises no event.
                if (_date != value)
                {
                    _date = value;
                    OnPropertyChanged("Date");
                }
            }
        }

        private double _amount;
        public double Amount
        {
            get => _amount;
            set
            {
                // Double != is an exact comparison, so any bit-level difference counts as a
                // change. Both derived properties are announced because each is computed from
                // Amount.
                if (_amount != value)
                {
                    _amount = value;
                    OnPropertyChanged("Amount");
                    OnPropertyChanged("ExchangeAmount");
                    OnPropertyChanged("ExchangeAmountWithType");
                }

            }
        }

        private int _explinenumber;
        public int Explinenumber
        {
            get => _explinenumber;
            set
            {
                if (_explinenumber != value)
                {
                    _explinenumber = value;
                    OnPropertyChanged("Explinenumber");
                }
            }
        }

        private string _expenseType;
        public string ExpenseType
        {
            get => _expenseType;
            set
            {
                if (_expenseType != value)
                {
                    _expenseType = value;
                    OnPropertyChanged("ExpenseType");
                }
            }
        }

        private string _expenseDescription;
        public string ExpenseDescription
        {
            get => _expenseDescription;
            set
            {
                if (_expenseDescription != value)
                {
                    _expenseDescription = value;
                    OnPropertyChanged("ExpenseDescription");
                }
            }
        }

        private string _payment;
        public string Payment
        {
            get => _payment;
            set
            {
                if (_payment != value)
                {
                    _payment = value;
                    OnPropertyChanged("Payment");
                }
            }
        }


        private string _invoiceToClient;
        public string InvoiceToClient
        {
            get => _invoiceToClient;
            set
            {
                if (_invoiceToClient != value)
                {
                    _invoiceToClient = value;
                    OnPropertyChanged("InvoiceToClient");
                }
            }
        }


        private string _currency;
        public string Currency
        {
            get => _currency;
            set
            {
                if (_currency != value)
                {
                    _currency = value;
                    OnPropertyChanged("Currency");
                }
            }
        }

        private string _expenseProject;
        public string ExpenseProject
        {
            get => _expenseProject;
            set
            {
                if (_expenseProject != value)
                {
                    _expenseProject = value;
                    OnPropertyChanged("ExpenseProject");
                }
            }
        }

        private string _expenseApproverID;
        public string ExpenseApproverID
        {
            get => _expenseApproverID;
            set
            {
                if (_expenseApproverID != value)
                {
                    _expenseApproverID = value;
                    OnPropertyChanged("ExpenseApproverID");
                }
            }
        }

        private string _expenseLocation;
        public string ExpenseLocation
        {
            get => _expenseLocation;
            set
            {
                if (_expenseLocation != value)
                {
                    _expenseLocation = value;
                    OnPropertyChanged("ExpenseLocation");
                }
            }
        }



        private double _exchangeRate;
        public double ExchangeRate
        {
            get => _exchangeRate;
            set
            {
                if (_exchangeRate != value)
                {
                    _exchangeRate = value;
                    // ExchangeAmount and its formatted form are read from this rate, so their
                    // listeners are told as well.
                    OnPropertyChanged("ExchangeRate");
                    OnPropertyChanged("ExchangeAmount");
                    OnPropertyChanged("ExchangeAmountWithType");

                }
            }

        }

        /// <summary>
        /// Plain auto-property: changing it raises no PropertyChanged.
        /// </summary>
        public bool HasError { get; set; }

        /// <summary>
        /// Rate times Amount, recomputed on every read. For example, rate 1.5 and amount 20 give
        /// 30, and a rate of 0 gives 0. It is not marked JsonIgnore, so Newtonsoft writes it when
        /// serializing.
        /// </summary>
        public double ExchangeAmount => (ExchangeRate.Equals(0) ? 0 : ExchangeRate) * Amount;

        /// <summary>
        /// Skipped by Newtonsoft serialization. It prefixes the converted amount with
        /// User.CurrencyCode and a space, not with this line's Currency. With rate 1.5 and amount
        /// 20, it reads as that code followed by " 30".
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string ExchangeAmountWithType => $"{User.CurrencyCode} {ExchangeAmount}";

        private List<ExpenseAttachment> _attachments;
        public List<ExpenseAttachment> Attachments
        {
            get => _attachments;
            set
            {
                // Lists compare by reference here: adding items to the same list raises no event,
                // and only assigning a different list instance does.
                if (_attachments != value)
                {
                    _attachments = value;
                    OnPropertyChanged("Attachments");
                }
            }
        }


 
        /// <summary>
        /// Starts as null, unlike Attachments, because the constructor does not create it.
        /// </summary>
        private List<Attachement> _Hattachments;
        public List<Attachement> H_Attachments
        {
            get => _Hattachments;
            set
            {
                if (_Hattachments != value)
                {
                    _Hattachments = value;
                    OnPropertyChanged("H_Attachments");
                }
            }
        }


        /// <summary>
        /// Plain auto-property with no change notification.
        /// </summary>
        public string Locale { get; set; }


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Date is set through its property and raises PropertyChanged, but no handler can be
        /// attached yet, so the null check in OnPropertyChanged makes that a no-op.
        /// </summary>
        public ExpenseDetails()
        {
            ID = Guid.NewGuid();
            // With InvariantCulture, the / in the format stays a slash and digits stay 0-9
            // whatever the device culture.
            Date = DateTime.Now.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
            Attachments = new List<ExpenseAttachment>();
        }

        /// <summary>
        /// Public, so callers can announce derived property names themselves; it does nothing when
        /// no handler is attached.
        /// </summary>
        public void OnPropertyChanged(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}

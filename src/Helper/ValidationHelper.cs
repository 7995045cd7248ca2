/*
 * Records a validation flag for each field of an expense ticket, keyed by property name, and
 * exposes the flags through a notifying indexer so views can bind to each one. ValidateExpense
 * uses reflection to read the general info properties and flags required fields left empty. It
 * then checks that a submitted ticket has detail lines and validates each detail through
 * ValidateExpenseDetails, which also requires a nonzero amount. Both methods write into the same
 * dictionary, so a later call overwrites the flags of any properties that share a name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using JalveTo.Models;
using JalveTo.Resources;

namespace JalveTo.Helper
{
    public class ValidationHelper : IPropertyStateProvider, INotifyPropertyChanged
    {
        private Dictionary<string, bool> _validations = new Dictionary<string, bool>();

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// A true value means the field named by key failed validation; keys never set read as
        /// false.
        /// </summary>
        public Boolean this[string key]
        {
            set
            {
                _validations[key] = value;
                // The notification uses the indexer path for this key, so bindings to that entry
                // refresh.
                OnPropertyChanged("Item[" + key + "]");
            }
            get
            {
                if (!_validations.ContainsKey(key))
                {
                    return false;
                }
                return _validations[key];
            }
        }

        public bool ValidateExpense(ExpenseTicket expense, Boolean isSubmitting = false)
        {
            PropertyInfo[] infos = typeof(GeneralExpenseInfo).GetProperties();
            // Stays true only while every checked field passes, so true here means the ticket is
            // valid.
            var hasError = true;
            try
            {
                foreach (PropertyInfo info in infos)
                {
                    object value = info.GetValue(expense.GeneralInfo, null);
                    string val = null;
                    if (value != null)
                    {
                        val = value.ToString();
                    }
                    var hasValidationErrors = false;

                    // Only required fields are tested, and only for being null or rendering as an
                    // empty string.
                    if (!string.IsNullOrEmpty(info.Name) && FieldRequiredHelper.IsFieldRequired(info.Name))
                    {
                        hasValidationErrors = String.IsNullOrEmpty(val);
                    }

                    this[info.Name] = hasValidationErrors;
                    hasError = hasError && (!hasValidationErrors);
                }
                // Submitting a ticket with no detail lines flags the details entry and makes the
                // result false, even if every field passed.
                if (isSubmitting && (expense.ExpenseDetails.Count == 0))
                {
                    this[Constants.ExpenseDetails] = true;
                    hasError = false;
                    App.isValidDetails = true;
                }
                else
                {
                    this[Constants.ExpenseDetails] = false;
                    App.isValidDetails = false;
                }

            }
            catch (NullReferenceException nEx)
            {
                //Not doing anything here
            }
            expense.HasError = (!hasError);

            var validHasError = true;
            if (isSubmitting)
            {
                // Details are checked only when submitting. The && stops calling
                // ValidateExpenseDetails after the first failing detail, so later details keep
                // their old flags and HasError.
                foreach (ExpenseDetails detail in expense.ExpenseDetails)
                {
                    validHasError = validHasError && ValidateExpenseDetails(detail);
                }
            }

            return hasError && validHasError;
        }

        public bool ValidateExpenseDetails(ExpenseDetails expenseDetails)
        {
            PropertyInfo[] infos = typeof(ExpenseDetails).GetProperties();
            var hasError = true;
            try
            {
                foreach (PropertyInfo info in infos)
                {
                    object value = info.GetValue(expenseDetails, null);
                    string val = null;
                    if (value != null)
                    {
                        val = value.ToString();
                    }
                    var hasValidationErrors = false;

                    if (!string.IsNullOrEmpty(info.Name) && FieldRequiredHelper.IsFieldRequired(info.Name))
                    {
                        hasValidationErrors = String.IsNullOrEmpty(val);

                        double valAmount = 0;
                        // For example, an Amount of "0.00" parses to 0 and is flagged; text that
                        // fails to parse is judged only on emptiness.
                        if (info.Name == Constants.Amount && Double.TryParse(val, out valAmount))
                        {
                            hasValidationErrors = hasValidationErrors || valAmount.Equals(0);
                        }
                    }

                    this[info.Name] = hasValidationErrors;
                    hasError = hasError && (!hasValidationErrors);
                }

            }
            catch (NullReferenceException nEx)
            {
                //Not doing anything here
            }
            expenseDetails.HasError = (!hasError);

            return hasError;
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}

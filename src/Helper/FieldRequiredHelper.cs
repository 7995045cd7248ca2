using System.Collections.Generic;
using JalveTo.Models;

namespace JalveTo.Helper
{
    /// <summary>
    /// The fields of an expense report and of its lines that must be filled in, by property name:
    /// every field the forms mark with "*"; the reference and the exchange rate are optional.
    /// </summary>
    public static class FieldRequiredHelper
    {
        static readonly HashSet<string> Required = new HashSet<string>
        {
            nameof(GeneralExpenseInfo.BusinessPurpose), nameof(GeneralExpenseInfo.Description),
            nameof(GeneralExpenseInfo.DefaultLocation), nameof(GeneralExpenseInfo.Project), nameof(GeneralExpenseInfo.ApproverID),
            nameof(ExpenseDetails.ExpenseLocation), nameof(ExpenseDetails.ExpenseProject), nameof(ExpenseDetails.ExpenseApproverID),
            nameof(ExpenseDetails.Date), nameof(ExpenseDetails.ExpenseType), nameof(ExpenseDetails.ExpenseDescription),
            nameof(ExpenseDetails.Payment), nameof(ExpenseDetails.Currency), nameof(ExpenseDetails.Amount),
            nameof(ExpenseDetails.InvoiceToClient)
        };

        public static bool IsFieldRequired(string propertyName) => Required.Contains(propertyName);
    }
}

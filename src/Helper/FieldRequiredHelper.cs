using System.Collections.Generic;

namespace JalveTo.Helper
{
    /// <summary>
    /// The expense fields that must be filled in: those of the report's general information and
    /// of each expense line that the expense pages mark as required.
    /// </summary>
    public static class FieldRequiredHelper
    {
        static readonly HashSet<string> RequiredFields = new HashSet<string>
        {
            // GeneralExpenseInfo
            "BusinessPurpose", "Description", "DefaultLocation", "Project", "ApproverID",
            // ExpenseDetails
            "ExpenseLocation", "ExpenseProject", "ExpenseApproverID", "Date", "ExpenseType", "ExpenseDescription",
            "Payment", "Amount", "InvoiceToClient"
        };

        public static bool IsFieldRequired(string fieldName)
        {
            return RequiredFields.Contains(fieldName);
        }
    }
}

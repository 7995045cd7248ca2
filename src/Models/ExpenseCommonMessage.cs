/*
 * Carries a message together with an expense count and an is-expense flag.
 */
namespace JalveTo.Models
{
    public class ExpenseCommonMessage
    {
        public string Message { get; set; }
        public int ExpenseCount { get; set; }

        public bool IsExpense { get; set; }
    }
}

/*
 * Named holder for general expense info; each instance gets a fresh GUID string as its ID, which
 * only the class itself can set.
 */
using System;

namespace JalveTo.Models
{
    public class ExpenseProfile
    {
        public string ID { get; private set; }
        public string Name { get; set; }

        public GeneralExpenseInfo GeneralExpenseInfo { get; set; }

        public ExpenseProfile()
        {
            ID = Guid.NewGuid().ToString();
        }
    }
}

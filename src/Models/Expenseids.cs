/*
 * LiteDB record that stores one expense ID string under an integer document key.
 */
using LiteDB;

namespace JalveTo.Models
{
    public class Expenseids
    {
        [BsonId]
        public int Id { get; set; }
        public string ExpenseId { get; set; }

    }
}

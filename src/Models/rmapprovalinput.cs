/*
 * RMApprovals wraps a Transactionreq under the key of that name, and every request field,
 * TransactionNumber included, is a string; Reportee carries only a type.
 */
namespace JalveTo.Models
{
    public class RMApprovals
    {
        public Transactionreq Transactionreq { get; set; }
    }
    public class Transactionreq
    {
        public string employeeid { get; set; }
        public string TransactionNumber { get; set; }
        public string status { get; set; }
        public string consumername { get; set; }
    }


    public class Reportee
    {
        public string type { get; set; }
    }
}

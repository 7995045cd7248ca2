/*
 * Approval action request: IsolveApproval wraps isolveprocess, which names the consumer and
 * carries the approval reference, approver ID and email, target state and comments.
 */
namespace JalveTo.Models
{
    public class request
    {
        public string sysapproval { get; set; }
        public string approverid { get; set; }
        public string approveremail { get; set; }
        public string state { get; set; }
        public string comments { get; set; }
    }

    public class isolveprocess
    {
        public string consumer { get; set; }
        public request request { get; set; }
    }

    public class IsolveApproval
    {
        public isolveprocess isolveprocess { get; set; }
    }


}

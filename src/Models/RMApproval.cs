/*
 * Top-level wrapper whose one property matches the rmapprovalresponse key of an approval reply.
 */
namespace JalveTo.Models
{
    public class RMApproval
    {
        public rmapprovalresponse rmapprovalresponse { get; set; }
    }
}

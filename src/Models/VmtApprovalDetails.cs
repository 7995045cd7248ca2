/*
 * Wraps one JalveTo.Models.RequestDetails record under the requestDetails key.
 */
namespace JalveTo.Models
{
    public class vmtApprovalDetails
    {
        public RequestDetails requestDetails { get; set; }
    }
}

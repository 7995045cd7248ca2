/*
 * Wraps a VmtApprovalResponse under the vmtApprovalResponse JSON key.
 */
namespace JalveTo.Models.VmtApproval
{
    public class VMTResponse
    {
        public VmtApprovalResponse vmtApprovalResponse { get; set; }
    }

}

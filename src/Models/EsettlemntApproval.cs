/*
 * Holds the body for approving or rejecting a pending invoice voucher, where ApproveEsettlement
 * nests the fields under an "eSIApprOrRej" key, plus a success flag.
 */
using JalveTo.Models.APIRequestResponse.Response;

namespace JalveTo.Models
{
    #region eSettlementApprovals

    public class EsettlemntApproval
    {
        public bool Success { get; set; }
    }
    public class ApproveEsettlement
    {
     public eSIApprOrRej eSIApprOrRej { get; set; }
    }
    public class eSIApprOrRej
    {
        public string consumer { get; set; }
        public string OPREmpId { get; set; }

        public string BusinessUnit { get; set; }

        public string VoucherId { get; set; }

        public string ApproveType { get; set; }

        public string Comments { get; set; }
    }
    #endregion
}

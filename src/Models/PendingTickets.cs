using LiteDB;

namespace JalveTo.Models
{
    /// <summary>
    /// Answer of Config.GetPendingTickets.
    /// </summary>
    public class Tickets
    {
        public PendingTickets PendingTickets { get; set; }
    }

    /// <summary>
    /// Pending approval counts per kind, as the server sends them (text); kept in one row (Id 1).
    /// </summary>
    public class PendingTickets
    {
        [BsonId]
        public int Id { get; set; }
        public string Expense { get; set; }
        public string PurchaseRequest { get; set; }
        public string CashAdvance { get; set; }
        public string Isolve { get; set; }
        public string CompOff { get; set; }
        public string Leave { get; set; }
        public string rmChange { get; set; }
        public string ServiceOrderFin { get; set; }
        public string ServiceOrderRMG { get; set; }
        public string PurchaseOrder { get; set; }
        public string EMInvoice { get; set; }
        public string leapOverApprovalListCount { get; set; }
        public string VMTRequest { get; set; }
        public string timeSheetApprovalCount { get; set; }
    }
}

/*
 * Request body naming an invoice voucher by employee, business unit and voucher ID; the root
 * object nests it under an "eSInvoice" key.
 */
namespace JalveTo.Models
{
        public class eSInvoice
        {
            public string OPREmpId { get; set; }
            public string BusinessUnit { get; set; }
            public string VoucherId { get; set; }
        /// <summary>
        /// This is a public field, not a property, but Json.NET still serialises it, so every
        /// request carries this fixed consumer name.
        /// </summary>
        public string consumer = "JalveTo";

    }
      public class eSInvoiceRootObject
        {
            public eSInvoice eSInvoice { get; set; }
        }
    
}

/*
 * Models the pending-invoice approval response. The JSON may give the invoice collection as an
 * array or as a single object, and the property setter turns either form into a list.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using JalveTo.Models.APIRequestResponse.Response;

namespace JalveTo.Models
{
    #region eSettlementApprovals Response
    public class PendingInvoices
    {
        public string NAME1 { get; set; }

        public double GROSS_AMT { get; set; }

        public string BUSINESS_UNIT { get; set; }

        public string VOUCHER_ID { get; set; }

        public string INVOICE_ID { get; set; }

        public string DESCR { get; set; }

        public string VENDOR_ID { get; set; }

        public string TXN_CURRENCY_CD { get; set; }

        public DateTime INVOICE_DT { get; set; }
        [JsonIgnore]
        public string INVOICE_DT_label 
        { 
            get
            {
                // The quoted slashes are literal, so the separator is "/" whatever the current
                // culture; day 5 of month 3 prints as "05/03/" plus the four-digit year.
                return INVOICE_DT.ToString("dd'/'MM'/'yyyy");

            }
        }


    }
    public class GetPendingInvoiceResponse
    {
        public string OPRID { get; set; }

        [JsonIgnore]
        public List<PendingInvoices> PendingInvoices { get; set; }

        [JsonProperty("PendingInvoices")]
        public object _PendingInvoices
        {
            get => PendingInvoices;
            set
            {
                // An array is converted whole and a single object becomes a one-item list. Any
                // other value, including a null token or a string, leaves PendingInvoices
                // unchanged.
                if (value is JToken)
                {
                    var val = value as JToken;
                    if (val.Type == JTokenType.Array)
                        PendingInvoices = val.ToObject<List<PendingInvoices>>();
                    else if (val.Type == JTokenType.Object)
                        PendingInvoices = new List<PendingInvoices>() { val.ToObject<PendingInvoices>() };
                }
            }
        }




    }
    public class ESettlementApproval
    {
        public GetPendingInvoiceResponse GetPendingInvoiceResponse { get; set; }
    }

    #endregion


}

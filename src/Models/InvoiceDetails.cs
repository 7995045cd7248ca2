/*
 * Models the pending-invoice detail response as nested levels: the header holds voucher lines, and
 * each voucher line holds distribution lines. A separate header list holds attachment file names.
 * Each collection can arrive in JSON as an array or as a single object, so each has an ignored
 * typed list plus an object-typed JSON property whose setter turns either form into a list. Two
 * computed captions label line and distribution numbers for display.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using JalveTo.Models.APIRequestResponse.Response;

namespace JalveTo.Models
{
    #region Invoice Details Response

    public class OBLELIN_EM_DSDET_VW
    {
        public string RECEIVER_ID { get; set; }

        public double FOREIGN_AMOUNT { get; set; }

        public string PROJECT_ID { get; set; }

        public int RECV_LN_NBR { get; set; }

        public string BUSINESS_UNIT_RECV { get; set; }

        public string PO_ID { get; set; }

        public int ACCOUNT { get; set; }

        public int LINE_NBR { get; set; }

        public string BUSINESS_UNIT_PO { get; set; }

        public int DISTRIB_LINE_NUM { get; set; }

        /// <summary>
        /// Caption built from the distribution number, so 3 gives "Distribution Item 3". It is
        /// ignored by JSON, so it is never sent or read.
        /// </summary>
        [JsonIgnore]
        public string DistributionItem
        {
            get
            {
                var label = DISTRIB_LINE_NUM.ToString();
                if (label != "")
                    return "Distribution Item " + label;
                else
                    return label;
            }
        }


    }

    public class OBLELIN_EM_LNDET_VW
    {
        public double UNIT_PRICE { get; set; }

        /// <summary>
        /// Quantity arrives as a string here, while prices and amounts are doubles.
        /// </summary>
        public string QTY_VCHR { get; set; }

        public string INV_ITEM_ID { get; set; }

        public int VOUCHER_LINE_NUM { get; set; }

        /// <summary>
        /// Same pattern for voucher lines: VOUCHER_LINE_NUM 2 gives "Line Item 2".
        /// </summary>
        [JsonIgnore]
        public string LineItem
        {
            get
            {
                var label = VOUCHER_LINE_NUM.ToString();
                if (label != "")
                    return "Line Item " + label;
                else
                    return label;
            }
        }


        public string BASE_CURRENCY { get; set; }

        public double MERCHANDISE_AMT { get; set; }

        [JsonIgnore]
        public List<OBLELIN_EM_DSDET_VW> OBLELIN_EM_DSDET_VW { get; set; }

        [JsonProperty("OBLELIN_EM_DSDET_VW")]
        public object _OBLELIN_EM_DSDET_VW
        {
            get => OBLELIN_EM_DSDET_VW;
            set
            {
                // A JSON array becomes the list directly and one object becomes a one-item list. A
                // null or other token type leaves the distribution list as it was, so it can stay
                // null.
                if (value is JToken)
                {
                    var val = value as JToken;
                    if (val.Type == JTokenType.Array)
                        OBLELIN_EM_DSDET_VW = val.ToObject<List<OBLELIN_EM_DSDET_VW>>();
                    else if (val.Type == JTokenType.Object)
                        OBLELIN_EM_DSDET_VW = new List<OBLELIN_EM_DSDET_VW>() { val.ToObject<OBLELIN_EM_DSDET_VW>() };
                }
            }
        }

        public double MERCH_AMT_BSE { get; set; }


    }

    public class OBLELIN_EM_HDDET_VW
    {
        public string ATTACHSYSFILENAME { get; set; }
    }

    public class GetPendingInvoiceDetailsResponse
    {
        public string TXN_CURRENCY_CD { get; set; }

        public string PYMNT_TERMS_CD { get; set; }

        /// <summary>
        /// Accounting, due and invoice dates are kept as raw strings here, unlike
        /// PendingInvoices.INVOICE_DT, which is a DateTime.
        /// </summary>
        public string ACCOUNTING_DT { get; set; }

        public double GROSS_AMT { get; set; }

        [JsonIgnore]
        public List<OBLELIN_EM_LNDET_VW> OBLELIN_EM_LNDET_VW { get; set; }

        [JsonProperty("OBLELIN_EM_LNDET_VW")]
        public object _OBLELIN_EM_LNDET_VW
        {
            get => OBLELIN_EM_LNDET_VW;
            set
            {
                // Same array-or-object handling for voucher lines. Each converted line runs its
                // own setter for its nested distribution lines.
                if (value is JToken)
                {
                    var val = value as JToken;
                    if (val.Type == JTokenType.Array)
                        OBLELIN_EM_LNDET_VW = val.ToObject<List<OBLELIN_EM_LNDET_VW>>();
                    else if (val.Type == JTokenType.Object)
                        OBLELIN_EM_LNDET_VW = new List<OBLELIN_EM_LNDET_VW>() { val.ToObject<OBLELIN_EM_LNDET_VW>() };
                }
            }
        }

        public string VOUCHER_ID { get; set; }

        public string DUE_DT { get; set; }

        public string VENDOR_ID { get; set; }

        public string NAME1 { get; set; }

        public string OPRID { get; set; }

        public string BUSINESS_UNIT { get; set; }

        [JsonIgnore]
        public List<OBLELIN_EM_HDDET_VW> OBLELIN_EM_HDDET_VW { get; set; }

        [JsonProperty("OBLELIN_EM_HDDET_VW")]
        public object _OBLELIN_EM_HDDET_VW
        {
            get => OBLELIN_EM_HDDET_VW;
            set
            {
                // Same handling for the header attachment list, whose items carry only a system
                // file name.
                if (value is JToken)
                {
                    var val = value as JToken;
                    if (val.Type == JTokenType.Array)
                        OBLELIN_EM_HDDET_VW = val.ToObject<List<OBLELIN_EM_HDDET_VW>>();
                    else if (val.Type == JTokenType.Object)
                        OBLELIN_EM_HDDET_VW = new List<OBLELIN_EM_HDDET_VW>() { val.ToObject<OBLELIN_EM_HDDET_VW>() };
                }
            }
        }

        public string INVOICE_DT { get; set; }

        public string INVOICE_ID { get; set; }

        public string DESCR254_MIXED { get; set; }
    }

    public class InvoiceDetail
    {
        /// <summary>
        /// Root wrapper matching the response's top-level GetPendingInvoiceDetailsResponse key.
        /// </summary>
        public GetPendingInvoiceDetailsResponse GetPendingInvoiceDetailsResponse { get; set; }
    }

    #endregion
}

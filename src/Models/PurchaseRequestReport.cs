/*
 * Maps a JSON report whose collections may arrive either as an array or as a single object. Each
 * list is JsonIgnore, and a companion object-typed property bound to the same JSON name receives
 * the raw JToken and turns either shape into a list, so callers iterate without checking the
 * shape. PurchaseRequestReportsRootObject is the entry point: PurchaseRequest holds the outputs,
 * and each output holds its lines and documents. PRInputData wraps PRData for the input side, and
 * PurchaseRequestResult carries a Success flag.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace JalveTo.Models
{
    public class purchaseReq_line
    {
        public string QTY_REQ { get; set; }
        public string UNIT_OF_MEASURE { get; set; }
        public string MERCHANDISE_AMT { get; set; }
        public string LINE_NBR { get; set; }
        public string DESCR { get; set; }
    }

    public class purchaseReq_document
    {
        public string ATTACHSYSFILENAME { get; set; }
    }

    public class PurchaseRequestOutput
    {
        public string REQUESTOR_ID { get; set; }
        public string EMPLOYEE_PHOTO { get; set; }
        public int PRIORITY_FLG { get; set; }
        public string REQ_STATUS { get; set; }
        public string USF_TECH_JUST { get; set; }
        public string NAME_DISPLAY { get; set; }
        public double REQ_TOTAL { get; set; }
        public string USF_BUS_JUST { get; set; }
        public string EMP_HOME_PROJECT { get; set; }
        public string BUSINESS_UNIT { get; set; }
        /// <summary>
        /// Formats ENTERED_DT as a two-digit day, two-digit month and four-digit year. The quoted
        /// slashes are literal, so the current culture's date separator cannot replace them.
        /// </summary>
        [JsonIgnore]
        public string SUBMISSION_DATE_label { get { return ENTERED_DT.ToString("dd'/'MM'/'yyyy"); } }
        public string USF_INF_READY { get; set; }

        public DateTime ENTERED_DT { get; set; }
        public string PROJECT_ID { get; set; }
        public string USF_RET_INV { get; set; }
        public string REQ_DT { get; set; }
        public string REQ_NAME { get; set; }
        public string USF_REMRK { get; set; }
        public string BUSINESS_JUSTIFICATION { get; set; }
        public string CURRENCY_CD { get; set; }
        /// <summary>
        /// Cuts a NAME_DISPLAY longer than 15 characters to its first 15 plus "..."; NAME_DISPLAY
        /// must be non-null when this is read.
        /// </summary>
        [JsonIgnore]
        public string NAME_DISPLAY_LABEL { get { if (NAME_DISPLAY.Length > 15) { return NAME_DISPLAY.Substring(0, 15) + "..."; } return NAME_DISPLAY; } }
        public string EMPLOYEE_EMAIL { get; set; }
        public string OPRID_ENTERED_BY { get; set; }
        public string FLAG1 { get; set; }
        public string EMPLOYEE_DESIGNATION { get; set; }

        public string OPRID { get; set; }

        public string REQ_ID { get; set; }

        public int DEPTID { get; set; }
        [JsonIgnore]
        public string EmpPhoto
        {
            get
            {
                // Only an exact empty string selects CommonSettings.anonymousImage; null is not
                // equal to "" and is returned as null.
                if (EMPLOYEE_PHOTO != "")
                    return EMPLOYEE_PHOTO;
                else
                    return CommonSettings.anonymousImage;

            }
        }
        public string EMPLOYEE_PHONE { get; set; }

        [JsonIgnore]
        public List<purchaseReq_line> purchaseReq_line { get; set; }

        /// <summary>
        /// Newtonsoft hands the raw JToken to this setter because the property's type is object. An
        /// array becomes the list directly, and a single object becomes a one-item list, so
        /// {"LINE_NBR":"1"} and [{"LINE_NBR":"1"}] both yield one line. Any other token type leaves
        /// the list as it was. The getter returns the list, so serializing writes it under
        /// purchaseReq_line as an array.
        /// </summary>
        [JsonProperty("purchaseReq_line")]
        public object _PurchaseRequestOutputline
        {
            set
            {
                if (value is JToken)
                {
                    var token = value as JToken;
                    if (token.Type == JTokenType.Array)
                    {
                        this.purchaseReq_line = token.ToObject<List<purchaseReq_line>>();
                    }
                    else if (token.Type == JTokenType.Object)
                    {
                        this.purchaseReq_line = new List<purchaseReq_line>() { token.ToObject<purchaseReq_line>() };
                    }
                }
            }
            get { return this.purchaseReq_line; }
        }

        [JsonIgnore]
        public List<purchaseReq_document> purchaseReq_document { get; set; }

        /// <summary>
        /// Same array-or-object handling as purchaseReq_line, applied to the attachment file names.
        /// </summary>
        [JsonProperty("purchaseReq_document")]
        public object _PurchaseRequestdocument
        {
            set
            {
                if (value is JToken)
                {
                    var token = value as JToken;
                    if (token.Type == JTokenType.Array)
                    {
                        this.purchaseReq_document = token.ToObject<List<purchaseReq_document>>();
                    }
                    else if (token.Type == JTokenType.Object)
                    {
                        this.purchaseReq_document = new List<purchaseReq_document>() { token.ToObject<purchaseReq_document>() };
                    }
                }
            }
            get { return this.purchaseReq_document; }
        }
    }

    public class PurchaseRequest
    {
        [JsonIgnore]
        public List<PurchaseRequestOutput> PurchaseRequestOutput { get; set; }
        /// <summary>
        /// Normalizes the outputs the same way, so a report with one output and a report with
        /// several both give a list.
        /// </summary>
        [JsonProperty("PurchaseRequestOutput")]
        public object _PurchaseRequestOutput
        {
            set
            {
                if (value is JToken)
                {
                    var token = value as JToken;
                    if (token.Type == JTokenType.Array)
                    {
                        this.PurchaseRequestOutput = token.ToObject<List<PurchaseRequestOutput>>();
                    }
                    else if (token.Type == JTokenType.Object)
                    {
                        this.PurchaseRequestOutput = new List<PurchaseRequestOutput>() { token.ToObject<PurchaseRequestOutput>() };
                    }
                }
            }
            get { return this.PurchaseRequestOutput; }
        }
    }

    /// <summary>
    /// Top level of the response: the JSON root must have a PurchaseRequest key.
    /// </summary>
    public class PurchaseRequestReportsRootObject
    {
        public PurchaseRequest PurchaseRequest { get; set; }
    }

    public class PRData
    {
        public string uid { get; set; }
        public string showimg { get; set; }
    }
    /// <summary>
    /// Wraps PRData so the uid and showimg strings serialize under a "PRData" key.
    /// </summary>
    public class PRInputData
    {
        public PRData PRData { get; set; }
    }

    public class PurchaseRequestResult
    {
        public bool Success { get; set; }
    }
}

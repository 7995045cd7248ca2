/*
 * Models a purchase-order details response: POGetRootObject holds a PODetaiels, whose three lists
 * (header rows, attachment file names and line items) are each filled through an object-typed
 * shadow property that accepts a JSON array or a single object. PurchaseOrderReviewResp adds
 * computed display helpers over VENDOR_NAME and INSTAVAILABLEDTTM: a formatted timestamp, first
 * and last words, their initials and a shortened name. VENDOR_DISPLAY_LABEL is the only one of
 * these without JsonIgnore, so it is written out when the object is serialized. A missing or null
 * list key leaves that list null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace JalveTo.Models
{
    public class PurchaseOrderReviewResp
    {
        //************************************
        public string EMPLOYEE_EMAIL { get; set; }
        public string CURRENCY_CD { get; set; }
        public string NAME_DISPLAY { get; set; }
        public int APPR_INSTANCE { get; set; }
        public int TRANSACTIONID { get; set; }
        public string COMMENTS { get; set; }
        public string ORIGINATORID { get; set; }
        public string PO_ID { get; set; }
        public string EMP_HOME_PROJECT { get; set; }
        public string APPROVAL_TYPE { get; set; }
        public string VENDOR_ID { get; set; }
        public string BUYER_ID { get; set; }
        public string EMPLOYEE_DESIGNATION { get; set; }
        public string EMPLOYEE_PHOTO { get; set; }
        public string OPRID { get; set; }
        public string BUSINESS_UNIT { get; set; }
        public string VENDOR_NAME { get; set; }
        public string APPROVAL_STATUS { get; set; }
        public string PO_STATUS { get; set; }
        /// <summary>
        /// Json.NET converts the incoming PO_DT and PO_TOTAL_VAL to DateTime and int here, whereas
        /// PurchaseOrderOprIdReqBSOutput keeps PO_DT as a string and the total as a double.
        /// </summary>
        public DateTime PO_DT { get; set; }
        public int PO_TOTAL_VAL { get; set; }
        public string PO_REF { get; set; }
        /// <summary>
        /// When the key is absent this stays DateTime.MinValue, and dateTimeOffset then reads
        /// 0001-01-01 00:00:00.
        /// </summary>
        public DateTime INSTAVAILABLEDTTM { get; set; }
        public string EMPLOYEE_PHONE { get; set; }
        //***********************************

        //***********************************
        // new property time  2016-04-19 09:23:19
        [JsonIgnore]
        public string dateTimeOffset => this.INSTAVAILABLEDTTM.ToString("yyyy-MM-dd HH:mm:ss");
        //**********************************
        // first Name
        [JsonIgnore]
        public string firstname
        {
            get
            {
                // Traces: "John Smith" gives "John"; "Acme" has no space and is returned whole; an
                // empty name gives "--".
                string name = this.VENDOR_NAME;
                if (name == "") { name = "--"; }
                if (!name.Contains(' ')) return name;
                string[] parts = name.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                // The Length check covers a name made only of spaces, such as "  ", which splits
                // into no parts and is returned unchanged.
                return parts.Length > 0 ? parts[0] : name;      // first name
            }
        }
        // last Name
        [JsonIgnore]
        public string lastname
        {
            get
            {
                string name = this.VENDOR_NAME;
                // An empty name gives "--" here too, so the initials label still has a character
                // to take.
                if (name == "") { name = "--"; return name; }
                // A one-word name yields a single space rather than an empty string, so
                // lastname[0] in VENDOR_NAME_LABEL has a character to index.
                if (!name.Contains(' ')) return " ";

                string[] parts = name.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                // Only the second word is taken: "Mary Ann Lee" gives "Ann".
                return parts.Length > 1 ? parts[1] : " ";  // second word
            }

        }
        //**********************************
        //label given to first and last name initial who contract with you!!!
        [JsonIgnore]
        public string VENDOR_NAME_LABEL
        {
            get
            {
                // Takes the first character of each part: "John Smith" gives "JS", "Acme" gives "A
                // " with a trailing space, and an empty name gives "--".
                return this.firstname[0].ToString() + this.lastname[0].ToString();
            }
            // Assignments are discarded; the value is recomputed from VENDOR_NAME on each read.
            set { }
        }

        /// <summary>
        /// Has only a getter and no JsonIgnore, so Json.NET writes it when serializing but does not
        /// read it back.
        /// </summary>
        public string VENDOR_DISPLAY_LABEL
        {
            get
            {
                // Names over 15 characters are cut to 15 plus "...", at most 18 characters:
                // "International Supplies" becomes "International S...".
                if (this.VENDOR_NAME.Length > 15)
                {
                    return this.VENDOR_NAME.Substring(0, 15) + "...";

                }
                else
                {
                    return this.VENDOR_NAME;
                }
            }
        }
        //**********************************


    }
    public class PurchaseOrderAttachFileNamesResp
    {
        public string ATTACHSYSFILENAME { get; set; }
    }
    public class PurchaseOrderReviewLineResp
    {
        public string CURRENCY_CD1 { get; set; }
        public string CURRENCY_CD { get; set; }
        public int MERCH_AMT_PO { get; set; }
        public int QTY_PO { get; set; }
        public string UNIT_OF_MEASURE { get; set; }
        public int LINE_NBR { get; set; }
        public string DESCR { get; set; }
        public int MERCH_AMT_PO_BSE { get; set; }
        //*****
        //***************************************************
        // newlineP
        [JsonIgnore]
        public int new_line
        {
            get
            {
                // Equals LINE_NBR in every case: the literal 00 is the int 0, so the zero branch
                // returns the same value.
                int numeber = this.LINE_NBR;
                if (numeber == 0) { return 00; }
                return numeber;
            }
        }

    }
    public class PODetaiels
    {
        //******************************************
        #region::PurchaseOrderReviewResp
        [JsonIgnore]
        public List<PurchaseOrderReviewResp> PurchaseOrderReviewResp { get; set; }

        /// <summary>
        /// Same array-or-single-object normalization as the ticket models; the getter returns the
        /// list, so serializing again writes an array.
        /// </summary>
        [JsonProperty(PropertyName = "PurchaseOrderReviewResp")]
        public object _PurchaseOrderReviewResp
        {
            get
            {
                return this.PurchaseOrderReviewResp;
            }
            set
            {
                if (value is JToken)
                {
                    JToken jAToken = value as JToken;
                    if (jAToken.Type == JTokenType.Array)
                    {
                        this.PurchaseOrderReviewResp = jAToken.ToObject<List<PurchaseOrderReviewResp>>();
                    }
                    else if (jAToken.Type == JTokenType.Object)
                    {
                        this.PurchaseOrderReviewResp = new List<PurchaseOrderReviewResp>() { jAToken.ToObject<PurchaseOrderReviewResp>() };
                    }
                }
            }
        }
        #endregion
        //******************************************
        #region::PurchaseOrderAttachFileNamesResp
        [JsonIgnore]
        public List<PurchaseOrderAttachFileNamesResp> PurchaseOrderAttachFileNamesResp { get; set; }

        [JsonProperty(PropertyName = "PurchaseOrderAttachFileNamesResp")]
        public object _PurchaseOrderAttachFileNamesResp
        {
            get
            {
                return this.PurchaseOrderAttachFileNamesResp;
            }
            set
            {
                if (value is JToken)
                {
                    JToken jAToken = value as JToken;
                    if (jAToken.Type == JTokenType.Array)
                    {
                        this.PurchaseOrderAttachFileNamesResp = jAToken.ToObject<List<PurchaseOrderAttachFileNamesResp>>();
                    }
                    else if (jAToken.Type == JTokenType.Object)
                    {
                        this.PurchaseOrderAttachFileNamesResp = new List<PurchaseOrderAttachFileNamesResp>() { jAToken.ToObject<PurchaseOrderAttachFileNamesResp>() };
                    }
                }
            }
        }
        #endregion
        //****************************************
        #region::PurchaseOrderReviewLineResp
        [JsonIgnore]
        public List<PurchaseOrderReviewLineResp> PurchaseOrderReviewLineResp { get; set; }

        /// <summary>
        /// Line items arrive the same way; a single line-item object becomes a one-element list.
        /// </summary>
        [JsonProperty(PropertyName = "PurchaseOrderReviewLineResp")]
        public object _PurchaseOrderReviewLineResp
        {
            get
            {
                return this.PurchaseOrderReviewLineResp;
            }
            set
            {
                if (value is JToken)
                {
                    JToken jAToken = value as JToken;
                    if (jAToken.Type == JTokenType.Array)
                    {
                        this.PurchaseOrderReviewLineResp = jAToken.ToObject<List<PurchaseOrderReviewLineResp>>();
                    }
                    else if (jAToken.Type == JTokenType.Object)
                    {
                        this.PurchaseOrderReviewLineResp = new List<PurchaseOrderReviewLineResp>() { jAToken.ToObject<PurchaseOrderReviewLineResp>() };
                    }
                }
            }
        }
        #endregion


        //*************************************
    }
    /// <summary>
    /// Response root: deserializing into it fills PODetaiels and, through its shadow setters, the
    /// three lists.
    /// </summary>
    public class POGetRootObject
    {
        public PODetaiels PODetaiels { get; set; }
    }
}

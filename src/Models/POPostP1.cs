/*
 * Models a pending purchase-order list response: POPostRootObject1 holds a collection whose
 * PurchaseOrderOprIdReqBSOutput key is read through an object-typed shadow property, so one object
 * or an array both become a list. Each row carries the same fields as PurchaseOrderReviewResp,
 * except that PO_DT stays a string, PO_TOTAL_VAL is a double and INSTAVAILABLEDTTM is absent. The
 * row adds first-name, last-name, initials and shortened-name helpers over VENDOR_NAME, computed
 * the same way as in PurchaseOrderReviewResp.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace JalveTo.Models
{
    public class PurchaseOrderOprIdReqBSOutput
    {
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
        /// Kept as the raw string, so no date parsing or format check happens on read.
        /// </summary>
        public string PO_DT { get; set; }
        /// <summary>
        /// A double, so fractional totals such as 1234.5 are kept.
        /// </summary>
        public double PO_TOTAL_VAL { get; set; }
        public string PO_REF { get; set; }
        public string EMPLOYEE_PHONE { get; set; }
        //***********************************
        // first Name
        [JsonIgnore]
        public string firstname
        {
            get
            {
                string name = this.VENDOR_NAME;
                if (name == "") { name = "--"; }
                // Same rules as PurchaseOrderReviewResp.firstname: "John Smith" gives "John",
                // "Acme" stays "Acme", and an empty name gives "--".
                if (!name.Contains(' ')) return name;
                string[] parts = name.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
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
                if (name == "") { name = "--"; return name; }
                // A one-word name gives " ", which keeps lastname[0] in VENDOR_NAME1 indexable.
                if (!name.Contains(' ')) return " ";

                string[] parts = name.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                return parts.Length > 1 ? parts[1] : " ";  // second word
            }
        }
        /// <summary>
        /// Two-letter initials from firstname and lastname, for example "John Smith" gives "JS";
        /// the setter discards any assigned value.
        /// </summary>
        [JsonIgnore]
        public string VENDOR_NAME1
        {
            get
            {
                return this.firstname[0].ToString() + this.lastname[0].ToString();
            }
            set { }
        }
        // String shorting until 15 characters and add three periods...
        public string NAME_DISPLAY_LABEL
        {
            get
            {
                // Shortens VENDOR_NAME, not NAME_DISPLAY; having no JsonIgnore, it is also written
                // when the row is serialized.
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
        //**************************************

        //**************************************
    }
    public class PurchaseOrderOprIdReqBSOutputCollection
    {
        //******************************************
        #region::PurchaseOrderOprIdReqBSOutput
        [JsonIgnore]
        public List<PurchaseOrderOprIdReqBSOutput> PurchaseOrderOprIdReqBSOutput { get; set; }

        /// <summary>
        /// An array becomes the list directly, a single object becomes a one-element list, and a
        /// null or missing key leaves it null.
        /// </summary>
        [JsonProperty(PropertyName = "PurchaseOrderOprIdReqBSOutput")]
        public object _PurchaseOrderOprIdReqBSOutput
        {
            get
            {
                return this.PurchaseOrderOprIdReqBSOutput;
            }
            set
            {
                if (value is JToken)
                {
                    JToken jAToken = value as JToken;
                    if (jAToken.Type == JTokenType.Array)
                    {
                        this.PurchaseOrderOprIdReqBSOutput = jAToken.ToObject<List<PurchaseOrderOprIdReqBSOutput>>();
                    }
                    else if (jAToken.Type == JTokenType.Object)
                    {
                        this.PurchaseOrderOprIdReqBSOutput = new List<PurchaseOrderOprIdReqBSOutput>() { jAToken.ToObject<PurchaseOrderOprIdReqBSOutput>() };
                    }
                }
            }
        }
        #endregion
        //******************************************
    }
    /// <summary>
    /// Response root wrapping the collection under the PurchaseOrderOprIdReqBSOutputCollection key.
    /// </summary>
    public class POPostRootObject1
    {
        public PurchaseOrderOprIdReqBSOutputCollection PurchaseOrderOprIdReqBSOutputCollection { get; set; }
    }
}

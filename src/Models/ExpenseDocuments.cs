/*
 * Deserialises expense documents whose PSExpenseDocuments value may arrive as an array or as a
 * single object, and exposes the result through the ignored typed list.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace JalveTo.Models
{
    #region Expense Documents
    public class PSExpenseDocument
    {
        public string ATTACHSYSFILENAME { get; set; }
        public string DATA { get; set; }
    }

    public class ExpenseDocuments
    {
        [JsonIgnore]
        public List<PSExpenseDocument> PSExpenseDocuments { get; set; }

        [JsonProperty("PSExpenseDocuments")]
        public object _PSExpenseDocuments
        {
            get => PSExpenseDocuments;
            set
            {
                // A list assigned from code is kept as is. A JToken is first read as a list; if
                // that conversion throws, as for a single object, the token is wrapped into a
                // one-item list. Other values leave the list unchanged.
                if (value is List<PSExpenseDocument>)
                    PSExpenseDocuments = value as List<PSExpenseDocument>;
                else if (value is JToken)
                {
                    var val = value as JToken;
                    try
                    {
                        PSExpenseDocuments = val.ToObject<List<PSExpenseDocument>>();
                    }
                    catch (Exception)
                    {
                        PSExpenseDocuments = new List<PSExpenseDocument>() { val.ToObject<PSExpenseDocument>() };
                    }
                }
            }
        }
    }
    #endregion
}

/*
 * Deserialises expense lines whose PSExpenseLines value may arrive as an array or as one object,
 * and exposes either form as a list.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace JalveTo.Models
{
    #region Expense Lines
    public class ExpenseLines
    {
        [JsonIgnore]
        public List<PSExpenseLines> PSExpenseLines { get; set; }

        [JsonProperty("PSExpenseLines")]
        public object _PSExpenseLines
        {
            get => this.PSExpenseLines;
            set
            {
                if (value is List<PSExpenseLines>)
                    PSExpenseLines = value as List<PSExpenseLines>;
                else if (value is JToken)
                {
                    var val = value as JToken;
                    // Reading the token as a list is tried first; a thrown conversion error falls
                    // back to wrapping it as one item. Values that are neither a list nor a JToken
                    // are ignored.
                    try
                    {
                        PSExpenseLines = val.ToObject<List<PSExpenseLines>>();
                    }
                    catch (Exception)
                    {
                        PSExpenseLines = new List<PSExpenseLines>() { val.ToObject<PSExpenseLines>() };
                    }
                }
            }
        }
    }
    #endregion
}

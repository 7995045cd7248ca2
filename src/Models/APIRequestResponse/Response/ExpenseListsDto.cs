/*
 * Models the expense list reply and its row type. ExpenseListResponse is parsed by the inherited
 * GetObjectFromJson. Its Expense object reads PendingExpenses into Expenses and passes
 * SubmittedExpenses to the write-only Expenses2 setter, which appends them to that same list, so
 * one list carries both kinds. ExpenseHistory rows add display values, UpdateTime, Amount and
 * LableTextName, which JSON skips. PendingExpens and SubmittedExpens repeat the ExpenseHistory
 * shape.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JalveTo.Helper;
using JalveTo.Models.Generics;
using Xamarin.Forms;

namespace JalveTo.Models.APIRequestResponse.Response
{
    public class ExpenseListResponse: ServiceResponseObject<ExpenseListResponse>
    {
        public GetExpenseListResp GetExpenseListResp { get; set; }
    }

    public class GetExpenseListResp
    {
        public ExpenseList Expense { get; set; }
    }

    public class ExpenseList
    {
        [JsonProperty("PendingExpenses")]
        [JsonConverter(typeof(Helper.SingleOrArrayConverter<ExpenseHistory>))]
        public List<ExpenseHistory> Expenses { get; set; }

        /// <summary>
        /// Expenses2 has no getter, so Json.NET only writes to it and never serializes it;
        /// submitted sheets reach callers only through Expenses.
        /// </summary>
        [JsonProperty("SubmittedExpenses")]
        [JsonConverter(typeof(Helper.SingleOrArrayConverter<ExpenseHistory>))]
        public List<ExpenseHistory> Expenses2
        {
            set
            {
                // A null value adds nothing and leaves Expenses as it was; any non-null value
                // leaves Expenses non-null afterwards.
                if (value != null)
                {
                    if (this.Expenses == null)
                    {
                        this.Expenses = new List<ExpenseHistory>();
                    }
                    // A list holding only one null item counts as empty: a [null] Expenses is
                    // replaced before appending, and a [null] value adds nothing. For example, 2
                    // pending rows plus 3 submitted rows leave Expenses with 5 rows, the 2 pending
                    // first.
                    if (this.Expenses.Count == 1 && this.Expenses[0] == null)
                    {
                        this.Expenses = new List<ExpenseHistory>();
                    }
                    if (value.Count == 1 && value[0] == null)
                    {
                        value = new List<ExpenseHistory>();
                    }
                    this.Expenses.AddRange(value);
                }
            }
        }
    }


    public class ExpenseHistory
    {
        /// <summary>
        /// Each date string is read through DateFormatConverter&lt;String&gt;, and the result is
        /// still stored as a string.
        /// </summary>
        [JsonConverter(typeof(DateFormatConverter<String>))]
        public string CreationDt { get; set; }
        public string SheetStatus { get; set; }
        public string TxnLocation { get; set; }
        public string SheetID { get; set; }
        public string SheetName { get; set; }
        [JsonConverter(typeof(DateFormatConverter<String>))]
        public string SubmissionDt { get; set; }
        public double TxnAmount { get; set; }
        public string CurrencyCode { get; set; }
        [JsonConverter(typeof(DateFormatConverter<String>))]
        public string LastUpdateDttime { get; set; }
        /// <summary>
        /// Shows -- only when LastUpdateDttime is null; an empty string passes through unchanged.
        /// </summary>
        [JsonIgnore]
        public string UpdateTime => (LastUpdateDttime == null? "--" : LastUpdateDttime);
        /// <summary>
        /// Joins currency and amount with one space, so CurrencyCode USD and TxnAmount 12.5 give
        /// USD 12.5, with the number in the current culture's default double format; a null
        /// CurrencyCode leaves a leading space.
        /// </summary>
        [JsonIgnore]
        public string Amount => String.Format("{0} {1}",this.CurrencyCode,this.TxnAmount);
        /// <summary>
        /// Defaults to Submission Date and is ignored by JSON, so only code changes it.
        /// </summary>
        [JsonIgnore]
        public string LableTextName { get; set; } = "Submission Date";
    }

    /// <summary>
    /// Same members and display values as ExpenseHistory.
    /// </summary>
    public class PendingExpens
    {
        [JsonConverter(typeof(DateFormatConverter<String>))]
        public string CreationDt { get; set; }
        public string SheetStatus { get; set; }
        public string TxnLocation { get; set; }
        public string SheetID { get; set; }
        public string SheetName { get; set; }
        [JsonConverter(typeof(DateFormatConverter<String>))]
        public string SubmissionDt { get; set; }
        public double TxnAmount { get; set; }
        public string CurrencyCode { get; set; }
        [JsonConverter(typeof(DateFormatConverter<String>))]
        public string LastUpdateDttime { get; set; }
        [JsonIgnore]
        public string UpdateTime => (LastUpdateDttime == null ? "--" : LastUpdateDttime);
        [JsonIgnore]
        public string Amount => String.Format("{0} {1}", this.CurrencyCode, this.TxnAmount);
        [JsonIgnore]
        public string LableTextName { get; set; } = "Submission Date";
    }

    public class SubmittedExpens
    {
        [JsonConverter(typeof(DateFormatConverter<String>))]
        public string CreationDt { get; set; }
        public string SheetStatus { get; set; }
        public string TxnLocation { get; set; }
        public string SheetID { get; set; }
        public string SheetName { get; set; }
        [JsonConverter(typeof(DateFormatConverter<String>))]
        public string SubmissionDt { get; set; }
        public double TxnAmount { get; set; }
        public string CurrencyCode { get; set; }
        [JsonConverter(typeof(DateFormatConverter<String>))]
        public string LastUpdateDttime { get; set; }
        [JsonIgnore]
        public string UpdateTime => (LastUpdateDttime == null ? "--" : LastUpdateDttime);
        [JsonIgnore]
        public string Amount => String.Format("{0} {1}", this.CurrencyCode, this.TxnAmount);
        [JsonIgnore]
        public string LableTextName { get; set; } = "Submission Date";
    }
}

/*
 * Models the detail reply for one expense sheet. ExpenseHistoryDetailResponse is parsed with the
 * inherited GetObjectFromJson and holds an ExpenseSheetIDResp. That object has sheet-level fields
 * plus lists of expense lines and attachment names. Each line keeps its own amount, currency,
 * date, project and approver fields, separate from the sheet's.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using JalveTo.Models.Generics;
using JalveTo.Helper;

namespace JalveTo.Models.APIRequestResponse.Response
{
    public class HExpenseLine
    {
        public string ExpMethod { get; set; }
        public string TxnLocation { get; set; }
        public string LnApproverid { get; set; }
        public double TransAmt { get; set; }
        public int LineNumber { get; set; }
        public string LnProjectID { get; set; }
        public string ExpenseType { get; set; }
        public string TransCurCd { get; set; }
        public string Billability { get; set; }
        public string TransDate { get; set; }
        public string LnDescr { get; set; }
    }

    public class Attachement
    {
        public string AttachementName { get; set; }
    }

    public class ExpenseSheetIDResp
    {
        public string TXNLocation { get; set; }
        public string ApproverID { get; set; }
        public string EMPLID { get; set; }
        public string SheetId { get; set; }
        public string BusinessPurpose { get; set; }
        public string SheetName { get; set; }
        /// <summary>
        /// Both lists are read through Helper.SingleOrArrayConverter and stay null when their key
        /// is absent from the JSON.
        /// </summary>
        [JsonConverter(typeof(Helper.SingleOrArrayConverter<HExpenseLine>))]
        public List<HExpenseLine> ExpenseLine { get; set; }
        [JsonConverter(typeof(Helper.SingleOrArrayConverter<Attachement>))]
        public List<Attachement> Attachements { get; set; }
        public string CurrencyCode { get; set; }
        /// <summary>
        /// Payment is a double, while Expensedate and each line's TransDate stay unparsed strings.
        /// </summary>
        public double Payment { get; set; }
        public string Expensedate { get; set; }
        public string ProjectID { get; set; }
    }

    public class ExpenseHistoryDetailResponse : ServiceResponseObject<ExpenseHistoryDetailResponse>
    {
        public ExpenseSheetIDResp ExpenseSheetIDResp { get; set; }
    }
}

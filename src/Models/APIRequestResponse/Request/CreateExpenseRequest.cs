/*
 * Request and response shapes for expense work: a create-expense request with its nested expense
 * lines and Base64 file attachments, a submit-expense request wrapping a SubmitReq, and a rating
 * with its reply. Both request classes derive from ServiceRequestObject and return themselves from
 * GetRequestObject. Every field except the rating's Submit_Date is plain text, so amounts, dates
 * and identifiers are neither parsed nor checked here.
 */
using System;
using System.Collections.Generic;

namespace JalveTo.Models.APIRequestResponse.Request
{
    public class CreateExpenseRequest : ServiceRequestObject
    {
        public string SheetId { get; set; }
        public string SheetName { get; set; }
        public string BusPurpose { get; set; }
        public string Emplid { get; set; }
        public string AprvrID { get; set; }
        public string TxnLoc { get; set; }
        public string ProjId { get; set; }
        public string consumername { get; set; }
        public string operation { get; set; }
        public List<ExpenseLine> ExpenseLine { get; set; }
        public List<ExFileName> ExFileNames { get; set; }

        /// <summary>
        /// Returns the instance itself, so the request object handed out is this same object with
        /// its nested ExpenseLine and ExFileNames lists, not a separate copy or shape.
        /// </summary>
        public override object GetRequestObject()
        {
            return this;
        }
    }

    public class ExFileName
    {
        /// <summary>
        /// The file content is carried as Base64 text next to its name; no decoding or size limit
        /// applies in this class.
        /// </summary>
        public string FileBase64Data { get; set; }
        public string FileName { get; set; }
    }

    public class ExpenseLine
    {
        public string lineNo { get; set; }
        public string expType { get; set; }
        public string TransDt { get; set; }
        /// <summary>
        /// The amount stays a string, so its number format and currency are whatever the sender put
        /// in; CurCd travels beside it without any conversion.
        /// </summary>
        public string TransAmt { get; set; }
        public string CurCd { get; set; }
        public string ExpMthd { get; set; }
        public string Descr { get; set; }
        public string Billability { get; set; }
        public string LnProjID { get; set; }
        public string AprvrID { get; set; }
        public string LnTxnLoc { get; set; }
    }

    public class ExpenseRating
    {
        public string ExpenseID { get; set; }
        public string EmpID { get; set; }
        /// <summary>
        /// The only typed date among these models; every other date field in the file is free text.
        /// </summary>
        public DateTime Submit_Date { get; set; }
        public string Liked { get; set; }
        public string Comments { get; set; }
    }

    public class ExpenseRatingResponse
    {
        public bool successflag { get; set; }
        public string message { get; set; }
    }

    public class SubmitReq
    {
        public string OPRID { get; set; }
        public string KEY1 { get; set; }
        public string operation { get; set; }
        public string consumername { get; set; }
    }

    public class SubmitExpenseRequest : ServiceRequestObject
    {
        public SubmitReq SubmitReq { get; set; }

        /// <summary>
        /// As in CreateExpenseRequest, the instance itself is returned, so the wrapped SubmitReq is
        /// the content.
        /// </summary>
        public override object GetRequestObject()
        {
            return this;
        }
    }
}

/*
 * Builds a delete request for one expense line. The header comes from the ticket as for creation,
 * and one request line is filled from the given detail, keeping its existing line number. When the
 * shared App.IsAllDelete flag is set, the names of the line's stored attachments are also listed,
 * and the flag is then cleared so later requests do not repeat them.
 */
using System;
using JalveTo.Helper;
using JalveTo.Models.APIRequestResponse.Request;
using JalveTo.Models.APIRequestResponse.Response;
using System.Collections.Generic;
using System.Globalization;

namespace JalveTo.Models
{
    public class DeleteExpenseline : CreateExpenseRequest
    {
        private LookupHelper _lookupHelper;
        private string sheet;

        public DeleteExpenseline(ExpenseTicket expense, ExpenseDetails expenseDetail)
        {
            _lookupHelper = LookupHelper.GetLookupHelper();
            Initialize(expense, expenseDetail);
        }

        private void Initialize(ExpenseTicket expense, ExpenseDetails expenseDetail)
        {
            BusPurpose = _lookupHelper.GetBusinessPurposeCode(expense.GeneralInfo.BusinessPurpose);
            Emplid = Config.UserId;
            ProjId = expense.GeneralInfo.Project;
            TxnLoc = _lookupHelper.GetLocationCode(expense.GeneralInfo.DefaultLocation);
            SheetName = expense.GeneralInfo.Description;
            AprvrID = expense.GeneralInfo.ApproverID.Split(',')[0];
            ExpenseLine = new List<ExpenseLine>();
            operation = "deleteExp";
            consumername = "JalveTo";
            SheetId = expense.sheetid;
            ExpenseLine ExpenseDetail1 = new ExpenseLine();
            ExFileNames = new List<ExFileName>();
            ExpenseDetail1.Billability = _lookupHelper.GetInVoiceToClientCode(expenseDetail.InvoiceToClient);
            ExpenseDetail1.Descr = expenseDetail.ExpenseDescription;
            ExpenseDetail1.ExpMthd = _lookupHelper.GetPaymentMethodCode(expenseDetail.Payment);
            ExpenseDetail1.expType = _lookupHelper.GetExpenseTypeCode(expenseDetail.ExpenseType);
            // The line is identified by its current server line number; new lines in a create
            // request are renumbered instead.
            ExpenseDetail1.lineNo = expenseDetail.Explinenumber.ToString();


            // The dd/MM/yyyy form is tried first, then a culture-dependent parse. If both fail, dt
            // is DateTime.MinValue and "01/01/0001" is sent.
            var datetry = DateTime.TryParseExact(expenseDetail.Date, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out DateTime dt) || DateTime.TryParse(expenseDetail.Date, out dt);
            var DateString = dt.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
            // The dd/MM/yyyy parse is retried with a format info whose separator is "/". Any
            // exception is only written to the console, and whatever dt then holds is formatted
            // month-first.
            if (!datetry)
            {
                try
                {
                    DateTimeFormatInfo dfi = new DateTimeFormatInfo();
                    dfi.DateSeparator = @"/";


                    if (DateTime.TryParseExact(expenseDetail.Date, "dd/MM/yyyy",
                                                      dfi, DateTimeStyles.AllowWhiteSpaces,
                                                      out dt))
                    {
                        var parseddate = DateTime.ParseExact(expenseDetail.Date, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                        DateTime.TryParse(parseddate.ToString("yyyy-MM-dd"), out dt);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }

                var AlternateDateString= dt.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
                ExpenseDetail1.TransDt = AlternateDateString;
            }
            
            else
            {
                ExpenseDetail1.TransDt = DateString;
            }

            ExpenseDetail1.TransAmt = expenseDetail.Amount.ToString();
            ExpenseDetail1.CurCd = expenseDetail.Currency;
            ExpenseDetail1.LnTxnLoc = _lookupHelper.GetLocationCode(expenseDetail.ExpenseLocation);
            ExpenseDetail1.LnProjID = expenseDetail.ExpenseProject;

            // A null per-line approver leaves AprvrID unset; otherwise the first comma-separated
            // ID is used.
            if (expenseDetail.ExpenseApproverID != null)
                ExpenseDetail1.AprvrID = expenseDetail.ExpenseApproverID.Split(',')[0];


            // Attachment names are added only when H_Attachments is non-null and non-empty and the
            // app-wide IsAllDelete flag is true. Only names are sent, with no file data.
            if (expenseDetail.H_Attachments != null && expenseDetail.H_Attachments.Count > 0 && App.IsAllDelete == true)
            {
                ExFileName ExFileName = null;
                foreach (Attachement s in expenseDetail.H_Attachments)
                {
                    ExFileName = new ExFileName();
                    ExFileName.FileName = s.AttachementName;
                    ExFileNames.Add(ExFileName);
                }
                // Clearing the flag makes it a one-shot switch: it must be set again before each
                // request that should list attachments.
                App.IsAllDelete = false;

            }

            ExpenseLine.Add(ExpenseDetail1);

        }
    }
}

/*
 * Builds a create-expense request from an in-app expense ticket. The header is copied from the
 * ticket's general info, and lookup-helper calls turn display values into codes. Each expense
 * detail becomes one request line. Lines that already have a server line number come first, in
 * line-number order, and keep their numbers; new lines (number 0) follow and get fresh numbers
 * from the shared App.Line counter or a local counter. Attachments from all lines go into one
 * request-level file list, and every transaction date is written as MM/dd/yyyy.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using JalveTo.Helper;
using JalveTo.Models.APIRequestResponse.Request;
using JalveTo.Models.APIRequestResponse.Response;

namespace JalveTo.Models
{
    public class CreateExpenseRequestFromExpense : CreateExpenseRequest
    {
        /// <summary>
        /// Set once in the constructor before Initialize runs, because every code lookup in
        /// Initialize goes through it.
        /// </summary>
        private LookupHelper _lookupHelper;
        private string sheet;

        public CreateExpenseRequestFromExpense(ExpenseTicket expense)
        {
            _lookupHelper = LookupHelper.GetLookupHelper();
            Initialize(expense);
        }

        private void Initialize(ExpenseTicket expense)
        {
            BusPurpose = _lookupHelper.GetBusinessPurposeCode(expense.GeneralInfo.BusinessPurpose);
            Emplid = Config.UserId;
            ProjId = expense.GeneralInfo.Project;
            TxnLoc = _lookupHelper.GetLocationCode(expense.GeneralInfo.DefaultLocation);
            SheetName = expense.GeneralInfo.Description;
            // Only the first comma-separated approver ID is sent, so "A1,B2" gives "A1". Unlike
            // the per-line approver below, the ticket's approver ID is split without a null check.
            AprvrID = expense.GeneralInfo.ApproverID.Split(',')[0];
            ExpenseLine = new List<ExpenseLine>();
            ExFileNames = new List<ExFileName>();
            operation = "createExp";
            consumername = "JalveTo";
            // A null or empty sheet ID sends the literal "NEXT" in its place; otherwise the
            // ticket's existing sheet ID is reused.
            if (string.IsNullOrEmpty(expense.sheetid))
            {
                SheetId = "NEXT";
            }
            else
            {
                SheetId = expense.sheetid;
            }
            int i = 1;
            // Local copy of the app-wide line counter, used only to number new lines. The value
            // written back to App.Line is the last number used, not the next free one.
            int Line = App.Line;
            // A line number of 0 marks a line not yet saved, and any other number marks an
            // existing line. Splitting them puts edited lines first, in ascending line order,
            // ahead of all new lines.
            var Addedrow = expense.ExpenseDetails.Where(y => y.Explinenumber == 0).ToList();
            var EditedRow = expense.ExpenseDetails.Where(y => y.Explinenumber != 0).OrderBy(x => x.Explinenumber).ToList();
            if(EditedRow.Count!=0)
            {
                foreach (var item in EditedRow)
                {
                    ExpenseLine ExpenseDetail1 = new ExpenseLine();
                    ExpenseDetail1.Billability = _lookupHelper.GetInVoiceToClientCode(item.InvoiceToClient);
                    ExpenseDetail1.Descr = item.ExpenseDescription;
                    ExpenseDetail1.ExpMthd = _lookupHelper.GetPaymentMethodCode(item.Payment);
                    ExpenseDetail1.expType = _lookupHelper.GetExpenseTypeCode(item.ExpenseType);
                    // Existing lines keep their server line number, sent as text.
                    ExpenseDetail1.lineNo = item.Explinenumber.ToString();
                    try
                    {
                        // Tries dd/MM/yyyy first, then MM/dd/yyyy, then a culture-dependent
                        // DateTime.TryParse. A day-first value such as day 25 of month 12 matches
                        // the first branch and is re-read through a yyyy-MM-dd round trip before
                        // formatting.
                        DateTimeFormatInfo dfi = new DateTimeFormatInfo();
                        dfi.DateSeparator = @"/";
                        if (DateTime.TryParseExact(item.Date, "dd/MM/yyyy",
                                                      dfi, DateTimeStyles.AllowWhiteSpaces,
                                                      out DateTime d1))
                        {
                            var dt = DateTime.ParseExact(item.Date, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                            DateTime.TryParse(dt.ToString("yyyy-MM-dd"), out d1);
                        }
                        else if (DateTime.TryParseExact(item.Date, "MM/dd/yyyy",
                                                      dfi, DateTimeStyles.AllowWhiteSpaces,
                                                      out d1))
                        {
                            var dt = DateTime.ParseExact(item.Date, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                            DateTime.TryParse(dt.ToString("yyyy-MM-dd"), out d1);
                        }
                        else
                        {
                            DateTime.TryParse(item.Date, out d1);
                        }
                        // Output is always month-first in the invariant culture, so day 25 of
                        // month 12 is sent as "12/25/" plus the year. If no parse succeeded, d1 is
                        // DateTime.MinValue and "01/01/0001" is sent.
                        var StringDate = d1.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
                        ExpenseDetail1.TransDt = StringDate;
                    }
                    catch (Exception ex)
                    {
                        // Any exception in the parsing steps sends the raw date string unchanged
                        // and only writes the message to the console.
                        ExpenseDetail1.TransDt = item.Date;
                        Console.WriteLine(ex.Message);
                    }
                    ExpenseDetail1.TransAmt = item.Amount.ToString();
                    ExpenseDetail1.CurCd = item.Currency;
                    ExpenseDetail1.LnTxnLoc = _lookupHelper.GetLocationCode(item.ExpenseLocation);
                    ExpenseDetail1.LnProjID = item.ExpenseProject;
                    // A null per-line approver leaves the field null instead of throwing;
                    // otherwise the first comma-separated ID is taken.
                    ExpenseDetail1.AprvrID = item.ExpenseApproverID?.Split(',')[0];
                    // Distinct compares the anonymous pair of file name and Base64 data, so an
                    // attachment repeated within one line is sent once. The same file on two
                    // different lines is still added twice to the shared list.
                    foreach (var FileName in item.Attachments.Select(o => new { o.FileName, o.FileBase64Data }).Distinct())
                    {
                        ExFileName ExFileName1 = new ExFileName();
                        ExFileName1.FileBase64Data = FileName.FileBase64Data;
                        ExFileName1.FileName = FileName.FileName;
                        ExFileNames.Add(ExFileName1);
                    }
                    ExpenseLine.Add(ExpenseDetail1);
                }
               
                
            }
            if(Addedrow.Count!=0)
            {
                foreach (var item1 in Addedrow)
                {
                    ExpenseLine ExpenseDetail1 = new ExpenseLine();
                    ExpenseDetail1.Billability = _lookupHelper.GetInVoiceToClientCode(item1.InvoiceToClient);
                    ExpenseDetail1.Descr = item1.ExpenseDescription;
                    ExpenseDetail1.ExpMthd = _lookupHelper.GetPaymentMethodCode(item1.Payment);
                    ExpenseDetail1.expType = _lookupHelper.GetExpenseTypeCode(item1.ExpenseType);

                    if (Line > 1)
                    {
                        var lineno = Line++;
                        ExpenseDetail1.lineNo = lineno.ToString();
                        App.Line = lineno;
                    }
                    else
                        ExpenseDetail1.lineNo = (i++).ToString();



                    // Same date handling and raw-string fallback as for existing lines.
                    try
                    {
                        DateTimeFormatInfo dfi = new DateTimeFormatInfo();
                        dfi.DateSeparator = @"/";
                        if (DateTime.TryParseExact(item1.Date, "dd/MM/yyyy",
                                                       dfi, DateTimeStyles.AllowWhiteSpaces,
                                                       out DateTime d1))
                        {
                            var dt = DateTime.ParseExact(item1.Date, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                            DateTime.TryParse(dt.ToString("yyyy-MM-dd"), out d1);
                        }

                        else if (DateTime.TryParseExact(item1.Date, "MM/dd/yyyy",
                                                       dfi, DateTimeStyles.AllowWhiteSpaces,
                                                       out d1))
                        {
                            var dt = DateTime.ParseExact(item1.Date, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                            DateTime.TryParse(dt.ToString("yyyy-MM-dd"), out d1);
                        }
                        else
                        {
                            DateTime.TryParse(item1.Date, out d1);
                        }
                        var StringDate = d1.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
                        ExpenseDetail1.TransDt = StringDate;
                    }
                    catch (Exception ex)
                    {
                        ExpenseDetail1.TransDt = item1.Date;
                        Console.WriteLine(ex.Message);
                    }
                    ExpenseDetail1.TransAmt = item1.Amount.ToString();
                    ExpenseDetail1.CurCd = item1.Currency;
                    ExpenseDetail1.LnTxnLoc = _lookupHelper.GetLocationCode(item1.ExpenseLocation);
                    ExpenseDetail1.LnProjID = item1.ExpenseProject;
                    ExpenseDetail1.AprvrID = item1.ExpenseApproverID?.Split(',')[0];
                    foreach (var FileName in item1.Attachments.Select(o => new { o.FileName, o.FileBase64Data }).Distinct())
                    {
                        ExFileName ExFileName1 = new ExFileName();
                        ExFileName1.FileBase64Data = FileName.FileBase64Data;
                        ExFileName1.FileName = FileName.FileName;
                        ExFileNames.Add(ExFileName1);
                    }
                    ExpenseLine.Add(ExpenseDetail1);

                }

            }
        }
    }
}

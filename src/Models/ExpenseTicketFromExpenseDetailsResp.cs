/*
 * Fills an ExpenseTicket from an expense-history detail response. Initialize rebuilds the line
 * list with one ExpenseDetails per response line, turning codes into descriptions through
 * LookupHelper, then copies sheet-level purpose, location, project, description and approver into
 * GeneralInfo. Initialize must be awaited after construction because the approver lookups are
 * asynchronous. A null reference or a failed lookup ends processing without error, leaving the
 * lines and general info partly filled.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading.Tasks;
using JalveTo.Helper;
using JalveTo.Models.APIRequestResponse.Response;

namespace JalveTo.Models
{
    public class ExpenseTicketFromExpenseDetailsResp : ExpenseTicket
    {
        private LookupHelper _lookupHelper;

        public ExpenseTicketFromExpenseDetailsResp()
        {
            _lookupHelper = LookupHelper.GetLookupHelper();
        }

        public async Task Initialize(ExpenseHistoryDetailResponse expDetails)
        {
            try
            {
                // Clearing keeps the same collection instance for anyone already holding it,
                // instead of replacing it with a new one.
                if (ExpenseDetails != null)
                    ExpenseDetails.Clear();
                else
                    ExpenseDetails = new ObservableCollection<ExpenseDetails>();
                DateTime temp;
                foreach (var expln in expDetails.ExpenseSheetIDResp.ExpenseLine)
                {
                    ExpenseDetails details = new ExpenseDetails();

                    details.Amount = expln.TransAmt;
                    details.ExpenseApproverID = await _lookupHelper.GetApproverIDDescr(expln.LnApproverid, expln.LnProjectID);
                    details.Currency = expln.TransCurCd;
                    details.Explinenumber = expln.LineNumber;
                    // If TransDate does not parse, temp is DateTime.MinValue and the line's Date
                    // becomes "01/01/0001".
                    DateTime.TryParse(expln.TransDate, out temp);
                    details.Date = temp.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                    details.ExpenseDescription = expln.LnDescr;
                    details.ExpenseType = _lookupHelper.GetExpenseTypeDescr(expln.ExpenseType);
                    details.InvoiceToClient = _lookupHelper.GetInVoiceToClientDescr(expln.Billability);
                    details.Payment = _lookupHelper.GetPaymentMethodDescr(expln.ExpMethod);
                    details.ExpenseProject = expln.LnProjectID;
                    details.ExpenseLocation = expln.TxnLocation;
                    // Every line gets the sheet's whole attachment collection, not just
                    // attachments for that line.
                    details.H_Attachments = expDetails.ExpenseSheetIDResp.Attachements;

                    ExpenseDetails.Add(details);
                }

                if (expDetails.ExpenseSheetIDResp != null)
                {
                    GeneralInfo.BusinessPurpose = _lookupHelper.GetBusinessPurposeDescr(expDetails.ExpenseSheetIDResp.BusinessPurpose);
                    GeneralInfo.DefaultLocation = expDetails.ExpenseSheetIDResp.TXNLocation;
                    GeneralInfo.Project = expDetails.ExpenseSheetIDResp.ProjectID;
                    GeneralInfo.Description = expDetails.ExpenseSheetIDResp.SheetName;
                    // The approver lookup uses the project assigned just above, so Project has to
                    // be set before this call.
                    GeneralInfo.ApproverID = await _lookupHelper.GetApproverIDDescr(expDetails.ExpenseSheetIDResp.ApproverID, GeneralInfo.Project);

                }
            }
            catch (NullReferenceException)
            {
            }
            catch (LookupNotFoundException)
            {
            }

        }

    }
}

/*
 * Builds a delete request that removes one named attachment from an expense sheet. The header is
 * filled from the ticket's general info as for expense creation, and the file list holds a single
 * entry carrying only the file name.
 */
using System;
using JalveTo.Helper;
using JalveTo.Models.APIRequestResponse.Request;
using JalveTo.Models.APIRequestResponse.Response;
using System.Collections.Generic;

namespace JalveTo.Models
{
    public class DeleteAttachment : CreateExpenseRequest
    {
        private LookupHelper _lookupHelper;
        private string sheet;

        public DeleteAttachment(ExpenseTicket expense, string AttachmentName)
        {
            _lookupHelper = LookupHelper.GetLookupHelper();
            Initialize(expense, AttachmentName);
        }

        private void Initialize(ExpenseTicket expense, string AttachmentName)
        {
            BusPurpose = _lookupHelper.GetBusinessPurposeCode(expense.GeneralInfo.BusinessPurpose);
            Emplid = Config.UserId;
            ProjId = expense.GeneralInfo.Project;
            TxnLoc = _lookupHelper.GetLocationCode(expense.GeneralInfo.DefaultLocation);
            SheetName = expense.GeneralInfo.Description;
            AprvrID = expense.GeneralInfo.ApproverID.Split(',')[0];
            
            ExFileNames = new List<ExFileName>();
            operation = "deleteExp";
            consumername = "JalveTo";
            // The ticket's sheet ID is sent as is; an empty ID is not replaced with "NEXT" here.
            SheetId = expense.sheetid;
            ExFileName ExFileName2 = new ExFileName();
            // No Base64 data is set on this entry, and no expense line list is built by this
            // class.
            ExFileName2.FileName = AttachmentName;
            ExFileNames.Add(ExFileName2);
            

        }
    }
}

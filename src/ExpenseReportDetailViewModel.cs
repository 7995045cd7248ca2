/*
 * Holds one expense sheet that an approver is acting on and turns the chosen Action and Comments
 * into an approval request. GetExpenseApproval builds the payload from Expense, keeping only the
 * lines assigned to the current user. SetExpenseApproval serialises that payload, sends it and
 * passes a typed reply to FormatResult, which writes a summary into Result and calls the
 * ticket-count service. When a call fails, the text collected in the message builder goes into
 * both ErrorMessage and Result. GetAttachmentStream separately fetches one attachment by file
 * name.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.Tasks;
using Xamarin.Forms;

namespace JalveTo
{
    public class ExpenseReportDetailViewModel : BaseViewModel
    {
        public const string ScreenID_for_bg = "6";
        /// <summary>
        /// The action codes handled below are "APR", "DNY" and "SBR", with "APR" as the default.
        /// </summary>
        private string _action = "APR";
        private string _comments = "";

        private bool _imageoperations;
        private string _errormessage;
        private ImageSource _background;

        /// <summary>
        /// Starts as an empty header rather than null, so ListHeight and the amount properties have
        /// an object to read before a sheet is assigned.
        /// </summary>
        private PSExpenseSheetHdrData _expense = new PSExpenseSheetHdrData();
        private string _result;


        public string Action
        {
            get
            {
                return _action;
            }
            set
            {
                if (_action != value)
                {
                    _action = value;
                    OnPropertyChanged("Action");
                }
            }
        }

        public bool ImageOperationInProgress
        {
            get
            {
                return _imageoperations;
            }
            set
            {
                if (_imageoperations != value)
                {
                    _imageoperations = value;
                    OnPropertyChanged("ImageOperationInProgress");
                }
            }
        }
        public string ErrorMessage
        {
            get
            {
                return _errormessage;
            }
            set
            {
                if (_errormessage != value)
                {
                    _errormessage = value;
                    OnPropertyChanged("ErrorMessage");
                }
            }
        }
        public string Comments
        {
            get
            {
                return _comments;
            }
            set
            {
                if (_comments != value)
                {
                    _comments = value;
                    OnPropertyChanged("Comments");
                }
            }
        }

        public ImageSource Background
        {
            get
            {
                return _background;
            }
            set
            {
                if (_background != value)
                {
                    _background = value;
                    OnPropertyChanged("Background");
                }
            }
        }
        public PSExpenseSheetHdrData Expense
        {
            get
            {
                return _expense;
            }
            set
            {
                if (_expense != value)
                {
                    _expense = value;
                    OnPropertyChanged("Expense");
                    // ListHeight is computed from Expense, so its change is raised here as well.
                    OnPropertyChanged("ListHeight");
                }
            }
        }
        public string Result
        {
            get
            {
                return _result;
            }
            set
            {
                if (_result != value)
                {
                    _result = value;
                    OnPropertyChanged("Result");
                }
            }
        }

        /// <summary>
        /// Currency code, two spaces, then the amount formatted with the current culture.
        /// </summary>
        public string TOTAL_AMT
        {
            get
            {
                return Expense.CURRENCY_CD + "  " + Expense.TOTAL_AMT.ToString();
            }

        }
        public string ADVANCE_AMT
        {
            get
            {
                return Expense.CURRENCY_CD + "  " + Expense.ADVANCE_AMT.ToString();
            }

        }
        public string DUE_AMT
        {
            get
            {
                return Expense.CURRENCY_CD + "  ?";
            }

        }
        /// <summary>
        /// Allows 58 per expense line, and returns 0 when the sheet, its ExpenseLines or the line
        /// list is null. Example: 4 lines give 232.
        /// </summary>
        public int ListHeight
        {
            get
            {
                if (Expense == null)
                    return 0;
                else if (Expense.ExpenseLines == null)
                    return 0;
                else if (Expense.ExpenseLines.PSExpenseLines == null)
                    return 0;
                else
                    return Expense.ExpenseLines.PSExpenseLines.Count * 58;
            }
        }

        public ExpenseReportDetailViewModel()
        {
            
        }

        public async void InitialiseViewModel()
        {

        }
        /// <summary>
        /// The header action "APR" is sent as "REV", while other codes pass through unchanged.
        /// appclassmethod follows the same code (Review, Deny or SendBackForRevisionAll) and stays
        /// unset for any other code. Any exception, including a null sheet or line list reaching
        /// the loop, is logged and null is returned.
        /// </summary>
        public ExpenseApproval GetExpenseApproval()
        {
            try
            {
                ExpenseApproval expense = new ExpenseApproval();
                expense.EA = new EA
                {
                    SheetId = Expense.SHEET_ID,
                    ApprId = Config.UserId,
                    actionname = Action == "APR" ? "REV" : Action,
                    comments = Comments,
                    Lines = new Lines
                    {
                        LineItem = new List<LineItem>()
                    }
                };


                string action = Action;
                switch (action)
                {
                    case "APR":
                        expense.EA.appclassmethod = "Review";
                        break;
                    case "DNY":
                        expense.EA.appclassmethod = "Deny";
                        break;
                    case "SBR":
                        expense.EA.appclassmethod = "SendBackForRevisionAll";
                        break;
                }

                // Stops at the first null line, so later lines are not sent. Only lines whose
                // APPROVER_ID is the current user are added, each with LINE_STATUS "SUB". Example:
                // under "APR", with line A (own, checked), B (own, unchecked) and C (another
                // approver), A is sent as APR and B as DNY, and C is left out.
                foreach (PSExpenseLines obj in Expense?.ExpenseLines?.PSExpenseLines)
                {
                    if (obj == null)
                        break;

                    LineItem _lineitem = new LineItem();
                    _lineitem.Line_NBR = obj.LINE_NBR;
                    if (obj.APPROVER_ID == Config.UserId)
                    {
                        if (Action == "APR")
                            _lineitem.actionnamea = obj.IsChecked ? "APR" : "DNY";
                        else
                            _lineitem.actionnamea = Action;

                        _lineitem.LINE_STATUS = "SUB";
                        expense.EA.Lines.LineItem.Add(_lineitem);
                    }
                }

                return expense;
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "ExpenseReportDetail", "");
                return null;
            }
        }

        /// <summary>
        /// Requests one attachment from the "EA" module. It returns the attachment when the reply
        /// has the exact File type; otherwise it copies the service message into ErrorMessage and
        /// Result and returns null.
        /// </summary>
        public async Task<Attachment> GetAttachmentStream(string filename)
        {
            string uri = Config.GetAttachment;
            StringBuilder message = new StringBuilder();
            CFile cFile = new CFile
            {
                File =
              new CAttachment
              {
                  FileName = filename,
                  Module = "EA"
              }
            };
            File result = await ServiceProvider.GetHttpService().PostAsync<File>(
                HttpMethod.Post, Tasks.Common.Serialise(cFile), uri, message, true, true);

            if (result != null && result.GetType() == typeof(File))
            {
                return result.Attachment;
            }
            ErrorMessage = message.ToString();
            Result = ErrorMessage;
            return null;
        }

        /// <summary>
        /// Raises OperationInProgress for the call and lowers it once the reply is handled. The
        /// payload from GetExpenseApproval is sent with HttpMethod.Delete. A reply of the exact
        /// ExpenseResult type goes to FormatResult; anything else puts the service message into
        /// ErrorMessage and Result.
        /// </summary>
        public async Task SetExpenseApproval()
        {
            OperationInProgress = true;
            string uri = Config.SetExpenseApproval;
            StringBuilder message = new StringBuilder();

            ExpenseResult expenseResult = await ServiceProvider.GetHttpService().PostAsync<ExpenseResult>(
                HttpMethod.Delete, Tasks.Common.Serialise(GetExpenseApproval()), uri, message, true, true);
            if (expenseResult != null && expenseResult.GetType() == typeof(ExpenseResult))
            {
                FormatResult(expenseResult);
            }
            else
            {
                ErrorMessage = message.ToString();
                Result = ErrorMessage;
            }
            OperationInProgress = false;
        }

        /// <summary>
        /// Sets App.IsFirstTime first, whether or not the action succeeded. On success the message
        /// and the UpdatePendingTickets call depend on Action, and an unknown code leaves Result
        /// unchanged with no call made. Example: with TOTAL_AMT 120 and Action "DNY", Result reads
        /// the display name followed by "'s Claim for 120 is rejected".
        /// </summary>
        void FormatResult(ExpenseResult expenseresult)
        {
            App.IsFirstTime = true;
            if (expenseresult.Success)
            {
                if (Action == "APR")
                {
                    Result = Expense.NAME_DISPLAY + "'s Claim for " + Expense.TOTAL_AMT.ToString() + " is approved";                    
                    DependencyService.Get<ITicketCountService>().UpdatePendingTickets(ApprovalCategory.Expense, 1);
                }
                else if (Action == "DNY")
                {
                    Result = Expense.NAME_DISPLAY + "'s Claim for " + Expense.TOTAL_AMT.ToString() + " is rejected";                    
                    DependencyService.Get<ITicketCountService>().UpdatePendingTickets(ApprovalCategory.Expense, 1);
                }
                else if (Action == "SBR")
                {
                    Result = Expense.NAME_DISPLAY + "'s Claim for " + Expense.TOTAL_AMT.ToString() + " is send back to requestor";                    
                    DependencyService.Get<ITicketCountService>().UpdatePendingTickets(ApprovalCategory.Expense, 1);
                }
            }
            else
            {
                Result = Expense.NAME_DISPLAY + "'s Claim for " + Expense.TOTAL_AMT.ToString() + " has failed";
            }
        }

        
    }
}

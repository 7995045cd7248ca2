/*
 * View model for an e-settlement invoice detail screen that calls the e-settlement service and
 * exposes the results through bindable properties, most of which raise change notifications.
 * GetInvoiceDetailsData builds a request from a PendingInvoices item with geteSInvoice, posts it
 * and returns the parsed InvoiceDetail without storing it. The caller must assign that result to
 * InvoiceDetail before ArrowImageShowHide, ApproveEsettlementData, SetESettlementApproval or
 * FormatResult run, since they all read its GetPendingInvoiceDetailsResponse. Service failures put
 * the HTTP service's message text into ErrorMessage and, for approval and attachment calls, into
 * Result.
 */
using System;
using JalveTo.Models;
using Xamarin.Forms;
using JalveTo.Services;
using JalveTo.Tasks;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using System.Net.Http;

namespace JalveTo.ViewModels
{
    public class ESettlementDetailViewModel : BaseViewModel
    {
        private int _newrequests;
        private ImageSource _background;
        public const string ScreenID_for_bg = "12";
        private int _pendingrequests;
        private string _errormessage;

        private bool _ShowArrowImage;

        public bool ShowArrowImage
        {

            get
            {
                return _ShowArrowImage;
            }
            set
            {
                if (_ShowArrowImage != value)
                {
                    _ShowArrowImage = value;

                    OnPropertyChanged("ShowArrowImage");

                }
            }

        }



        /// <summary>
        /// Sets ShowArrowImage from the number of invoice lines: 0 or 1 lines hides the arrow, 2 or
        /// more shows it, so a 3-line invoice gives true. It needs GetPendingInvoiceDetailsResponse
        /// and its line list to be non-null.
        /// </summary>
        public void ArrowImageShowHide()

        {
            if (InvoiceDetail.GetPendingInvoiceDetailsResponse.OBLELIN_EM_LNDET_VW.Count <= 1)
            {
                ShowArrowImage = false;
            }
            else
            {
                ShowArrowImage = true;
            }
        }



        /// <summary>
        /// Unlike the other properties, assigning this raises no change notification. Its
        /// GetPendingInvoiceDetailsResponse supplies the voucher, business unit, name, amount and
        /// lines used by the approval and display code.
        /// </summary>
        public InvoiceDetail InvoiceDetail
        {
            get { return _InvoiceDetail; }
            set
            {
                if (_InvoiceDetail != value)
                {
                    _InvoiceDetail = value;
                }
            }
        }

        private int _LineTotal;
        public int LineTotal
        {
            get { return _LineTotal; }
            set
            {
                if (_LineTotal != value)
                {
                    _LineTotal = value;
                    OnPropertyChanged("LineTotal");
                }
            }
        }

        private int _Lposition;
        public int Lposition
        {
            get { return _Lposition; }
            set
            {
                if (_Lposition != value)
                {
                    _Lposition = value;
                    OnPropertyChanged("Lposition");
                }
            }
        }
        public List<OBLELIN_EM_LNDET_VW> OBLELIN_EM_LNDET_VW
        {
            get { return _OBLELIN_EM_LNDET_VW; }
            set
            {
                if (_OBLELIN_EM_LNDET_VW != value)
                {
                    _OBLELIN_EM_LNDET_VW = value;
                    OnPropertyChanged("OBLELIN_EM_LNDET_VW");
                }
            }
        }

        private string _comments;
        public string Comments
        {
            get { return _comments; }
            set
            {
                if (_comments != value)
                {
                    _comments = value;
                    OnPropertyChanged("Comments");
                }
            }
        }

        private string _action;
        /// <summary>
        /// Sent as ApproveType in the approval request; FormatResult treats "A" as approve and "R"
        /// as reject, and any other value produces the failure text.
        /// </summary>
        public string Action
        {
            get { return _action; }
            set
            {
                if (_action != value)
                {
                    _action = value;
                    OnPropertyChanged("Action");
                }
            }
        }

        private string _result;
        /// <summary>
        /// Message text shown after an approval or attachment call, built by FormatResult on a
        /// typed response or copied from ErrorMessage on failure.
        /// </summary>
        public string Result
        {
            get { return _result; }
            set
            {
                if (_result != value)
                {
                    _result = value;
                    OnPropertyChanged("Result");
                }
            }
        }



        #region database
        public string ErrorMessage
        {

            get { return _errormessage; }
            set
            {
                if (_errormessage != value)
                {
                    _errormessage = value;
                    OnPropertyChanged("ErrorMessage");
                }
            }
        }
        #endregion
        private bool _IsServiceDown;
        public bool IsServiceDown
        {

            get { return _IsServiceDown; }
            set
            {
                if (_IsServiceDown != value)
                {
                    _IsServiceDown = value;
                    OnPropertyChanged("IsServiceDown");
                }
            }
        }


        public int NewRequests
        {
            get { return _newrequests; }
            set
            {
                if (_newrequests != value)
                {
                    _newrequests = value;
                    OnPropertyChanged("NewRequests");
                }
            }
        }
        public ImageSource Background
        {
            get { return _background; }
            set
            {
                if (_background != value)
                {
                    _background = value;
                    OnPropertyChanged("Background");
                }
            }
        }
        public int PendingRequests
        {
            get { return _pendingrequests; }
            set
            {
                if (_pendingrequests != value)
                {
                    _pendingrequests = value;
                    OnPropertyChanged("PendingRequests");
                }
            }
        }


        /// <summary>
        /// Initialised to empty objects so the getters return non-null values before any
        /// assignment.
        /// </summary>
        private InvoiceDetail _InvoiceDetail = new InvoiceDetail();
        private List<OBLELIN_EM_LNDET_VW> _OBLELIN_EM_LNDET_VW = new List<OBLELIN_EM_LNDET_VW>();


        private string _NoPendingImage;
        public string NoPendingImage
        {
            get { return _NoPendingImage; }
            set
            {
                if (_NoPendingImage != value)
                {
                    _NoPendingImage = value;
                    OnPropertyChanged("NoPendingImage");
                }
            }
        }

        private bool _isCountNull;
        public bool IsCountNull
        {
            get { return _isCountNull; }
            set
            {
                if (_isCountNull != value)
                {
                    _isCountNull = value;
                    OnPropertyChanged("IsCountNull");
                }
            }
        }

        private bool _isBack;
        public bool IsBack
        {
            get { return _isBack; }
            set
            {
                if (_isBack != value)
                {
                    _isBack = value;
                    OnPropertyChanged("IsBack");
                }
            }
        }

        /// <summary>
        /// Only sets the image shown when there is nothing pending; no data is loaded here.
        /// </summary>
        public ESettlementDetailViewModel()
        {
            NoPendingImage = CommonSettings.NoPendingRegImage;


        }
        /// <summary>
        /// Only checks network reachability through the platform IDeviceState service and records
        /// the outcome in NoInternet; it makes no service call.
        /// </summary>
        public async void InitialiseViewModel()
        {
            bool isNetworkReachable = DependencyService.Get<IDeviceState>().isNetworkReachable(false);
            if (!isNetworkReachable)
            {
                NoInternet = true;
                return;
            }
            else
            {
                NoInternet = false;
            }
        }

        /// <summary>
        /// Reruns the network reachability check.
        /// </summary>
        public void refresh()
        {
            InitialiseViewModel();
        }


        /// <summary>
        /// Wraps the invoice's business unit and voucher id with the fixed consumer tag and the
        /// current user's id. Any exception, such as a null pendingInvoices, is logged and yields
        /// null, which GetInvoiceDetailsData then serialises as the request body.
        /// </summary>
        public eSInvoiceRootObject geteSInvoice(PendingInvoices pendingInvoices)
        {

            try
            {


                eSInvoiceRootObject oAutoClaimDetails = new eSInvoiceRootObject();
                eSInvoice oeSInvoice = new eSInvoice();

                oeSInvoice.BusinessUnit = pendingInvoices.BUSINESS_UNIT;
                oeSInvoice.consumer = "JalveTo";
                oeSInvoice.VoucherId = pendingInvoices.VOUCHER_ID;
                oeSInvoice.OPREmpId = Config.UserId;

                oAutoClaimDetails.eSInvoice = oeSInvoice;

                return oAutoClaimDetails;
            }

            catch (Exception ex)
            {
                Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "eSettlement_setinvoice", "");
                return null;

            }



        }


        /// <summary>
        /// Builds the approve or reject body from the loaded invoice's voucher and business unit
        /// plus the current Action and Comments. There is no exception handling here, so any
        /// exception propagates to SetESettlementApproval.
        /// </summary>
        public ApproveEsettlement ApproveEsettlementData()
        {

            ApproveEsettlement oApproveclaimDetails = new ApproveEsettlement();
            eSIApprOrRej oeSIApprOrRej = new eSIApprOrRej();

            oeSIApprOrRej.consumer = "JalveTo";
            oeSIApprOrRej.OPREmpId = Config.UserId;
            oeSIApprOrRej.VoucherId = InvoiceDetail.GetPendingInvoiceDetailsResponse.VOUCHER_ID;
            oeSIApprOrRej.ApproveType = Action;
            oeSIApprOrRej.BusinessUnit = InvoiceDetail.GetPendingInvoiceDetailsResponse.BUSINESS_UNIT;
            oeSIApprOrRej.Comments = Comments;

            oApproveclaimDetails.eSIApprOrRej = oeSIApprOrRej;

            return oApproveclaimDetails;
        }





        /// <summary>
        /// OperationInProgress is set for the duration and reset in the finally block, even when an
        /// exception is thrown. The result is never null: on failure the caller gets an empty
        /// InvoiceDetail and must check ErrorMessage.
        /// </summary>
        public async Task<InvoiceDetail> GetInvoiceDetailsData(PendingInvoices pendingInvoices)
        {
            OperationInProgress = true;
            try
            {
                string URL = Config.GeteSettlementUrl;


                StringBuilder message = new StringBuilder();



                InvoiceDetail invoiceDetail = await ServiceProvider.GetHttpService().PostAsync<InvoiceDetail>(HttpMethod.Post, Common.Serialise(geteSInvoice(pendingInvoices)), URL, message, true, true);

                // A response counts as valid only if it is non-null and of exactly the
                // InvoiceDetail type. Otherwise, the text the HTTP service wrote into message is
                // published as ErrorMessage.
                if (invoiceDetail != null && invoiceDetail.GetType() == typeof(InvoiceDetail))
                {
                    return invoiceDetail;
                }
                else
                {
                    ErrorMessage = message.ToString();
                    return new InvoiceDetail();
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged under the "eSettlementDetails" tag and turned into an
                // empty result rather than rethrown.
                Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "eSettlementDetails", "");
                return new InvoiceDetail();
            }
            finally
            {
                OperationInProgress = false;
            }

        }


        /// <summary>
        /// Posts the approve or reject decision and turns the response into Result text.
        /// </summary>
        public async Task SetESettlementApproval()
        {

            // The global approval flag is set before the request, whatever its outcome.
            App.IsEsettlementApprove = true;
            OperationInProgress = true;

            string URL = Config.GeteSettlementUrl;


            StringBuilder message = new StringBuilder();



            // Uses HttpMethod.Delete against the same e-settlement URL that the detail fetch posts
            // to; the body comes from ApproveEsettlementData.
            EsettlemntApproval eSettlemntApproval = await ServiceProvider.GetHttpService().PostAsync<EsettlemntApproval>(HttpMethod.Delete, Common.Serialise(ApproveEsettlementData()), URL, message, true, true);

            // A typed response is formatted by FormatResult, even when its Success flag is false.
            // Any other response copies the service message into both ErrorMessage and Result.
            if (eSettlemntApproval != null && eSettlemntApproval.GetType() == typeof(EsettlemntApproval))
            {
                FormatResult(eSettlemntApproval);
            }
            else
            {
                ErrorMessage = message.ToString();
                Result = ErrorMessage;
            }



            OperationInProgress = false;

        }

        /// <summary>
        /// Requests a file by name under the "ESI" module from the attachment URL. It returns the
        /// response's Attachment, or null after copying the service message into ErrorMessage and
        /// Result. Unlike the other calls, it does not touch OperationInProgress.
        /// </summary>
        public async Task<Attachment> GetAttachmentStream(string filename)
        {

            string URL = Config.GetAttachment;

            StringBuilder message = new StringBuilder();

            CFile oCFile = new CFile();

            CAttachment oCAttachment = new CAttachment();

            oCAttachment.FileName = filename;

            oCAttachment.Module = "ESI";

            oCFile.File = oCAttachment;


          

           

            File oFile = await ServiceProvider.GetHttpService().PostAsync< File>(HttpMethod.Post,Common.Serialise(oCFile),URL,message,true,true);

            if (oFile != null && oFile.GetType() == typeof(File))
            {
                return oFile.Attachment;

            }
            else
            {
                ErrorMessage = message.ToString();
                Result = ErrorMessage;
                return null;

            }

            

        }

        /// <summary>
        /// Builds the user-facing outcome from the loaded invoice. The amount is the gross amount
        /// followed directly by the currency code, so 1500 and "INR" give "1500INR".
        /// </summary>
        private void FormatResult(EsettlemntApproval eSettlemntApproval)
        {
            // If Success is false, Result gets a generic error text and Action is ignored.
            if (eSettlemntApproval.Success)
            {
                string amount = InvoiceDetail.GetPendingInvoiceDetailsResponse.GROSS_AMT.ToString() + InvoiceDetail.GetPendingInvoiceDetailsResponse.TXN_CURRENCY_CD;
                if (Action=="A")
                {
                    Result = InvoiceDetail.GetPendingInvoiceDetailsResponse.NAME1 + "'s Claim for " + amount + " is approved";
                    // The pending-ticket count for e-settlement is updated only for an approve or
                    // reject outcome, not for the failure branch.
                    DependencyService.Get<ITicketCountService>().UpdatePendingTickets(ApprovalCategory.Esettlement, 1);

                }
                else if (Action == "R")
                {
                    Result = InvoiceDetail.GetPendingInvoiceDetailsResponse.NAME1 + "'s Claim for " + amount + " is rejected";
                    DependencyService.Get<ITicketCountService>().UpdatePendingTickets(ApprovalCategory.Esettlement, 1);

                }
                else
                {
                    // Reached on a successful response whose Action is neither "A" nor "R". The
                    // ticket count is left unchanged.
                    Result = InvoiceDetail.GetPendingInvoiceDetailsResponse.NAME1 + "'s Claim for " + amount + " has failed";
                }
                
            }
            else
            {
                Result = "Some error occured";
            }
        }
    }
}

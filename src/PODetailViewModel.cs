/*
 * Holds one purchase order under review and the calls made on it. The page fills the header,
 * attachment and line collections. Header is the first header entry, and both POApproval and
 * GetAttachment build their requests from it. POApproval posts Action and Comments to
 * Config.PORequestUrl and writes Result. GetAttachment posts to the same URL for the printable
 * version, and GetAttachmentStream asks Config.GetAttachment for one file by name. Failed calls
 * put the HTTP service's message in ErrorMessage, and POApproval and GetAttachment keep
 * OperationInProgress raised while they run.
 */
using System;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.Tasks;
using Xamarin.Forms;

namespace JalveTo
{
    /// <summary>
    /// View model for one purchase order under review (POApprovalDetails): its header, attachments
    /// and lines as the order list loaded them, the decision posted with a comment, the printable
    /// version and the attachments fetched on demand.
    /// </summary>
    public class PODetailViewModel : BaseViewModel
    {
        ObservableCollection<PurchaseOrderReviewResp> _purchaseHeaderDetails = new ObservableCollection<PurchaseOrderReviewResp>();
        public ObservableCollection<PurchaseOrderReviewResp> PurchaseHeaderDetails
        {
            get { return _purchaseHeaderDetails; }
            set { _purchaseHeaderDetails = value; OnPropertyChanged("PurchaseHeaderDetails"); }
        }

        ObservableCollection<PurchaseOrderAttachFileNamesResp> _purchaseAttachments = new ObservableCollection<PurchaseOrderAttachFileNamesResp>();
        public ObservableCollection<PurchaseOrderAttachFileNamesResp> PurchaseAttachments
        {
            get { return _purchaseAttachments; }
            set { _purchaseAttachments = value; OnPropertyChanged("PurchaseAttachments"); }
        }

        ObservableCollection<PurchaseOrderReviewLineResp> _purchaseLineDetails = new ObservableCollection<PurchaseOrderReviewLineResp>();
        public ObservableCollection<PurchaseOrderReviewLineResp> PurchaseLineDetails
        {
            get { return _purchaseLineDetails; }
            set { _purchaseLineDetails = value; OnPropertyChanged("PurchaseLineDetails"); }
        }

        int _listcount;
        public int listcount
        {
            get { return _listcount; }
            set { _listcount = value; OnPropertyChanged("listcount"); }
        }

        double _frameWidth;
        public double FrameWidth
        {
            get { return _frameWidth; }
            set { _frameWidth = value; OnPropertyChanged("FrameWidth"); }
        }

        /// <summary>
        /// "A" approves and "D" rejects, as the page sets it.
        /// </summary>
        public string Action { get; set; } = "A";

        /// <summary>
        /// Comments starts empty, so a decision with no typed comment sends "" rather than null.
        /// </summary>
        string _comments = "";
        public string Comments
        {
            get { return _comments; }
            set { _comments = value; OnPropertyChanged("Comments"); }
        }

        string _result;
        public string Result
        {
            get { return _result; }
            set { _result = value; OnPropertyChanged("Result"); }
        }

        bool _isServiceDown;
        public bool IsServiceDown
        {
            get { return _isServiceDown; }
            set { _isServiceDown = value; OnPropertyChanged("IsServiceDown"); }
        }

        public string NoPendingImage => CommonSettings.NoPendingRegImage;

        public string ErrorMessage { get; set; }

        /// <summary>
        /// Header is null when no header entry is loaded; POApproval and GetAttachment then throw
        /// when they read its fields, and their catch blocks log the exception.
        /// </summary>
        PurchaseOrderReviewResp Header => PurchaseHeaderDetails?.FirstOrDefault();

        public void Refresh()
        {
            // NoInternet is the inverse of what the device service reports for network
            // reachability.
            NoInternet = !DependencyService.Get<IDeviceState>().isNetworkReachable(false);
        }

        /// <summary>
        /// Posts the decision for the order; Result says what became of it.
        /// </summary>
        public async Task POApproval()
        {
            OperationInProgress = true;
            try
            {
                var header = Header;
                // The approval and transaction instance ids are sent as text, and the operator is
                // the signed-in user.
                var input = new ApprovalRootObject
                {
                    POApproval = new POApproval
                    {
                        consumer = "JalveTo",
                        POOprID = Config.UserId,
                        BU = header.BUSINESS_UNIT,
                        POID = header.PO_ID,
                        ApprovalType = header.APPROVAL_TYPE,
                        APPRAcition = Action,
                        APPRInstance = header.APPR_INSTANCE.ToString(),
                        TransactionID = header.TRANSACTIONID.ToString(),
                        OriginatorID = header.ORIGINATORID,
                        INSTAVAILABLEDTTM = header.dateTimeOffset,
                        Comments = Comments
                    }
                };
                var message = new StringBuilder();
                RootObject c = await ServiceProvider.GetHttpService().PostAsync<RootObject>(HttpMethod.Post, Common.Serialise(input), Config.PORequestUrl, message, true, true);
                // The GetType check accepts only an exact RootObject; a null answer goes to the
                // else branch.
                if (c != null && c.GetType() == typeof(RootObject))
                {
                    // App.IsPOBack is set on any parsed answer, success or failure alike.
                    App.IsPOBack = true;
                    if (c.Success)
                    {
                        // With PO_ID "12345" and Action "D", Result reads "PO #12345 is rejected";
                        // any Action other than "A" is worded as rejected.
                        Result = "PO #" + header.PO_ID + " is " + (Action == "A" ? "approved" : "rejected");
                        // Only a successful decision updates the purchase order pending count,
                        // passing 1.
                        DependencyService.Get<ITicketCountService>().UpdatePendingTickets(ApprovalCategory.PurchaseOrder, 1);
                    }
                    else
                    {
                        Result = "PO #" + header.PO_ID + " has failed";
                    }
                }
                else
                {
                    // ErrorMessage and Result both get the message text from the HTTP service.
                    ErrorMessage = message.ToString();
                    Result = ErrorMessage;
                }
            }
            catch (Exception e)
            {
                // The exception is logged and not rethrown, and Result keeps its earlier value.
                Config.WriteLogInfo("POApproval", e.Message, "", "", "PODetailViewModel", "");
            }
            finally
            {
                // The finally block runs on every path, so the busy flag is cleared even after an
                // exception.
                OperationInProgress = false;
            }
        }

        /// <summary>
        /// Asks for the printable version of the order; BU_POID carries the server's answer.
        /// </summary>
        public async Task<POPrintableVersionResp> GetAttachment()
        {
            OperationInProgress = true;
            try
            {
                var header = Header;
                var input = new InputRootObject
                {
                    POPrintable = new POPrintable { consumer = "JalveTo", POOprID = Config.UserId, BU = header.BUSINESS_UNIT, POID = header.PO_ID }
                };
                var message = new StringBuilder();
                AttachmentRootObject c = await ServiceProvider.GetHttpService().PostAsync<AttachmentRootObject>(HttpMethod.Post, Common.Serialise(input), Config.PORequestUrl, message, true, true);
                // Only an answer that carries POPrintableVersionResp counts as success; otherwise
                // the HTTP message is kept in ErrorMessage.
                if (c?.POPrintableVersionResp != null)
                    return c.POPrintableVersionResp;
                ErrorMessage = message.ToString();
            }
            catch (Exception e)
            {
                Config.WriteLogInfo("POPrintable", e.Message, "", "", "PODetailViewModel", "");
            }
            finally
            {
                OperationInProgress = false;
            }
            // After a failure or an exception, callers get an empty POPrintableVersionResp, not
            // null, so they must check its fields.
            return new POPrintableVersionResp();
        }

        /// <summary>
        /// Fetches one attachment of the order by its file name; null when it cannot be had.
        /// </summary>
        public async Task<Models.Attachment> GetAttachmentStream(string filename)
        {
            // The module is always "PO"; only the file name changes between calls.
            var input = new POPostInput2 { File = new Models.File { FileName = filename, Module = "PO" } };
            var message = new StringBuilder();
            // This call neither sets OperationInProgress nor catches exceptions, so a thrown error
            // reaches the caller.
            POPostRootObject2 c = await ServiceProvider.GetHttpService().PostAsync<POPostRootObject2>(HttpMethod.Post, Common.Serialise(input), Config.GetAttachment, message, true, true);
            // The same exact-type check as POApproval applies; a matching answer returns its
            // Attachment even if that is null.
            if (c != null && c.GetType() == typeof(POPostRootObject2))
                return c.Attachment;
            ErrorMessage = message.ToString();
            Result = ErrorMessage;
            return null;
        }
    }
}

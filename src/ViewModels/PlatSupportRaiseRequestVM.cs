/*
 * Builds a new support request from the signed-in user's profile, the chosen category and the
 * typed comments, posts it, and reports the outcome in TicketStatus. The constructor fills name,
 * id, phone, location and seat from User and EmpProfile.MyProfile, and prefills PlatinumComments
 * with the seat and location lines. Category and UserComments must be set before
 * RaisePlatinumRequest is called. That method serialises the payload from
 * RaisePlatinumRequestBody, posts it to Config.PlatinumSupport, and sets TicketStatus to a success
 * sentence with the returned number or to App.errorMessage.
 */
using JalveTo.Models;
using JalveTo.Services;
using System;
using System.Text;
using Xamarin.Forms;
using JalveTo.Tasks;

namespace JalveTo.ViewModels
{
    public class PlatSupportRaiseRequestVM : BaseViewModel
    {
        public const string ScreenID_for_bg = "20";

        /// <summary>
        /// Filled by splitting UserComments on newline characters each time a request is sent.
        /// </summary>
        private string[] UserCommentsSubstrings;
        ImageSource _userphoto;
        string _username;
        string _userid;
        string _phone;
        string _seatnum;
        string _location;
        ImageSource _background;
        string _errormessage;
        string _ticketStatus;
        /// <summary>
        /// The checkbox starts checked.
        /// </summary>
        bool _checkboxvalue = true;

        /// <summary>
        /// Starts null; appending to a null string yields just the appended text, so a seat of S1
        /// and a location of L1 give "S1\nL1\n".
        /// </summary>
        public string PlatinumComments;
        /// <summary>
        /// Must be set before sending; both the request body and the success message read its
        /// fields.
        /// </summary>
        public CategoryGroupInfo Category;

        /// <summary>
        /// Must be non-null when RaisePlatinumRequest runs, because Split on null throws; that
        /// exception is caught and reported through FormatResultError.
        /// </summary>
        public string UserComments;

        public ImageSource UserPhoto
        {
            get
            {
                return _userphoto;
            }

            set
            {
                if (_userphoto != value)
                {
                    _userphoto = value;
                    OnPropertyChanged("UserPhoto");
                }
            }
        }
        public string UserName
        {
            get
            {
                return _username;
            }

            set
            {
                if (_username != value)
                {
                    _username = value;
                    OnPropertyChanged("UserName");
                }
            }
        }

        public string UserId
        {
            get
            {
                return _userid;
            }

            set
            {
                if (_userid != value)
                {
                    _userid = value;
                    OnPropertyChanged("UserId");
                }
            }
        }

        public string PhoneNumber
        {
            get
            {
                return _phone;
            }

            set
            {
                if (_phone != value)
                {
                    _phone = value;
                    OnPropertyChanged("PhoneNumber");
                }
            }
        }

        public string SeatNumber
        {
            get
            {
                return _seatnum;
            }

            set
            {
                if (_seatnum != value)
                {
                    _seatnum = value;
                    OnPropertyChanged("SeatNumber");
                }
            }
        }

        public string Location
        {
            get
            {
                return _location;
            }

            set
            {
                if (_location != value)
                {
                    _location = value;
                    OnPropertyChanged("Location");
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

        public bool CheckBoxValue
        {
            get
            {
                return _checkboxvalue;
            }

            set
            {
                if (_checkboxvalue != value)
                {
                    _checkboxvalue = value;
                    OnPropertyChanged("CheckBoxValue");
                }
            }
        }

        public string TicketStatus
        {
            get
            {
                return _ticketStatus;
            }

            set
            {
                if (_ticketStatus != value)
                {
                    _ticketStatus = value;
                    OnPropertyChanged("TicketStatus");
                }
            }
        }

        public PlatSupportRaiseRequestVM()
        {
            // The busy flag surrounds only synchronous work, so it is back to false by the time
            // the constructor returns.
            OperationInProgress = true;

            UserName = User.Name;
            UserId = User.Id;
            
            // Profile values may be null or empty; the seat and location checks below leave such
            // values out of PlatinumComments.
            PhoneNumber = EmpProfile.MyProfile.businessPhoneNumber;
            Location = EmpProfile.MyProfile.currentLocation;
            SeatNumber = EmpProfile.MyProfile.seatLocation;

            // The seat line is added before the location line.
            if (!string.IsNullOrEmpty(SeatNumber))
            {
                PlatinumComments = PlatinumComments + SeatNumber + "\n";// put a line\n
            }
            if (!string.IsNullOrEmpty(Location))
            {
                PlatinumComments = PlatinumComments + Location + "\n";// put a line\n
            }

            // Connectivity is read once at construction; nothing in this class updates NoInternet
            // later.
            if (!DependencyService.Get<IDeviceState>().isNetworkReachable(false))
            {
                NoInternet = true;
            }
            else
            {
                NoInternet = false;
            }

            OperationInProgress = false;
        }

        /// <summary>
        /// Has an empty body, so awaiting it completes at once.
        /// </summary>
        public async System.Threading.Tasks.Task InitialiseViewModel()
        {
            
            
        }

        /// <summary>
        /// Returns the service response on success, or a fresh empty response after an exception.
        /// TicketStatus is set on every path, and OperationInProgress is reset in finally.
        /// </summary>
        public async System.Threading.Tasks.Task<PlatinumSupportRequestResponseRootObject> RaisePlatinumRequest()
        {
            OperationInProgress = true;

            try
            {
                UserCommentsSubstrings = UserComments.Split('\n');

                string url = Config.PlatinumSupport;
                StringBuilder message = new StringBuilder();
                // The body is serialised by Tasks.Common.Serialise and sent with HttpMethod.Post;
                // the two true flags are passed through to the HTTP service unchanged.
                PlatinumSupportRequestResponseRootObject everything = await ServiceProvider.GetHttpService().PostAsync<PlatinumSupportRequestResponseRootObject>
                                                            (System.Net.Http.HttpMethod.Post,Tasks.Common.Serialise(RaisePlatinumRequestBody()), url, message, true, true);


                // A missing or empty VIPISolveTicketNo gives the error status. If the response or
                // its VIPISolveTicket is null, reading it throws, and the catch below logs the
                // exception and also sets the error status.
                if (string.IsNullOrEmpty(everything.VIPISolveTicket.VIPISolveTicketNo))
                {
                    FormatResultError();
                }
                else
                {
                    FormatResult(everything);
                }


                // After the status is set, a non-null response of exactly this type is returned
                // directly.
                if (everything != null && everything.GetType() == typeof(PlatinumSupportRequestResponseRootObject) &&
                    everything != null)
                {
                    return everything;
                }

                // Only a response whose type check fails reaches this line, and the message text
                // collected by the HTTP service becomes ErrorMessage.
                ErrorMessage = message.ToString();
               
                return everything;
            }
            catch (Exception ex)
            {
                // The log label is passed as it stands; after logging, the user sees
                // App.errorMessage through FormatResultError.
                Config.WriteLogInfo("GetVisitorDetailsAsync", ex.Message, "", "", "PlatSupportRaiseReqVM");
                FormatResultError();
            }
            finally
            {
                OperationInProgress = false;
            }

            // Reached only after an exception; the empty response has no VIPISolveTicket.
            return new PlatinumSupportRequestResponseRootObject();
        }

        /// <summary>
        /// Maps the user and the chosen category into a VIPTicket. ShortDescription and Category
        /// both use CATEGORY_DESCRIPTION, TicketType comes from IS_REQ_INC, and Description is
        /// UserComments behind a fixed prefix. If Category is null, building the object throws, the
        /// exception is logged, and the method returns null.
        /// </summary>
        public PlatinumSupportRequestRootObject RaisePlatinumRequestBody()
        {
            try
            {
                return new PlatinumSupportRequestRootObject()
                {
                    VIPTicket = new VIPTicket()
                    {
                        consumer = "JalveTo",
                        CallerId = User.Id,
                        Category = Category.CATEGORY_DESCRIPTION, 
                        Description = "From JalveTo: " + UserComments,
                        PhoneNo = PhoneNumber,
                        ShortDescription = Category.CATEGORY_DESCRIPTION,
                        TicketType = Category.IS_REQ_INC,
                        RequestCategoryID = Category.REQUEST_CATEGORY_ID
                    }
                };
                
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("RaisePlatReqBody", ex.Message, "", "", "PlatSupportRaiseReqVM");
                return null;
            }
        }

        private void FormatResult(PlatinumSupportRequestResponseRootObject result)
        {
            // With a category description of Laptop and a returned number of X1, the status reads
            // "Ticket has been raised under Laptop Category. Ticket ID is X1".
            TicketStatus = "Ticket has been raised under " + Category.CATEGORY_DESCRIPTION + " Category. Ticket ID is " + result.VIPISolveTicket.VIPISolveTicketNo;
        }

        private void FormatResultError()
        {
            // Shows the app-wide error text held in App.errorMessage rather than the service
            // message.
            TicketStatus = App.errorMessage;
        }
    }
}

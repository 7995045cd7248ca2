/*
 * Fetches the signed-in user's support history from the back end and turns the nested closed and
 * open incident and request records into one common row type, each list sorted newest first.
 * InitialiseViewModel drives the flow: it awaits GetHistory, stores the result in Historydata, and
 * builds rows only when SNTicketDetaiels is present and isVIP is true. Rows are gathered in
 * TempClosedTickets and TempOpenTickets, then ordered into ClosedTicketsFinal and
 * OpenTicketsFinal. The constructor sets UserId, NoInternet and the placeholder image paths first,
 * refresh reruns the whole load, and both loading methods toggle OperationInProgress.
 */
using JalveTo.Models;
using JalveTo.Services;
using System;
using System.Text;
using Xamarin.Forms;
using JalveTo.Tasks;
using System.Collections.ObjectModel;
using System.Linq;
using System.Globalization;

namespace JalveTo.ViewModels
{
    public class PlatSupportHistoryPageVM : BaseViewModel
    {
        /// <summary>
        /// Raw grouped lists copied from Historydata.SNTicketDetaiels on each VIP load; as plain
        /// fields they raise no change notification when reassigned.
        /// </summary>
        public ObservableCollection<CloseTickets> CloseTickets;
        public ObservableCollection<OpenTickets> OpenTickets;
        /// <summary>
        /// Accumulators for flattened rows; both are replaced with fresh collections at the start
        /// of every VIP load, so a refresh does not append duplicates.
        /// </summary>
        public ObservableCollection<CommonClassForOpenAndClosed> TempClosedTickets = new ObservableCollection<CommonClassForOpenAndClosed>();
        public ObservableCollection<CommonClassForOpenAndClosed> TempOpenTickets = new ObservableCollection<CommonClassForOpenAndClosed>();

        /// <summary>
        /// Sorted copies of the accumulators, rebuilt at the end of each VIP load; being fields, a
        /// binding is not told when they are replaced, so they are read after InitialiseViewModel
        /// completes.
        /// </summary>
        public ObservableCollection<CommonClassForOpenAndClosed> ClosedTicketsFinal;
        public ObservableCollection<CommonClassForOpenAndClosed> OpenTicketsFinal;

        public const string ScreenID_for_bg = "20";
        ImageSource _userphoto;
        string _username;
        string _userid;
        ImageSource _background;
        string _errormessage;
        /// <summary>
        /// The closed list starts visible and the open list hidden.
        /// </summary>
        bool _closeticketsvisible = true;
        bool _openticketsvisible;
        bool _operations;

        /// <summary>
        /// Starts as an empty row rather than null, so bindings to its members have an object to
        /// read before a row is chosen.
        /// </summary>
        CommonClassForOpenAndClosed _details = new CommonClassForOpenAndClosed();

        string _MyTextColor;

        PlatinumSupportRoot _Historydata;
        string _NoPendingImage;
        string _restricted;
        string _nointernetimage;
        bool _isCountNull;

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

        public bool CloseTicketsVisible
        {
            get
            {
                return _closeticketsvisible;
            }

            set
            {
                if (_closeticketsvisible != value)
                {
                    _closeticketsvisible = value;
                    OnPropertyChanged("CloseTicketsVisible");
                }
            }
        }

        public bool OpenTicketsVisible
        {
            get
            {
                return _openticketsvisible;
            }

            set
            {
                if (_openticketsvisible != value)
                {
                    _openticketsvisible = value;
                    OnPropertyChanged("OpenTicketsVisible");
                }
            }
        }

        public bool OperationInProgress
        {
            get
            {
                return _operations;
            }

            set
            {
                if (_operations != value)
                {
                    _operations = value;
                    OnPropertyChanged("OperationInProgress");
                }
            }
        }

        public CommonClassForOpenAndClosed PlatinumDetails
        {
            get
            {
                return _details;
            }

            set
            {
                if (_details != value)
                {
                    _details = value;
                    OnPropertyChanged("PlatinumDetails");
                }
            }
        }

        public PlatSupportHistoryPageVM()
        {
            // Taken from the static User once; GetHistory uses User.Id directly rather than this
            // property.
            UserId = User.Id;

            // Connectivity is checked only here, so NoInternet keeps this value across later
            // refresh calls.
            if (!DependencyService.Get<IDeviceState>().isNetworkReachable(false))
            {
                NoInternet = true;
            }
            else
            {
                NoInternet = false;
            }

            // Placeholder image paths come from CommonSettings and are not changed elsewhere in
            // this class.
            NoPendingImage = CommonSettings.NoPendingRegImage;
            RestrictedImage = CommonSettings.RestrictedImage;
            NoInternetImage = CommonSettings.NoInternetImage;
        }

        public async System.Threading.Tasks.Task InitialiseViewModel()
        {
            // GetHistory catches its own exceptions and returns a fresh PlatinumSupportRoot
            // instead, so this await yields either the service result, null, or that fallback.
            Historydata = await GetHistory();

            // A null response and a response without details are treated alike: the alert appears
            // only when App.IsModuleServiceUp is false, and otherwise nothing is shown and the
            // previous lists stay as they were.
            if (Historydata == null || Historydata.SNTicketDetaiels == null)
            {
                // The busy flag stays set while the alert is awaited and is cleared once it is
                // dismissed.
                OperationInProgress = true;
                if (App.IsModuleServiceUp == false)
                {
                    await Application.Current.MainPage.DisplayAlert("Service Down",
                    "Back-end service not available. Please try later.", "OK");
                }
                OperationInProgress = false;
            }
            else if (Historydata.SNTicketDetaiels != null && Historydata.SNTicketDetaiels.isVIP == true)
            {
                // Only VIP users reach the list-building code; when isVIP is false, nothing after
                // GetHistory changes.
                OperationInProgress = true;

                // Resetting here discards rows from an earlier load before new ones are added.
                TempClosedTickets = new ObservableCollection<CommonClassForOpenAndClosed>();
                TempOpenTickets = new ObservableCollection<CommonClassForOpenAndClosed>();

                // The ObservableCollection copy constructor throws ArgumentNullException on a null
                // source, so both CloseTickets and OpenTickets lists are expected to be present
                // whenever SNTicketDetaiels is.
                CloseTickets = new ObservableCollection<CloseTickets>(Historydata.SNTicketDetaiels.CloseTickets);
                OpenTickets = new ObservableCollection<OpenTickets>(Historydata.SNTicketDetaiels.OpenTickets);

                // An empty list skips the loop, leaving TempClosedTickets empty, so
                // ClosedTicketsFinal ends up as an empty collection.
                if (CloseTickets.Count >= 1)
                {
                    foreach (var model in CloseTickets)
                    {
                        // Each element can carry both an incident list and a request list; a null
                        // or empty list is skipped, and incidents of an element are added before
                        // its requests.
                        if (model.IncidentCloseTicketsResult != null && model.IncidentCloseTicketsResult.Count >= 1)
                        {
                            foreach (var Inmodel in model.IncidentCloseTicketsResult)
                            {
                                // The number is read through ToString, so it is expected to be
                                // non-null; for example a number beginning "INC" gets request_type
                                // "INC", while any other number keeps the request_type the service
                                // sent.
                                string test = (Inmodel.number).ToString();
                                string seacrh = "INC";

                                // This assignment changes the source record inside Historydata as
                                // well as the row built from it.
                                if (test.StartsWith(seacrh))
                                {
                                    Inmodel.request_type = "INC";
                                }

                                // Incident rows carry category, assignment and caller fields,
                                // which request rows below leave unset.
                                CommonClassForOpenAndClosed AddItem = new CommonClassForOpenAndClosed();
                                AddItem.category = Inmodel.category;
                                AddItem.assigned_to = Inmodel.assigned_to;
                                AddItem.incident_state = Inmodel.incident_state;
                                AddItem.caller_id = Inmodel.caller_id;
                                AddItem.short_description = Inmodel.short_description;
                                AddItem.description = Inmodel.description;
                                AddItem.company = Inmodel.company;
                                AddItem.state = Inmodel.state;
                                AddItem.number = Inmodel.number;
                                AddItem.sys_created_on = Inmodel.sys_created_on;
                                // Convert.ToDateTime parses with the current culture: it throws
                                // FormatException on text it cannot read and returns
                                // DateTime.MinValue for null. It must read sys_created_on before
                                // the assignment two lines below overwrites it.
                                var converted = Convert.ToDateTime(AddItem.sys_created_on);
                                // Sort key: the fixed-width, zero-padded fields run from year down
                                // to second, so comparing the strings gives time order; a time of
                                // 14:30:05 becomes "14-30-05" in the key.
                                AddItem.sys_created_on_orderbydate = converted.ToString("yyyy-MM-dd HH-mm-ss", CultureInfo.InvariantCulture);
                                // The display value replaces the raw service text with
                                // day/month/year only, so the time is kept only in the sort key.
                                AddItem.sys_created_on = converted.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                                AddItem.sys_created_by = Inmodel.sys_created_by;
                                AddItem.assignment_group = Inmodel.assignment_group;
                                // Copied after the prefix check, so it carries "INC" when the
                                // number matched.
                                AddItem.request_type = Inmodel.request_type;

                                TempClosedTickets.Add(AddItem);

                            }

                        }

                        // Request records are tagged by the request field, not by number, and get
                        // "REQ" when it begins with that prefix.
                        if (model.RequestCloseTicketsResult != null && model.RequestCloseTicketsResult.Count >= 1)
                        {
                            foreach (var Inmodel in model.RequestCloseTicketsResult)
                            {
                                // The request field is read through ToString, so it is expected to
                                // be non-null.
                                string test = (Inmodel.request).ToString();
                                string seacrh = "REQ";

                                if (test.StartsWith(seacrh))
                                {
                                    Inmodel.request_type = "REQ";
                                }

                                // Request rows carry request_requested_for, request, cat_item and
                                // stage instead of the incident-only category and assignment
                                // fields.
                                CommonClassForOpenAndClosed AddItem = new CommonClassForOpenAndClosed();
                                AddItem.short_description = Inmodel.short_description;
                                AddItem.description = Inmodel.description;
                                AddItem.company = Inmodel.company;
                                AddItem.state = Inmodel.state;
                                AddItem.number = Inmodel.number;
                                AddItem.sys_created_on = Inmodel.sys_created_on;
                                // Same date handling as for incidents: parse the raw value first,
                                // then write the sort key and the shorter display form.
                                var converted = Convert.ToDateTime(AddItem.sys_created_on);
                                AddItem.sys_created_on_orderbydate = converted.ToString("yyyy-MM-dd HH-mm-ss", CultureInfo.InvariantCulture);
                                AddItem.sys_created_on = converted.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                                AddItem.sys_created_by = Inmodel.sys_created_by;
                                AddItem.request_requested_for = Inmodel.request_requested_for;
                                AddItem.request_type = Inmodel.request_type;
                                AddItem.request = Inmodel.request;
                                AddItem.cat_item = Inmodel.cat_item;
                                AddItem.stage = Inmodel.stage;

                                TempClosedTickets.Add(AddItem);


                            }
                        }

                    }
                }

                // Open records go through the same mapping as closed ones, but their rows are
                // added to TempOpenTickets.
                if (OpenTickets.Count >= 1)
                {
                    foreach (var model in OpenTickets)
                    {
                        if (model.IncidentOpenTicketsResult != null && model.IncidentOpenTicketsResult.Count >= 1)
                        {
                            foreach (var Inmodel in model.IncidentOpenTicketsResult)
                            {
                                // Same "INC" prefix check on the number as for closed incidents.
                                string test = (Inmodel.number).ToString();
                                string seacrh = "INC";

                                if (test.StartsWith(seacrh))
                                {
                                    Inmodel.request_type = "INC";
                                }

                                CommonClassForOpenAndClosed AddItem = new CommonClassForOpenAndClosed();
                                AddItem.short_description = Inmodel.short_description;
                                AddItem.category = Inmodel.category;
                                AddItem.assigned_to = Inmodel.assigned_to;
                                AddItem.incident_state = Inmodel.incident_state;
                                AddItem.caller_id = Inmodel.caller_id;
                                AddItem.description = Inmodel.description;
                                AddItem.company = Inmodel.company;
                                AddItem.state = Inmodel.state;
                                AddItem.number = Inmodel.number;
                                AddItem.sys_created_on = Inmodel.sys_created_on;
                                // The raw creation text must be parsed before it is overwritten by
                                // the display form.
                                var converted = Convert.ToDateTime(AddItem.sys_created_on);
                                AddItem.sys_created_on_orderbydate = converted.ToString("yyyy-MM-dd HH-mm-ss", CultureInfo.InvariantCulture);
                                AddItem.sys_created_on = converted.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                                AddItem.sys_created_by = Inmodel.sys_created_by;
                                AddItem.assignment_group = Inmodel.assignment_group;
                                AddItem.request_type = Inmodel.request_type;

                                TempOpenTickets.Add(AddItem);

                            }

                        }

                        // Open request records are tagged by the "REQ" prefix of their request
                        // field, as in the closed branch.
                        if (model.RequestOpenTicketsResult != null && model.RequestOpenTicketsResult.Count >= 1)
                        {
                            foreach (var Inmodel in model.RequestOpenTicketsResult)
                            {
                                string test = (Inmodel.request).ToString();
                                string seacrh = "REQ";

                                if (test.StartsWith(seacrh))
                                {
                                    Inmodel.request_type = "REQ";
                                }

                                CommonClassForOpenAndClosed AddItem = new CommonClassForOpenAndClosed();
                                AddItem.short_description = Inmodel.short_description;
                                AddItem.description = Inmodel.description;
                                AddItem.company = Inmodel.company;
                                AddItem.state = Inmodel.state;
                                AddItem.number = Inmodel.number;
                                AddItem.sys_created_on = Inmodel.sys_created_on;
                                // Same parse, sort key and display sequence as the other three
                                // branches.
                                var converted = Convert.ToDateTime(AddItem.sys_created_on);
                                AddItem.sys_created_on_orderbydate = converted.ToString("yyyy-MM-dd HH-mm-ss", CultureInfo.InvariantCulture);
                                AddItem.sys_created_on = converted.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                                AddItem.sys_created_by = Inmodel.sys_created_by;
                                AddItem.request_requested_for = Inmodel.request_requested_for;
                                AddItem.request_type = Inmodel.request_type;
                                AddItem.request = Inmodel.request;
                                AddItem.cat_item = Inmodel.cat_item;
                                AddItem.stage = Inmodel.stage;

                                TempOpenTickets.Add(AddItem);

                            }
                        }
                    }
                }

                // Ordering compares the key strings, so newest rows come first; rows with equal
                // keys keep their insertion order because LINQ ordering is stable.
                ClosedTicketsFinal = new ObservableCollection<CommonClassForOpenAndClosed>(TempClosedTickets.OrderByDescending(x => x.sys_created_on_orderbydate).ToList());
                OpenTicketsFinal = new ObservableCollection<CommonClassForOpenAndClosed>(TempOpenTickets.OrderByDescending(x => x.sys_created_on_orderbydate).ToList());
                // The busy flag is cleared only at the end of the VIP branch, after both final
                // lists are built.
                OperationInProgress = false;



            }
        }

        /// <summary>
        /// The getter returns the fixed "#00FF00" whatever _MyTextColor holds, so a set raises a
        /// notification but bindings still read that value.
        /// </summary>
        public string MyTextColor
        {
            get
            {
                return "#00FF00";
            }

            set
            {
                if (_MyTextColor != value)
                {
                    _MyTextColor = value;
                    OnPropertyChanged("MyTextColor");
                }
            }
        }

        /// <summary>
        /// Holds the last response from GetHistory, including null or the fallback object, and is
        /// overwritten on every load.
        /// </summary>
        public PlatinumSupportRoot Historydata
        {
            get
            {
                return _Historydata;
            }

            set
            {
                if (_Historydata != value)
                {
                    _Historydata = value;
                    OnPropertyChanged("Historydata");
                }
            }
        }

        public string NoPendingImage
        {
            get
            {
                return _NoPendingImage;
            }

            set
            {
                if (_NoPendingImage != value)
                {
                    _NoPendingImage = value;
                    OnPropertyChanged("NoPendingImage");
                }
            }
        }

        public string RestrictedImage
        {
            get
            {
                return _restricted;
            }

            set
            {
                if (_restricted != value)
                {
                    _restricted = value;
                    OnPropertyChanged("RestrictedImage");
                }
            }
        }

        public string NoInternetImage
        {
            get
            {
                return _nointernetimage;
            }

            set
            {
                if (_nointernetimage != value)
                {
                    _nointernetimage = value;
                    OnPropertyChanged("NoInternetImage");
                }
            }
        }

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

        /// <summary>
        /// Reruns the full load, including the network call, the VIP check and the rebuilding of
        /// both lists.
        /// </summary>
        public async System.Threading.Tasks.Task refresh()
        {
            await InitialiseViewModel();
        }

        /// <summary>
        /// Sends a GET to Config.PlatinumSupport for the current user and returns the parsed root.
        /// ErrorMessage is set from the HTTP service's message text whenever the details are
        /// missing.
        /// </summary>
        public async System.Threading.Tasks.Task<PlatinumSupportRoot> GetHistory()
        {
            // Cleared in the finally block, so the flag goes back to false before
            // InitialiseViewModel sets its own busy state.
            OperationInProgress = true;
            try
            {
                string url = Config.PlatinumSupport;
                // User.Id is appended as it stands; an Id of E1 gives "?VIPEmployeeId=E1".
                string queryString = "?VIPEmployeeId=" + User.Id;

                // Collects any error text the HTTP service reports, which becomes ErrorMessage
                // when no details come back.
                StringBuilder message = new StringBuilder();
                var myUncastedList = await ServiceProvider.GetHttpService().GetAsync<PlatinumSupportRoot>(queryString, url, message, true, true);

                // The exact-type check fails for a subclass of PlatinumSupportRoot, which then
                // takes the ErrorMessage path but is still returned.
                if (myUncastedList != null && myUncastedList.GetType() == typeof(PlatinumSupportRoot) &&
                    myUncastedList.SNTicketDetaiels != null)
                {
                    return myUncastedList;
                }

                // Reached for a null response or a response without SNTicketDetaiels; the
                // response, possibly null, is still returned below.
                ErrorMessage = message.ToString();

                return myUncastedList;
            }
            catch (Exception ex)
            {
                // Only the exception message is logged; the method then falls through to the
                // fallback return.
                Config.WriteLogInfo("GetHistory", ex.Message, "", "", "PlatSupportHistoryVM");
            }
            finally
            {
                // Runs on every exit, including the early returns above, so the busy flag is
                // always reset.
                OperationInProgress = false;
            }

            // Reached only after an exception and returns an object with no details, which
            // InitialiseViewModel then treats as a failed load.
            return new PlatinumSupportRoot();
        }
    }
}

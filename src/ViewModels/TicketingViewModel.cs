/*
 * Backs the ticketing screens. The constructor copies the photo, name and id from the static User
 * model. GetTicketingList builds the top ticketing menu from fixed entries, minus any that the
 * app's menu items place under a ticketing parent tile, and GetTicketingDetails builds a fixed
 * Request/History/Status submenu. GetHRCategories and GetHRTicketDetails call one configured HR
 * ticket URL: a GET returns the categories, and a POST files a request whose outcome is written to
 * Message. The background logic shows a locally cached image first, then replaces it with one
 * fetched for screen id 22.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.Services.DependencyServices;
using JalveTo.Tasks;
using JalveTo.Views;
using Xamarin.Forms;

namespace JalveTo.ViewModels
{
    public class TicketingViewModel : BaseViewModel
    {
        #region Constructor
        /// <summary>
        /// Screen id used as the key for the background image in the local cache, in secure storage
        /// and in the image fetch.
        /// </summary>
        public const string ScreenID_for_bg = "22";

        public TicketingViewModel()
        {
            UserPhoto = Models.User.Image;
            UserName = Models.User.Name;
            UserId = Models.User.Id;
            // Only a null Name falls back to ADUserName; an empty Name is kept as it is.
            if (UserName == null)
            {
                UserName = Models.User.ADUserName;
            }
        }

        public async Task InitialiseViewModel()
        {
        }

        public async Task refresh()
        {
            await InitialiseViewModel();
        }

        /// <summary>
        /// Fills the details list with the fixed three-entry submenu from GetTicketingDetails.
        /// </summary>
        public async Task InitialiseViewModel1()
        {
            TicketingDetails = GetTicketingDetails();
        }
        #endregion Constructors

        #region UI Display

        #region Module 1

        ImageSource _userphoto;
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

        string _username;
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

        string _userid;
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

        /// <summary>
        /// Raised while an HR service call runs and lowered when it ends, including after a caught
        /// exception.
        /// </summary>
        bool _operations;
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

        string _errormessage;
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

        ImageSource _background;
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

        /// <summary>
        /// True only while GetBackgroundImage fetches for a screen that has no stored version id.
        /// </summary>
        bool _imageoperations;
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

        ObservableCollection<Ticketing> _ticketingList;
        public ObservableCollection<Ticketing> TicketingList
        {
            get
            {
                return _ticketingList;
            }
            set
            {
                if (_ticketingList != value)
                {
                    _ticketingList = value;
                    OnPropertyChanged("TicketingList");
                }
            }
        }

        ObservableCollection<Ticketing> _ticketingDetails;

        public ObservableCollection<Ticketing> TicketingDetails
        {
            get
            {
                return this._ticketingList;
            }
            set
            {
                if (_ticketingList != value)
                {
                    _ticketingList = value;
                    OnPropertyChanged("TicketingDetails");
                }
            }
        }

        string _background1;
        public string Background1
        {
            get
            {
                return _background1;
            }
            set
            {
                if (_background1 != value)
                {
                    _background1 = value;
                    OnPropertyChanged("Background1");
                }
            }
        }
        string _selectedCategory;

        public string SelectedCategory
        {
            get { return _selectedCategory; }
            set
            {
                if (_selectedCategory != value)
                {

                    _selectedCategory = value;
                    OnPropertyChanged("SelectedCategory");
                }
            }
        }

        string _message;
        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                if (_message != value)
                {
                    _message = value;
                    OnPropertyChanged("Message");
                }
            }
        }

        #endregion

        #endregion UI Display

        /// <summary>
        /// Starts as an empty list, so bindings see no categories rather than null until
        /// GetHRCategories succeeds.
        /// </summary>
        List<HRCategory> hrTicketCategory = new List<HRCategory>();
        public List<HRCategory> HrTicketCategory
        {
            get { return hrTicketCategory; }
            set
            {
                if (hrTicketCategory != value)
                {
                    hrTicketCategory = value;
                    OnPropertyChanged("HrTicketCategory");
                }
            }
        }

        /// <summary>
        /// Fetches HR ticket categories with a GET to Config.GetHRTicketUrl and an empty endpoint.
        /// A non-null result is stored in HrTicketCategory and returned. A null result or an
        /// exception returns a new empty list and leaves HrTicketCategory as it was, so an earlier
        /// list survives a failed call. The finally clears OperationInProgress on every path.
        /// </summary>
        public async Task<List<HRCategory>> GetHRCategories()
        {
            OperationInProgress = true;
            try
            {
                string url = Config.GetHRTicketUrl;

                string endpoint = "";
                StringBuilder sb = new StringBuilder();
                var result = await ServiceProvider.GetHttpService().GetAsync<List<HRCategory>>(endpoint, url, sb, true, true, false, false);
                if (result != null) return HrTicketCategory = result;
            }
            catch (Exception e) { Config.WriteLogInfo(nameof(GetHRCategories), e.Message, "", "", nameof(TicketingViewModel), ""); Config.WriteLogInfo("Ticketing Menu", e.Message, "", "", "HR_Req_Categories", ""); }
            finally { OperationInProgress = false; }
            return new List<HRCategory>();
        }

        /// <summary>
        /// Files an HR request by POSTing a serialised HRTicketingInput to the same URL used for
        /// the categories. The caller id comes from Config.UserId and the tile name becomes the
        /// short description. The outcome is reported only through Message, so the caller reads
        /// Message after awaiting.
        /// </summary>
        public async Task GetHRTicketDetails(string Description, string Category, string AssignmentGroup, string HRTileName)
        {
            try
            {
                HRTicketingInput input = new HRTicketingInput();
                input.hrservicerequest = new hrservicerequest { assignmentgroup = AssignmentGroup, category = Category, callerid = Config.UserId, description = Description, shortdescription = HRTileName };
                OperationInProgress = true;
                string url = Config.GetHRTicketUrl;

                StringBuilder sb = new StringBuilder();
                var result = await ServiceProvider.GetHttpService().PostAsync<HrTicketingResponse>(System.Net.Http.HttpMethod.Post, Common.Serialise(input), url, sb, true, true);
                // Success needs a non-null response of exactly HrTicketingResponse that carries an
                // isolveResponse. For example, message "Created" with request id 42 gives "Created
                // and your request id is 42".
                if (result != null && result.GetType() == typeof(HrTicketingResponse) && result.isolveResponse != null)
                {
                    Message = result.isolveResponse.message + " and your request id is " + result.isolveResponse.requestid;
                }
                else Message = "Sorry! Your request can't processed right now. Please try later";
            }
            catch (Exception e) { Config.WriteLogInfo(nameof(GetHRTicketDetails), e.Message, "", "", nameof(TicketingViewModel), ""); Config.WriteLogInfo("Ticketing Menu", e.Message, "", "", "HR_TicketDetails", ""); }
            // Cleared outside the try, so it is reset after success and after a caught exception.
            // An exception is only logged and leaves Message unchanged.
            OperationInProgress = false;
        }

        #region"Bg Image"
        /// <summary>
        /// Shows the locally cached background at once, but only when no background is shown yet.
        /// It then calls CheckInconsistency and fetches the current image, which replaces the shown
        /// one when a non-empty path comes back. As an async void method it cannot be awaited, so
        /// its errors are logged here instead of thrown.
        /// </summary>
        async void SetImages()
        {
            try
            {
                string bg = await GetImageTask.GetImageLocal(ScreenID_for_bg, "Images");
                if (!string.IsNullOrEmpty(bg) && Background == null)
                {
                    Background = ImageSource.FromFile(bg);
                }
                await GetImageTask.CheckInconsistency(ScreenID_for_bg);
                string bgimage = await GetBackgroundImage(ScreenID_for_bg);
                if (!string.IsNullOrEmpty(bgimage))
                {
                    Background = ImageSource.FromFile(bgimage);
                }

            }
            catch (Exception e) { Config.WriteLogInfo(nameof(SetImages), e.Message, "", "", nameof(TicketingViewModel), ""); }
        }

        /// <summary>
        /// Reads the version id stored in secure storage under the screen id and passes it to
        /// GetImageTask.GetImage with the app id, version and scale from Config. With no stored
        /// version the fetch raises ImageOperationInProgress, and the finally lowers it even if
        /// GetImage throws. On an exception the path from App.BgAppReport is returned instead.
        /// </summary>
        public async Task<string> GetBackgroundImage(string screenid)
        {
            bool running = false;
            try
            {
                string versionid = Plugin.SecureStorage.CrossSecureStorage.Current.HasKey(screenid) ?
               Plugin.SecureStorage.CrossSecureStorage.Current.GetValue(screenid) : "";
                if (versionid == string.Empty)
                {
                    ImageOperationInProgress = true;
                    running = true;
                }
                string image = await GetImageTask.GetImage(Config.Appid, Config.Version, screenid, versionid, Config.Scale);
                if (running)
                {
                    ImageOperationInProgress = false;
                }
                return image;
            }
            catch (Exception e)
            {
                Config.WriteLogInfo("SetBackgroundImahes", e.Message, "", "", nameof(TicketingViewModel), "");
                return App.BgAppReport();
            }
            finally { if (running) ImageOperationInProgress = false; }
        }
        #endregion"Bg Image"

        #region Ticketing Menu

        /// <summary>
        /// displays the ticketing list items
        /// </summary>
        /// <returns>returns the list of ticketing's based on Ticketing Menu</returns>
        public ObservableCollection<Ticketing> GetTicketingList()
        {
            // Starts from the four fixed entries in display order; the removals below keep the
            // remaining entries in that order.
            List<string> ticketList = new List<string>();
            ticketList.Add("CREATE iSOLVE TICKET");
            ticketList.Add("iSOLVE TICKET STATUS");
            ticketList.Add("HR REQUEST");
            ticketList.Add("HELPDESK");

            // With no menu items loaded, all four entries are shown.
            if (App.GetMenuItems != null)
            {
                // A menu item under a "ticketing" parent tile hides the entry with the same name.
                // The comparison ignores case. Items whose ParentTile is null would throw here.
                foreach (var builder in App.GetMenuItems.Where(x => x.ParentTile.ToLower().Contains("ticketing")))
                {
                    // A menu name that matches no entry leaves the list unchanged.
                    string match = ticketList.FirstOrDefault(t => string.Equals(t, builder.MenuName, StringComparison.OrdinalIgnoreCase));
                    if (match != null)
                    {
                        ticketList.Remove(match);
                    }
                }
            }

            // Each remaining name becomes one Ticketing row; for example, hiding HELPDESK leaves
            // three rows.
            ObservableCollection<Ticketing> ticketingMenus = new ObservableCollection<Ticketing>();
            foreach (string item in ticketList)
            {
                ticketingMenus.Add(new Ticketing { listitem = item});
            }
            return ticketingMenus;
        }

        /// <summary>
        /// Builds a new collection on each call, so assigning it raises a property change even when
        /// the content is the same.
        /// </summary>
        public ObservableCollection<Ticketing> GetTicketingDetails()
        {
            ObservableCollection<Ticketing> ticketingMenus = new ObservableCollection<Ticketing>();
            ticketingMenus.Add(new Ticketing { listitem = "Request" });
            ticketingMenus.Add(new Ticketing { listitem = "History" });
            ticketingMenus.Add(new Ticketing { listitem = "Status" });
            return ticketingMenus;
        }

        #endregion Ticketing Menu
    }
}

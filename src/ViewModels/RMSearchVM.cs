/*
 * Drives a people search screen. GetResultsAsync asks GetPeopleFinderResults for matches,
 * publishes them through PeopleFinderResultsList and puts the fixed string from getPhoto into any
 * photo that came back empty. GetPeopleFinderResults builds a query string and calls the HTTP
 * service, raising OperationInProgress only for the length of the call. It turns failures into an
 * error message and a collection instead of an exception. Separately, refresh or
 * InitialiseViewModel starts SetImages, which shows a cached background for screen "13" first and
 * then replaces it with whatever GetBackgroundImage fetches. The constructor does no work, so no
 * background appears until one of those two entry points is called.
 */
using Plugin.SecureStorage;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Models.PF;
using JalveTo.Services;
using JalveTo.Tasks;
using Xamarin.Forms;

namespace JalveTo.ViewModels
{
    public class RMSearchVM : BaseViewModel
    {
        #region PeopleFinder
        private int _newrequests;
        private ImageSource _background;
        private bool _results;
        private int _pendingrequests;
        private string _errormessage;
        /// <summary>
        /// Screen id with two uses: the secure-storage key under which the cached image id is
        /// looked up, and the screen identifier passed to the image service.
        /// </summary>
        public const string ScreenID_for_bg = "13";
        /// <summary>
        /// Starts as an empty collection, so bindings have a non-null list to read before the first
        /// search completes.
        /// </summary>
        private ObservableCollection<Details> _PeopleFinderResultsList= new ObservableCollection<Details>();
        /// <summary>
        /// Reset and rebuilt on every GetPeopleFinderResults call; because it is an instance field,
        /// overlapping searches on one instance write the same field.
        /// </summary>
        string querystring;
        public ObservableCollection<Details> _PeopleFinderResultSetList;
        public RMSearchVM()
        {

        }
       
        /// <summary>
        /// Like every property here, the setter raises OnPropertyChanged only when the value
        /// actually changes, so assigning the same value twice notifies bindings once.
        /// </summary>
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
        public int NewRequests
        {
            get
            {
                return _newrequests;
            }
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
        public int PendingRequests
        {
            get
            {
                return _pendingrequests;
            }
            set
            {
                if (_pendingrequests != value)
                {
                    _pendingrequests = value;
                    OnPropertyChanged("PendingRequests");
                }
            }
        }
        public bool Results
        {
            get
            {
                return _results;
            }
            set
            {
                if (_results != value)
                {
                    _results = value;
                    OnPropertyChanged("Results");
                }
            }
        }

        /// <summary>
        /// Same as InitialiseViewModel; it returns as soon as SetImages reaches its first await, so
        /// the background may still be loading afterwards.
        /// </summary>
        public void refresh()
        {
            InitialiseViewModel();
        }
        public void InitialiseViewModel()
        {
            SetImages();
        }
        //Get Images from Cache
        private async void SetImages()
        {
            try
            {
                string imagepath = await GetImageTask.GetImageLocal(RMSearchVM.ScreenID_for_bg, "Images");
                // The local file is applied only when nothing is shown yet, so a later refresh
                // does not put an older local copy over an image that was already fetched.
                if (!string.IsNullOrEmpty(imagepath) && Background == null)
                {
                    Background = ImageSource.FromFile(imagepath);
                }
                // Runs before the fetch, so the cache state for this screen is checked before
                // GetBackgroundImage reads the cached image id.
                await GetImageTask.CheckInconsistency(RMSearchVM.ScreenID_for_bg);
                string imagepath2 = await GetBackgroundImage(RMSearchVM.ScreenID_for_bg);
                // A null or empty result keeps the current background rather than clearing it.
                if (!string.IsNullOrEmpty(imagepath2))
                {
                    Background = ImageSource.FromFile(imagepath2);
                }
            }
            catch (Exception)
            {

            }
        }
        #endregion
        public ObservableCollection<Details> PeopleFinderResultsList
        {
            get
            {
                return _PeopleFinderResultsList;
            }
            set
            {
                if (_PeopleFinderResultsList != value)
                {
                    _PeopleFinderResultsList = value;
                    OnPropertyChanged("PeopleFinderResultsList");
                }
            }
        }
        /// <summary>
        /// Returns the same fixed string on every call; GetResultsAsync writes it into results
        /// whose photo came back as an empty string.
        /// </summary>
        public string getPhoto()
        {
            return "/9j/4AAQSkZJRgABAQAAAQABAAD/2wCEAAUDBAgICAgICAsICAgIBwgICAgICAgICAgHCAgIBwcICAgIChAMBwgOCQcHDBUMDhERExMTBw0XGBYSGBASExIBBQUFBwcIBwcGCB4IBwgSEh4SEhIeEhISEhISEhISEhISEh4eEhISEhISEhISEhISEhISEhISEhISEhISEhISEv/AABEIAMgAyAMBIgACEQEDEQH/xAAcAAEAAgMBAQEAAAAAAAAAAAAAAwQBAgUGBwj/xABJEAABAwIBBwcIBwUGBwAAAAACAAEDBBEFBhIhMVSU0hMWIiRBdLMHI1FhcXJzshUyNUJSgbEUdZGSoQhigsHD8DNDU4OTosL/xAAVAQEBAAAAAAAAAAAAAAAAAAAAAf/EABYRAQEBAAAAAAAAAAAAAAAAAAARAf/aAAwDAQACEQMRAD8A+TZS43WhW1gBUVQgNXUCIjUSiIiMpsIiLFZmZmZrKg2PV+1Ve8zcSzlO3Xq3vlR4xqgwoOhzgr9qrN5m41s2PV+1Vm8zcaoMK2YUF8cdr9qq95m4ls2PV+1Ve8zcSoMK3YUF36dr9pq95m4llsdr9pq95m4lTYVswILf01XbTVbxNxLP03XbTV7xNxKowLOYgtfTNbtFVvEvEn0zW7RVbxLxKvmJmILP0zW7RVbxNxLH0xW7RVbxLxKDMTMQT/TNbtFVvEvEn0zW7TVbxLxKvmLDggsPjNbtNVvEvEsPjNbtFVvEvEq7gsOCCf6ardpqt4l4lh8artpqt4l4lXcFq4oLD41W7TVbxLxLV8ardpqt4m4lXcVq4oLD43XbTVbxNxLD45W7TV7xNxKq4rVxQdnJ7GawqykEqipISqoBISnlcSF5QYhJnKzs7O7WRVMmh67R98p/GBEG+Ug9drO+VHimqTCullEPXavvdR4pqmIoNGFbsK3YFIIIImBbsClEFuwIImBbMCmYFswIIWBQV1VHCN5HZr6hbSRexv8APUtccxAaYPxSFfMHs9ZF/db+v9W8XUTFITmbuRPrd/8AehvUg69blBIV2iZgbsJ7ET/5N7NPtXKnqpD+uRl6nJ3b8m1MokQFYp66aP6hm1uy9x/lfQq6IO9Q5QvoaYbt+MND/mL6H/K3sXfppQlHOjJiF+1vT6Hbsf1OvBKxQVkkB54Pb0s/1Sb0E3ag9y4LVwWcMqgqI2kDR2EPaJNrZ/Trb+KsOCCo4LVwVtwWjggqOC1cFaIFo4IKritHFWiBRuCCbJweu0ne6fxQRTZPD1yk73B4oLCCXKEOuVfe5/FNVBBdHHx65Vv6aqfxTVUQQaCCkYFIIKQQQRCCkYFKIKQQQQiC2cWZnd7MzNd3fUzNrd1O0a5mVk3JUkr6nNmjH1572Jv5M/8Agg8Ni1Y88xyPezvYGf7oN9VvV6fa7qqiICIiAiIgIiIOrkvXcjOLP9SV2A/Qzu/QL1Wd9fod17xwXy5fUcIm5anhk1ucYuXvs1j/APZnQauC0IFdeNaPGgpECjIFdIFGQIKZAoyBXCBRkCDbAB65S96g8UEU2BD1ul7zD4gogkxsetVPeZvEJVxBdDGx63U95m8QlXAEGggpRBSAClEEEQgpRBSiClEEEAxrzHlHO0MIfilcv5Adv9Rl7EY14zypjb9k/wC//ooPEIiICIiAiIgIiIC+kZCkxUMbfgOQX9ue5/obL5uvo/kyG9HJ3o/DiQdx41GUavFGoyjQUiBRECvECjIEFEgURgrxAoSBBjBQ61Td5h8QVhWMHHrNP3iLxBRBLjIdaqe8zeIShAFdxYes1HeJfEJRgCDQAUoApABTBGgjCNSjGpQjUoxoIHZhZ3fQzM7v7Ga7r5XlhlANfyWaBRtCUtrkxZ4nyea72bol0H0adetfUMog6lV21/slRb28kepfD0BERAREQEREBERAXs/J/lBHBydGQk7z1Dvyl2sJyMEcY5v3mdxa73a2dqdeMW0OdnDmXz85s3Nu5Z1+ja3beyD7sUajKNXyjUZRoKBRqEgXQKNQmCCgYKEwXQMFAYII8KDrFP8AHi+cUU+Gh1iD48XziiCTEhvUT/Hl+cloAKzXB56b40nzugAg1AFOALcAUwAg0CNTBGpAjUwRoIDgYhcSa4kLi7djs7Wdv4Ovz/i1EdNPLAf1opCB3s7MWa9mJmfsdrO3qdfo0Y18g8sWFHDXNUWd46qMXYuxpYhGIg/lGMv8T+h0HiEREBERAREQEREBej8m+HPU4jA33YX/AGg3Z7WaKzh7fOvE35rzi+p+Q2gLMq6ghbNMooozfX0GM5mb+704fzH1IPdlGoyjXQKNRHGg5xxqE410TjUBxoOeYKAwXRMFAYIK+Hh5+H40fzsinog89F8UPmZZQbVg+dl+KfzOsxgpqkfOyfEP5nW0YIEYKcAW0YKxGCDQI1OALeMFOEaCMI1pXYbDUA8c8cc0bvfNkFiZns7MTX+qWl9LadKuhGphjQflnG6XkKmpg/6NRNF/45CD/wCVUXq/K1Q8hi9WzDmjIQTDosxcrGJSE3p87yje1nXlEBERAREQEREHoPJ1hcVZiVNTzjnwnyryDchuwQyG3SB2dukI6nX6Do6COCMIYRGOKNrAAtYWbX+bu7u7v2u7uvk39n2ic66pmszjFSZl7apJpAcLeh82GVvzX2so0HPKNQnGuiUahONBzjBQGC6JxqCQEHOkBQSAuhICryAgq0oedj+IHzMsKxTh5yP4g/MyIMzj5w/fL5nUkYKSYPOH75fM6kjBBmMFZjBIwViMECMFOALaMFYjBBoEamGNSACmCNB8g/tBZOmYQYjEOc0IvBUWu7jG5Z0B2tbMYzlZ3v8A8wfXb4wv1rlmLNhmIu+psPq3f2NTyXX5KQEREBERARFfycEHrKRpGZwergY2JmcXB5QYmJn0O1roPuXkIwAqbDiqJQcJK2RpGvdiemAc2nuL6mdymNn7Wlb1L35Rq+UajKNBzjjUJguicagMEHOMFBIC6MgKvICDnSAq0gLoyAq0oIKUQ9MPfH9WRTgPTH3m/VllBiQemXvl+rqeIVgh6Re8/wCqsRCg2iBWowWsQqzECDMYKzGCRgrMYIMACmAFysfyjoMOFirZ4oLszsBO5SkLvm5wQgzyGN+1mdfNspPLlELOGHU5SFptNVvmAzs+toYyzpBdr6yB/Ug9j5Z8UGkwWrd3FpKgGpYhe/Ted82Vmt2tDyxf4F+XF1sp8o63EpeWrJSmJrsAvYY4xe12jjFmEG0DezXfNa91yUBERAREQEF3Z2dtDs92dtbP2IiD9g5HY9BilHDVwEL54C0sYvcoJ81nlhNn0s4u/a2lnZ20OzrqHGvx7k5j9Zh03L0cpwSWsWbZwMfwyRkzjKOm9iZ7Pp1r7Rkj5cKaXNjxOJ6Y9DPUU7FJA+u7lFpkia2a3R5S9+xB9UMFBICzhGLUlaHKUk0NQDWznikE81ya7CYs94yt90rOrBgg50gKtIC6MgKtICDnSAq0oLoyAqsooKDD0m95v1WFO46W9rfqiDGb0i95/wBVZiFcPH8o6Kgu9TKIE93GIbnKTPeztGOlmdxds57N614LGvK6ekaKARa//FqXzicbPqijdmAr2e+cTaNSD7HEK5+L5U4bRXapqYIyF2Yo2LlJmd9V4Ys47euy/O2NZXYlWXaeomICbNeMC5KJx06CiisJa9bs7rhoPueM+Wmjj0UkE1QV3ZzlIaeO33SG2eRte+h2HUvB4/5U8Yq2cRlGkjdmZwpB5J9D3u0xO8ov7pM3qXiEQbTSkZOZuRkT3IidyInfW7u+l3WqIgIiICIiAiIgIiICIiCWkqZITGSIzikF7icZEBi/pEhdnZ17PAvKtjVKwi8w1QCzswVYcq+ntKUXGU39puvDog+34P5b4C0VlLLH0W6dMYys5X03jkzHjG1/vE69hhWXuD1eiOqhArNcJ3enK5amblmFpH913X5gRB+vDZna7aWdtbanbsdvSqsor8vYNjtZRuz0s80PSYnEDJoyJu0436EmptBM69xgXldrI7DWRx1Q2tnh5ia926T5rPGTWv0WEdetB9gIdLe1kXEyayvoMR0QSZsut4JWaOZtb6Bu7SNYb3Byt22RTVx8Hy0e+JYh3+qb8mnNm/ouSurll9pYh+8Kvx5FylUEREBERAREQEREBERAREQEREBERAREQEREBERB1cjvtHD+/wBL48aws5HfaOH9/pfHjWFNXGcsvtLEP3hV+PIuUutln9pYh+8Kvx5FyVUEREBERAREQEREBERAREQEREBERAREQEREBERB1cjftLD+/wBJ48aws5G/aWH9/pPHjWVNXHTysyexA8QrjClrDA66pIDGmmISApjcSEmCxC7Oz3b0rl82cS2Ou3SfgWUSoxzZxLY67dJ+BObOJbHXbpPwLKKjHNrEtjrd0n4E5tYjslbus/AsIgzzaxHZK3dZ+BObWI7JW7rPwLCIM82sR2St3WfgTm1iOyVu6T8CwiLGebWI7JW7rPwJzZxLY67dJ+BZRSkY5tYjslbuk/AnNrEdkrd1n4FhEqM82sR2St3SfgTm1iOyVu6z8Cwiqxnm1iWx1u6T8Cc2sS2Ot3SfgWUUpGObWJbHXbpPwJzaxLY63dJ+BYRKRnm1iWyVu6T8Cc2sS2St3SfgWEVRnm1iOyVu6z8Cc2sR2St3WfgWERY6eSmT9eFfRGdLWAAVtMRkVNMIiAzA5EROFhFmZ3u/oWURDH//2Q==";
        }
        /// <summary>
        /// The single name is sent as the first name, with middle and last name left empty.
        /// </summary>
        public async Task GetResultsAsync(string empName,string empID)
        {
            PeopleFinderResultsList = await GetPeopleFinderResults(empName, "", "", empID);
            foreach (Details d in PeopleFinderResultsList)
            {
                // Only an exactly empty photo is replaced; a null photo stays null.
                if(d.PersonalInformation.photo == "")
                {
                    d.PersonalInformation.photo = getPhoto();
                }
            }
                
        }

        /// <summary>
        /// Has three outcomes. On success it returns the server's Details. On a failed reply it
        /// first copies the collected server message into ErrorMessage. If anything throws, it
        /// returns the empty collection at the end.
        /// </summary>
        public async Task<ObservableCollection<Details>> GetPeopleFinderResults(string fname, string mname, string lname, string empid)
        {
            OperationInProgress = true;
            try
            {
                var url = Config.GetPeopleFinderList;
                querystring = "";
                // Values are appended as given and in a fixed order, so empty arguments still
                // produce their keys: empid "42" and fname "Ann" give
                // ?employeeId=42&firstName=Ann&middleName=&lastName=.
                querystring = querystring + "?employeeId=" + empid + "&firstName=" + fname + "&middleName=" + mname + "&lastName=" + lname;
                StringBuilder message = new StringBuilder();
                var ob = await ServiceProvider.GetHttpService().GetAsync<Profile>(querystring, url, message);
              
                // This is an exact type comparison, so a subclass of Profile does not pass the
                // check.
                if (ob != null && ob.GetType() == typeof(Profile) && ob.EmployeeProfile != null)
                {
                 
                    
                    // If Details is null the collection constructor throws, and the catch turns
                    // that into the empty collection returned at the end.
                    return new ObservableCollection<Details>(ob?.EmployeeProfile?.Details);
                }
                else
                {
                    // When ob or its Details are null, the constructor on the next line throws
                    // after ErrorMessage has been set, so the caller receives the empty collection
                    // together with the error text.
                    ErrorMessage = message.ToString();
                    return new ObservableCollection<Details>(ob?.EmployeeProfile?.Details);
                }
            }
            catch (Exception)
            {

            }
            finally
            {
                // Runs on every exit, including the returns inside the try block.
                OperationInProgress = false;
            }
            return new ObservableCollection<Details>();
        }

        /// <summary>
        /// Returns the path produced by GetImageTask.GetImage, or the value of App.BgAppReport() if
        /// anything throws.
        /// </summary>
        public async Task<string> GetBackgroundImage(string screenid)
        {
            try
            {
                bool running = false;
                //To prevent the effect of double-tap , incase cache is cleared this part checks if the main loader is already running and doesn't break it immediately
                string cachedimageid = CrossSecureStorage.Current.HasKey(screenid) ? CrossSecureStorage.Current.GetValue(screenid) : "";
                // An empty id means this screen has no cached image yet, so the loader is shown
                // while it downloads; when a cached id exists, the check runs without the loader.
                if (cachedimageid == string.Empty)
                {
                    OperationInProgress = true;
                    running = true;
                }
                var base64img =  await GetImageTask.GetImage(Config.Appid, Config.Version, screenid, cachedimageid, Config.Scale);
                if (running)
                {
                    OperationInProgress = false;
                }
                return base64img;
            }
            catch (Exception)
            {
                return App.BgAppReport();
            }
            finally
            {
                // Clears OperationInProgress on every exit. The same flag is used by
                // GetPeopleFinderResults, so an image load that finishes during a search also
                // clears the search's busy state.
                OperationInProgress = false;
            }
        }
    }
}

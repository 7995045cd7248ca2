/*
 * Backs an employee search page. GetResultsAsync sends the typed name as a first name, along with
 * the employee ID, to GetPeopleFinderResults. That method builds a query string and GETs
 * Config.GetPeopleFinderList, returning the returned details or an empty collection. The caller
 * then replaces PeopleFinderResultsList and fills empty photos with the built-in placeholder from
 * getPhoto. InitialiseViewModel only loads the background, and refresh also clears Results.
 * OperationInProgress is raised while a search or a first image download runs, and
 * GetBackgroundImage clears it in finally.
 */
using System;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Models.PF;
using JalveTo.Services;
using JalveTo.Tasks;
using Xamarin.Forms;


namespace JalveTo.ViewModels
{
    public class RMSearchViewModel:BaseViewModel
    {
        #region Fields

        int _newrequests;
        ImageSource _background;
        int _pendingrequests;
        bool _results;
        string _errormessage;
        /// <summary>
        /// Same key as RMDetailPageViewModel.ScreenID_for_bg, so the search and detail pages share
        /// one background and one stored version.
        /// </summary>
        public const string ScreenID_for_bg = "13";


        #endregion
        #region Properties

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
                    OnPropertyChanged(nameof(ErrorMessage));
                }
            }
        }
        public int NewRequests
        {
            get => _newrequests;
            set
            {
                if (_newrequests != value)
                {
                    _newrequests = value;
                    OnPropertyChanged("NewRequests");
                }
            }
        }
        /// <summary>
        /// Within this class only refresh writes it, setting it to false.
        /// </summary>
        public bool Results
        {
            get => _results;
            set
            {
                if (_results != value)
                {
                    _results = value;
                    OnPropertyChanged("Results");
                }
            }
        }

        public ImageSource Background
        {
            get => _background;
            set
            {
                if (_background != value)
                {
                    _background = value;
                    OnPropertyChanged(nameof(Background));
                }
            }
        }
        public int PendingRequests
        {
            get => _pendingrequests;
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
        /// The background load is started first, and Results is cleared afterwards without waiting
        /// for that load.
        /// </summary>
        public void refresh()
        {
            InitialiseViewModel();
            Results = false;
        }
        #endregion 
        #region Constructor.

 

        #endregion

        #region InitMethods

        public void InitialiseViewModel()
        {


            SetImages();
        }

        private async void SetImages()
        {
            try
            {
                string image = await GetImageTask.GetImageLocal(ScreenID_for_bg, "Images");
                if (!string.IsNullOrEmpty(image) && Background == null)
                {
                    Background = ImageSource.FromFile(image);
                }
                await GetImageTask.CheckInconsistency(ScreenID_for_bg);
                string img = await GetBackgroundImage(ScreenID_for_bg);
                if (!string.IsNullOrEmpty(img))
                {
                    Background = ImageSource.FromFile(img);
                }
            }
            catch (Exception ex)
            {

            }
        }

        

        #endregion
        #region Public Methods

        public ObservableCollection<Details> _PeopleFinderResultSetList;
        /// <summary>
        /// Backed by _PeopleFinderResultsList, the field declared below. Assigning a new collection
        /// raises PropertyChanged, so the bound list switches to each new search result set.
        /// </summary>
        public ObservableCollection<Details> PeopleFinderResultsList
        {
            get => _PeopleFinderResultsList;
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
        /// Starts as an empty collection, so the list has a non-null source before the first
        /// search.
        /// </summary>
        ObservableCollection<Details> _PeopleFinderResultsList = new ObservableCollection<Details>();



        /// <summary>
        /// Both bounds are taken once, when the view model is constructed. The window runs from
        /// then to 20 days later and does not move while the instance lives.
        /// </summary>
        readonly DateTime PropertyMinimumDate = DateTime.Now;
        readonly DateTime PropertyMaximumDate = DateTime.Now.AddDays(20);
        /// <summary>
        /// Returns a constant base64 string used as the placeholder photo for results that have
        /// none.
        /// </summary>
        public string getPhoto()
        {
            return "/9j/4AAQSkZJRgABAQAAAQABAAD/2wCEAAUDBAgICAgICAsICAgIBwgICAgICAgICAgHCAgIBwcICAgIChAMBwgOCQcHDBUMDhERExMTBw0XGBYSGBASExIBBQUFBwcIBwcGCB4IBwgSEh4SEhIeEhISEhISEhISEhISEh4eEhISEhISEhISEhISEhISEhISEhISEhISEhISEv/AABEIAMgAyAMBIgACEQEDEQH/xAAcAAEAAgMBAQEAAAAAAAAAAAAAAwQBAgUGBwj/xABJEAABAwIBBwcIBwUGBwAAAAACAAEDBBEFBhIhMVSU0hMWIiRBdLMHI1FhcXJzshUyNUJSgbEUdZGSoQhigsHD8DNDU4OTosL/xAAVAQEBAAAAAAAAAAAAAAAAAAAAAf/EABYRAQEBAAAAAAAAAAAAAAAAAAARAf/aAAwDAQACEQMRAD8A+TZS43WhW1gBUVQgNXUCIjUSiIiMpsIiLFZmZmZrKg2PV+1Ve8zcSzlO3Xq3vlR4xqgwoOhzgr9qrN5m41s2PV+1Vm8zcaoMK2YUF8cdr9qq95m4ls2PV+1Ve8zcSoMK3YUF36dr9pq95m4llsdr9pq95m4lTYVswILf01XbTVbxNxLP03XbTV7xNxKowLOYgtfTNbtFVvEvEn0zW7RVbxLxKvmJmILP0zW7RVbxNxLH0xW7RVbxLxKDMTMQT/TNbtFVvEvEn0zW7TVbxLxKvmLDggsPjNbtNVvEvEsPjNbtFVvEvEq7gsOCCf6ardpqt4l4lh8artpqt4l4lXcFq4oLD41W7TVbxLxLV8ardpqt4m4lXcVq4oLD43XbTVbxNxLD45W7TV7xNxKq4rVxQdnJ7GawqykEqipISqoBISnlcSF5QYhJnKzs7O7WRVMmh67R98p/GBEG+Ug9drO+VHimqTCullEPXavvdR4pqmIoNGFbsK3YFIIIImBbsClEFuwIImBbMCmYFswIIWBQV1VHCN5HZr6hbSRexv8APUtccxAaYPxSFfMHs9ZF/db+v9W8XUTFITmbuRPrd/8AehvUg69blBIV2iZgbsJ7ET/5N7NPtXKnqpD+uRl6nJ3b8m1MokQFYp66aP6hm1uy9x/lfQq6IO9Q5QvoaYbt+MND/mL6H/K3sXfppQlHOjJiF+1vT6Hbsf1OvBKxQVkkB54Pb0s/1Sb0E3ag9y4LVwWcMqgqI2kDR2EPaJNrZ/Trb+KsOCCo4LVwVtwWjggqOC1cFaIFo4IKritHFWiBRuCCbJweu0ne6fxQRTZPD1yk73B4oLCCXKEOuVfe5/FNVBBdHHx65Vv6aqfxTVUQQaCCkYFIIKQQQRCCkYFKIKQQQQiC2cWZnd7MzNd3fUzNrd1O0a5mVk3JUkr6nNmjH1572Jv5M/8Agg8Ni1Y88xyPezvYGf7oN9VvV6fa7qqiICIiAiIgIiIOrkvXcjOLP9SV2A/Qzu/QL1Wd9fod17xwXy5fUcIm5anhk1ucYuXvs1j/APZnQauC0IFdeNaPGgpECjIFdIFGQIKZAoyBXCBRkCDbAB65S96g8UEU2BD1ul7zD4gogkxsetVPeZvEJVxBdDGx63U95m8QlXAEGggpRBSAClEEEQgpRBSiClEEEAxrzHlHO0MIfilcv5Adv9Rl7EY14zypjb9k/wC//ooPEIiICIiAiIgIiIC+kZCkxUMbfgOQX9ue5/obL5uvo/kyG9HJ3o/DiQdx41GUavFGoyjQUiBRECvECjIEFEgURgrxAoSBBjBQ61Td5h8QVhWMHHrNP3iLxBRBLjIdaqe8zeIShAFdxYes1HeJfEJRgCDQAUoApABTBGgjCNSjGpQjUoxoIHZhZ3fQzM7v7Ga7r5XlhlANfyWaBRtCUtrkxZ4nyea72bol0H0adetfUMog6lV21/slRb28kepfD0BERAREQEREBERAXs/J/lBHBydGQk7z1Dvyl2sJyMEcY5v3mdxa73a2dqdeMW0OdnDmXz85s3Nu5Z1+ja3beyD7sUajKNXyjUZRoKBRqEgXQKNQmCCgYKEwXQMFAYII8KDrFP8AHi+cUU+Gh1iD48XziiCTEhvUT/Hl+cloAKzXB56b40nzugAg1AFOALcAUwAg0CNTBGpAjUwRoIDgYhcSa4kLi7djs7Wdv4Ovz/i1EdNPLAf1opCB3s7MWa9mJmfsdrO3qdfo0Y18g8sWFHDXNUWd46qMXYuxpYhGIg/lGMv8T+h0HiEREBERAREQEREBej8m+HPU4jA33YX/AGg3Z7WaKzh7fOvE35rzi+p+Q2gLMq6ghbNMooozfX0GM5mb+704fzH1IPdlGoyjXQKNRHGg5xxqE410TjUBxoOeYKAwXRMFAYIK+Hh5+H40fzsinog89F8UPmZZQbVg+dl+KfzOsxgpqkfOyfEP5nW0YIEYKcAW0YKxGCDQI1OALeMFOEaCMI1pXYbDUA8c8cc0bvfNkFiZns7MTX+qWl9LadKuhGphjQflnG6XkKmpg/6NRNF/45CD/wCVUXq/K1Q8hi9WzDmjIQTDosxcrGJSE3p87yje1nXlEBERAREQEREHoPJ1hcVZiVNTzjnwnyryDchuwQyG3SB2dukI6nX6Do6COCMIYRGOKNrAAtYWbX+bu7u7v2u7uvk39n2ic66pmszjFSZl7apJpAcLeh82GVvzX2so0HPKNQnGuiUahONBzjBQGC6JxqCQEHOkBQSAuhICryAgq0oedj+IHzMsKxTh5yP4g/MyIMzj5w/fL5nUkYKSYPOH75fM6kjBBmMFZjBIwViMECMFOALaMFYjBBoEamGNSACmCNB8g/tBZOmYQYjEOc0IvBUWu7jG5Z0B2tbMYzlZ3v8A8wfXb4wv1rlmLNhmIu+psPq3f2NTyXX5KQEREBERARFfycEHrKRpGZwergY2JmcXB5QYmJn0O1roPuXkIwAqbDiqJQcJK2RpGvdiemAc2nuL6mdymNn7Wlb1L35Rq+UajKNBzjjUJguicagMEHOMFBIC6MgKvICDnSAq0gLoyAq0oIKUQ9MPfH9WRTgPTH3m/VllBiQemXvl+rqeIVgh6Re8/wCqsRCg2iBWowWsQqzECDMYKzGCRgrMYIMACmAFysfyjoMOFirZ4oLszsBO5SkLvm5wQgzyGN+1mdfNspPLlELOGHU5SFptNVvmAzs+toYyzpBdr6yB/Ug9j5Z8UGkwWrd3FpKgGpYhe/Ted82Vmt2tDyxf4F+XF1sp8o63EpeWrJSmJrsAvYY4xe12jjFmEG0DezXfNa91yUBERAREQEF3Z2dtDs92dtbP2IiD9g5HY9BilHDVwEL54C0sYvcoJ81nlhNn0s4u/a2lnZ20OzrqHGvx7k5j9Zh03L0cpwSWsWbZwMfwyRkzjKOm9iZ7Pp1r7Rkj5cKaXNjxOJ6Y9DPUU7FJA+u7lFpkia2a3R5S9+xB9UMFBICzhGLUlaHKUk0NQDWznikE81ya7CYs94yt90rOrBgg50gKtIC6MgKtICDnSAq0oLoyAqsooKDD0m95v1WFO46W9rfqiDGb0i95/wBVZiFcPH8o6Kgu9TKIE93GIbnKTPeztGOlmdxds57N614LGvK6ekaKARa//FqXzicbPqijdmAr2e+cTaNSD7HEK5+L5U4bRXapqYIyF2Yo2LlJmd9V4Ys47euy/O2NZXYlWXaeomICbNeMC5KJx06CiisJa9bs7rhoPueM+Wmjj0UkE1QV3ZzlIaeO33SG2eRte+h2HUvB4/5U8Yq2cRlGkjdmZwpB5J9D3u0xO8ov7pM3qXiEQbTSkZOZuRkT3IidyInfW7u+l3WqIgIiICIiAiIgIiICIiCWkqZITGSIzikF7icZEBi/pEhdnZ17PAvKtjVKwi8w1QCzswVYcq+ntKUXGU39puvDog+34P5b4C0VlLLH0W6dMYys5X03jkzHjG1/vE69hhWXuD1eiOqhArNcJ3enK5amblmFpH913X5gRB+vDZna7aWdtbanbsdvSqsor8vYNjtZRuz0s80PSYnEDJoyJu0436EmptBM69xgXldrI7DWRx1Q2tnh5ia926T5rPGTWv0WEdetB9gIdLe1kXEyayvoMR0QSZsut4JWaOZtb6Bu7SNYb3Byt22RTVx8Hy0e+JYh3+qb8mnNm/ouSurll9pYh+8Kvx5FylUEREBERAREQEREBERAREQEREBERAREQEREBERB1cjvtHD+/wBL48aws5HfaOH9/pfHjWFNXGcsvtLEP3hV+PIuUutln9pYh+8Kvx5FyVUEREBERAREQEREBERAREQEREBERAREQEREBERB1cjftLD+/wBJ48aws5G/aWH9/pPHjWVNXHTysyexA8QrjClrDA66pIDGmmISApjcSEmCxC7Oz3b0rl82cS2Ou3SfgWUSoxzZxLY67dJ+BObOJbHXbpPwLKKjHNrEtjrd0n4E5tYjslbus/AsIgzzaxHZK3dZ+BObWI7JW7rPwLCIM82sR2St3WfgTm1iOyVu6T8CwiLGebWI7JW7rPwJzZxLY67dJ+BZRSkY5tYjslbuk/AnNrEdkrd1n4FhEqM82sR2St3SfgTm1iOyVu6z8Cwiqxnm1iWx1u6T8Cc2sS2Ot3SfgWUUpGObWJbHXbpPwJzaxLY63dJ+BYRKRnm1iWyVu6T8Cc2sS2St3SfgWEVRnm1iOyVu6z8Cc2sR2St3WfgWERY6eSmT9eFfRGdLWAAVtMRkVNMIiAzA5EROFhFmZ3u/oWURDH//2Q==";
        }
       /// <summary>
       /// The middle and last names are always empty here, so only the first name and ID narrow the
       /// search. The placeholder goes only to photos equal to the empty string, so a null photo
       /// stays null. A null PersonalInformation would throw out of the loop.
       /// </summary>
       public async Task GetResultsAsync(string empName, string empID)
        {

            PeopleFinderResultsList = await this.GetPeopleFinderResults(empName, "","", empID);

            foreach (Details d in PeopleFinderResultsList)
            {
                if(d.PersonalInformation.photo == "")
                {
                    d.PersonalInformation.photo = this.getPhoto();
                }
            }
        }
        /// <summary>
        /// Shared field, rebuilt from scratch on each search.
        /// </summary>
        string querystring;
        /// <summary>
        /// Values are joined into the query as given. Traced: empid "123" and fname "abc" with
        /// empty middle and last names give
        /// ?employeeId=123&amp;firstName=abc&amp;middleName=&amp;lastName=. A null or empty
        /// profile, or null Details, ends with an empty collection: the ObservableCollection
        /// constructor throws on a null source, and the catch falls through to the final return.
        /// </summary>
        public async Task<ObservableCollection<Details>> GetPeopleFinderResults(string fname,string mname,string lname,string empid)
        {
            
            OperationInProgress = true;
           try
            {
                
                String url = Config.GetPeopleFinderList;
                querystring = "";
                querystring = "?employeeId=" + empid + "&firstName=" + fname + "&middleName=" + mname + "&lastName=" + lname;

                var message = new StringBuilder();
                Profile result = await ServiceProvider.GetHttpService().GetAsync<Profile>(querystring, url, message, true, true,false,false);

                if (result != null && result.GetType() == typeof(Profile) && result.EmployeeProfile != null)
                {
                    return new ObservableCollection<Details>(result?.EmployeeProfile?.Details);
                }
                else
                {
                    // ErrorMessage is set even when the response object exists but its
                    // EmployeeProfile is null.
                    ErrorMessage = message.ToString();
                    return new ObservableCollection<Details>(result?.EmployeeProfile?.Details);

                }
            }
            catch (Exception e)
            {
            }
            finally
            {
                OperationInProgress = false;
            }
            return new ObservableCollection<Details>();
            
        }

        #endregion

        /// <summary>
        /// Same behaviour as RMDetailPageViewModel.GetBackgroundImage. The busy flag is raised only
        /// when no version is stored, is cleared in finally, and any exception falls back to
        /// App.BgAppReport().
        /// </summary>
        public async Task<string> GetBackgroundImage(string screenid)
        {
            try
            {
                bool running = false;
                string version = Plugin.SecureStorage.CrossSecureStorage.Current.HasKey(screenid) ? Plugin.SecureStorage.CrossSecureStorage.Current.GetValue(screenid) : "";
                if (version == string.Empty)
                {
                    OperationInProgress = true;
                    running = true;
                }
                var img = await GetImageTask.GetImage(Config.Appid, Config.Version, screenid, version, Config.Scale);
                if (running)
                {
                    OperationInProgress = false;
                }
                return img;
            }
            catch (Exception e)
            {
                return App.BgAppReport();
            }
            finally
            {
                OperationInProgress = false;
            }
        }
      
    }
}

/*
 * Backs a screen that lists the signed-in user's reportees. refreshAsync first copies profile
 * fields from Models.User and starts loading the screen background. It then awaits
 * GetReporteeList, which queries Config.RMUrlNew with the user's id, and afterwards chooses
 * between the no-internet and no-reportees states and fills in empty reportee photos with the
 * fixed string from getPhoto. SetImages loads the background on its own: it shows a locally cached
 * file, then tries GetBackgroundImage, which reads a version kept in secure storage under the same
 * screen id. Every bindable property raises OnPropertyChanged only when its value actually
 * changes.
 */
using Plugin.SecureStorage;
using System;
using System.Collections.ObjectModel;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.Tasks;
using JalveTo.ViewModels;
using Xamarin.Forms;

namespace JalveTo
{
    public class RMReporteeListVM : BaseViewModel
    {
        /// <summary>
        /// refreshAsync replaces this collection as a whole instead of clearing it, so bindings get
        /// the new instance through the ReporteeList setter.
        /// </summary>
        private ObservableCollection<reporteeList> _ReporteeList = new ObservableCollection<reporteeList>();

        private ObservableCollection<JalveTo.Models.PF.Details> _EmployeeDetails = new ObservableCollection<Models.PF.Details>();

        private JalveTo.Models.PF.Details _EmployeeDetails1 = new Models.PF.Details();


        private JalveTo.ViewModels.RMSearchVM ViewModel = new JalveTo.ViewModels.RMSearchVM();
        int _newrequests;

        private ImageSource _background;
        int _pendingrequests;
        private string _errormessage;
        /// <summary>
        /// GetReporteeList sets this from the HTTP service's error text when the response has no
        /// payload; a later successful call leaves the old text in place.
        /// </summary>
        public string ErrorMessage
        {
            get { return _errormessage; }
            set
            {
                if (_errormessage != value)
                {
                    _errormessage = value;
                    // The name string must match the property name exactly, because bindings
                    // listen for this text, so a rename has to change both.
                    OnPropertyChanged("ErrorMessage");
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
        /// <summary>
        /// This can be set twice in one refresh: first to the locally cached file, then to the file
        /// GetBackgroundImage returns, which replaces it.
        /// </summary>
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

        public ObservableCollection<reporteeList> ReporteeList
        {
            get { return _ReporteeList; }
            set
            {
                if (_ReporteeList != value)
                {
                    _ReporteeList = value;
                    OnPropertyChanged("ReporteeList");
                }
            }
        }

        public ObservableCollection<Models.PF.Details> EmployeeDetails 
        {
            get { return _EmployeeDetails; }
            set
            {
                if (_EmployeeDetails != value)
                {
                    _EmployeeDetails = value;
                    OnPropertyChanged("EmployeeDetails");
                }
            }
        }

        public Models.PF.Details EmployeeDetails1 
        {
            get { return _EmployeeDetails1; }
            set
            {
                if (_EmployeeDetails1 != value)
                {
                    _EmployeeDetails1 = value;
                    OnPropertyChanged("EmployeeDetails1");
                }
            }
        }
        /// <summary>
        /// One screen key serves the local image lookup, the consistency check, the version entry
        /// in secure storage and the remote image request, in SetImages and GetBackgroundImage.
        /// </summary>
        public const string ScreenID_for_bg = "13";

        ImageSource _userphoto;
        public ImageSource UserPhoto
        {
            get { return _userphoto; }
            set
            {
                if (_userphoto != value)
                {
                    _userphoto = value;
                    OnPropertyChanged("UserPhoto");
                }
            }
        }

        string _userphotostream;
        public string UserPhotoStream
        {
            get { return _userphotostream; }
            set
            {
                if (_userphotostream != value)
                {
                    _userphotostream = value;
                    OnPropertyChanged("UserPhotoStream");
                }
            }
        }

        string _username;
        public string UserName
        {
            get { return _username; }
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
            get { return _userid; }
            set
            {
                if (_userid != value)
                {
                    _userid = value;
                    OnPropertyChanged("UserId");
                }
            }
        }

        string _email;
        public string Email
        {
            get { return _email; }
            set
            {
                if (_email != value)
                {
                    _email = value;
                    OnPropertyChanged("Email");
                }
            }
        }
        bool _noreportees;
        /// <summary>
        /// refreshAsync resets this and NoInternet to false on every refresh and turns on at most
        /// one of them, and only when the list is empty.
        /// </summary>
        public bool Noreportees
        {
            get { return _noreportees; }
            set
            {
                if (_noreportees != value)
                {
                    _noreportees = value;
                    OnPropertyChanged("Noreportees");
                }
            }
        }
        string _noreporteesImage;
        public string NoreporteesImage
        {
            get { return _noreporteesImage; }
            set
            {
                if (_noreporteesImage != value)
                {
                    _noreporteesImage = value;
                    OnPropertyChanged("NoreporteesImage");
                }
            }
        }

        /// <summary>
        /// Returns a fixed string constant; refreshAsync writes it into each reportee whose photo
        /// is the empty string.
        /// </summary>
        public string getPhoto()
        {
            return "/9j/4AAQSkZJRgABAQAAAQABAAD/2wCEAAUDBAgICAgICAsICAgIBwgICAgICAgICAgHCAgIBwcICAgIChAMBwgOCQcHDBUMDhERExMTBw0XGBYSGBASExIBBQUFBwcIBwcGCB4IBwgSEh4SEhIeEhISEhISEhISEhISEh4eEhISEhISEhISEhISEhISEhISEhISEhISEhISEv/AABEIAMgAyAMBIgACEQEDEQH/xAAcAAEAAgMBAQEAAAAAAAAAAAAAAwQBAgUGBwj/xABJEAABAwIBBwcIBwUGBwAAAAACAAEDBBEFBhIhMVSU0hMWIiRBdLMHI1FhcXJzshUyNUJSgbEUdZGSoQhigsHD8DNDU4OTosL/xAAVAQEBAAAAAAAAAAAAAAAAAAAAAf/EABYRAQEBAAAAAAAAAAAAAAAAAAARAf/aAAwDAQACEQMRAD8A+TZS43WhW1gBUVQgNXUCIjUSiIiMpsIiLFZmZmZrKg2PV+1Ve8zcSzlO3Xq3vlR4xqgwoOhzgr9qrN5m41s2PV+1Vm8zcaoMK2YUF8cdr9qq95m4ls2PV+1Ve8zcSoMK3YUF36dr9pq95m4llsdr9pq95m4lTYVswILf01XbTVbxNxLP03XbTV7xNxKowLOYgtfTNbtFVvEvEn0zW7RVbxLxKvmJmILP0zW7RVbxNxLH0xW7RVbxLxKDMTMQT/TNbtFVvEvEn0zW7TVbxLxKvmLDggsPjNbtNVvEvEsPjNbtFVvEvEq7gsOCCf6ardpqt4l4lh8artpqt4l4lXcFq4oLD41W7TVbxLxLV8ardpqt4m4lXcVq4oLD43XbTVbxNxLD45W7TV7xNxKq4rVxQdnJ7GawqykEqipISqoBISnlcSF5QYhJnKzs7O7WRVMmh67R98p/GBEG+Ug9drO+VHimqTCullEPXavvdR4pqmIoNGFbsK3YFIIIImBbsClEFuwIImBbMCmYFswIIWBQV1VHCN5HZr6hbSRexv8APUtccxAaYPxSFfMHs9ZF/db+v9W8XUTFITmbuRPrd/8AehvUg69blBIV2iZgbsJ7ET/5N7NPtXKnqpD+uRl6nJ3b8m1MokQFYp66aP6hm1uy9x/lfQq6IO9Q5QvoaYbt+MND/mL6H/K3sXfppQlHOjJiF+1vT6Hbsf1OvBKxQVkkB54Pb0s/1Sb0E3ag9y4LVwWcMqgqI2kDR2EPaJNrZ/Trb+KsOCCo4LVwVtwWjggqOC1cFaIFo4IKritHFWiBRuCCbJweu0ne6fxQRTZPD1yk73B4oLCCXKEOuVfe5/FNVBBdHHx65Vv6aqfxTVUQQaCCkYFIIKQQQRCCkYFKIKQQQQiC2cWZnd7MzNd3fUzNrd1O0a5mVk3JUkr6nNmjH1572Jv5M/8Agg8Ni1Y88xyPezvYGf7oN9VvV6fa7qqiICIiAiIgIiIOrkvXcjOLP9SV2A/Qzu/QL1Wd9fod17xwXy5fUcIm5anhk1ucYuXvs1j/APZnQauC0IFdeNaPGgpECjIFdIFGQIKZAoyBXCBRkCDbAB65S96g8UEU2BD1ul7zD4gogkxsetVPeZvEJVxBdDGx63U95m8QlXAEGggpRBSAClEEEQgpRBSiClEEEAxrzHlHO0MIfilcv5Adv9Rl7EY14zypjb9k/wC//ooPEIiICIiAiIgIiIC+kZCkxUMbfgOQX9ue5/obL5uvo/kyG9HJ3o/DiQdx41GUavFGoyjQUiBRECvECjIEFEgURgrxAoSBBjBQ61Td5h8QVhWMHHrNP3iLxBRBLjIdaqe8zeIShAFdxYes1HeJfEJRgCDQAUoApABTBGgjCNSjGpQjUoxoIHZhZ3fQzM7v7Ga7r5XlhlANfyWaBRtCUtrkxZ4nyea72bol0H0adetfUMog6lV21/slRb28kepfD0BERAREQEREBERAXs/J/lBHBydGQk7z1Dvyl2sJyMEcY5v3mdxa73a2dqdeMW0OdnDmXz85s3Nu5Z1+ja3beyD7sUajKNXyjUZRoKBRqEgXQKNQmCCgYKEwXQMFAYII8KDrFP8AHi+cUU+Gh1iD48XziiCTEhvUT/Hl+cloAKzXB56b40nzugAg1AFOALcAUwAg0CNTBGpAjUwRoIDgYhcSa4kLi7djs7Wdv4Ovz/i1EdNPLAf1opCB3s7MWa9mJmfsdrO3qdfo0Y18g8sWFHDXNUWd46qMXYuxpYhGIg/lGMv8T+h0HiEREBERAREQEREBej8m+HPU4jA33YX/AGg3Z7WaKzh7fOvE35rzi+p+Q2gLMq6ghbNMooozfX0GM5mb+704fzH1IPdlGoyjXQKNRHGg5xxqE410TjUBxoOeYKAwXRMFAYIK+Hh5+H40fzsinog89F8UPmZZQbVg+dl+KfzOsxgpqkfOyfEP5nW0YIEYKcAW0YKxGCDQI1OALeMFOEaCMI1pXYbDUA8c8cc0bvfNkFiZns7MTX+qWl9LadKuhGphjQflnG6XkKmpg/6NRNF/45CD/wCVUXq/K1Q8hi9WzDmjIQTDosxcrGJSE3p87yje1nXlEBERAREQEREHoPJ1hcVZiVNTzjnwnyryDchuwQyG3SB2dukI6nX6Do6COCMIYRGOKNrAAtYWbX+bu7u7v2u7uvk39n2ic66pmszjFSZl7apJpAcLeh82GVvzX2so0HPKNQnGuiUahONBzjBQGC6JxqCQEHOkBQSAuhICryAgq0oedj+IHzMsKxTh5yP4g/MyIMzj5w/fL5nUkYKSYPOH75fM6kjBBmMFZjBIwViMECMFOALaMFYjBBoEamGNSACmCNB8g/tBZOmYQYjEOc0IvBUWu7jG5Z0B2tbMYzlZ3v8A8wfXb4wv1rlmLNhmIu+psPq3f2NTyXX5KQEREBERARFfycEHrKRpGZwergY2JmcXB5QYmJn0O1roPuXkIwAqbDiqJQcJK2RpGvdiemAc2nuL6mdymNn7Wlb1L35Rq+UajKNBzjjUJguicagMEHOMFBIC6MgKvICDnSAq0gLoyAq0oIKUQ9MPfH9WRTgPTH3m/VllBiQemXvl+rqeIVgh6Re8/wCqsRCg2iBWowWsQqzECDMYKzGCRgrMYIMACmAFysfyjoMOFirZ4oLszsBO5SkLvm5wQgzyGN+1mdfNspPLlELOGHU5SFptNVvmAzs+toYyzpBdr6yB/Ug9j5Z8UGkwWrd3FpKgGpYhe/Ted82Vmt2tDyxf4F+XF1sp8o63EpeWrJSmJrsAvYY4xe12jjFmEG0DezXfNa91yUBERAREQEF3Z2dtDs92dtbP2IiD9g5HY9BilHDVwEL54C0sYvcoJ81nlhNn0s4u/a2lnZ20OzrqHGvx7k5j9Zh03L0cpwSWsWbZwMfwyRkzjKOm9iZ7Pp1r7Rkj5cKaXNjxOJ6Y9DPUU7FJA+u7lFpkia2a3R5S9+xB9UMFBICzhGLUlaHKUk0NQDWznikE81ya7CYs94yt90rOrBgg50gKtIC6MgKtICDnSAq0oLoyAqsooKDD0m95v1WFO46W9rfqiDGb0i95/wBVZiFcPH8o6Kgu9TKIE93GIbnKTPeztGOlmdxds57N614LGvK6ekaKARa//FqXzicbPqijdmAr2e+cTaNSD7HEK5+L5U4bRXapqYIyF2Yo2LlJmd9V4Ys47euy/O2NZXYlWXaeomICbNeMC5KJx06CiisJa9bs7rhoPueM+Wmjj0UkE1QV3ZzlIaeO33SG2eRte+h2HUvB4/5U8Yq2cRlGkjdmZwpB5J9D3u0xO8ov7pM3qXiEQbTSkZOZuRkT3IidyInfW7u+l3WqIgIiICIiAiIgIiICIiCWkqZITGSIzikF7icZEBi/pEhdnZ17PAvKtjVKwi8w1QCzswVYcq+ntKUXGU39puvDog+34P5b4C0VlLLH0W6dMYys5X03jkzHjG1/vE69hhWXuD1eiOqhArNcJ3enK5amblmFpH913X5gRB+vDZna7aWdtbanbsdvSqsor8vYNjtZRuz0s80PSYnEDJoyJu0436EmptBM69xgXldrI7DWRx1Q2tnh5ia926T5rPGTWv0WEdetB9gIdLe1kXEyayvoMR0QSZsut4JWaOZtb6Bu7SNYb3Byt22RTVx8Hy0e+JYh3+qb8mnNm/ouSurll9pYh+8Kvx5FylUEREBERAREQEREBERAREQEREBERAREQEREBERB1cjvtHD+/wBL48aws5HfaOH9/pfHjWFNXGcsvtLEP3hV+PIuUutln9pYh+8Kvx5FyVUEREBERAREQEREBERAREQEREBERAREQEREBERB1cjftLD+/wBJ48aws5G/aWH9/pPHjWVNXHTysyexA8QrjClrDA66pIDGmmISApjcSEmCxC7Oz3b0rl82cS2Ou3SfgWUSoxzZxLY67dJ+BObOJbHXbpPwLKKjHNrEtjrd0n4E5tYjslbus/AsIgzzaxHZK3dZ+BObWI7JW7rPwLCIM82sR2St3WfgTm1iOyVu6T8CwiLGebWI7JW7rPwJzZxLY67dJ+BZRSkY5tYjslbuk/AnNrEdkrd1n4FhEqM82sR2St3SfgTm1iOyVu6z8Cwiqxnm1iWx1u6T8Cc2sS2Ot3SfgWUUpGObWJbHXbpPwJzaxLY63dJ+BYRKRnm1iWyVu6T8Cc2sS2St3SfgWEVRnm1iOyVu6z8Cc2sR2St3WfgWERY6eSmT9eFfRGdLWAAVtMRkVNMIiAzA5EROFhFmZ3u/oWURDH//2Q==";
        }
        /// <summary>
        /// Runs in this order: profile fields and background, then the awaited list fetch, then the
        /// state flags, then the photo fill-in. Example: an empty list while the device reports no
        /// network sets NoInternet true and Noreportees false; the same empty list with a network
        /// sets Noreportees true and NoInternet false.
        /// </summary>
        public async Task refreshAsync()
        {
            // Inside this call SetImages is async void and is not awaited, so the background may
            // still be loading when the list request starts.
            this.InitialiseViewModel();
            this.ReporteeList = await GetReporteeList(Models.User.Id);
            // A list that holds a single null entry is treated as empty, so the empty-state logic
            // below applies and the photo loop never reads a null reportee.
            if (this.ReporteeList.Count == 1 && this.ReporteeList[0] == null)
            {
                this.ReporteeList = new ObservableCollection<reporteeList>();
            }
            // The flags are reset before the checks, so an earlier empty state does not linger
            // once the list has entries.
            this.Noreportees = false;
            this.NoInternet = false;
            this.NoreporteesImage = CommonSettings.Noreportees;
            if (this.ReporteeList.Count == 0)
            {
                // IDeviceState is resolved through DependencyService, so each platform must
                // register an implementation; this check runs only when the list came back empty.
                if (!DependencyService.Get<IDeviceState>().isNetworkReachable())
                {
                    this.NoInternet = true;
                    this.Noreportees = false;
                }
                else
                {
                    this.Noreportees = true;
                    this.NoInternet = false;
                }
            }
            foreach (reporteeList reportee in this.ReporteeList)
            {
                // Only the empty string triggers the default; a null photo is left as it is.
                if (reportee.photo == "")
                {
                    reportee.photo = this.getPhoto();
                }
            }
        }

        public void InitialiseViewModel()
        {
            this.SetImages();         
            // Copies the static user fields into bindable properties; refreshAsync separately
            // reads Models.User.Id as the id for GetReporteeList.
            this.UserPhoto = Models.User.Image;
            this.UserName = Models.User.Name;
            this.UserId = Models.User.Id;
            this.UserPhotoStream = Models.User.ImageStream;
            this.Email = Models.User.Email;
        }

        /// <summary>
        /// Because this is async void, callers cannot await it, and any exception ends in the empty
        /// catch with Background left at whatever was already set.
        /// </summary>
        private async void SetImages()
        {
            try
            {
                string localBackgroundImage = await GetImageTask.GetImageLocal(ScreenID_for_bg, "Images");
                if (!string.IsNullOrEmpty(localBackgroundImage))
                {
                    // The cached file is applied only when nothing is shown yet, so on a later
                    // refresh the current image stays until the remote result below replaces it.
                    if (this.Background == null)
                        this.Background = ImageSource.FromFile(localBackgroundImage);
                }

                // This is awaited before the remote fetch, so the fetch for the same screen id
                // starts only after this check completes.
                await GetImageTask.CheckInconsistency(ScreenID_for_bg);

                // A non-empty path replaces Background even if the cached image was just set; an
                // empty result keeps the cached image.
                string backgroundImage = await GetBackgroundImage(ScreenID_for_bg);
                if (!string.IsNullOrEmpty(backgroundImage))
                {
                    this.Background = ImageSource.FromFile(backgroundImage);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Sets OperationInProgress for the length of the request; the finally block resets it on
        /// every path, exceptions included.
        /// </summary>
        public async Task<ObservableCollection<reporteeList>> GetReporteeList(string uid)
        {
            OperationInProgress = true;
            try
            {
                var Url = Config.RMUrlNew;
                StringBuilder errorMessage = new StringBuilder();
                // Builds the query from the raw id; for example, uid 1234 gives
                // "?employeeId=1234", which is passed with Config.RMUrlNew to GetAsync.
                string parameter = "?employeeId=" + uid;
                // errorMessage is handed to the service to collect failure text, which the else
                // branch copies into ErrorMessage.
                var result = await ServiceProvider.GetHttpService().GetAsync<RMChangeRootObject>(parameter, Url, errorMessage);

                // Success needs a non-null result whose type is exactly RMChangeRootObject and a
                // non-null rmchnageResponse.
                if (result != null && result.GetType() == typeof(RMChangeRootObject) && result.rmchnageResponse != null)
                {
                    return new ObservableCollection<reporteeList>(result?.rmchnageResponse?.reporteeList);
                }
                else
                {
                    // If result or rmchnageResponse is null here, the collection constructor below
                    // gets null and throws ArgumentNullException; the empty catch then lets
                    // control reach the final return of an empty collection.
                    this.ErrorMessage = errorMessage.ToString();
                    return new ObservableCollection<reporteeList>(result?.rmchnageResponse?.reporteeList);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                this.OperationInProgress = false;
            }
            return new ObservableCollection<reporteeList>();
        }

        /// <summary>
        /// Asks GetImageTask.GetImage for the screen's image, passing the version stored in secure
        /// storage under the screen id, or an empty string when there is no such entry.
        /// </summary>
        public async Task<string> GetBackgroundImage(string screenid)
        {
            try
            {
                var version = CrossSecureStorage.Current.HasKey(screenid) ? CrossSecureStorage.Current.GetValue(screenid, null) : "";
                return await GetImageTask.GetImage(Config.Appid, Config.Version, screenid, version, Config.Scale);
            }
            catch (Exception)
            {
                return App.BgAppReport(); //If something gets wrong with image service this will return image path in the device.
            }
        }
    }
}

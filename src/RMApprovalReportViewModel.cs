/*
 * Loads the approval requests for the current user over HTTP and exposes them, plus flags, an
 * error message and a background image, as bindable properties for a screen. InitialiseViewModel
 * starts the image loading without awaiting it, awaits GetRMReports, then sets NoInternet or
 * IsCountNull from the list size, network reachability and ErrorMessage. The background is set
 * first from a locally found file and then from GetBackgroundImage, which keys secure storage by
 * the screen id. GetRMReports and GetBackgroundImage both set and clear the shared
 * OperationInProgress busy flag.
 */
using System;
using System.Text;
using System.Collections.ObjectModel;
using JalveTo.Services;
using JalveTo.Tasks;
using Plugin.SecureStorage;
using JalveTo.Models;
using Xamarin.Forms;
using System.Threading.Tasks;

namespace JalveTo
{
    public class RMApprovalReportViewModel : BaseViewModel
    {
        /// <summary>
        /// Starts as an empty collection so bindings never see null before the first load; loads
        /// replace the whole collection through the setter rather than editing it, so the setter's
        /// change notification is what updates the view.
        /// </summary>
        ObservableCollection<GetProcessTransactionDetails> _rmrequests = new ObservableCollection<GetProcessTransactionDetails>();
        int _newrequests;
        ImageSource _background;
        int _pendingrequests;
        string _errormessage;
        /// <summary>
        /// Used as the key for the local image lookup, for the consistency check and as the secure
        /// storage key read in GetBackgroundImage.
        /// </summary>
        public const string ScreenID_for_bg = "22";
        string _NoPendingImage;
        /// <summary>
        /// Like every property here, the setter raises a change notification only when the value
        /// actually differs, so assigning the same value again causes no view update.
        /// </summary>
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
        public ObservableCollection<GetProcessTransactionDetails> RMRequests
        {
            get { return _rmrequests; }
            set
            {
                if (_rmrequests != value)
                {
                    _rmrequests = value;
                    OnPropertyChanged("RMRequests");
                }
            }
        }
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

        /// <summary>
        /// Set to true only when the loaded list is empty, the network is reachable and no error
        /// message was recorded; it is cleared whenever at least one request loads.
        /// </summary>
        bool _isCountNull;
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

        public RMApprovalReportViewModel()
        {
            // The empty-state image path is set once at construction and is not changed by later
            // loads.
            NoPendingImage = CommonSettings.NoPendingRegImage;
        }
        /// <summary>
        /// Returns the same embedded string literal on every call and reads or changes no state.
        /// </summary>
        public string getPhoto()
        {
            return "iVBORw0KGgoAAAANSUhEUgAAAOEAAADhCAMAAAAJbSJIAAAAhFBMVEX///8AAACwsLCKiopRUVHY2Ng+Pj77+/v09PTi4uL4+Pjw8PDm5uaGhobs7OzU1NSqqqo1NTVXV1fHx8eUlJQgICBdXV23t7d1dXWgoKAUFBTOzs7BwcGhoaFKSkorKytvb28LCwtmZmYtLS2QkJATExN+fn4jIyNCQkJzc3M5OTlLS0tq91hnAAAPS0lEQVR4nO1d63aqSgxuvYGIIqIighe0tda+//sd3W5bk8lAMjPas9bm+9dVCZO55D7h5aVBgwYNGjRo0OCfRtDPizRt/UFaJNHIIe1RlBQ30mmR9wOHtHkI8tb0MD9uyte/WMZf23aW9h3Q7qdZe/sVL2+ky81xfpi28mdyWbR3x9krgU1nm3WtSHezbWdDkZ4dd+3C0fhrMHo7kkP4i/d43vIMSXutefxeQXtzfHN5FGh0d2XFEG5bdugbkPaHy3rS5c5uj9QgiOb1Y7iiPZItpDdqc0nPo4edyO6BO4gzZqtQQDpckedag8Nj1jEcSwZxxiTlznWQTmSkZ2PJ9DGR7GSDuIxjyFMe/aFw7s7YJY75C1Yn8SDO6HDGkXRMSJ9WTk9jsGCIOQr7VS3t1d6M9HLhkEXfaAGvaNfQZotQFScTnUQiNB/EGYtBBenBwoq2I3kTVZkwHBb1dsjIjsHXTeSEwZ72BWXc2R2G7eFhsVtXTMNBx+KoQsHu17vFH9rbyUlvyfUcsBh9aYjHi3GadEeX4+75YVS0pnOdOFrQ9k2gW8HlfNoqotC/PBaMukk6XujE0Zc1iyFtp5WfqeIPev18pZkOWtwMNYNe5X08JaMo1RjEc8uz6G/pEXdp8eGNclq5UUpjTP6yk2ss2kGXFrtbO4maUTQ/q6zqIImJR/a58sOc2nhxUqHkvNEnNZzMhsGEIHiqNXtXhNTp4D09IhZ7U2sfdCnNbGHA+Sq1jzbDK4oIG3YIn/OIQ7hjSA2v/aE+aL5PVVl3TFlu3+BNXR8YgijUdX6rMg2+4aVH5cmFAW/XUZSYVIctmzPl2d290AuVVS7ZxylS9ndpGMAZKU7bRBBKaynKcfyz/J4iR99bfNJ9dWBm4ZsVXoa9iE4LDyP+eXykyFsBg+fHsRgu610YAupMCXWromk6k/Xx2Dse1xNlnwklvuILSHbXN1aYipSIx3eMOAIaoI8pGCyisoSpmMSAG/jYsaQoQIpIGCwiJnEwUDpjXmRgOZaT9rFbIl4A7Jqu5QG87pgTPX69RHnHBtTXkEilo00SgIPja6sbojed20Xh603sBSGNW0onCSmsuVDhDIaq5VGN41C4CCPk1wm3ug8XYClcwrGUvz88CseYwVP+JRMUA/jytShw12dnNxDmIoEYoJMo2wNok74JHvVpz5aHsWQhkHkv2wJwFZYCa0aUvlEhSbqEcJvORRyW4Nk1/8HE5ATe4yjwZ6GwKCUMBvCtfDnTIvxTIT74RjiyfCXCIoePclWFn8mTSCpmGfcwjuCDaixIDzQ5zKeCaVk18PlwXOTdfpSk4+G8airKKXc14HMSlQZNNuYxDKb6MS8K37v3HzzPLxb6+eCyCPWFJJgB/bchj0GNs7Q8LXTysbs4aWzzNo9FGM7qMLm7AKYqeIqGDK2+fuxaVYMNWjtaNvF2HFS9PdYzV8AoAUt+K0GLC94Xtbl8L12QiReWRIXx3D3nkb+A88ox+wtqlNXrd8N5HamHOfGzLnjig/HEDVDSMazFiIhFbzKuKRRmRJT8xJhYqC5mzNddADmsN2lHRAJnnfCDL16yVgns6tWwOYdwl9YvBaEnhLEXKqYzrX0KBqQku1R4DlNVVki8kSvUWXqvjb1A20vCIQzY1r1IzaLOTDJeas1VbfYTyrdY8DJ4Kmp2i6dowr0ogv2NlpJRzGqOMlx3gQv0Ag/FrvrHXWyXbAwLTL0x1v7LGm9RNE4AaIBtqn+M5egyMy1WCjI8WTWDhkqmrjjpHshAqfwt8rTOZqx5NVag5E2rPSL4W8nZQGmBSrMNa7KJTeWAj3MJlWcLJeFFcSz+XsFLuLcr1+9jaVO1iEiHil4EnYsqYwFPupkY/QG24CcVv4XqReJaKIE6vUbERW+ygBcFpFwrStfSEvxSImjOA4ev0W9TJBpK+yslfTjuCv8bbVJZ5sOHGyDWnYYQZXPrTcl6IPOtozNscmh5zWQSLkBx3YPmdy04Exsnt4Lgxp/pTjYeolBJIUF80igMFJups7JYwFag5nwlyCWVVkb1UVUpnQJGqfC9k4LWlwhqDDqBjZPAPXGZATanyb2SQiur7abwOoCSfElKcqxV5NsHlw6S1biwXqOUFzPQKODEUXUWuHJ5Iwl4X+FjE3GrOu2oTNuoqIUCSkASheIDbO6b3CUrsP2kKiZULSBTuVWAAoyoksDTvzepbFOrsJXIRA52k1asywGV0FLZgUrpo9ntErXYF8cmYBDh6EaSXhDBLCReICWoEBsW0SqLWEKTJYBvkrjYdYAGGXKp1RSXaYEpcRkIHGhUVaSze0wAlR2oBlJEoM31ICJUv7079bAAtXRhk94Al+m+fLRLBJ8tbkATVz5Ore8JDcEaz1xpwwtSIGpO38b3oEWkD4yLoF/ogvrXw+1Y94EoJS4cmAPaG7Obok2oQg/lGoDsTdR1pnh45RFGc2KXF1dDKMevHCZD6iqHgTUDQKYFX+PtJSQKOey5vNMZQKOsf8kzbin+7MMmniY5v4y3CeTw6IS1G6BC7CfbWJMPn9o7bPr6A4hHcqiHCwHOLdf+FQ7FBeI01AswFJyeQyaHb24YVCo5aZxcNuXw9RdXfyCteq1AlzOjsSvv8II+LTcheq6aRySHNadczVYvAZB6GGO2PrjorFBMmOWGDt1DJUqpxcfEsiuPl3J2yxWlPHWvx1vJfm/MuzBIwmftlW/YGMAYonv6m9zMewoi+pazFnNnTRxefGEt/NakKU84lbZS6LkTNTlHWdxjMxXb/YW8Hc27wfUlDcZV/bBo7IQih/RT6jB0ZWFQ16BrEfPKYK9gX6uDWLsKtnWNevK8ztmFZrlpOxpXGhHfDOTixJQElYfgfdObHLI0Cv8IL5SkrOjTIgGK4V3Ts0EYpdlh0ttUjo4jCgK6mvk6R/NDBqYJVV3O3EhTGEp/3YJ5y7PDvGKP1Vcr6Qvu959Zomg89GtmAXrNEJBDqji5fpJ9aptL1Zb569zdTpZQ57iA27SuDo0FVCcXU2pgkGQ6aVSTH9KI6UmqdIy5IkDGhwvLDVlsc3pRvL6ujV2l1qC36EehF8M4h2CvMFChS0UofVDQbk9F7IaWopXXkAbINKipY2QAGYtxlZLzSbGol6gpMSXltsbgw1FoiWVBAQuCmnxPuC3VQX9oEgxd4vJ1r1bB4AYOSzu3O8EhoVqLekxY6V+kxBsQLYp2DAWHF3FtE6/p41pORsouJ2zMT2Jvq9XaZ/Icl0TpwrE1t2zUexucEVBt34jik1yNjDBvOmIBXEpv1n9jMCwRLV5ImxA4hHmlBAzLMdMZCrGnxb8hCaHe0OTms7wxflINwauzwPdnVVfALJugamN+0lW9Io8CYyP8f0m/EaXPyPks8p/+hkpF0k9F7aMC118RR6JVIJpHilvOKFVO0raPyg4A5coJFjNCvU0EcDuRJKbhqQ28xCFmbFPP7jSzh+evIwwMqvckzs6koAOEPyZcPum9DR9P0vZnjnEJ27vYCaJKGpYL7i6LqDbF8gKELjKrf4rdcMmzSbwF15//QY9VcOq3qeioSU08Ljr4LozG8VeizrIeyOn5i1OtagymdEzCxA3D0uq7dhv1LVua+XhUn8wLtXaV1g7bmuSrmf0eIWp/U6i4b5lpOXqqyxSv03Cg0vQGYUrc/r1Oi2F9FTau/9b0osk3LqJUrw/+YL5Kon7oX7ds4If9KM/02ZcPrsGoAJVtXrcCjq6ZpwED9RLo/bqsd8PpuJW2xtPhbl1VGbBnXeOngaoq/oiBELJtk0HyCpN0B0ZcWOQ/kNQ8XoQA7EvwujWn/sKsaajG0S4iicTphRi0yk06/N1D0zyaD8vWztgCP7PjQaO7Z/mCrlna6ge235FBlTg77yWARrNNsXYQskqL6rDMQpvkAEqlBLj3nPkmHeV2fczuccjNYz3IdBtgbWhKeVTYHkCIXWE8EkgoQeELSXuQO/ip5WccCCxSQ5EAj132AqOkVfeK9Ug+7du0qfj4NDNOoRH6adT0CmJwMPxSTC32BxMvB7fHglaIgWeYuuhCp4PJFQcoamKU6hGbbAPTTp5c8AssboA9EGYvUIMJK4sCJ4ZoNeJCqB1hmuH9pQR/y8TXaFqr4T96nfl2cRhSOCy2806vVkgtpzLFAb/oUCIORaSoK0j3zE2Gq1aRdCn394qzE9xNitZqWFPDupVZcvBh/KcARVXl0rpd5H3ujvD7edHW+fsXdERFa644TPW1i/G0G0rVtR92p/pDvZHIVEcc6j9YuMt9wy5KPpXsvGImaJzvhkPdHYzZm5375b/pZo4fXXHBoaZyqjw6uIXkTY8lSd2wb6sRh5rat7VQrOswmtJSh9thywGHJIPLtsO73HSgmHlHxp5DsiV5p+pbVGIE9Ictef65NYcFVTklrySvQUgd9XeWXrTlkLqSNLMJcWrgFYRUZV2usuRQyUO+Sjv+s0F9gYCTu7Xj0CPCFUZ+KgcDIral+ZbiPew4XKlCzmWnAQz1MC7rjRsrDnM1am/0MSk2lG8yvR5rvXQbDomSkMcySKmm2hS1DYfq69zdBHL3zkoOO9VQHFUn7cuqoRZNftSMspJDIZzdpa5kkXeXXAcrDhfubhxWwbcKqNtw2HmMolfRN7vpZc3hzPUn6vVQ6u6ew+Gj9cQ9VLX4BA4l38uwh/k+NefwWYfwCuWTjo/n8Jl79ALjfWrKoV1zJgOQLaseyaFlswYDkF9BeRyHFrdGTEF9JeRxHJrWDlpBW/v4CA4ZH0hxj5FZMdJLl4McZv/fny1Ir1jBIN8kZ42dR3sEraYv16FDHkJ4fXDmciOhsiKXXS4lQIEpl3YxdF+eaHJDIAPcZUMc6NtLvufiFjBjI/k2UA1QqZi7jshSoEvC7g4iun7nqomYHKie2Z1WRlEEZ3TlgANxdxDhrZbnOoYQ0Pw+OaMLZ85dLz85kA/liiwSNM91fSGQI+xK1CC/5RkxUh08OBRXPhwMOu9/lUNYyurqwMCS1PmvcgiTprZNOG7YPoSqGeBsbx1Rha7Tb4pSfGLMytJVQKflN9z7H0Dz6ssRVZj3ddmIVQ5Y4uyqOzPk0F3lkwmih3Co9Ef/RaA+8I6oNhw+Ew2HZmg4fCYaDs3wr3H4O/HuG8IncHho/yYOT+Dw/4SGw4bDhsPfR8Nhw2HD4e+j4bDh8N/h8FGNPeyxd8Rh2vq/4nfj7w0aNGjQoEGDBs/Df40A6iyaBnylAAAAAElFTkSuQmCC";
        }

        /// <summary>
        /// Being async void, callers cannot await it, so refresh returns before loading finishes;
        /// GetRMReports catches its own exceptions, so the await here receives a collection.
        /// </summary>
        public async void InitialiseViewModel()
        {
            // Not awaited, so the background image loads alongside the request fetch below.
            SetImages();
            RMRequests = await GetRMReports();
            // Cases: empty list with no network sets NoInternet and leaves IsCountNull unchanged;
            // empty list with network and a null or empty ErrorMessage sets IsCountNull true;
            // empty list with an error message sets it false, so the view shows the error instead
            // of the empty state.
            if (RMRequests.Count < 1)
            {
                if (!DependencyService.Get<IDeviceState>().isNetworkReachable())
                {
                    NoInternet = true;
                }
                else
                {
                    this.NoInternet = false;
                    this.IsCountNull = string.IsNullOrEmpty(ErrorMessage);
                }
            }
            else
            {
                this.IsCountNull = false;
            }
        }

        /// <summary>
        /// Two stages: a local file is shown at once, and then a freshly fetched path replaces it.
        /// Any exception is swallowed, so Background keeps whatever value it already had.
        /// </summary>
        async void SetImages()
        {
            try
            {
                string background = await GetImageTask.GetImageLocal(ScreenID_for_bg, "Images");
                if (!string.IsNullOrEmpty(background))
                {
                    // The local file is used only when no background is set yet, so on refresh the
                    // current image stays until the fetched one arrives.
                    if (Background == null)
                    {
                        Background = ImageSource.FromFile(background);
                    }
                }
                // Awaited before the fetch, so the check finishes before GetBackgroundImage reads
                // the stored value.
                await GetImageTask.CheckInconsistency(ScreenID_for_bg);
                background = await GetBackgroundImage(ScreenID_for_bg);
                // An empty or null path from the fetch leaves the current background in place.
                if (!string.IsNullOrEmpty(background))
                {
                    Background = ImageSource.FromFile(background);
                }
            }
            catch (Exception)
            {
            }
        }
        public void refresh()
        {
            this.InitialiseViewModel();
        }

        /// <summary>
        /// Builds the query from the user id, e.g. UserId "42" gives "?employeeId=42", and passes
        /// it with the base address and a message buffer to the HTTP service. The result is always
        /// a collection, never null: the response list on success, otherwise an empty one with
        /// ErrorMessage set.
        /// </summary>
        public async Task<ObservableCollection<GetProcessTransactionDetails>> GetRMReports()
        {
            OperationInProgress = true;
            // Cleared first so an error from an earlier load cannot affect the IsCountNull
            // decision for this one.
            ErrorMessage = null;
            try
            {
                string baseurl = Config.RMAppUrls;
                string parameters = "?employeeId="+Config.UserId;
                StringBuilder message = new StringBuilder();
                JalveTo.Models.RMApproval response = await ServiceProvider.GetHttpService().GetAsync<RMApproval>(parameters, baseurl, message, true, true);
                // The exact type comparison rejects subclasses, and a missing inner response
                // counts as a failure.
                if (response != null && response.GetType() == typeof(JalveTo.Models.RMApproval) && response.rmapprovalresponse != null)
                {
                        // If the inner list is null, the ObservableCollection constructor throws
                        // ArgumentNullException, which the catch below turns into an error message
                        // and an empty collection.
                        return new ObservableCollection<GetProcessTransactionDetails>(response?.rmapprovalresponse?.GetProcessTransactionDetails);
                }
                else
                {

                    // The text collected in the message buffer by the HTTP call becomes the error;
                    // if it is empty, InitialiseViewModel treats the result as the plain empty
                    // state.
                    ErrorMessage = message.ToString();
                    return new ObservableCollection<GetProcessTransactionDetails>();
                }

            }
            catch (Exception ex)
            {
                // The exception text is shown as the error, and execution continues to the empty
                // return after the finally block.
                ErrorMessage = ex.Message;
            }
            finally
            {
                // The busy flag is cleared on every path, including the return inside the try and
                // a caught exception.
                OperationInProgress = false;
            }
            // This is reached only after an exception is caught above, so callers always get a
            // collection and never null.
            return new ObservableCollection<GetProcessTransactionDetails>();
        }
        /// <summary>
        /// Passes the value stored under the screen id to GetImage with the app id, version and
        /// scale, and returns the resulting file path. On any exception it returns the path from
        /// App.BgAppReport instead.
        /// </summary>
        public async Task<string> GetBackgroundImage(string screenid)
        {
            try
            {
                bool running = false;
                // An absent key gives an empty string, but a present key whose stored value is
                // null gives null, which fails the empty-string comparison below and so does not
                // set the busy flag.
                string current = CrossSecureStorage.Current.HasKey(screenid) ? CrossSecureStorage.Current.GetValue(screenid, null) : "";
                // The busy indicator is raised only when nothing was stored yet, so a repeat fetch
                // runs without showing progress.
                if (current == string.Empty)
                {
                    OperationInProgress = true;
                    running = true;
                }
                string filepath = await GetImageTask.GetImage(Config.Appid, Config.Version, screenid, current, Config.Scale);
                if (running)
                {
                    OperationInProgress = false;
                }
                return filepath;
            }
            catch (Exception)
            {
                return App.BgAppReport();
            }
            finally
            {
                 // Runs on success and on exception, clearing the flag even when this call did not
                 // set it.
                 OperationInProgress = false;
            }
        }
    }
}

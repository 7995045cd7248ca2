/*
 * Drives a popup where the user either sends a free-text suggestion for a new report or rates and
 * comments on an existing Power BI report or dashboard picked from a searchable list. The
 * IsNewReport and IsExistingReport flags switch between the two modes, and each switch goes
 * through ChangeTheView. ChangeTheView clears all input and, in existing-report mode, loads the
 * list through GetDashboards when none is held yet. Typing into SearchText filters the full list
 * into DashboardCollection and sizes the list through HeightReuest. Picking an entry through
 * SelectedReport stores it in SelectedItem and collapses the list. The two submit commands check
 * connectivity and input, post a FeedbackModel to the same endpoint, and close the popup on
 * success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using JalveTo.Models;
using JalveTo.Models.PowerBi;
using JalveTo.Services;
using JalveTo.Tasks;
using Xamarin.Forms;

namespace JalveTo.ViewModels.PowerBi
{
    /// <summary>
    /// View model bound to the feedback popup; every public property setter raises
    /// OnPropertyChanged so bound controls refresh, and several setters also set off further state
    /// changes described below.
    /// </summary>
    public class FeedBackViewModel : BaseViewModel
    {
        /// <summary>
        /// Starts in new-report mode, matching isNewReportView being true and isExistingReportView
        /// false.
        /// </summary>
        private bool isNewReport = true;
        /// <summary>
        /// Height of the dropdown list: 210 when the full list is shown, 0 when collapsed, or 35
        /// per row while filtering.
        /// </summary>
        private int heightReuest = 210;
        private bool isExistingReportView;
        private bool isNewReportView = true;
        private string searchText;
        private bool isExistingReport;
        /// <summary>
        /// dashboardCollection is what the list shows; dashboardFullCollection is the unfiltered
        /// list loaded by GetDashboards and is the source every filter starts from.
        /// </summary>
        private List<PowerBiModel> dashboardCollection = new List<PowerBiModel>();
        private List<PowerBiModel> dashboardFullCollection = new List<PowerBiModel>();
        private string existingReportFeedback;
        private string newReportSugession;
        private Color fiveStarSelectedBackGroundColor = Color.Transparent;
        private Color fourStarSelectedBackGroundColor = Color.Transparent;
        private Color threeStarSelectedBackGroundColor = Color.Transparent;
        private Color twoStarSelectedBackGroundColor = Color.Transparent;
        private Color oneStarSelectedBackGroundColor = Color.Transparent;
        /// <summary>
        /// Keeps the chosen report after selectedReport is set back to null, so the submit command
        /// can still read its Title and CategoryDetaildID. Cleared again whenever the search text
        /// becomes empty.
        /// </summary>
        PowerBiModel SelectedItem;
        /// <summary>
        /// Backing field for SelectedReport; reset to null right after a non-null selection is
        /// handled.
        /// </summary>
        private PowerBiModel selectedReport;
        public FeedBackViewModel()
        {

        }

        public int HeightReuest
        {
            get
            {
                return heightReuest;
            }
            set
            {
                heightReuest = value;
                OnPropertyChanged(nameof(HeightReuest));
            }
        }

        public bool IsNewReportView
        {
            get
            {
                return isNewReportView;
            }
            set
            {
                isNewReportView = value;
                OnPropertyChanged(nameof(IsNewReportView));
            }
        }

        public bool IsExistingReportView
        {
            get
            {
                return isExistingReportView;
            }
            set
            {
                isExistingReportView = value;
                OnPropertyChanged(nameof(IsExistingReportView));
            }
        }

        public bool IsNewReport
        {
            get
            {
                return isNewReport;
            }
            set
            {
                isNewReport = value;
                // Turning this mode on turns the other mode off, but turning it off does not turn
                // the other on. ChangeTheView runs on every set, true or false, and clears all
                // input.
                if (isNewReport == true)
                    IsExistingReport = false;

                OnPropertyChanged(nameof(IsNewReport));
                ChangeTheView();
            }
        }

        public string SearchText
        {
            get { return searchText; }
            set
            {
                searchText = value;
                OnPropertyChanged(nameof(SearchText));
                // Every change of the text reruns the filter, including the null set by
                // ChangeTheView and the title set by SelectedReport.
                SearchReportAndDashboard(SearchText);
            }
        }
        public ICommand ReportAndDashboardSearchCommand
        {
            get
            {
                // A new Command is built on each get; it filters by the command parameter instead
                // of SearchText.
                return new Command<string>((searchString) =>
                {
                    SearchReportAndDashboard(searchString);
                });
            }
        }

        public bool IsExistingReport
        {
            get
            {
                return isExistingReport;
            }
            set
            {
                isExistingReport = value;

                // Setting this to true sets IsNewReport to false, and that setter already runs
                // ChangeTheView without a network check while isExistingReport is true. The call
                // below then runs it a second time with the check. Each call starts GetDashboards
                // if the list is still empty when it reaches that test.
                if (isExistingReport == true)
                    IsNewReport = false;

                OnPropertyChanged(nameof(IsExistingReport));
                ChangeTheView(true);
            }
        }

        public List<PowerBiModel> DashboardCollection
        {
            get
            {
                return dashboardCollection;
            }
            set
            {
                dashboardCollection = value;
                OnPropertyChanged(nameof(DashboardCollection));
            }
        }
        /// <summary>
        /// Closes the topmost popup page on the Rg.Plugins.Popup navigation stack without sending
        /// anything.
        /// </summary>
        public ICommand CloseButtonTapped
        {
            get
            {
                return new Command(async () =>
                {
                    await PopupNavigation.PopAsync();
                });
            }
        }

        public string ExistingReportFeedback
        {
            get
            {
                return existingReportFeedback;
            }
            set
            {
                existingReportFeedback = value;
                OnPropertyChanged(nameof(ExistingReportFeedback));
            }
        }

        public string NewReportSugession
        {
            get
            {
                return newReportSugession;
            }
            set
            {
                newReportSugession = value;
                OnPropertyChanged(nameof(NewReportSugession));
            }
        }

        /// <summary>
        /// Each of the five star colors stays Transparent unless that star is the current rating,
        /// in which case RatingCommand sets it to the app resource SelectionIndicatorColor.
        /// </summary>
        public Color FiveStarSelectedBackGroundColor
        {
            get
            {
                return fiveStarSelectedBackGroundColor;
            }
            set
            {
                fiveStarSelectedBackGroundColor = value;
                OnPropertyChanged(nameof(FiveStarSelectedBackGroundColor));
            }
        }

        public Color FourStarSelectedBackGroundColor
        {
            get
            {
                return fourStarSelectedBackGroundColor;
            }
            set
            {
                fourStarSelectedBackGroundColor = value;
                OnPropertyChanged(nameof(FourStarSelectedBackGroundColor));
            }
        }

        public Color ThreeStarSelectedBackGroundColor
        {
            get
            {
                return threeStarSelectedBackGroundColor;
            }
            set
            {
                threeStarSelectedBackGroundColor = value;
                OnPropertyChanged(nameof(ThreeStarSelectedBackGroundColor));
            }
        }

        public Color TwoStarSelectedBackGroundColor
        {
            get
            {
                return twoStarSelectedBackGroundColor;
            }
            set
            {
                twoStarSelectedBackGroundColor = value;
                OnPropertyChanged(nameof(TwoStarSelectedBackGroundColor));
            }
        }

        public Color OneStarSelectedBackGroundColor
        {
            get
            {
                return oneStarSelectedBackGroundColor;
            }
            set
            {
                oneStarSelectedBackGroundColor = value;
                OnPropertyChanged(nameof(OneStarSelectedBackGroundColor));
            }
        }
        /// <summary>
        /// Holds the rating as the string passed to RatingCommand; null means no rating yet, which
        /// blocks SubmitExistingReportCommand.
        /// </summary>
        string Rating { get; set; }
        public ICommand RatingCommand
        {
            get
            {
                // Expects "1" to "5" as the parameter. Exactly one star is highlighted and the
                // other four are made transparent, so only the latest choice stays marked. Any
                // other string is still stored in Rating but leaves the colors as they were.
                return new Command<string>((rating) =>
                {
                    Rating = rating;
                    switch (rating)
                    {
                        case "5":
                            FiveStarSelectedBackGroundColor = (Color)Xamarin.Forms.Application.Current.Resources["SelectionIndicatorColor"];
                            FourStarSelectedBackGroundColor = Color.Transparent;
                            ThreeStarSelectedBackGroundColor = Color.Transparent;
                            TwoStarSelectedBackGroundColor = Color.Transparent;
                            OneStarSelectedBackGroundColor = Color.Transparent;
                            break;
                        case "4":
                            FiveStarSelectedBackGroundColor = Color.Transparent;
                            FourStarSelectedBackGroundColor = (Color)Xamarin.Forms.Application.Current.Resources["SelectionIndicatorColor"];
                            ThreeStarSelectedBackGroundColor = Color.Transparent;
                            TwoStarSelectedBackGroundColor = Color.Transparent;
                            OneStarSelectedBackGroundColor = Color.Transparent;
                            break;
                        case "3":
                            FiveStarSelectedBackGroundColor = Color.Transparent;
                            FourStarSelectedBackGroundColor = Color.Transparent;
                            ThreeStarSelectedBackGroundColor = (Color)Xamarin.Forms.Application.Current.Resources["SelectionIndicatorColor"];
                            TwoStarSelectedBackGroundColor = Color.Transparent;
                            OneStarSelectedBackGroundColor = Color.Transparent;
                            break;
                        case "2":
                            FiveStarSelectedBackGroundColor = Color.Transparent;
                            FourStarSelectedBackGroundColor = Color.Transparent;
                            ThreeStarSelectedBackGroundColor = Color.Transparent;
                            TwoStarSelectedBackGroundColor = (Color)Xamarin.Forms.Application.Current.Resources["SelectionIndicatorColor"];
                            OneStarSelectedBackGroundColor = Color.Transparent;
                            break;
                        case "1":
                            FiveStarSelectedBackGroundColor = Color.Transparent;
                            FourStarSelectedBackGroundColor = Color.Transparent;
                            ThreeStarSelectedBackGroundColor = Color.Transparent;
                            TwoStarSelectedBackGroundColor = Color.Transparent;
                            OneStarSelectedBackGroundColor = (Color)Xamarin.Forms.Application.Current.Resources["SelectionIndicatorColor"];
                            break;
                        default:
                            break;
                    }
                });
            }
        }
        /// <summary>
        /// Bound to the list's selection; only a non-null value changes the form.
        /// </summary>
        public PowerBiModel SelectedReport
        {
            get
            {
                return selectedReport;
            }
            set
            {
                selectedReport = value;
                // SelectedItem keeps the selection because selectedReport is nulled at the end of
                // this setter.
                SelectedItem = selectedReport;
                OnPropertyChanged(nameof(SelectedReport));
                if (SelectedReport != null)
                {
                    // Putting the title into SearchText reruns the filter. Because SelectedItem
                    // now matches the text, SearchReportAndDashboard returns early without
                    // refiltering, and HeightReuest is then set to 0 to hide the list.
                    SearchText = SelectedItem.Title;
                    HeightReuest = 0;
                    //Reset Stars Backgroud Color To Zero
                    FiveStarSelectedBackGroundColor = Color.Transparent;
                    FourStarSelectedBackGroundColor = Color.Transparent;
                    ThreeStarSelectedBackGroundColor = Color.Transparent;
                    TwoStarSelectedBackGroundColor = Color.Transparent;
                    OneStarSelectedBackGroundColor = Color.Transparent;
                    // Picking another report drops any earlier star rating, so the user must rate
                    // again for the new one.
                    Rating = null;
                    // From here on the getter reports null while SelectedItem holds the choice.
                    selectedReport = null;
                }
            }
        }
        /// <summary>
        /// Posts a free-text suggestion for a report that does not exist yet; each get builds a new
        /// Command.
        /// </summary>
        public ICommand SubmitNewReportCommand
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        // When offline, an alert is shown and nothing is posted; IsBusy has not
                        // been set yet.
                        if (!DependencyService.Get<IDeviceState>().isNetworkReachable())
                        {
                            await Application.Current.MainPage.DisplayAlert("Alert", "Please Check Your Internet Connection", "Cancel");
                            return;
                        }

                        // A blank or whitespace-only suggestion stops here; Android gets a toast,
                        // other platforms get an alert.
                        if (string.IsNullOrWhiteSpace(NewReportSugession))
                        {
                            if (Device.RuntimePlatform == Device.Android)
                                await DependencyService.Get<IToastService>().ShowToastAsync("Please provide a suggestion");
                            else
                                await Application.Current.MainPage.DisplayAlert("Alert", "Please provide a suggestion", "Cancel");
                            return;
                        }

                        string url = Config.FeebackAndSugession;
                        string text = string.Empty;
                        StringBuilder message = new StringBuilder();
                        IsBusy = true;
                        FeedbackModel feedback = new FeedbackModel();
                        // A new-report suggestion carries no rating and no category id. pageType
                        // "REPS" tells it apart from existing-report feedback, which uses "REPR"
                        // on the same endpoint.
                        feedback.userComments = new UserComments();
                        feedback.userComments.rating = null;
                        feedback.userComments.empId = User.Id;
                        feedback.userComments.pageType = "REPS";
                        feedback.userComments.comments = NewReportSugession;

                        feedback.userComments.categoryDetailsId = null;
                        // A null response ends the command quietly; the finally block still clears
                        // IsBusy.
                        HttpResponseMessage response = await ServiceProvider.GetHttpService().PostAsyncAsString<PowerBiFavoriateModel>(HttpMethod.Post, Common.Serialise(feedback), url, message, true);
                        if (response == null)
                            return;
                        text = await response.Content.ReadAsStringAsync();
                        // On 200 the popup closes before the reply is parsed, so a parse failure
                        // is only logged and the user sees no toast. The toast text comes from
                        // successResponse.description in the reply.
                        if (response.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            try
                            {
                                IsBusy = false;
                                await PopupNavigation.PopAsync();
                                var result = JsonConvert.DeserializeObject<FavReturnModel>(text);
                                await DependencyService.Get<IToastService>().ShowToastAsync(result.successResponse.description);
                            }
                            catch (Exception ex)
                            {
                                Config.WriteLogInfo(nameof(SubmitNewReportCommand), ex.Message, "", "", "FeedBackViewModel", "");
                                IsBusy = false;
                            }
                        }
                        else
                        {
                            // Any other status code is shown to the user by its enum name, for
                            // example NotFound, and the popup stays open with the input kept.
                            if (Device.RuntimePlatform == Device.Android)
                                await DependencyService.Get<IToastService>().ShowToastAsync(response.StatusCode.ToString());
                            else
                                await Application.Current.MainPage.DisplayAlert("Alert", response.StatusCode.ToString(), "Cancel");
                        }

                        IsBusy = false;
                    }
                    catch (Exception ex)
                    {
                        Config.WriteLogInfo(nameof(SubmitNewReportCommand), ex.Message, "", "", "FeedBackViewModel", "");
                        IsBusy = false;
                    }
                    finally
                    {
                        // IsBusy ends false on every path, including the early returns above.
                        IsBusy = false;
                    }
                });
            }
        }

        /// <summary>
        /// Posts a star rating, an optional comment and the chosen report's category id for a
        /// report picked from the list.
        /// </summary>
        public ICommand SubmitExistingReportCommand
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        if (!DependencyService.Get<IDeviceState>().isNetworkReachable())
                        {
                            await Application.Current.MainPage.DisplayAlert("Alert", "Please Check Your Internet Connection", "Cancel");
                            return;
                        }

                        // The report must still be chosen, and the search box must not have been
                        // cleared; clearing it also resets SelectedItem.
                        if (SelectedItem == null || string.IsNullOrWhiteSpace(SearchText))
                        {
                            if (Device.RuntimePlatform == Device.Android)
                                await DependencyService.Get<IToastService>().ShowToastAsync("Please select a report");
                            else
                                await Application.Current.MainPage.DisplayAlert("Alert", "Please select a report", "Cancel");
                            return;
                        }

                        // A rating is required but written feedback is not; ExistingReportFeedback
                        // may be null or empty when posted.
                        if (string.IsNullOrWhiteSpace(Rating))
                        {
                            if (Device.RuntimePlatform == Device.Android)
                                await DependencyService.Get<IToastService>().ShowToastAsync($"Please provide a rating for the {SelectedItem.Title}");
                            else
                                await Application.Current.MainPage.DisplayAlert("Alert", $"Please provide a rating for the {SelectedItem.Title}", "Cancel");
                            return;
                        }

                        string url = Config.FeebackAndSugession;
                        string text = string.Empty;
                        StringBuilder message = new StringBuilder();
                        IsBusy = true;
                        FeedbackModel feedback = new FeedbackModel();
                        feedback.userComments = new UserComments();
                        // Rating is the string from RatingCommand, for example "4", and the
                        // category id comes from the report picked in the list.
                        feedback.userComments.rating = Rating;
                        feedback.userComments.empId = User.Id;
                        feedback.userComments.pageType = "REPR";
                        feedback.userComments.comments = ExistingReportFeedback;
                        feedback.userComments.categoryDetailsId = SelectedItem.CategoryDetaildID;
                        HttpResponseMessage response = await ServiceProvider.GetHttpService().PostAsyncAsString<PowerBiFavoriateModel>(HttpMethod.Post, Common.Serialise(feedback), url, message, true);
                        if (response == null)
                            return;
                        text = await response.Content.ReadAsStringAsync();
                        // Same handling as SubmitNewReportCommand: on 200 the popup closes and the
                        // description from the reply is toasted; other codes are shown by name.
                        if (response.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            try
                            {
                                IsBusy = false;
                                await PopupNavigation.PopAsync();
                                var result = JsonConvert.DeserializeObject<FavReturnModel>(text);
                                await DependencyService.Get<IToastService>().ShowToastAsync(result.successResponse.description);
                            }
                            catch (Exception ex)
                            {
                                Config.WriteLogInfo(nameof(SubmitExistingReportCommand), ex.Message, "", "", "FeedBackViewModel", "");
                                IsBusy = false;
                            }
                        }
                        else
                        {
                            if (Device.RuntimePlatform == Device.Android)
                                await DependencyService.Get<IToastService>().ShowToastAsync(response.StatusCode.ToString());
                            else
                                await Application.Current.MainPage.DisplayAlert("Alert", response.StatusCode.ToString(), "Cancel");
                        }

                        IsBusy = false;
                    }
                    catch (Exception ex)
                    {
                        Config.WriteLogInfo(nameof(SubmitExistingReportCommand), ex.Message, "", "", "FeedBackViewModel", "");
                        IsBusy = false;
                    }
                    finally
                    {
                        // Also clears IsBusy after the validation returns and after a null
                        // response.
                        IsBusy = false;
                    }
                });
            }
        }


        /// <summary>
        /// Filters the full list by a case-insensitive substring of the title and sizes the
        /// dropdown to match. Empty or whitespace text restores the full list, shows it at 210 (or
        /// hides it at 0 when there is nothing), and clears both selection fields.
        /// </summary>
        private void SearchReportAndDashboard(string searchText)
        {

            if (string.IsNullOrWhiteSpace(searchText))
            {
                // ToList gives the view a separate copy of the full list.
                DashboardCollection = dashboardFullCollection.ToList();

                if (DashboardCollection.Count() == 0)
                    HeightReuest = 0;
                else
                    HeightReuest = 210;

                selectedReport = null;
                SelectedItem = null;
                return;
            }

            // Once a report is chosen, any text other than its exact title does nothing here: the
            // list is neither refiltered nor resized until the text is cleared.
            if (SelectedItem != null)
            {
                if (SelectedItem.Title == searchText)
                {
                    // Sets the field directly, so no change notification is raised for the height
                    // here; the SelectedReport setter sets HeightReuest to 0 itself right after.
                    heightReuest = 0;
                    selectedReport = null;
                    return;
                }
            }
            else
            {
                // One-character input keeps the previous list, but the height is still recomputed
                // from it. For example, "sa" matching 4 titles gives 4 * 35 = 140, and no match
                // gives 0, which hides the list.
                if (searchText.Length >= 2)
                {
                    DashboardCollection = dashboardFullCollection.Where(x
                                  => x.Title.ToLower().Contains(searchText.ToLower())).ToList();
                }
                HeightReuest = DashboardCollection.Count() * 35;
            }

         
        }

        /// <summary>
        /// Resets the whole form and switches the visible panel. It is async void, so the two mode
        /// setters that call it do not wait for the list to load. A list that loaded with entries
        /// is reused on later switches.
        /// </summary>
        public async void ChangeTheView(bool CheckNetworkConnection = false)
        {
            NewReportSugession = null;
            ExistingReportFeedback = null;
            Rating = null;
            FiveStarSelectedBackGroundColor = Color.Transparent;
            FourStarSelectedBackGroundColor = Color.Transparent;
            ThreeStarSelectedBackGroundColor = Color.Transparent;
            TwoStarSelectedBackGroundColor = Color.Transparent;
            OneStarSelectedBackGroundColor = Color.Transparent;
            // Clearing SearchText reruns SearchReportAndDashboard with null, which restores the
            // full list and drops SelectedItem, so no earlier report choice survives a mode
            // switch.
            SearchText = null;

            if (IsExistingReport)
            {
                IsExistingReportView = true;
                IsNewReportView = false;


                // The count is taken after the reset above, so it reflects the full list; an
                // earlier load that returned nothing is retried here.
                if (DashboardCollection == null || DashboardCollection.Count == 0)
                    await GetDashboards(CheckNetworkConnection);
            }
            else
            {
                IsExistingReportView = false;
                IsNewReportView = true;
            }
        }

        /// <summary>
        /// Loads the reports and dashboards for the current user. It gets an access token for the
        /// Power BI resource from AuthCaller, posts it with the user id, and on success stores the
        /// result as both the full and the shown list. Returns null when offline or on an
        /// exception, and a list otherwise.
        /// </summary>
        public async Task<List<PowerBiModel>> GetDashboards(bool CheckNetworkConnection = true)
        {
            List<PowerBiModel> data = new List<PowerBiModel>();

            try
            {
                if (CheckNetworkConnection)
                {
                    if (!DependencyService.Get<IDeviceState>().isNetworkReachable())
                    {
                        await Application.Current.MainPage.DisplayAlert("Alert", "Please Check Your Internet Connection", "Cancel");
                        // Returns before IsBusy is set and without changing either collection.
                        return null;
                    }
                }
                IsBusy = true;
                string text = string.Empty;
                string url = Config.GetReportAndDashboard;
                StringBuilder message = new StringBuilder();
                string token = await AuthCaller.GetAccessTokenByAuth(Config.PowerBiResourceURL);
                PowerBiAPIModel apiModel = new PowerBiAPIModel();
                apiModel.Token = token;
                apiModel.UID = User.Id;
                HttpResponseMessage response = await ServiceProvider.GetHttpService().PostAsyncAsString<List<PowerBiModel>>(HttpMethod.Post, Common.Serialise(apiModel), url, message, true);
                // IsBusy is cleared before this early return.
                if (response == null)
                {
                    IsBusy = false;
                    return data;
                }
                text = await response.Content.ReadAsStringAsync();
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    try
                    {
                        // Only a successful parse replaces the empty list; a parse failure returns
                        // that empty list and leaves both collections unchanged.
                        data = JsonConvert.DeserializeObject<List<PowerBiModel>>(text);
                    }
                    catch (Exception ex)
                    {
                        Config.WriteLogInfo(nameof(GetDashboards), ex.Message, "", "", "FeedBackViewModel", "");
                        IsBusy = false;
                        return data;
                    }


                }
                else
                {
                    // A non-OK status shows its name as a toast on every platform, then falls
                    // through with the empty list, so both collections are emptied and
                    // HeightReuest is still set to 210.
                    await DependencyService.Get<IToastService>().ShowToastAsync(response.StatusCode.ToString());
                }

                IsBusy = false;

                // Both fields end up referring to the same list instance; SearchReportAndDashboard
                // builds new lists from it rather than changing it.
                DashboardCollection = dashboardFullCollection = data;
                // Shows the list at full height even before any text is typed.
                HeightReuest = 210;
                return data;
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo(nameof(GetDashboards), ex.Message, "", "", "FeedBackViewModel", "");
                IsBusy = false;
                return null;
            }
        }
    }
}

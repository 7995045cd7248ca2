/*
 * Fetches a patient's symptom logs for the picked date range from the web API, stores them in the
 * local SQLite SymptomLog table, and lists distinct symptom names from local tables. The
 * constructor runs Startup, which sets the localized labels, fills the list from results already
 * held by Selfreport or from a Symptom table query, and then starts the download. The download's
 * completion handler parses the JSON into Symptommodels.newsymptomItems, SaveToSQLite writes those
 * rows as one batch, and SelfReport then queries MedicationAdministered again for the range and
 * replaces the list. Each ExecuteSqlStatment call is followed by reads of the static
 * Selfreport.count and its arrays, so a later query replaces what an earlier one left. Changing
 * either date picker reruns only the local query, not the download.
 */
using Microsoft.AppCenter.Analytics;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Helper;
using JalveTo.Models;
using JalveTo.ProxyModels;
using JalveTo.ProxyModels.CarePathway;
using JalveTo.Services;
using JalveTo.Views.SymptomReport;
using Xamarin.Auth;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static JalveTo.Helper.Constants;
using static JalveTo.Helper.Enumerations;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SwipeSelfReport : ContentPage
    {
        public SwipeSelfReport()
        {
            InitializeComponent();
            // Startup is async void and is not awaited, so the constructor returns before the work
            // finishes, and any exception is handled inside Startup.
            Startup();
        }

        #region Methods
        /// <summary>
        /// Calls run in a fixed order: labels first, then the local list, then the spinner, and the
        /// network fetch last. Any exception is written to the log file and ends the remaining
        /// steps.
        /// </summary>
        public async void Startup()
        {
            try
            {
                Analytics.TrackEvent("Called OnAppearing in Swipe_SelfReport ");
                // SetLocalization has no await inside, so it completes synchronously and the next
                // lines run right after it.
                await SetLocalization();
                serviceLabel.Text = "TxtWeeklyReport".Translate();
                // ExcuteAnimation is not awaited, so its 10 ms delay and the label animations
                // overlap with the list loading and the fetch below.
                ExcuteAnimation();
                GetSelfReportList();
                Spinner.IsVisible = true;
                Spinner.IsRunning = true;
                GetSelfReport();
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "SwipeSelfReport_Startup", "");
            }
        }

        /// <summary>
        /// Exceptions here are dropped without logging, so a missing resource key leaves the
        /// remaining labels untranslated.
        /// </summary>
        public async Task SetLocalization()
        {
            try
            {
                btnOneWeek.Text = "Txt1Week".Translate();
                btnOneMonth.Text = "Txt1Month".Translate();
                btnAlertSearch.Text = "search".Translate();
                serviceLabel.Text = "TxtWeeklyReport".Translate();
                lblxAxis.Text = "TxtSymptomString".Translate();
                lblYaxis.Text = "TxtTimeTaken".Translate();
                Analytics.TrackEvent("Called SetLocalization" + $"{App.Current.Resources["CultureLanguage"].ToString()}" + " in OnAppearing in Symptom_SelfReport ");
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// A null or zero Selfreport.count means no earlier query left results, so distinct long
        /// descriptions are loaded first. A nonzero count reuses whatever results Selfreport
        /// already holds.
        /// </summary>
        private void GetSelfReportList()
        {
            try
            {
                if (Selfreport.count is null || Selfreport.count == 0)
                {
                    Selfreport.ExecuteSqlStatment($"select distinct Longdescription from Symptom where LongDescription not null");
                    // If the distinct query also comes back empty, the false branch falls back to
                    // a broader query over every Symptom row.
                    if (Selfreport.count != 0)
                        AddToSelfItemSource(true);
                    else
                        AddToSelfItemSource(false);
                }
                else
                    AddToSelfItemSource(true);

            }
            catch (Exception ex)
            {
                Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "GetSelfReportList", "");
            }
        }

        /// <summary>
        /// Both branches copy the first Selfreport.count entries of symptomLongDescription into a
        /// new list. That list becomes the picker's ItemsSource, and Symptomflag is set to 1. They
        /// differ only in that the false branch first runs its own query.
        /// </summary>
        private void AddToSelfItemSource(bool IsGlimation)
        {
            try
            {
                if (IsGlimation)
                {
                    var selfList = new List<string>();
                    for (int i = 0; i < Selfreport.count; i++)
                    {
                        string name = Selfreport.symptomLongDescription[i];
                        selfList.Add(name);
                    }
                    selfReport.ItemsSource = selfList;
                    SymptomLogsPage.Symptomflag = 1;
                }
                else
                {
                    string text = $"select Symptom,LongDescription from Symptom";
                    Selfreport.ExecuteSqlStatment(text);
                    var selfList = new List<string>();
                    for (int i = 0; i < Selfreport.count; i++)
                    {
                        string name = Selfreport.symptomLongDescription[i];
                        selfList.Add(name);
                    }
                    selfReport.ItemsSource = selfList;
                    SymptomLogsPage.Symptomflag = 1;
                }
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "AddToSelfItemSource", "");
            }

        }

        /// <summary>
        /// Clears symptomResults, then runs two queries against MedicationAdministered. The first
        /// checks whether any non-adverse symptom exists at all, and the second limits the symptoms
        /// to the picked range. Either empty result hides the list and the chart bar. A start date
        /// after the end date shows a warning instead of querying.
        /// </summary>
        private void SelfReport()
        {
            try
            {
                Selfreport.symptomResults.Clear();
                if (startDatePicker.Date <= endDatePicker.Date)
                {
                    var info = new Selfreport();
                    // The dates use the zero-padded yyyyMMdd format, so the text comparison
                    // against substr(DateTimeAdministered, 1, 8) in the second query follows
                    // calendar order. This holds only if the stored value begins with the same
                    // eight-digit form.
                    string selectedStartDate = startDatePicker.Date.ToString("yyyyMMdd");
                    string selectedEndDate = endDatePicker.Date.ToString("yyyyMMdd");

                    string text = $"SELECT Distinct AdverseReactionSymptom FROM MedicationAdministered WHERE AdverseReactionSymptom IS NOT NULL AND AdverseReactionOccurred = 'False' order by DateTimeAdministered ASC";
                    Selfreport.ExecuteSqlStatment(text);

                    if (!(Selfreport.count is null) && !(Selfreport.count == 0))
                    {
                        for (int counter = 0; counter < Selfreport.count; counter++)
                        {
                            info.Symptom = Selfreport.selfReport[counter];
                            info.Symptom = Selfreport.saveList.Replace(Constants.Unknown, "");
                            SymptomLogsPage.Symptomflag = 1;
                        }

                        // Both bounds are inclusive. A record on the end date matches because only
                        // its first eight characters are compared, so the time of day is ignored.
                        string text1 = $"Select Distinct AdverseReactionSymptom FROM MedicationAdministered WHERE AdverseReactionSymptom IS NOT NULL and substr(DateTimeAdministered, 1, 8) >= '" + $"{selectedStartDate}" + "' AND substr(DateTimeAdministered,1,8) <= '" + $"{selectedEndDate}" + "' and AdverseReactionOccurred = 'False' ORDER BY DateTimeAdministered ASC";
                        Selfreport.ExecuteSqlStatment(text1);
                        SelfLists elements = new SelfLists();
                        var names = new List<string>();
                        if (!(Selfreport.count is null) && !(Selfreport.count == 0))
                        {
                            for (int counter = 0; counter < Selfreport.count; counter++)
                            {
                                info.Symptom = Selfreport.selfReport[counter];
                                info.Symptom = Selfreport.saveList.Replace(Constants.Unknown, "");
                                elements.Add(new SelfReportData { Name = info.Symptom.ToString() });
                                names.Add(info.Symptom.ToString());
                            }
                            // The list is replaced with the range-limited names only. The earlier
                            // loop over the unfiltered query builds no list.
                            selfReport.ItemsSource = names;
                            selfReport.IsVisible = true;
                        }
                        else
                        {
                            selfReport.IsVisible = false;
                            stckDate.IsVisible = true;
                            stckChatbar.IsVisible = false;
                        }
                    }
                    else
                    {
                        selfReport.IsVisible = false;
                        stckDate.IsVisible = true;
                        stckChatbar.IsVisible = false;
                    }
                    lblDateRange.Text = startDatePicker.Date.ToString("dd MMM yy") + " to " + endDatePicker.Date.ToString("dd MMM yy");
                }
                else
                {
                    selfReport.IsVisible = true;
                    stckDate.IsVisible = true;
                    stckChatbar.IsVisible = true;
                    Config.ShowSnackBar("msgInvalidQuery".Translate(), SnackBarType.Warning);
                }
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "SelfReport, Method", "");
            }
        }

        /// <summary>
        /// Labels in this list are slid back to their resting position (0, 0) by ExcuteAnimation.
        /// </summary>
        List<Label> lstLables = new List<Label>();
        private async Task ExcuteAnimation()
        {
            await Task.Delay(10);
            try
            {
                foreach (var lbly in lstLables)
                {
                    // TranslateTo changes a view, so each call is queued onto the main thread. The
                    // returned task is not awaited, so all labels move at the same time over 2000
                    // ms.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        lbly.TranslateTo(0, 0, 2000);
                    });
                }
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "SwipeSelfReport_ExcuteAnimation", "");
            }

        }

        /// <summary>
        /// Starts the loading indicator and, only when the date range is valid, begins a
        /// non-blocking WebClient download whose result arrives in DownloadCompleted_PopulateMedia.
        /// The patient id and token are read from SecureStorage with .Result, which blocks the
        /// calling thread until they are read.
        /// </summary>
        public void GetSelfReport()
        {
            try
            {
                Analytics.TrackEvent("Accessing Get Self Report ");
                new LoadingIndicator(this, true, Spinner);
                if (startDatePicker.Date <= endDatePicker.Date)
                {
                    WebClient client = new WebClient();
                    // Each picker Date is converted to a DateTimeOffset, and its Unix milliseconds
                    // form the last two segments of the request path.
                    var startDate = new DateTimeOffset(startDatePicker.Date);
                    var endDate = new DateTimeOffset(endDatePicker.Date);

                    string getvediosURL = AppSettings.ApiUrl + $"api/patientsymptom/3/get/{SecureStorage.GetAsync("PatientId").Result.ToString()}/2/{startDate.ToUnixTimeMilliseconds().ToString()}/{endDate.ToUnixTimeMilliseconds().ToString()}";

                    client.Encoding = System.Text.Encoding.UTF8;
                    client.Headers[Constants.contentType] = Constants.applicationJson;
                    client.Headers[Constants.authorizationHeaderKey] = Constants.Bearer + SecureStorage.GetAsync("token").Result.ToString();
                    client.DownloadStringCompleted += new DownloadStringCompletedEventHandler(DownloadCompleted_PopulateMedia);
                    // Constants.UploadMedia is passed as the user token of the async call. The
                    // handler shown here does not read it.
                    client.DownloadStringAsync(new Uri(getvediosURL), Constants.UploadMedia);
                }
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "SwipeSelfReport_GetSelfReport", "");
            }

        }
        #endregion

        #region Events
        /// <summary>
        /// When e.Error is set, reading e.Result below throws, so control falls into the catch. The
        /// catch shows the error snackbar only when e.Error is null, so a failed download reports
        /// one message, not two.
        /// </summary>
        private void DownloadCompleted_PopulateMedia(object sender, DownloadStringCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                RegularView.IsVisible = false; ;
                new LoadingIndicator(this, false, Spinner);
                Config.ShowSnackBar("SomethingWrong".Translate(), SnackBarType.Error);
            }
            var symptomLogModel = default(SymptomModel);
            try
            {
                Symptommodels.newsymptomItems.Clear();
                // fromJson returns default (null) on a parse failure, so dereferencing .body then
                // throws and reaches the catch with the error snackbar.
                symptomLogModel = fromJson<Models.MessageModel>(e.Result).body.symptomLog;
                if (symptomLogModel.Count != 0)
                {
                    Symptommodels.newsymptomItems = symptomLogModel;
                    SaveToSQLite();
                    SymptomLogsPage.Symptomflag = 1;
                }
                else
                {
                    // An empty log still runs SaveToSQLite. The list was cleared above, so no rows
                    // are inserted, but the closing select and the SelfReport refresh still run.
                    SaveToSQLite();
                }
                new LoadingIndicator(this, false, Spinner);
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "PopulateMedia_SwipeSelfReport, Download", "");
                new LoadingIndicator(this, false, Spinner);
                if (e.Error == null)
                    Config.ShowSnackBar("SomethingWrong".Translate(), SnackBarType.Error);
            }
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a single-quoted SQL literal: it's
        /// becomes it''s. Null passes through as null, and string interpolation then writes it as
        /// an empty literal ''.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Builds one newline-separated batch of statements and hands it to
        /// SQLite.InsertIntoParticularTable in a single call. Each item adds one insert and three
        /// updates, so two items give eight statements before the closing select. After the batch,
        /// SelfReport refreshes the list from the local tables.
        /// </summary>
        private void SaveToSQLite()
        {
            try
            {
                Analytics.TrackEvent("Insert into SymptomLog Table");
                StringBuilder insertTextBuilder = new StringBuilder();
                for (int counter = 0; counter < Symptommodels.newsymptomItems.Count; counter++)
                {
                    string TimeAdded = SqlEscape(Symptommodels.newsymptomItems[counter].TimeAdded);
                    string SymptomString = SqlEscape(Symptommodels.newsymptomItems[counter].SymptomString);
                    string symptomTranslationKey = SqlEscape(Symptommodels.newsymptomItems[counter].SymptomTranslationKey);
                    string WorstServerity = SqlEscape(Symptommodels.newsymptomItems[counter].WorstServerity);
                    string Notes = SqlEscape(Symptommodels.newsymptomItems[counter].Notes);
                    string XrayId = SqlEscape(Symptommodels.newsymptomItems[counter].XrayId);
                    string photosandvediosSize = SqlEscape(Symptommodels.newsymptomItems[counter].fileSize);
                    string Logged = SqlEscape(Symptommodels.newsymptomItems[counter].Logged);
                    // LastUpdated is the time this batch was built, converted to UTC, not a value
                    // from the server. Every row in one batch gets nearly the same stamp.
                    string eventDateTime = Config.ConvertLocalTimeToUtcTime(DateTime.Now);
                    string symptomResultvolume = SqlEscape(Symptommodels.newsymptomItems[counter].volume.ToString());
                    string symptomResultspeed = SqlEscape(Symptommodels.newsymptomItems[counter].speed.ToString());
                    string symptomResultpulse = SqlEscape(Symptommodels.newsymptomItems[counter].pulse.ToString());
                    string updatvalues = null;
                    // Each inserted row is marked with UploadStatusFlag 'AM'.
                    insertTextBuilder.Append($"insert into SymptomLog (TimeAdded,SymptomString,SymptomTranslationKey,WorstServerity,Notes,XrayId,PhotosandVediosSize,Logged,UploadStatusFlag,LastUpdated,volume,speed,pulse) values('{TimeAdded}','{SymptomString}','{symptomTranslationKey}', '{WorstServerity}', '{Notes}','{XrayId}','{photosandvediosSize}', '{Logged}','AM','{eventDateTime}','{symptomResultvolume}','{symptomResultspeed}','{symptomResultpulse}');");
                    insertTextBuilder.Append("\n");

                    // After each insert, a row of the same record (the TimeAdded of the row just
                    // inserted) whose volume holds the text 'null' takes this record's value. Speed
                    // and pulse below work the same way, so a record fetched again fills the gaps
                    // that its earlier copy left.
                    updatvalues = "UPDATE SymptomLog SET volume= '" + symptomResultvolume + "'  WHERE volume = 'null' AND TimeAdded = (SELECT TimeAdded FROM SymptomLog WHERE rowid = last_insert_rowid());";
                    insertTextBuilder.Append(updatvalues);
                    insertTextBuilder.Append("\n");

                    updatvalues = "UPDATE SymptomLog SET speed= '" + symptomResultspeed + "'  WHERE speed = 'null' AND TimeAdded = (SELECT TimeAdded FROM SymptomLog WHERE rowid = last_insert_rowid());";
                    insertTextBuilder.Append(updatvalues);
                    insertTextBuilder.Append("\n");

                    updatvalues = "UPDATE SymptomLog SET pulse= '" + symptomResultpulse + "'  WHERE pulse = 'null' AND TimeAdded = (SELECT TimeAdded FROM SymptomLog WHERE rowid = last_insert_rowid());";
                    insertTextBuilder.Append(updatvalues);
                    insertTextBuilder.Append("\n");
                }
                insertTextBuilder.Append("Select * from SymptomLog order by TimeAdded ASC");
                // TrimEnd strips trailing whitespace from the batch; the final select adds no
                // newline after itself.
                SQLite.InsertIntoParticularTable(insertTextBuilder.ToString().TrimEnd());

                SelfReport();
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "SaveToSQLite", "");
            }
        }

        /// <summary>
        /// Encodes the JSON text as UTF-16 bytes for DataContractJsonSerializer to read from a
        /// memory stream. Any failure, including malformed JSON, is logged and returns default(T),
        /// so callers must expect null for reference types.
        /// </summary>
        public T fromJson<T>(string json)
        {
            try
            {
                var bytes = Encoding.Unicode.GetBytes(json);
                using (var stream = new System.IO.MemoryStream(bytes))
                {
                    var serializer = new DataContractJsonSerializer(typeof(T));
                    return (T)serializer.ReadObject(stream);
                }
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "SwipeSelfReport_fromJson", "");
                return default(T);
            }

        }
        /// <summary>
        /// Marked [DataContract] so DataContractJsonSerializer can handle it. SelfReport fills one
        /// with SelfReportData entries while building the range-limited list.
        /// </summary>
        [DataContract]
        public class SelfLists : ListData<SelfReportData>
        {

        }
        /// <summary>
        /// Serializable pair of a display name and a translation key. SelfReport sets only Name.
        /// </summary>
        [DataContract]
        public class SelfReportData
        {
            [DataMember]
            public string Name { get; set; }
            [DataMember]
            public string TranslationKey { get; set; }
        }

        #endregion

        /// <summary>
        /// Reruns only the local SelfReport query for the new range, with no new download.
        /// Exceptions go to Analytics rather than the log file.
        /// </summary>
        private void StartDateSelected(object sender, DateChangedEventArgs e)
        {
            try
            {
                stckDate.IsVisible = true;
                SelfReport();
            }
            catch (Exception ex)
            {
                Analytics.TrackEvent("SwipeSelfReport_StartDateSelected-Exception", new Dictionary<string, string> { { $"Message:{ex.Message}", $"StackTrace:{ex.StackTrace}" } });
            }

        }

        /// <summary>
        /// Works the same way as StartDateSelected. Choosing an end date earlier than the start
        /// date reaches SelfReport's warning branch.
        /// </summary>
        private void EndDateSelected(object sender, DateChangedEventArgs e)
        {
            try
            {
                stckDate.IsVisible = true;
                SelfReport();
            }
            catch (Exception ex)
            {
                Analytics.TrackEvent("SwipeSelfReport_EndDateSelected-Exception", new Dictionary<string, string> { { $"Message:{ex.Message}", $"StackTrace:{ex.StackTrace}" } });
            }

        }
    }
}

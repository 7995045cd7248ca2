/*
 * Loads the signed-in user's profile, basic employee details and app title text into static stores
 * that other code reads. GetBody builds the profile request for Config.UserId. GetUser copies a
 * returned Profile into User and MyProfile, or resets them to empty values and a default image
 * when the profile is incomplete. SyncEmpBasicInfo fetches basic details into
 * Config.EmpBasicDetailsItems; on a missing or malformed response it stores and returns an empty
 * list rather than null. GetNewsNoonTitle updates the StringResource titles and then raises
 * UpdateNNTitle so subscribers can refresh.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Models.EmpProfile;
using JalveTo.Strings.NewsAtNoon;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace JalveTo.Tasks
{
    public class UserTask
    {
        /// <summary>
        /// This is raised only by GetNewsNoonTitle, after both titles have been updated.
        /// </summary>
        public static event Action UpdateNNTitle;
        public static CProfile GetBody()
        {
            // The nested initializer has no new, so it sets uid and showimg on the employeeprofile
            // object the CProfile instance already holds rather than creating one.
            return new CProfile
            {
                employeeprofile = { uid = Config.UserId, showimg = "Yes" }
            };

        }

        public static void GetUser(Profile profile)
        {
            // Only these three levels are null-checked. PersonalInformation, JobInformation and
            // ContactInformation are read directly below and must be present.
            if (profile != null && profile.EmployeeProfile != null && profile.EmployeeProfile.Details != null)
            {
                // The display name is the first and last names joined by a single space.
                User.Name = profile.EmployeeProfile.Details.PersonalInformation.firstName + " " + profile.EmployeeProfile.Details.PersonalInformation.lastName;
                User.Id = profile.EmployeeProfile.Details.PersonalInformation.id;
                try
                {
                    // The Base64 decode runs inside the stream factory, so it happens when the
                    // image is loaded rather than at this assignment.
                    User.Image = ImageSource.FromStream(() => new MemoryStream(System.Convert.FromBase64String(profile.EmployeeProfile.Details.PersonalInformation.photo)));
                    // The raw Base64 text is stored as well as the ImageSource built from it.
                    User.ImageStream = profile.EmployeeProfile.Details.PersonalInformation.photo;
                  }
                catch (Exception ex)
                {
                           }

                MyProfile.birthDate = profile.EmployeeProfile.Details.PersonalInformation.BirthDate;
                MyProfile.supervisorId = profile.EmployeeProfile.Details.JobInformation.supervisorId;
                MyProfile.supervisorName = profile.EmployeeProfile.Details.JobInformation.supervisorName;
                MyProfile.personalPhoneNumber = profile.EmployeeProfile.Details.ContactInformation.personalPhoneNumber;
                MyProfile.businessPhoneNumber = profile.EmployeeProfile.Details.ContactInformation.businessPhoneNumber;
                MyProfile.currentLocation = profile.EmployeeProfile.Details.JobInformation.currentLocation;
                MyProfile.businessUnit = profile.EmployeeProfile.Details.JobInformation.businessUnit;
                MyProfile.designation = profile.EmployeeProfile.Details.JobInformation.designation;
                MyProfile.accountId = profile.EmployeeProfile.Details.JobInformation.accountId;
                MyProfile.email = profile.EmployeeProfile.Details.PersonalInformation.email;
                MyProfile.departmentName = profile.EmployeeProfile.Details.JobInformation.departmentName;
                MyProfile.Supervisor = profile.EmployeeProfile.Details.JobInformation.Supervisor;
                MyProfile.nonOblelinExperience = profile.EmployeeProfile.Details.JobInformation.NonOblelinExperience;
                MyProfile.oblelinExperience = profile.EmployeeProfile.Details.JobInformation.OblelinExperience;
                MyProfile.projectName = profile.EmployeeProfile.Details.JobInformation.projectName;
                MyProfile.accountName = profile.EmployeeProfile.Details.JobInformation.accountName;
                MyProfile.seatLocation = profile.EmployeeProfile.Details.JobInformation.seatLocation;
                MyProfile.type = profile.EmployeeProfile.Details.JobInformation.type;
                try
                {
                    // Only the text before the first 'T' is kept, so a value with 'T' at index 10
                    // is cut to its first 10 characters. A value without 'T' is stored unchanged,
                    // and any exception here leaves the previous hiredDate in place.
                    if (profile.EmployeeProfile.Details.JobInformation.hiredDate.Contains("T"))
                    {
                        MyProfile.hiredDate = profile.EmployeeProfile.Details.JobInformation.hiredDate.Substring(0,
                            profile.EmployeeProfile.Details.JobInformation.hiredDate.IndexOf('T'));
                    }
                    else
                    {
                        MyProfile.hiredDate = profile.EmployeeProfile.Details.JobInformation.hiredDate;
                    }
                  }
                catch (Exception ex)
                {
                            }

                MyProfile.locationCountry = profile.EmployeeProfile.Details.JobInformation.locationCountry;
                MyProfile.Gender = profile.EmployeeProfile.Details.PersonalInformation.Gender;
                MyProfile.maritalStatus = profile.EmployeeProfile.Details.PersonalInformation.maritalStatus;
                MyProfile.AssignmentCategory = profile.EmployeeProfile.Details.JobInformation.AssignmentCategory;
                MyProfile.personType = profile.EmployeeProfile.Details.JobInformation.personType;
            }
            else
            {
                // An incomplete profile resets the user's name, id and most profile fields to
                // empty strings.
                User.Name = "";
                User.Id = "";
                User.Image = "";
                // The default image replaces the placeholder, both as Base64 text and as a decoded
                // ImageSource.
                User.ImageStream = CommonSettings.anonymousImage;
                User.Image = ImageSource.FromStream(() => new MemoryStream(System.Convert.FromBase64String(CommonSettings.anonymousImage)));
                MyProfile.AssignmentCategory = "";
                MyProfile.personType = "";
                MyProfile.birthDate = "";
                MyProfile.supervisorId = "";
                MyProfile.supervisorName = "";
                MyProfile.personalPhoneNumber = "";
                MyProfile.businessPhoneNumber = "";
                MyProfile.currentLocation = "";
                MyProfile.businessUnit = "";
                MyProfile.designation = "";
                MyProfile.accountId = "";
                MyProfile.email = "";
                MyProfile.departmentName = "";
                MyProfile.Supervisor = "";
                MyProfile.nonOblelinExperience = "";
                MyProfile.oblelinExperience = "";
                MyProfile.projectName = "";
                MyProfile.accountName = "";
                MyProfile.hiredDate = "";
                MyProfile.type = "";
                MyProfile.locationCountry = "";
                MyProfile.Gender = "";
                MyProfile.maritalStatus = "";
            }
        }
        /// <summary>
        /// isMessage shows a failure alert and sends a log entry, while isTest shows a success
        /// alert.
        /// </summary>
        public static async Task<List<EmpDetail>> SyncEmpBasicInfo(bool isMessage=false,bool isTest = false)
		{

            var employeeInfoURI = Config.GetEmpBasicInfoUrl;
            var message = new System.Text.StringBuilder();
            // The user id is appended to the query as it is.
            string reqUrl = "?empId=" + Config.UserId;
            var response = await Services.ServiceProvider.GetHttpService().GetAsync<EmployeeBasicInfoResp>(reqUrl, employeeInfoURI, message, true, true);
            // Success needs the exact response type plus non-null employeeBasicInfo and
            // empDetails; anything else falls through to the failure path.
            if (response != null && response.GetType() == typeof(EmployeeBasicInfoResp) && response.employeeBasicInfo != null && response.employeeBasicInfo.empDetails != null)
            {
                // The stored list is the same one that is returned below.
                Config.EmpBasicDetailsItems = response.employeeBasicInfo.empDetails;
                if (isTest)
                {
                    await App.Current.MainPage.DisplayAlert("Alert", "Employee basic information Updated", "Ok");
                }
                return Config.EmpBasicDetailsItems;
            }
            if (isMessage)
            {
                await App.Current.MainPage.DisplayAlert("Alert", "Employee basic information service is down, Please try again later", "Ok");

                // Logging runs in a background task that is not awaited, so the method returns the
                // empty list without waiting. Exceptions inside it are caught and written to the
                // local log.
                Task.Run(() =>
                {
                    try
                    { 
                        // The message builder that was passed to GetAsync is sent in both JsonFile
                        // and ServiceResult.
                        Services.LogInformation logInformation = new Services.LogInformation
                        {
                            EmpId = Config.UserId,
                            JsonFile = (Config.UserId + "  " + message),
                            Title = "Basic info service",
                            DateInfo = DateTime.UtcNow.ToLocalTime().ToString(),
                            Account = "",
                            AppVersion = Config.GetVersion,
                            DeviceName = "",
                            DeviceVersion = "",
                            ServiceResult = (message).ToString(),
                        };
                        var logInfo = logInformation;
                        string reqLog = Config.LogUrl;
                        // The post is not awaited, so the local log line is written right after
                        // the post is started.
                        Services.ServiceProvider.GetHttpService().PostAsync<Models.TimeSheetModel.ResponseMessage>(System.Net.Http.HttpMethod.Post, Common.Serialise(logInfo), reqLog, message, true, true);
                        DependencyService.Get<Services.IJalveToLogService>().LogWriteText("Employee basic info service is null :" + (message).ToString(), "UserTask");
                    }
                    catch (Exception ex)
                    {
                        DependencyService.Get<Services.IJalveToLogService>().LogWriteText("Employee basic info service is null :"+ex.Message, "UserTask");
                    }
                });
            }
            // A failure replaces any earlier cached details with an empty list, so callers get an
            // empty list and not null.
            var emptyDetails = new List<EmpDetail>();
            Config.EmpBasicDetailsItems = emptyDetails;
            return emptyDetails;
        }
        public static async Task GetNewsNoonTitle()
        {
            // Any exception from the request or from a title handler is written to the console and
            // not rethrown.
            try
            {
                var newsAtNoonURL = Config.GetNewsNoonTitle;
                string reqUrl = "";
                var message = new System.Text.StringBuilder();
                var response = await Services.ServiceProvider.GetHttpService().GetAsync<Models.NewsAtNoon.NewsNoonTitle>(reqUrl, newsAtNoonURL, message, true, true);
                // This is an exact type check, and on success both titles change before the event
                // fires.
                if (response != null && response.GetType() == typeof(Models.NewsAtNoon.NewsNoonTitle))
                {
                    StringResource.AppTitle = response.AppTitle;
                    StringResource.PageTitle_Discover = response.PageTitle;
                    // The null check skips raising the event when no handler is attached.
                    if (UpdateNNTitle != null)
                    {
                        UpdateNNTitle();
                    }
                }
            }
            catch (Exception ex)
            { System.Console.WriteLine(ex.Message); }
        }

        /// <summary>
        /// Logs a visit of the home screen (the apps list), as the home tiles page does.
        /// </summary>
        public static Task AddLog()
        {
            // Only fixed strings are passed. The call is not awaited, and a completed task is
            // returned at once.
            Config.NewsNoonLog("U&OBLELIN_Home", "", "U&OBLELIN", "Category", "Page", "Version", "");
            return Task.CompletedTask;
        }

        /// <summary>
        /// This returns true when the app version is 5.9.4 or older. System.Version compares part
        /// by part, so 5.9.3 gives true and 5.10.0 gives false.
        /// </summary>
        static bool IsCheckVersion()
        {
            // A version string that System.Version cannot parse makes the constructor below throw.
            string strVersion = DependencyService.Get<Services.IAppVersion>().GetVersion();
            var minVersion = new System.Version("5.9.4");
            var currentVersion = new System.Version(strVersion);
            if (strVersion == "5.9.4" || minVersion > currentVersion)

                return true;

            if (minVersion.CompareTo(currentVersion) > 0)
                return true;
            return false;
        }
    }
}

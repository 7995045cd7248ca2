/*
 * Loads and saves an employee's competency data: the tracker record, skills, domains, visas, and
 * the skill catalogue used for suggestions. Loading goes through the GET helpers, which turn
 * failures into empty collections or a record carrying an ErrorMessage. Saving works in two steps:
 * GetDomainSkills, Getskills and GetVisa turn the rows marked IsNew into the service's request
 * shapes, then the Add, Delete, Update and Upload methods pass them to Send. Send only reports the
 * outcome through Message. Every network call sets OperationInProgress and clears it in finally.
 * Setting Empdetails rebuilds Emplocations, and setting iserror also refreshes DataStoreReachable.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.Tasks;

namespace JalveTo.ViewModels
{
    /// <summary>
    /// The competency corner: the employee's tracker record (experience, primary and secondary
    /// technology, preferences) with their skills, domains and visas. Each page of the corner makes
    /// its own instance and hands the lists on; new rows are marked IsNew and posted on save.
    /// </summary>
    public class CompetencyCornerViewModal : BaseViewModel
    {
        Employeedetials _empdetails;
        /// <summary>
        /// The collections start empty rather than null, so the IsNew selectors work even before
        /// anything has loaded.
        /// </summary>
        ObservableCollection<EmployeeSkills> _employeeSkills = new ObservableCollection<EmployeeSkills>();
        ObservableCollection<Domain> _domainList = new ObservableCollection<Domain>();
        ObservableCollection<VisaDetails> _visaList = new ObservableCollection<VisaDetails>();
        ObservableCollection<Locations> _emplocations = new ObservableCollection<Locations>();
        List<Skills> _skillSet = new List<Skills>();
        string _message;
        bool _iserror;
        bool _isCountNull;

        /// <summary>
        /// Sent as the record ID in UpdateEmptracker; a caller sets it.
        /// </summary>
        public int EmpID { get; set; }

        /// <summary>
        /// Setting the record also lists its preferred locations (";#" or comma separated) in Emplocations.
        /// </summary>
        public Employeedetials Empdetails
        {
            get => _empdetails;
            set
            {
                _empdetails = value;
                OnPropertyChanged(nameof(Empdetails));
                // Traced example: "Pune;#Chennai,Delhi" gives Pune, Chennai and Delhi. Empty
                // pieces are dropped, so "A;#;#B" gives A and B. Pieces are not trimmed, so "A, B"
                // gives "A" and " B". A null record or null locations gives an empty list.
                Emplocations = new ObservableCollection<Locations>((value?.Preferred_locations ?? "")
                    .Split(new[] { ";#", "," }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(name => new Locations { LocationName = name }));
            }
        }

        public ObservableCollection<EmployeeSkills> EmployeeSkills
        {
            get => _employeeSkills;
            set { _employeeSkills = value; OnPropertyChanged(nameof(EmployeeSkills)); }
        }

        public ObservableCollection<Domain> DomainList
        {
            get => _domainList;
            set { _domainList = value; OnPropertyChanged(nameof(DomainList)); }
        }

        public ObservableCollection<VisaDetails> VisaList
        {
            get => _visaList;
            set { _visaList = value; OnPropertyChanged(nameof(VisaList)); }
        }

        public ObservableCollection<Locations> Emplocations
        {
            get => _emplocations;
            set { _emplocations = value; OnPropertyChanged(nameof(Emplocations)); }
        }

        /// <summary>
        /// The skills the add-skill page offers as the user types.
        /// </summary>
        public List<Skills> SkillSet
        {
            get => _skillSet;
            set { _skillSet = value; OnPropertyChanged(nameof(SkillSet)); }
        }

        public string Message
        {
            get => _message;
            set { _message = value; OnPropertyChanged(nameof(Message)); }
        }

        public bool iserror
        {
            get => _iserror;
            // DataStoreReachable is computed from iserror, so its change has to be raised here as
            // well or its bindings would go stale.
            set { _iserror = value; OnPropertyChanged(nameof(iserror)); OnPropertyChanged(nameof(DataStoreReachable)); }
        }

        /// <summary>
        /// The tracker record was read; otherwise the corner page shows its "Locked" banner.
        /// </summary>
        public bool DataStoreReachable => !iserror;

        public string NoPendingImage { get; } = CommonSettings.NoPendingRegImage;

        /// <summary>
        /// The visa types the add-visa page offers; "Other" lets the user type one.
        /// </summary>
        public List<string> VisaCategory { get; } = new List<string> { "H1B", "L1", "B1", "Other" };

        string _visaStatus;
        public string VisaStatus
        {
            get => _visaStatus;
            set { _visaStatus = value; OnPropertyChanged(nameof(VisaStatus)); }
        }

        public bool IsCountNull
        {
            get => _isCountNull;
            set { _isCountNull = value; OnPropertyChanged(nameof(IsCountNull)); }
        }

        /// <summary>
        /// The corner page loads the record on its first appearance, and again after a save.
        /// </summary>
        public bool isfirsttime { get; set; } = true;
        public bool issaved { get; set; }
        public bool isrefresh { get; set; }
        public bool isnew { get; set; }

        public DateTime Date { get; set; }
        public string pkrdate { get; set; }
        public string lastuseddate { get; set; }
        public string P_lastuseddate { get; set; }
        public string S_lastuseddate { get; set; }

        #region Loading

        /// <summary>
        /// The employee's tracker record; when there is none, a record whose ErrorMessage says why.
        /// </summary>
        public async Task<Employeedetials> GetEmployeeTracker(string userId)
        {
            OperationInProgress = true;
            try
            {
                var result = await ServiceProvider.GetHttpService().GetAsync<Employeedetials>("?empId=" + userId, Config.GetEmployeeTracker, new StringBuilder());
                // Both a null reply and an exception return a record rather than null. Callers
                // detect the failure by its ErrorMessage.
                return result ?? new Employeedetials { ErrorMessage = "Back-end service is not available. Please try again later." };
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "CompetencyCornerTracker", "");
                return new Employeedetials { ErrorMessage = "Back-end service is not available. Please try again later." };
            }
            finally
            {
                OperationInProgress = false;
            }
        }

        public async Task<ObservableCollection<EmployeeSkills>> GetEmployeeSkills(string userId)
        {
            // The helper returns null on failure, which becomes an empty collection here. The same
            // holds for domains, visas and the skill catalogue below.
            var result = await Get<EmployeeSkillSet>(Config.GetEmployeeskills, "?empId=" + userId);
            return new ObservableCollection<EmployeeSkills>(result?.skills ?? new List<EmployeeSkills>());
        }

        public async Task<ObservableCollection<Domain>> GetEmployeeDomain(string userId)
        {
            var result = await Get<EmployeeDoamin>(Config.GetEmployeeDomain, "?empId=" + userId);
            return new ObservableCollection<Domain>(result?.employeedomain ?? new List<Domain>());
        }

        public async Task<ObservableCollection<VisaDetails>> GetVisalist(string userId)
        {
            var result = await Get<VisaDetail>(Config.GetVisaList, "?empId=" + userId);
            return new ObservableCollection<VisaDetails>(result?.visaDetail ?? new List<VisaDetails>());
        }

        public async Task<List<Skills>> GetSkillData()
        {
            var result = await Get<SkillSet>(Config.GetSkillData, "");
            return result?.skills ?? new List<Skills>();
        }

        /// <summary>
        /// The shared GET used by every list loader. The query string goes first and the endpoint
        /// second, in the order GetAsync takes them.
        /// </summary>
        async Task<T> Get<T>(string url, string query)
        {
            OperationInProgress = true;
            try
            {
                return await ServiceProvider.GetHttpService().GetAsync<T>(query, url, new StringBuilder());
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "CompetencyCorner", "");
                // For the reference types loaded here, default(T) is null.
                return default(T);
            }
            finally
            {
                OperationInProgress = false;
            }
        }

        #endregion

        #region Saving

        /// <summary>
        /// The domains added on the device since the last save, as the service takes them.
        /// </summary>
        public List<AddDomain> GetDomainSkills()
        {
            // Only rows marked IsNew are sent, so rows already on the server are not added again.
            // LookupID is sent as a string.
            return DomainList.Where(d => d.IsNew).Select(d => new AddDomain
            {
                Title = d.Title,
                MonthsWorked = d.MonthsWorked,
                LookupID = d.LookupID.ToString(),
                ID = d.ID,
                EmpID = Config.UserId
            }).ToList();
        }

        public List<AddSkills> Getskills()
        {
            return EmployeeSkills.Where(s => s.IsNew).Select(s => new AddSkills
            {
                SkillName = s.SkillName,
                Proficiency = s.Proficiency,
                LastUsed = s.LastUsedDate,
                MonthsWorked = s.MonthsWorked,
                ID = s.ID,
                EmpID = Config.UserId
            }).ToList();
        }

        /// <summary>
        /// The visas added on the device since the last save; a visa goes in the domain form, with
        /// its status and validity.
        /// </summary>
        public List<AddDomain> GetVisa()
        {
            // Visas reuse the domain shape. Only Status, Validtill, LookupID, ID and EmpID are
            // filled; Title and MonthsWorked are left unset.
            return VisaList.Where(v => v.IsNew).Select(v => new AddDomain
            {
                Status = v.Status,
                Validtill = v.Validtill,
                LookupID = v.LookupID.ToString(),
                ID = v.ID,
                EmpID = Config.UserId
            }).ToList();
        }

        public Task AddEmpDomain(List<AddDomain> domains) => Send(HttpMethod.Post, domains, Config.AddDomain);

        public Task AddEmpSkills(List<AddSkills> skills) => Send(HttpMethod.Post, skills, Config.AddSkills);

        public Task AddEmpVisa(List<AddDomain> visas) => Send(HttpMethod.Post, visas, Config.AddVisa);

        /// <summary>
        /// The delete sends the ID twice: in the query string and as the serialised body.
        /// </summary>
        public Task DeleteSkill(int id) => Send(HttpMethod.Delete, id, Config.DeleteSkills + "?id=" + id);

        public Task DeleteDommain(int id) => Send(HttpMethod.Delete, id, Config.DeleteDomain + "?id=" + id);

        public Task DeleteVisa(int id) => Send(HttpMethod.Delete, id, Config.DeleteVisa + "?id=" + id);

        public Task UploadResume(string fileType, string base64, string date)
        {
            // The file name is built by plain concatenation, e.g. user "E1", date "d" and fileType
            // ".pdf" give "E1_d.pdf". Any dot must therefore come with fileType.
            return Send(HttpMethod.Post, new Resumeupload
            {
                EID = Config.UserId,
                UserName = User.Name,
                FileName = Config.UserId + "_" + date + fileType,
                FileType = fileType,
                Base64Data = base64,
                Date = date
            }, Config.UploadResume);
        }

        /// <summary>
        /// Saves the tracker record with what the details page holds; locations are joined with
        /// ";#".
        /// </summary>
        public Task UpdateEmptracker(string itExperience, string companyExperience, string certifications, string contact,
            string primaryArea, string primaryProficiency, string primaryMonths, string primaryLastUsed,
            string secondaryArea, string secondaryProficiency, string secondaryMonths, string secondaryLastUsed,
            string locations, string locationsOther, string preferredRole)
        {
            // ID is the EmpID number as text, while the record's EmpID field takes Config.UserId.
            // Locations arrive already joined, because this method does not join them.
            return Send(HttpMethod.Post, new Employeedetials
            {
                ID = EmpID.ToString(),
                EmpID = Config.UserId,
                Total_IT_experience = itExperience,
                Total_OBLELIN_experience = companyExperience,
                Certifications = certifications,
                Contact_Number = contact,
                Primary_Technology = primaryArea,
                Proficiency_Primary_Technology = primaryProficiency,
                Months_Worked_Primary_Technology = primaryMonths,
                LastUsed_Date_Primary_Technology = primaryLastUsed,
                SecondaryTechnology = secondaryArea,
                Proficiency_Secondary_Technology = secondaryProficiency,
                Months_Worked_Secondary_Technology = secondaryMonths,
                LastUsed_Date_Secondary_Technology = secondaryLastUsed,
                Preferred_locations = locations,
                Preferred_locations_other = locationsOther,
                Preferred_Role = preferredRole
            }, Config.UpdateEmpdata);
        }

        /// <summary>
        /// Sends one change; Message then holds what the service said, or why nothing was done.
        /// </summary>
        async Task Send(HttpMethod method, object content, string url)
        {
            // Send does not return whether it succeeded; callers must read Message after awaiting.
            OperationInProgress = true;
            try
            {
                var response = await ServiceProvider.GetHttpService().PostAsync<Response_Skill>(method, Common.Serialise(content), url, new StringBuilder());
                // The checks run in order: a null reply gives the unavailable text. Next, any
                // message from the service wins, whatever its flag says. Only without a message
                // does successflag choose between the saved and the try-again text.
                Message = response == null ? "Back-end service is not available. Please try again later."
                    : !string.IsNullOrEmpty(response.message) ? response.message
                    : response.successflag ? "Saved successfully" : "Sorry please try again later!";
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "CompetencyCornerSave", "");
                // An exception gives the same text as an unsuccessful reply that had no message.
                Message = "Sorry please try again later!";
            }
            finally
            {
                OperationInProgress = false;
            }
        }

        #endregion
    }
}

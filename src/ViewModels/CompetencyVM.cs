/*
 * Backs a competency-profile screen with bindable state for work-eligible countries, skills,
 * primary skills, certifications and roles, and sends the user's pending changes to a web service
 * in one request. Text bound to FilterText and RoleText waits 800 ms and then filters the full
 * CountryItems or RoleItems list locally. SearchText and PrimarySearchText wait 1200 ms and then
 * query a remote skill search, whose results set visibility flags and a list height. Edits collect
 * in the pending insert/delete collections, SkillAPIMaster and EMP_SKILL_MASTER;
 * SkillSetAddorDeleteorUpdateSubmit packs them into one mapping object and resets them only after
 * a successful save. Many methods raise and then lower the shared OperationInProgress flag, and
 * the constructor checks connectivity and starts loading a background image without waiting for
 * it. The fetch methods return data without storing it, so a caller must fill CountryItems and
 * RoleItems before the filters can run.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Plugin.SecureStorage;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.Tasks;
using Xamarin.Forms;

namespace JalveTo.ViewModels
{
    public class CompetencyVM : BaseViewModel
    {
        /// <summary>
        /// Screen identifier used as the key for the local and remote background image lookups, and
        /// as the secure-storage key that GetBackgroundImage reads.
        /// </summary>
        public const string ScreenID_for_bg = "111";

        /// <summary>
        /// Image name for the skill section; FetchSkillDataAsync sets it back to this same value
        /// after every non-primary search.
        /// </summary>
        private string dbSkillSource = "ic_action_arrow_up.png";
        private string parentSkillName;
        /// <summary>
        /// The rating is held as text and starts at "0".
        /// </summary>
        private string _rating = "0";
        private bool _IsNoCountry;
        private bool _IsAddCertification;
        /// <summary>
        /// Starts true, unlike the other flags, so IsSkillsDB1 reads true before any search has
        /// run; FetchSkillDataAsync always sets it together with IsSkillsDB.
        /// </summary>
        private bool _IsSkillsDB1 = true;
        private bool _IsSkillsDB;
        private bool _IsPrimarySkillsDB;
        private bool _IsPRSkills;
        private bool _Done;
        private bool _SpinnerMessage;
        private ObservableCollection<EMP_WORK_ELIGIBLE_COUNTRY> _CountryTempView = new ObservableCollection<EMP_WORK_ELIGIBLE_COUNTRY>();
        private ObservableCollection<Trn_Emp_Skill_Mapping> _SkillTempView = new ObservableCollection<Trn_Emp_Skill_Mapping>();
        private ObservableCollection<Emp_Skill_Master> _PSkillInsertDeleteView = new ObservableCollection<Emp_Skill_Master>();
        /// <summary>
        /// Pending skill-mapping changes; SkillSetAddorDeleteorUpdateSubmit copies them into the
        /// request and swaps in an empty collection after a successful save.
        /// </summary>
        private ObservableCollection<Trn_Emp_Skill_Mapping> _TempSkillInsertDeleteList = new ObservableCollection<Trn_Emp_Skill_Mapping>();
        private ObservableCollection<Trn_Emp_Skill_Mapping> _TempPSkillInsertDeleteList = new ObservableCollection<Trn_Emp_Skill_Mapping>();
        /// <summary>
        /// Backing field for CountryData, the possibly filtered sequence shown to the user.
        /// _countryItems holds the complete list that the filter works from.
        /// </summary>
        private IEnumerable<CountryData> _Country;
        private IEnumerable<Skill> _SkillListView;
        private IEnumerable<Skill> _PrimarySkillListView;
        /// <summary>
        /// Pending certification changes, sent with the next save and replaced by an empty
        /// collection after a successful one.
        /// </summary>
        private ObservableCollection<EMP_CERTIFICATIONS> _CertificationInsertDelete = new ObservableCollection<EMP_CERTIFICATIONS>();
        private ObservableCollection<EMP_CERTIFICATIONS> _CertificationList = new ObservableCollection<EMP_CERTIFICATIONS>();
        private IEnumerable<CountryData> _countryItems;
        private string _filterText;
        private bool _countryEnable = true;
        private int _countryHeight;
        private bool _IsCountry;
        private int _skillHeight;
        private int _CertificationHeight;
        private int _RSkillHeight;
        private int _RCSkillHeight;
        private bool _IsSkills;
        private bool _IsRelatedSkills;
        private bool _IsRelatedSkills1;
        private bool _IsRelatedSkills2;
        private bool isCategorySkills;
        private bool isCatgorySkills1;
        private ImageSource _background;
        private string _message;
        private string _errormessage;
        private int _DesigntionId;
        private bool _imageoperations;
        private bool _IsServiceDown;
        private bool _IsCertf;
        private bool _IsCertfDB;
        private bool _IsCertfDB1;
        private bool _IsMoreEnable;
        private bool _IsPrimaryMoreEnable;
        private bool _IsPrimarySkill;
        /// <summary>
        /// A public field rather than a property, so changing it raises no PropertyChanged.
        /// </summary>
        public bool IsNewApiSkill;
        private string _experience;
        /// <summary>
        /// Backing list for EMP_WORK_ELIGIBLE_COUNTRY; the save request takes its countries from
        /// tempEmpDeletInsertCountryList instead.
        /// </summary>
        private List<EMP_WORK_ELIGIBLE_COUNTRY> eMP_WORK_ELIGIBLE_COUNTRY = new List<EMP_WORK_ELIGIBLE_COUNTRY>();
        /// <summary>
        /// Pending country insert/delete records; SkillSetAddorDeleteorUpdateSubmit sends them and
        /// replaces the collection with a new empty one once the save succeeds.
        /// </summary>
        private ObservableCollection<EMP_WORK_ELIGIBLE_COUNTRY> tempEmpDeletInsertCountryList = new ObservableCollection<EMP_WORK_ELIGIBLE_COUNTRY>();
        private List<SKILL_API_MASTER> skillAPIMaster = new List<SKILL_API_MASTER>();
        private List<Trn_Emp_Skill_Mapping> _TRN_EMP_SKILL_MAPPING = new List<Trn_Emp_Skill_Mapping>();
        /// <summary>
        /// Public and initialised to a new instance, so it stays non-null until null is assigned
        /// through this field or the property. Writing the field directly skips the change
        /// notification.
        /// </summary>
        public Emp_Skill_Master eMP_SKILL_MASTER = new Emp_Skill_Master();
        /// <summary>
        /// Last skill search result. The primary and non-primary searches share it, so whichever
        /// search finishes last overwrites it.
        /// </summary>
        private List<Skill> skillresponse;
        private string _psearchText;
        private string _searchText;
        private string _crtfText;
        private bool _IsRole;
        private IEnumerable<BANDDESIGNATION> _roles;
        private IEnumerable<BANDDESIGNATION> _rolesitems;
        private string _roleText;
        /// <summary>
        /// Pending designation-mapping records for roles, sent with the save request and reset
        /// after a successful save.
        /// </summary>
        private ObservableCollection<EMP_DESIGNATION_MAPPING> tempEmpDeletInsertRole = new ObservableCollection<EMP_DESIGNATION_MAPPING>();

        /// <summary>
        /// Each property of this shape stores the value and raises PropertyChanged only when !=
        /// reports a difference. Strings compare by content, bools and ints by value, and
        /// collections and sequences by reference, so refilling an existing collection in place
        /// raises no change for the property itself.
        /// </summary>
        public string DbSkillSource
        {
            get { return dbSkillSource; }
            set
            {
                if (dbSkillSource != value)
                {
                    dbSkillSource = value;
                    OnPropertyChanged("DbSkillSource");
                }
            }
        }

        public string ParentSkillName
        {
            get { return parentSkillName; }
            set
            {
                if (parentSkillName != value)
                {
                    parentSkillName = value;
                    OnPropertyChanged("ParentSkillName");
                }
            }
        }

        public string Rating
        {
            get { return _rating; }
            set
            {
                if (_rating != value)
                {
                    _rating = value;
                    OnPropertyChanged("Rating");
                }
            }
        }

        /// <summary>
        /// Raised by the country filter when the text matches no country, or when CountryData was
        /// still null as the filter was cleared; lowered whenever a list is shown.
        /// </summary>
        public bool IsNoCountry
        {
            get { return _IsNoCountry; }
            set
            {
                if (_IsNoCountry != value)
                {
                    _IsNoCountry = value;
                    OnPropertyChanged("IsNoCountry");
                }
            }
        }

        /// <summary>
        /// Raised by AddCertification whenever non-empty certification text arrives.
        /// </summary>
        public bool IsAddCertification
        {
            get { return _IsAddCertification; }
            set
            {
                if (_IsAddCertification != value)
                {
                    _IsAddCertification = value;
                    OnPropertyChanged("IsAddCertification");
                }
            }
        }

        public bool IsSkillsDB1
        {
            get { return _IsSkillsDB1; }
            set
            {
                if (_IsSkillsDB1 != value)
                {
                    _IsSkillsDB1 = value;
                    OnPropertyChanged("IsSkillsDB1");
                }
            }
        }

        /// <summary>
        /// Set by FetchSkillDataAsync: false when a non-primary search returned skills, and true
        /// when it returned none or the text was cleared.
        /// </summary>
        public bool IsSkillsDB
        {
            get { return _IsSkillsDB; }
            set
            {
                if (_IsSkillsDB != value)
                {
                    _IsSkillsDB = value;
                    OnPropertyChanged("IsSkillsDB");
                }
            }
        }

        /// <summary>
        /// Primary-search counterpart: false after a primary search returns, whether or not it
        /// found anything, and true when the primary text is cleared.
        /// </summary>
        public bool IsPrimarySkillsDB
        {
            get { return _IsPrimarySkillsDB; }
            set
            {
                if (_IsPrimarySkillsDB != value)
                {
                    _IsPrimarySkillsDB = value;
                    OnPropertyChanged("IsPrimarySkillsDB");
                }
            }
        }

        /// <summary>
        /// True only while the latest primary search has at least one result.
        /// </summary>
        public bool IsPRSkills
        {
            get { return _IsPRSkills; }
            set
            {
                if (_IsPRSkills != value)
                {
                    _IsPRSkills = value;
                    OnPropertyChanged("IsPRSkills");
                }
            }
        }

        /// <summary>
        /// Set true after every save attempt, whether it succeeds or fails. Nothing in this class
        /// sets it back to false, so a second save raises no Done change unless a caller resets it
        /// first.
        /// </summary>
        public bool Done
        {
            get { return _Done; }
            set
            {
                if (_Done != value)
                {
                    _Done = value;
                    OnPropertyChanged("Done");
                }
            }
        }

        /// <summary>
        /// Raised only while SkillSetAddorDeleteorUpdateSubmit waits for its POST, alongside
        /// OperationInProgress.
        /// </summary>
        public bool SpinnerMessage
        {
            get { return _SpinnerMessage; }
            set
            {
                if (_SpinnerMessage != value)
                {
                    _SpinnerMessage = value;
                    OnPropertyChanged("SpinnerMessage");
                }
            }
        }

        public ObservableCollection<EMP_WORK_ELIGIBLE_COUNTRY> CountryTempView
        {
            get { return _CountryTempView; }
            set
            {
                if (_CountryTempView != value)
                {
                    _CountryTempView = value;
                    OnPropertyChanged("CountryTempView");
                }
            }
        }

        public ObservableCollection<Trn_Emp_Skill_Mapping> SkillTempView
        {
            get { return _SkillTempView; }
            set
            {
                if (_SkillTempView != value)
                {
                    _SkillTempView = value;
                    OnPropertyChanged("SkillTempView");
                }
            }
        }

        public ObservableCollection<Emp_Skill_Master> PSkillInsertDeleteView
        {
            get { return _PSkillInsertDeleteView; }
            set
            {
                if (_PSkillInsertDeleteView != value)
                {
                    _PSkillInsertDeleteView = value;
                    OnPropertyChanged("PSkillInsertDeleteView");
                }
            }
        }

        public ObservableCollection<Trn_Emp_Skill_Mapping> TempSkillInsertDeleteList
        {
            get { return _TempSkillInsertDeleteList; }
            set
            {
                if (_TempSkillInsertDeleteList != value)
                {
                    _TempSkillInsertDeleteList = value;
                    OnPropertyChanged("TempSkillInsertDeleteList");
                }
            }
        }

        public ObservableCollection<Trn_Emp_Skill_Mapping> TempPSkillInsertDeleteList
        {
            get { return _TempPSkillInsertDeleteList; }
            set
            {
                if (_TempPSkillInsertDeleteList != value)
                {
                    _TempPSkillInsertDeleteList = value;
                    OnPropertyChanged("TempPSkillInsertDeleteList");
                }
            }
        }

        /// <summary>
        /// The sequence shown to the user. The country filter replaces it with a lazy Where query
        /// over CountryItems, which is re-evaluated each time it is enumerated.
        /// </summary>
        public IEnumerable<CountryData> CountryData
        {
            get { return _Country; }
            set
            {
                if (_Country != value)
                {
                    _Country = value;
                    OnPropertyChanged("CountryData");
                }
            }
        }

        /// <summary>
        /// Replaced by the latest non-empty non-primary search results; a search that finds nothing
        /// leaves the old results in place.
        /// </summary>
        public IEnumerable<Skill> SkillListView
        {
            get { return _SkillListView; }
            set
            {
                if (_SkillListView != value)
                {
                    _SkillListView = value;
                    OnPropertyChanged("SkillListView");
                }
            }
        }

        /// <summary>
        /// Replaced by the latest non-empty primary search results; an empty result leaves it
        /// unchanged.
        /// </summary>
        public IEnumerable<Skill> PrimarySkillListView
        {
            get { return _PrimarySkillListView; }
            set
            {
                if (_PrimarySkillListView != value)
                {
                    _PrimarySkillListView = value;
                    OnPropertyChanged("PrimarySkillListView");
                }
            }
        }

        public ObservableCollection<EMP_CERTIFICATIONS> CertificationInsertDelete
        {
            get { return _CertificationInsertDelete; }
            set
            {
                if (_CertificationInsertDelete != value)
                {
                    _CertificationInsertDelete = value;
                    OnPropertyChanged("CertificationInsertDelete");
                }
            }
        }

        public ObservableCollection<EMP_CERTIFICATIONS> CertificationList
        {
            get { return _CertificationList; }
            set
            {
                if (_CertificationList != value)
                {
                    _CertificationList = value;
                    OnPropertyChanged("CertificationList");
                }
            }
        }

        /// <summary>
        /// Full country list that both filter branches read from. It must be set before FilterText
        /// changes, because the filter enumerates it without a null check.
        /// </summary>
        public IEnumerable<CountryData> CountryItems
        {
            get { return _countryItems; }
            set
            {
                if (_countryItems != value)
                {
                    _countryItems = value;
                    OnPropertyChanged("CountryItems");
                }
            }
        }

        /// <summary>
        /// There is no equality check, so every assignment, even of the same text, starts a new
        /// delayed search. AsyncRunner.Run does not wait, so the setter returns at once.
        /// </summary>
        public string FilterText
        {
            get { return _filterText; }
            set
            {
                _filterText = value;
                AsyncRunner.Run(SearchWithDelayAsync(_filterText));
            }
        }

        /// <summary>
        /// Debounces typing. A non-empty text waits 800 ms and then proceeds only if FilterText
        /// still holds that text. Typing "i", "in", "ind" within 800 ms starts three waits, but
        /// only the one for "ind" finds its text unchanged and filters. An empty text skips the
        /// wait and raises OperationInProgress at once, so the full list is restored immediately.
        /// </summary>
        private async Task SearchWithDelayAsync(string filterText)
        {
            if (!string.IsNullOrEmpty(filterText))
            {
                await Task.Delay(800);
                if (filterText != _filterText)
                {
                    return;
                }
            }
            else
            {
                OperationInProgress = true;
            }
            // FetchDataAsync starts its own task and returns, so this method completes before the
            // filter has run.
            FetchDataAsync(filterText);
        }

        /// <summary>
        /// Non-empty text filters the full CountryItems list, not the current CountryData. An empty
        /// text restores the full CountryItems list.
        /// If nothing matches, CountryData is left as it was and only IsNoCountry is raised.
        /// </summary>
        private void FetchDataAsync(string filterText)
        {
            // Matching is case-insensitive because both the text and each COUNTRY_NAME are
            // lowered. Contains matches anywhere in a name, so "IN" finds "India" and also
            // "Spain".
            filterText = filterText.ToLower();
            if (!string.IsNullOrEmpty(filterText))
            {
                // Filtering runs on a thread-pool task, so CountryData and IsNoCountry change only
                // after this method has returned.
                Task.Run(() =>
                {
                    OperationInProgress = true;
                    // Where is deferred: this line only builds the query. The query runs in the
                    // ToList count below and again whenever CountryData is enumerated.
                    var filtered = CountryItems.Where(w => w.COUNTRY_NAME.ToLower().Contains(filterText));
                    if (filtered != null)
                    {
                        if (filtered.ToList().Count() > 0)
                        {
                            // Clearing to null first makes the setter raise two changes, so
                            // bindings see an empty source before the new results.
                            CountryData = null;
                            CountryData = filtered;
                            IsNoCountry = false;
                        }
                        else
                        {
                            IsNoCountry = true;
                        }
                    }
                    // OperationInProgress is lowered here whether or not a country matched.
                    OperationInProgress = false;
                });
                return;
            }
            // Empty text restores the full list only if CountryData already has a value. If
            // CountryData was never set, IsNoCountry is raised and CountryData stays null.
            Task.Run(() =>
            {
                if (CountryData != null)
                {
                    CountryData = CountryItems;
                    IsNoCountry = false;
                }
                else
                {
                    IsNoCountry = true;
                }
                // Lowers the flag that SearchWithDelayAsync raised before calling here with empty
                // text.
                OperationInProgress = false;
            });
        }

        public bool CountryTxtEnable
        {
            get { return _countryEnable; }
            set
            {
                if (_countryEnable != value)
                {
                    _countryEnable = value;
                    OnPropertyChanged("CountryTxtEnable");
                }
            }
        }

        public int CountryHeight
        {
            get { return _countryHeight; }
            set
            {
                if (_countryHeight != value)
                {
                    _countryHeight = value;
                    OnPropertyChanged("CountryHeight");
                }
            }
        }

        public bool IsCountry
        {
            get { return _IsCountry; }
            set
            {
                if (_IsCountry != value)
                {
                    _IsCountry = value;
                    OnPropertyChanged("IsCountry");
                }
            }
        }

        public int SkillHeight
        {
            get { return _skillHeight; }
            set
            {
                if (_skillHeight != value)
                {
                    _skillHeight = value;
                    OnPropertyChanged("SkillHeight");
                }
            }
        }

        public int CertificationHeight
        {
            get { return _CertificationHeight; }
            set
            {
                if (_CertificationHeight != value)
                {
                    _CertificationHeight = value;
                    OnPropertyChanged("CertificationHeight");
                }
            }
        }

        /// <summary>
        /// Height for the skill result list. Both the primary and the non-primary search write it
        /// from their result count.
        /// </summary>
        public int RSkillHeight
        {
            get { return _RSkillHeight; }
            set
            {
                if (_RSkillHeight != value)
                {
                    _RSkillHeight = value;
                    OnPropertyChanged("RSkillHeight");
                }
            }
        }

        public int RCSkillHeight
        {
            get { return _RCSkillHeight; }
            set
            {
                if (_RCSkillHeight != value)
                {
                    _RCSkillHeight = value;
                    OnPropertyChanged("RCSkillHeight");
                }
            }
        }

        public bool IsSkills
        {
            get { return _IsSkills; }
            set
            {
                if (_IsSkills != value)
                {
                    _IsSkills = value;
                    OnPropertyChanged("IsSkills");
                }
            }
        }

        public bool IsRelatedSkills
        {
            get { return _IsRelatedSkills; }
            set
            {
                if (_IsRelatedSkills != value)
                {
                    _IsRelatedSkills = value;
                    OnPropertyChanged("IsRelatedSkills");
                }
            }
        }

        public bool IsRelatedSkills1
        {
            get { return _IsRelatedSkills1; }
            set
            {
                if (_IsRelatedSkills1 != value)
                {
                    _IsRelatedSkills1 = value;
                    OnPropertyChanged("IsRelatedSkills1");
                }
            }
        }

        public bool IsRelatedSkills2
        {
            get { return _IsRelatedSkills2; }
            set
            {
                if (_IsRelatedSkills2 != value)
                {
                    _IsRelatedSkills2 = value;
                    OnPropertyChanged("IsRelatedSkills2");
                }
            }
        }

        public bool IsCategorySkills
        {
            get { return isCategorySkills; }
            set
            {
                if (isCategorySkills != value)
                {
                    isCategorySkills = value;
                    OnPropertyChanged("IsCategorySkills");
                }
            }
        }

        public bool IsCatgorySkills1
        {
            get { return isCatgorySkills1; }
            set
            {
                if (isCatgorySkills1 != value)
                {
                    isCatgorySkills1 = value;
                    OnPropertyChanged("IsCatgorySkills1");
                }
            }
        }

        /// <summary>
        /// Set by SetImages: first from a locally stored file, then from the fetched image.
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

        /// <summary>
        /// Status text written by the save and by the resume upload.
        /// </summary>
        public string Message
        {
            get { return _message; }
            set
            {
                if (_message != value)
                {
                    _message = value;
                    OnPropertyChanged("Message");
                }
            }
        }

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

        public int DesigntionId
        {
            get { return _DesigntionId; }
            set
            {
                if (_DesigntionId != value)
                {
                    _DesigntionId = value;
                    OnPropertyChanged("DesigntionId");
                }
            }
        }

        /// <summary>
        /// Raised by GetBackgroundImage only when no value is stored under the screen id, so it is
        /// shown only during a first download.
        /// </summary>
        public bool ImageOperationInProgress
        {
            get { return _imageoperations; }
            set
            {
                if (_imageoperations != value)
                {
                    _imageoperations = value;
                    OnPropertyChanged("ImageOperationInProgress");
                }
            }
        }

        public bool IsServiceDown
        {
            get { return _IsServiceDown; }
            set
            {
                if (_IsServiceDown != value)
                {
                    _IsServiceDown = value;
                    OnPropertyChanged("IsServiceDown");
                }
            }
        }

        public bool IsCertf
        {
            get { return _IsCertf; }
            set
            {
                if (_IsCertf != value)
                {
                    _IsCertf = value;
                    OnPropertyChanged("IsCertf");
                }
            }
        }

        public bool IsCertfDB
        {
            get { return _IsCertfDB; }
            set
            {
                if (_IsCertfDB != value)
                {
                    _IsCertfDB = value;
                    OnPropertyChanged("IsCertfDB");
                }
            }
        }

        public bool IsCertfDB1
        {
            get { return _IsCertfDB1; }
            set
            {
                if (_IsCertfDB1 != value)
                {
                    _IsCertfDB1 = value;
                    OnPropertyChanged("IsCertfDB1");
                }
            }
        }

        public bool IsMoreEnable
        {
            get { return _IsMoreEnable; }
            set
            {
                if (_IsMoreEnable != value)
                {
                    _IsMoreEnable = value;
                    OnPropertyChanged("IsMoreEnable");
                }
            }
        }

        public bool IsPrimaryMoreEnable
        {
            get { return _IsPrimaryMoreEnable; }
            set
            {
                if (_IsPrimaryMoreEnable != value)
                {
                    _IsPrimaryMoreEnable = value;
                    OnPropertyChanged("IsPrimaryMoreEnable");
                }
            }
        }

        public bool IsPrimarySkill
        {
            get { return _IsPrimarySkill; }
            set
            {
                if (_IsPrimarySkill != value)
                {
                    _IsPrimarySkill = value;
                    OnPropertyChanged("IsPrimarySkill");
                }
            }
        }

        public string Experience
        {
            get { return _experience; }
            set
            {
                if (_experience != value)
                {
                    _experience = value;
                    OnPropertyChanged("Experience");
                }
            }
        }

        public List<EMP_WORK_ELIGIBLE_COUNTRY> EMP_WORK_ELIGIBLE_COUNTRY
        {
            get { return eMP_WORK_ELIGIBLE_COUNTRY; }
            set
            {
                if (eMP_WORK_ELIGIBLE_COUNTRY != value)
                {
                    eMP_WORK_ELIGIBLE_COUNTRY = value;
                    OnPropertyChanged("EMP_WORK_ELIGIBLE_COUNTRY");
                }
            }
        }

        public ObservableCollection<EMP_WORK_ELIGIBLE_COUNTRY> TempEmpDeletInsertCountryList
        {
            get { return tempEmpDeletInsertCountryList; }
            set
            {
                if (tempEmpDeletInsertCountryList != value)
                {
                    tempEmpDeletInsertCountryList = value;
                    OnPropertyChanged("TempEmpDeletInsertCountryList");
                }
            }
        }

        /// <summary>
        /// Goes into the save request as this same List instance, not a copy. It is replaced by a
        /// new empty list after a successful save.
        /// </summary>
        public List<SKILL_API_MASTER> SkillAPIMaster
        {
            get { return skillAPIMaster; }
            set
            {
                if (skillAPIMaster != value)
                {
                    skillAPIMaster = value;
                    OnPropertyChanged("SkillAPIMaster");
                }
            }
        }

        public List<Trn_Emp_Skill_Mapping> TRN_EMP_SKILL_MAPPING
        {
            get { return _TRN_EMP_SKILL_MAPPING; }
            set
            {
                if (_TRN_EMP_SKILL_MAPPING != value)
                {
                    _TRN_EMP_SKILL_MAPPING = value;
                    OnPropertyChanged("TRN_EMP_SKILL_MAPPING");
                }
            }
        }

        /// <summary>
        /// Holds the employee master record. The save writes location, country, zip, experience,
        /// document link and social URLs onto this object in place before sending it.
        /// </summary>
        public Emp_Skill_Master EMP_SKILL_MASTER
        {
            get { return eMP_SKILL_MASTER; }
            set
            {
                if (eMP_SKILL_MASTER != value)
                {
                    eMP_SKILL_MASTER = value;
                    OnPropertyChanged("EMP_SKILL_MASTER");
                }
            }
        }

        /// <summary>
        /// The connectivity check runs first, so NoInternet and MainView are set as soon as the
        /// object exists. SetImages is async void, so the constructor returns before any background
        /// image is loaded.
        /// </summary>
        public CompetencyVM()
        {
            IsNetworkReachable();
            SetImages();
        }

        /// <summary>
        /// Asks the platform IDeviceState service, resolved as a global instance, whether the
        /// network is reachable. The two view flags are always set to opposite values.
        /// </summary>
        private void IsNetworkReachable()
        {
            if (!DependencyService.Get<IDeviceState>(DependencyFetchTarget.GlobalInstance).isNetworkReachable(false))
            {
                NoInternet = true;
                MainView = false;
                return;
            }
            NoInternet = false;
            MainView = true;
        }

        /// <summary>
        /// Fetches the country list but does not store it, so a caller assigns the result to
        /// CountryItems. A null response or any exception yields an empty list, so a failure looks
        /// the same as having no countries. The finally block lowers OperationInProgress in every
        /// case.
        /// </summary>
        public async Task<List<CountryData>> GetCountryList()
        {
            try
            {
                OperationInProgress = true;
                string url = Config.GetContryNamesUrl;
                string query = "";
                StringBuilder builder = new StringBuilder();
                var result = await ServiceProvider.GetHttpService().GetAsync<CountryDataList>(query, url, builder, true, true, false, false);
                if (result != null)
                {
                    // COUNTRY_DATA is returned unchecked, so the result can be null even when the
                    // response itself is not.
                    return result.COUNTRY_DATA;
                }
                return new List<CountryData>();
            }
            catch (Exception)
            {
                return new List<CountryData>();
            }
            finally
            {
                OperationInProgress = false;
            }
        }

        /// <summary>
        /// Requests the basic data for the user in Config.UserId. A null result or any exception
        /// gives a new empty EmployeeDataList, so this never returns null.
        /// </summary>
        public async Task<EmployeeDataList> GetEmployeeData()
        {
            try
            {
                OperationInProgress = true;
                string url = Config.GetEmpBasicDataUrl;
                // The user id is appended to the query unencoded.
                string query = "?userId=" + Config.UserId;
                StringBuilder builder = new StringBuilder();
                var result = await ServiceProvider.GetHttpService().GetAsync<EmployeeDataList>(query, url, builder, true, true, false, false);
                if (result != null)
                {
                    return result;
                }
                return new EmployeeDataList();
            }
            catch (Exception)
            {
                return new EmployeeDataList();
            }
            finally
            {
                OperationInProgress = false;
            }
        }

        /// <summary>
        /// Requests the skill set for Config.UserId. Like the other getters, it turns a null
        /// response or an exception into an empty result and always lowers OperationInProgress.
        /// </summary>
        public async Task<EMP_Skill_Mster_MappingList> GetEmpSkillInformation(string empId = "")
        {
            try
            {
                OperationInProgress = true;
                string url = Config.GetEmpSkillSetUrl;
                string query = "?empId=" + Config.UserId;
                StringBuilder builder = new StringBuilder();
                var result = await ServiceProvider.GetHttpService().GetAsync<EMP_Skill_Mster_MappingList>(query, url, builder, true, true, false, false);
                if (result != null)
                {
                    return result;
                }
                return new EMP_Skill_Mster_MappingList();
            }
            catch (Exception)
            {
                return new EMP_Skill_Mster_MappingList();
            }
            finally
            {
                OperationInProgress = false;
            }
        }

        /// <summary>
        /// Saves every pending change in one POST: the master record, skill mappings, countries,
        /// skill API entries, certifications and designation mappings. It returns true only when
        /// the service replies with successflag set; any exception from the call is swallowed and
        /// counts as a failure. Message and Done report the outcome on both paths.
        /// </summary>
        public async Task<bool> SkillSetAddorDeleteorUpdateSubmit(string Location, string Zip, string CountryEntered, float Experience, string DOC_LINK, string FBUrl, string TwitterUrl, string LinkedlnUrl, string instaurl)
        {
            // Both flags are lowered after the POST on both outcomes, because the call sits in its
            // own try.
            OperationInProgress = true;
            SpinnerMessage = true;
            EMP_Skill_Mster_MappingList mapping = new EMP_Skill_Mster_MappingList();
            // EMP_SKILL_MASTER starts as a new instance (it holds the primary skill), so the values
            // passed in are set on it; the values built below are used only when it is null.
            if (EMP_SKILL_MASTER != null)
            {
                // These fields are overwritten on the shared object, so they remain in
                // EMP_SKILL_MASTER after the call whether or not the save succeeds.
                EMP_SKILL_MASTER.EMP_CURRENT_LOC = Location;
                EMP_SKILL_MASTER.EMP_COUNTRY = CountryEntered;
                EMP_SKILL_MASTER.EMP_ZIP = Zip;
                EMP_SKILL_MASTER.EMP_TOT_EXP = Experience;
                EMP_SKILL_MASTER.EMP_DOC_LINK = DOC_LINK;
                EMP_SKILL_MASTER.FACEBOOK_URL = FBUrl;
                EMP_SKILL_MASTER.TWITTER_URL = TwitterUrl;
                EMP_SKILL_MASTER.LINKEDIN_URL = LinkedlnUrl;
                EMP_SKILL_MASTER.INSTAGRAM_URL = instaurl;
                mapping.EMP_SKILL_MASTER = new List<Emp_Skill_Master>() { EMP_SKILL_MASTER };
            }
            else
            {
                // Only this fallback stamps EMP_ID, LOAD_TS and UPD_TS. The other branch leaves
                // those values as they were on the existing object.
                List<Emp_Skill_Master> masters = new List<Emp_Skill_Master>();
                masters.Add(new Emp_Skill_Master()
                {
                    EMP_ID = Config.UserId,
                    EMP_CURRENT_LOC = Location,
                    EMP_COUNTRY = CountryEntered,
                    EMP_ZIP = Zip,
                    EMP_TOT_EXP = Experience,
                    EMP_DOC_LINK = DOC_LINK,
                    FACEBOOK_URL = FBUrl,
                    TWITTER_URL = TwitterUrl,
                    LINKEDIN_URL = LinkedlnUrl,
                    INSTAGRAM_URL = instaurl,
                    LOAD_TS = DateTime.Now,
                    UPD_TS = DateTime.Now
                });
                mapping.EMP_SKILL_MASTER = masters;
            }
            // Each pending ObservableCollection is snapshotted with ToList, and a null one becomes
            // an empty list. The request therefore always carries all five change lists.
            if (TempSkillInsertDeleteList != null)
            {
                mapping.TRN_EMP_SKILL_MAPPING = TempSkillInsertDeleteList.ToList();
            }
            else
            {
                mapping.TRN_EMP_SKILL_MAPPING = new List<Trn_Emp_Skill_Mapping>();
            }
            if (TempEmpDeletInsertCountryList != null)
            {
                mapping.EMP_WORK_ELIGIBLE_COUNTRY = TempEmpDeletInsertCountryList.ToList();
            }
            else
            {
                mapping.EMP_WORK_ELIGIBLE_COUNTRY = new List<EMP_WORK_ELIGIBLE_COUNTRY>();
            }
            if (SkillAPIMaster != null)
            {
                // Unlike the other lists, SkillAPIMaster is passed without copying.
                mapping.SKILL_API_MASTER = SkillAPIMaster;
            }
            else
            {
                mapping.SKILL_API_MASTER = new List<SKILL_API_MASTER>();
            }
            if (CertificationInsertDelete != null)
            {
                mapping.EMP_CERTIFICATIONS = CertificationInsertDelete.ToList();
            }
            else
            {
                mapping.EMP_CERTIFICATIONS = new List<EMP_CERTIFICATIONS>();
            }
            if (TempEmpDeletInsertRole != null)
            {
                mapping.EMP_DESIGNATION_MAPPING = TempEmpDeletInsertRole.ToList();
            }
            else
            {
                mapping.EMP_DESIGNATION_MAPPING = new List<EMP_DESIGNATION_MAPPING>();
            }
            StringBuilder builder = new StringBuilder();
            ResponseData response = null;
            try
            {
                // The mapping is serialised with Tasks.Common.Serialise and posted to
                // Config.InsertComptencySkillUrl.
                response = await ServiceProvider.GetHttpService().PostAsync<ResponseData>(HttpMethod.Post, Tasks.Common.Serialise(mapping), Config.InsertComptencySkillUrl, builder, true, true);
            }
            catch (Exception)
            {
            }
            OperationInProgress = false;
            SpinnerMessage = false;
            // Success requires a non-null ResponseData with successflag set. Only then are the
            // pending lists emptied, so a failed save keeps the user's edits for another try.
            // TempEmpDeletInsertRole is among the lists reset here.
            if (response != null && response.GetType() == typeof(ResponseData) && response.successflag)
            {
                TempEmpDeletInsertCountryList = new ObservableCollection<EMP_WORK_ELIGIBLE_COUNTRY>();
                TempSkillInsertDeleteList = new ObservableCollection<Trn_Emp_Skill_Mapping>();
                CertificationInsertDelete = new ObservableCollection<EMP_CERTIFICATIONS>();
                SkillAPIMaster = new List<SKILL_API_MASTER>();
                TempEmpDeletInsertRole = new ObservableCollection<EMP_DESIGNATION_MAPPING>();
                // Done is raised on both paths; only the Message text tells success from failure.
                Message = "Saved Successfully";
                Done = true;
                return true;
            }
            Message = "Please try again !";
            Done = true;
            return false;
        }

        /// <summary>
        /// Searches skills by keyword, appending the keyword to the query exactly as given;
        /// FetchSkillDataAsync lower-cases and URL-encodes it first. This never returns null: a
        /// null response, null skills or an exception all become an empty list.
        /// </summary>
        public async Task<List<Skill>> GetSkillsearch(string SkillKeyword)
        {
            try
            {
                OperationInProgress = true;
                string url = Config.GetSkillSearchUrl;
                string query = "?SkillName=" + SkillKeyword;
                StringBuilder builder = new StringBuilder();
                var result = await ServiceProvider.GetHttpService().GetAsync<SkillList>(query, url, builder, true, true, false, false);
                if (result != null && result.skills != null)
                {
                    return result.skills;
                }
                return new List<Skill>();
            }
            catch (Exception)
            {
                return new List<Skill>();
            }
            finally
            {
                OperationInProgress = false;
            }
        }

        /// <summary>
        /// Fetches skills related to skillId, which is appended to the query unencoded. A null
        /// response or an exception gives an empty RelatedSkillSearchList.
        /// </summary>
        public async Task<RelatedSkillSearchList> GetRelatedSkillsearch(string skillId)
        {
            try
            {
                OperationInProgress = true;
                string url = Config.GetSkillRelatedSearchUrl;
                string query = "?skillId=" + skillId;
                StringBuilder builder = new StringBuilder();
                var result = await ServiceProvider.GetHttpService().GetAsync<RelatedSkillSearchList>(query, url, builder, true, true, false, false);
                if (result != null)
                {
                    return result;
                }
                return new RelatedSkillSearchList();
            }
            catch (Exception)
            {
                return new RelatedSkillSearchList();
            }
            finally
            {
                OperationInProgress = false;
            }
        }

        /// <summary>
        /// Fetches category skills for skillId in the same way. A null response or an exception
        /// gives an empty RelatedCatogorySkillsList.
        /// </summary>
        public async Task<RelatedCatogorySkillsList> GetCategorySkillsearch(string skillId)
        {
            try
            {
                OperationInProgress = true;
                string url = Config.GetCategorySkillSearchUrl;
                string query = "?skillId=" + skillId;
                StringBuilder builder = new StringBuilder();
                var result = await ServiceProvider.GetHttpService().GetAsync<RelatedCatogorySkillsList>(query, url, builder, true, true, false, false);
                if (result != null)
                {
                    return result;
                }
                return new RelatedCatogorySkillsList();
            }
            catch (Exception)
            {
                return new RelatedCatogorySkillsList();
            }
            finally
            {
                OperationInProgress = false;
            }
        }

        /// <summary>
        /// The argument IsPrimarySkill = true is an assignment: it sets the IsPrimarySkill property
        /// and passes true. IsPrimarySkill therefore always reflects which search box was edited
        /// last.
        /// </summary>
        public string PrimarySearchText
        {
            get { return _psearchText; }
            set
            {
                _psearchText = value;
                AsyncRunner.Run(PrimarySkillSearchWithDelayAsync(_psearchText, IsPrimarySkill = true));
            }
        }

        /// <summary>
        /// Here the same kind of assignment sets IsPrimarySkill to false and passes false.
        /// </summary>
        public string SearchText
        {
            get { return _searchText; }
            set
            {
                _searchText = value;
                AsyncRunner.Run(SkillSearchWithDelayAsync(_searchText, IsPrimarySkill = false));
            }
        }

        /// <summary>
        /// Same debounce as the country filter, but with 1200 ms and checked against _searchText.
        /// Typing "java" in under 1200 ms leaves only the call for "java" alive; the earlier calls
        /// find their text replaced and return.
        /// </summary>
        private async Task SkillSearchWithDelayAsync(string searchText, bool primaryskill)
        {
            if (!string.IsNullOrEmpty(searchText))
            {
                await Task.Delay(1200);
                if (searchText != _searchText)
                {
                    return;
                }
            }
            else
            {
                OperationInProgress = true;
            }
            // FetchSkillDataAsync is async void, so this task ends as soon as the remote search
            // has started.
            FetchSkillDataAsync(searchText, primaryskill);
        }

        /// <summary>
        /// Same as SkillSearchWithDelayAsync but compares with _psearchText, so typing in one box
        /// does not cancel a pending search from the other.
        /// </summary>
        private async Task PrimarySkillSearchWithDelayAsync(string searchText, bool primaryskill)
        {
            if (!string.IsNullOrEmpty(searchText))
            {
                await Task.Delay(1200);
                if (searchText != _psearchText)
                {
                    return;
                }
            }
            else
            {
                OperationInProgress = true;
            }
            FetchSkillDataAsync(searchText, primaryskill);
        }

        /// <summary>
        /// Runs a remote skill search and sets the visibility flags for either the non-primary or
        /// the primary result list. Exactly one of the two blocks below runs, chosen by
        /// primaryskill. Because it is async void, it cannot be awaited and its caller cannot learn
        /// when it finishes.
        /// </summary>
        private async void FetchSkillDataAsync(string searchText, bool primaryskill)
        {
            // The text is lower-cased and URL-encoded before the empty check and the request, so
            // "C# Basics" becomes "c%23+basics".
            searchText = searchText.ToLower();
            searchText = WebUtility.UrlEncode(searchText);
            if (!primaryskill)
            {
                if (!string.IsNullOrEmpty(searchText))
                {
                    OperationInProgress = true;
                    skillresponse = await GetSkillsearch(searchText);
                    if (skillresponse != null)
                    {
                        List<Skill> skills = skillresponse.ToList();
                        if (skills.Count() > 0)
                        {
                            // Results found: the list is shown, the empty-search flags IsSkillsDB
                            // and IsSkillsDB1 are cleared, and the related and category flags are
                            // turned off.
                            IsSkillsDB = false;
                            IsSkillsDB1 = false;
                            IsSkills = true;
                            IsRelatedSkills = false;
                            IsCategorySkills = false;
                            // Height is 40 per result and fixed at 2000 from 70 results on: 12
                            // results give 480, and 75 give 2000.
                            if (skills.Count >= 70)
                            {
                                RSkillHeight = 2000;
                            }
                            else
                            {
                                RSkillHeight = skills.Count * 40;
                            }
                            SkillListView = skills;
                            IsMoreEnable = false;
                        }
                        else
                        {
                            // No results: the DB flags return to true and IsMoreEnable is raised,
                            // while SkillListView keeps its previous results.
                            IsSkillsDB = true;
                            IsSkillsDB1 = true;
                            IsSkills = false;
                            IsRelatedSkills = false;
                            IsCategorySkills = false;
                            IsMoreEnable = true;
                        }
                    }
                    else
                    {
                        IsSkillsDB = true;
                        IsSkillsDB1 = true;
                        IsSkills = false;
                        IsRelatedSkills = false;
                        IsCategorySkills = false;
                    }
                    OperationInProgress = false;
                }
                else
                {
                    // Cleared text sets the same flags as an empty result, except that
                    // IsMoreEnable stays false.
                    IsSkills = false;
                    IsRelatedSkills = false;
                    IsSkillsDB = true;
                    IsSkillsDB1 = true;
                    IsCategorySkills = false;
                    IsMoreEnable = false;
                    OperationInProgress = false;
                }
                // Runs after every non-primary search, whatever its outcome.
                DbSkillSource = "ic_action_arrow_up.png";
            }
            if (primaryskill)
            {
                if (!string.IsNullOrEmpty(searchText))
                {
                    OperationInProgress = true;
                    skillresponse = await GetSkillsearch(searchText);
                    if (skillresponse != null)
                    {
                        List<Skill> skills = skillresponse.ToList();
                        if (skills.Count() > 0)
                        {
                            // Primary results found: IsPRSkills is shown, and RSkillHeight follows
                            // the same 40-per-result rule as the other search.
                            IsPrimarySkillsDB = false;
                            IsPRSkills = true;
                            if (skills.Count >= 70)
                            {
                                RSkillHeight = 2000;
                            }
                            else
                            {
                                RSkillHeight = skills.Count * 40;
                            }
                            PrimarySkillListView = skills;
                            IsPrimaryMoreEnable = false;
                        }
                        else
                        {
                            // No primary results: unlike the non-primary case, IsPrimarySkillsDB
                            // is set false here and only IsPrimaryMoreEnable is raised.
                            IsPrimarySkillsDB = false;
                            IsPRSkills = false;
                            IsPrimaryMoreEnable = true;
                        }
                    }
                    else
                    {
                        IsPrimarySkillsDB = true;
                        IsPRSkills = false;
                    }
                    OperationInProgress = false;
                }
                else
                {
                    // Cleared primary text raises IsPrimarySkillsDB and hides the primary result
                    // list.
                    IsPRSkills = false;
                    IsPrimaryMoreEnable = false;
                    IsPrimarySkillsDB = true;
                    OperationInProgress = false;
                }
            }
        }

        /// <summary>
        /// There is no debounce here, so each assignment checks the text at once. A null or empty
        /// value returns before AddCertification, so clearing the text leaves IsAddCertification as
        /// it was.
        /// </summary>
        public string CertificationText
        {
            get { return _crtfText; }
            set
            {
                _crtfText = value;
                CertificationDelayAsync(_crtfText);
            }
        }

        private void CertificationDelayAsync(string crtfText)
        {
            if (!string.IsNullOrEmpty(crtfText))
            {
                AddCertification(crtfText);
            }
        }

        /// <summary>
        /// Raises IsAddCertification for any non-empty text.
        /// </summary>
        private void AddCertification(string crtfText)
        {
            crtfText = crtfText.ToLower();
            if (!string.IsNullOrEmpty(crtfText))
            {
                IsAddCertification = true;
                return;
            }
            IsAddCertification = false;
        }

        /// <summary>
        /// Posts the resume as an UploadFile for Config.UserId to
        /// Config.UploadDownloadCompResumeURL. There is no catch, so exceptions reach the caller,
        /// but finally still lowers OperationInProgress. The result is returned even when null, and
        /// Message is set to match each outcome.
        /// </summary>
        public async Task<ResponseData> UploadResume(string file, string filetype, string contenttype)
        {
            try
            {
                OperationInProgress = true;
                string url = Config.UploadDownloadCompResumeURL;
                StringBuilder builder = new StringBuilder();
                // TrimStart removes every leading dot, so ".pdf" and "pdf" both give "pdf".
                UploadFile upload = new UploadFile()
                {
                    EmpID = Config.UserId,
                    Data = file,
                    FileType = filetype.TrimStart('.'),
                    ContentType = contenttype
                };
                var result = await ServiceProvider.GetHttpService().PostAsync<ResponseData>(HttpMethod.Post, Tasks.Common.Serialise(upload), url, builder, true, true);
                // The exact-type check rejects null as well as any subclass of ResponseData.
                if (result != null && result.GetType() == typeof(ResponseData))
                {
                    if (result.successflag)
                    {
                        Message = "Resume uploaded successfully";
                        return result;
                    }
                    // When the service reports a failure, its own message is shown.
                    Message = result.message;
                    return result;
                }
                Message = "Unable to upload resume";
                return result;
            }
            finally
            {
                OperationInProgress = false;
            }
        }

        /// <summary>
        /// Downloads the resume stored at Emp_Doc_Link. Exceptions propagate to the caller and a
        /// null result is returned as is; OperationInProgress is lowered either way.
        /// </summary>
        public async Task<DownloadResumeResult> GetResume(string Emp_Doc_Link)
        {
            try
            {
                OperationInProgress = true;
                string url = Config.UploadDownloadCompResumeURL;
                string query = "?resumepath= " + Emp_Doc_Link;
                StringBuilder builder = new StringBuilder();
                var result = await ServiceProvider.GetHttpService().GetAsync<DownloadResumeResult>(query, url, builder, true, true, false, false);
                _ = result?.Successflag;
                return result;
            }
            finally
            {
                OperationInProgress = false;
            }
        }

        /// <summary>
        /// Loads the background in two stages. A locally stored file is shown first, but only if
        /// Background is still unset; the remote fetch then replaces it whenever it returns a
        /// non-empty path. Any exception is swallowed, leaving whatever Background already holds.
        /// </summary>
        private async void SetImages()
        {
            try
            {
                string localImage = await GetImageTask.GetImageLocal(ScreenID_for_bg, "Images");
                if (!string.IsNullOrEmpty(localImage) && Background == null)
                {
                    Background = ImageSource.FromFile(localImage);
                }
                // CheckInconsistency for this screen is awaited before the remote fetch, so it
                // completes first.
                await GetImageTask.CheckInconsistency(ScreenID_for_bg);
                string image = await GetBackgroundImage(ScreenID_for_bg);
                if (!string.IsNullOrEmpty(image))
                {
                    Background = ImageSource.FromFile(image);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Fetches the background image path for a screen, passing GetImageTask.GetImage the value
        /// stored under the screen id in secure storage, or an empty string when that key is
        /// absent. On any exception it returns App.BgAppReport() instead.
        /// </summary>
        public async Task<string> GetBackgroundImage(string screenid)
        {
            bool running = false;
            try
            {
                string storedValue = CrossSecureStorage.Current.HasKey(screenid) ? CrossSecureStorage.Current.GetValue(screenid, null) : "";
                // An empty stored value raises ImageOperationInProgress for the download. The
                // running flag records this, so the indicator is lowered on both the normal path
                // and the exception path.
                if (storedValue == string.Empty)
                {
                    ImageOperationInProgress = true;
                    running = true;
                }
                string image = await GetImageTask.GetImage(Config.Appid, Config.Version, screenid, storedValue, Config.Scale);
                if (running)
                {
                    ImageOperationInProgress = false;
                }
                return image;
            }
            catch (Exception)
            {
                return App.BgAppReport();
            }
            finally
            {
                OperationInProgress = false;
                if (running)
                {
                    ImageOperationInProgress = false;
                }
            }
        }

        /// <summary>
        /// Raised when the role text matches nothing, or when Roles was still null as the text was
        /// cleared.
        /// </summary>
        public bool IsRole
        {
            get { return _IsRole; }
            set
            {
                if (_IsRole != value)
                {
                    _IsRole = value;
                    OnPropertyChanged("IsRole");
                }
            }
        }

        /// <summary>
        /// Roles shown to the user. The filter replaces this with a lazy Where query over
        /// RoleItems.
        /// </summary>
        public IEnumerable<BANDDESIGNATION> Roles
        {
            get { return _roles; }
            set
            {
                if (_roles != value)
                {
                    _roles = value;
                    OnPropertyChanged("Roles");
                }
            }
        }

        /// <summary>
        /// Full role list that the filter reads. It must be set before RoleText changes, because it
        /// is enumerated without a null check.
        /// </summary>
        public IEnumerable<BANDDESIGNATION> RoleItems
        {
            get { return _rolesitems; }
            set
            {
                if (_rolesitems != value)
                {
                    _rolesitems = value;
                    OnPropertyChanged("RoleItems");
                }
            }
        }

        /// <summary>
        /// Every assignment, with no equality check, starts an 800 ms delayed role filter.
        /// </summary>
        public string RoleText
        {
            get { return _roleText; }
            set
            {
                _roleText = value;
                AsyncRunner.Run(RoleTextSearchWithDelayAsync(_roleText));
            }
        }

        /// <summary>
        /// Same debounce as the country filter, compared with _roleText; empty text skips the wait
        /// and raises OperationInProgress at once.
        /// </summary>
        private async Task RoleTextSearchWithDelayAsync(string roleText)
        {
            if (!string.IsNullOrEmpty(roleText))
            {
                await Task.Delay(800);
                if (roleText != _roleText)
                {
                    return;
                }
            }
            else
            {
                OperationInProgress = true;
            }
            FetchRoleDataAsync(roleText);
        }

        /// <summary>
        /// Like FetchDataAsync, this filters RoleItems rather than the current Roles. An empty
        /// text restores RoleItems. When nothing matches, Roles keeps its last contents and only
        /// IsRole is raised.
        /// </summary>
        private void FetchRoleDataAsync(string roleText)
        {
            // Matching is case-insensitive on DESIGNATION and can hit anywhere in the name, so
            // "dev" matches both "Developer" and "Senior Developer".
            roleText = roleText.ToLower();
            if (!string.IsNullOrEmpty(roleText))
            {
                // Runs on a thread-pool task, so Roles and IsRole change only after this method
                // returns.
                Task.Run(() =>
                {
                    OperationInProgress = true;
                    // Deferred query: it runs in the count below and again on each enumeration of
                    // Roles.
                    var filtered = RoleItems.Where(w => w.DESIGNATION.ToLower().Contains(roleText));
                    if (filtered != null)
                    {
                        if (filtered.ToList().Count() > 0)
                        {
                            // Clearing to null first makes the setter raise two changes before the
                            // new roles appear.
                            Roles = null;
                            Roles = filtered;
                            IsRole = false;
                        }
                        else
                        {
                            IsRole = true;
                        }
                    }
                    OperationInProgress = false;
                });
                return;
            }
            // Cleared text restores RoleItems only when Roles already has a value; otherwise
            // IsRole is raised and Roles stays null.
            Task.Run(() =>
            {
                if (Roles != null)
                {
                    Roles = RoleItems;
                    IsRole = false;
                }
                else
                {
                    IsRole = true;
                }
                OperationInProgress = false;
            });
        }

        public ObservableCollection<EMP_DESIGNATION_MAPPING> TempEmpDeletInsertRole
        {
            get { return tempEmpDeletInsertRole; }
            set
            {
                if (tempEmpDeletInsertRole != value)
                {
                    tempEmpDeletInsertRole = value;
                    OnPropertyChanged("TempEmpDeletInsertRole");
                }
            }
        }

        /// <summary>
        /// Starts nothing itself, because the task passed in is already running. Run attaches a
        /// continuation that executes only if the task faults, and it returns without waiting.
        /// Without onError that continuation is empty; with onError, the callback receives the
        /// faulted task.
        /// </summary>
        public class AsyncRunner
        {
            public static void Run(Task task, Action<Task> onError = null)
            {
                if (onError == null)
                {
                    task.ContinueWith((task1, o) => { }, TaskContinuationOptions.OnlyOnFaulted);
                    return;
                }
                task.ContinueWith(onError, TaskContinuationOptions.OnlyOnFaulted);
            }
        }
    }
}

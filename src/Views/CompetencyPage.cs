/*
 * Shows and edits an employee's competency profile. The constructor binds a new CompetencyVM,
 * which ViewModel reads back from BindingContext. It then gives the four lists their cell
 * templates and tap handlers, subscribes to the country and role pickers' messages, and starts
 * loading. LoadProfile awaits the employee data before the saved skill information, so the role
 * list is ready when the saved designation is looked up. It fills the entries from the first
 * master record and hands the skill, country and certification lists to the view model with their
 * heights and visibility flags.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using JalveTo.Models;
using JalveTo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo.Views
{
    /// <summary>
    /// The employee's competency profile: location, experience, role, eligible countries, résumé,
    /// social links, certifications, primary skill and skills. The saved profile is loaded when the
    /// page opens; what the user changes is kept in the view model's pending lists until Save.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CompetencyPage : KeyboardResizingContentPage
    {
        /// <summary>
        /// Null if BindingContext is ever replaced by something other than a CompetencyVM.
        /// </summary>
        public CompetencyVM ViewModel => BindingContext as CompetencyVM;

        List<CountryData> countries;
        List<BANDDESIGNATION> roles;
        StarRating starRating = new StarRating("0", false, false);
        string skillname;
        string id;
        string ratingchanged = "0";
        bool isPrimary;
        bool isComments;
        bool isCatSelected;
        bool isRelatedSelected;
        Emp_Skill_Master obj;
        EMP_CERTIFICATIONS emp_certifications;
        Button btnchangeColor;
        RelatedSkillSearchList result;
        RelatedCatogorySkillsList CatgorySkillResult;
        ResponseData uploadresume = new ResponseData();
        string resumeurl;
        string resumelink;
        string DOC_LINK;

        // The saved primary skill, and the zip and links as their fields hold them on Save, against
        // which Save tells whether anything was changed.
        string ZipCode;
        string PrimaryTechId;
        string PrimaryTech;
        float PrimarySkillExp;
        int PrimarySkillRating;
        string FacebookUrl;
        string TwitterUrl;
        string LinkedlnUrl;
        string InstagramUrl;

        public CompetencyPage()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            // The view model must be in place before the templates below make cells, since each
            // skill cell is given ViewModel when it is created.
            BindingContext = new CompetencyVM();

            SkillLView.ItemTemplate = new DataTemplate(() =>
            {
                var cell = new SkillsMasterViewCell(ViewModel);
                cell.SetBinding(SkillsMasterViewCell.RATING1Property, "RATING1");
                return cell;
            });
            SkillListView.ItemTemplate = new DataTemplate(CreateSkillNameItemCell);
            PrimarySkillListView.ItemTemplate = new DataTemplate(CreateGraphicItemCell);
            SkillLView.ItemTapped += DBSkillList_Tapped;
            PrimarySkillListView.ItemTapped += PrimarySkillList_Tapped;
            CountryListView.ItemTapped += CountryList_Tapped;
            CertfLView.ItemTapped += DBCetfList_Tapped;

            // The pickers send their choice back by message; only a CompCountrySearch sending
            // "Country" or a SearchRoles sending "Roles" reaches these handlers.
            MessagingCenter.Subscribe<CompCountrySearch, CountryData>(this, "Country", (sender, country) => AddCountry(country));
            MessagingCenter.Subscribe<SearchRoles, BANDDESIGNATION>(this, "Roles", (sender, role) => AddRoles(role));

            GetCountries();
            // LoadProfile is async void: the constructor returns at its first await, and the page
            // stays empty until the data arrives.
            LoadProfile();
        }

        /// <summary>
        /// Shows the saved profile, and keeps its values to compare with on Save.
        /// </summary>
        async void LoadProfile()
        {
            roles = (await ViewModel.GetEmployeeData()).BAND_DESIGNATION;
            var saved = await ViewModel.GetEmpSkillInformation();

            // Only the first master record is read; with none, or a null list, the entries keep
            // their defaults but the lists below are still filled.
            var master = saved.EMP_SKILL_MASTER?.FirstOrDefault();
            if (master != null)
            {
                ViewModel.EMP_SKILL_MASTER = master;
                CurrentLoc.Text = master.EMP_CURRENT_LOC;
                CountryEntered.Text = master.EMP_COUNTRY;
                Zipcode.Text = master.EMP_ZIP;
                Experience.Text = master.EMP_TOT_EXP.ToString();
                Facebook.Text = master.FACEBOOK_URL;
                Twitter.Text = master.TWITTER_URL;
                Linkedln.Text = master.LINKEDIN_URL;
                Instagram.Text = master.INSTAGRAM_URL;
                PrimaryTechId = master.EMP_PRIMARY_TECH_ID;
                PrimaryTech = master.EMP_PRIMARY_TECH;
                PrimarySkillExp = master.EMP_PRIMARY_EXP;
                PrimarySkillRating = master.EMP_PRIMARY_RATING;
                if (!string.IsNullOrEmpty(master.EMP_PRIMARY_TECH))
                {
                    lblSkillName.Text = master.EMP_PRIMARY_TECH;
                    // Experience shows with a " y" suffix, e.g. 2.5 becomes "2.5 y".
                    relevantexp.Text = master.EMP_PRIMARY_EXP + " y";
                    StarRating.isComptency = true;
                    StarView1.Children.Add(new StarRating(master.EMP_PRIMARY_RATING.ToString(), false, true));
                    delimage.IsVisible = true;
                    ViewModel.IsPrimarySkillsDB = true;
                }
                if (!string.IsNullOrEmpty(master.EMP_DOC_LINK))
                {
                    resumeurl = master.EMP_DOC_LINK;
                    // Only the part after the last '/' is shown, so ".../files/cv.pdf" shows
                    // "cv.pdf"; with no '/', LastIndexOf gives -1 and the whole link is shown.
                    resumelink = resumeurl.Substring(resumeurl.LastIndexOf('/') + 1);
                    resume.Text = resumelink;
                    resume.IsVisible = true;
                }
            }

            // A missing list becomes empty, so the counts below never read null.
            ViewModel.TRN_EMP_SKILL_MAPPING = saved.TRN_EMP_SKILL_MAPPING ?? new List<Trn_Emp_Skill_Mapping>();
            // The list view binds to a separate ObservableCollection holding the saved rows.
            ViewModel.SkillTempView = new ObservableCollection<Trn_Emp_Skill_Mapping>(ViewModel.TRN_EMP_SKILL_MAPPING);
            // At most five 45-unit rows tall: 3 skills give 135, and 9 give 225.
            ViewModel.SkillHeight = System.Math.Min(ViewModel.SkillTempView.Count, 5) * 45;
            ViewModel.IsSkillsDB = ViewModel.SkillTempView.Count > 0;

            ViewModel.EMP_WORK_ELIGIBLE_COUNTRY = saved.EMP_WORK_ELIGIBLE_COUNTRY ?? new List<EMP_WORK_ELIGIBLE_COUNTRY>();
            ViewModel.CountryTempView = new ObservableCollection<EMP_WORK_ELIGIBLE_COUNTRY>(ViewModel.EMP_WORK_ELIGIBLE_COUNTRY);
            ViewModel.CountryHeight = System.Math.Min(ViewModel.CountryTempView.Count, 5) * 45;
            ViewModel.IsCountry = ViewModel.CountryTempView.Count > 0;

            ViewModel.CertificationList = new ObservableCollection<EMP_CERTIFICATIONS>(saved.EMP_CERTIFICATIONS ?? new List<EMP_CERTIFICATIONS>());
            ViewModel.CertificationHeight = System.Math.Min(ViewModel.CertificationList.Count, 5) * 45;
            // Both certification flags take the same value from the one count.
            ViewModel.IsCertfDB = ViewModel.IsCertf = ViewModel.CertificationList.Count > 0;

            var role = saved.EMP_DESIGNATION_MAPPING?.FirstOrDefault();
            if (role != null)
            {
                ViewModel.DesigntionId = role.DESIGNATION_ID;
                // The role is matched by DESIGNATION_ID in the roles loaded first; with no match,
                // or no roles, the text is null while the id is still kept.
                Designation.Text = roles?.FirstOrDefault(r => r.DESIGNATION_ID == role.DESIGNATION_ID)?.DESIGNATION;
                delrole.IsVisible = true;
                ViewModel.IsRole = true;
            }
        }
    }
}

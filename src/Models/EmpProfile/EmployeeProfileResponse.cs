// Callers name the profile types as EmpProfile.MyProfile, EmpProfile.EmployeeSelfService ...
global using EmpProfile = JalveTo.Models.EmpProfile;

namespace JalveTo.Models.EmpProfile
{
    /// <summary>
    /// Wraps an EmployeeProfile under the EmployeeProfile key.
    /// </summary>
    public class Profile
    {
        public EmployeeProfile EmployeeProfile { get; set; }
    }

    /// <summary>
    /// These types share names and shape with the JalveTo.Models.PF types but are separate classes,
    /// so values do not convert between them.
    /// </summary>
    public class CEmployeeprofile
    {
        public string uid { get; set; }
        public string showimg { get; set; }
    }

    public class CProfile
    {
        /// <summary>
        /// Never null: the field starts as an empty CEmployeeprofile and the setter ignores null,
        /// so a JSON null keeps the previous instance.
        /// </summary>
        public CEmployeeprofile employeeprofile
        {
            get
            {
                return _employeeprofile;
            }
            set
            {
                if (value != null && value != _employeeprofile)
                {
                    _employeeprofile = value;

                }
            }
        }
        private CEmployeeprofile _employeeprofile = new CEmployeeprofile();
    }
    /// <summary>
    /// EmployeeSelfService, Survey, AbsenceModule and TravelModule share one shape, a single type
    /// string.
    /// </summary>
    public class EmployeeSelfService
    {
        public string type { get; set; }
    }

    public class Survey
    {
        public string type { get; set; }
    }

    public class AbsenceModule
    {
        public string type { get; set; }
    }

    public class TravelModule
    {
        public string type { get; set; }
    }
}

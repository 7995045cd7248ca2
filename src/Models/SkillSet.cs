/*
 * Data shapes for the skill set screens. EMP_ROLES inherits the employee id and timestamps from
 * BaseSkillModel. Response_Skill reports a success flag with a message. The other classes hold
 * skills, domains and resume data as plain strings. Picker item classes each wrap one string, and
 * Skills joins its team and skill name for display.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace JalveTo.Models
{

    public class EMP_ROLES : BaseSkillModel
    {
        public int DESIGNATION_ID { get; set; }

        public string DESIGNATION { get; set; }

        public int ChangeFlag { get; set; }
    }

    public class Response_Skill
    {
        public bool successflag { get; set; }
        public string message { get; set; }
    }

    public class AddSkills
    {
        public string SkillName { get; set; }
        public string Proficiency { get; set; }
        public string LastUsed { get; set; }
        public string MonthsWorked { get; set; }
        public int ID { get; set; }
        public string EmpID { get; set; }
    }

    public class Resumeupload
    {
        public string EID { get; set; }
        public string Base64Data { get; set; }
        public string FileName { get; set; }
        public string UserName { get; set; }
        public string FileType { get; set; }
        /// <summary>
        /// The date is kept as text, so its format depends on whoever fills it.
        /// </summary>
        public string Date { get; set; }
    }

    public class AddDomain
    {
        public string Title { get; set; }
        public string MonthsWorked { get; set; }
        public string LookupID { get; set; }
        public string FilePath { get; set; }
        public int ID { get; set; }
        public string EmpID { get; set; }
        public string Status { get; set; }
        public string Validtill { get; set; }
        
    }

    /// <summary>
    /// Each picker item class wraps one display string, and the picker binds to that property.
    /// </summary>
    public class PkrPrimaryitems
    {
        public string P_Skill { get; set; }
    }

    public class PkrSecondaryitems
    {
        public string S_Skill { get; set; }
    }

    public class Pkr_Profitems
    {
        public string Proficiency { get; set; }
    }

    public class Proficiency
    {
        public string proficient { get; set; }
    }

    public class SkillSet
    {
        public List<Skills> skills { get; set; }
    }

    public class Skills
    {
        public string SkillName { get; set; }
        public string Team { get; set; }

        /// <summary>
        /// Joins Team and SkillName with a dot, so "Web" and "Css" give "Web.Css". A null part
        /// becomes empty text, so a missing team gives ".Css".
        /// </summary>
        [JsonIgnore]
        public string Skill
        {
            get
            {
                return Team + "." + SkillName;
            }
        }
        
    }

    public class EmployeeSkillSet
    {
        public List<EmployeeSkills> skills { get; set; }
    }
}

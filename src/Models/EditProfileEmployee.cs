/*
 * Models for reading and saving an employee's skill profile. Row types built on BaseSkillModel
 * share an employee id and load and update timestamps. Those timestamps are read through
 * NullDateHandlerConverter. Most rows also carry an int ChangeFlag, and some carry IsAPI.
 * EMP_Skill_Mster_MappingList groups lists of every row type under table-like names. Other classes
 * model skill search results, country and designation lookups, and the employee data tables.
 * Read-only display properties are marked JsonIgnore and have empty setters that drop any assigned
 * value. They shorten text for the screen, and the skill name's cut-off depends on whether the
 * device is a tablet.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using JalveTo.Helper;
using Xamarin.Forms;

namespace JalveTo.Models
{
    /// <summary>
    /// Every class that inherits from this gets EMP_ID and both timestamps, and the converter
    /// handles both timestamps in every subclass.
    /// </summary>
    public class BaseSkillModel
    {
        public string EMP_ID { get; set; }

        [JsonConverter(typeof(NullDateHandlerConverter))]
        public DateTime LOAD_TS { get; set; }

        [JsonConverter(typeof(NullDateHandlerConverter))]
        public DateTime UPD_TS { get; set; }
    }

    public class EMP_CERTIFICATIONS : BaseSkillModel
    {
        public string EMP_CERTIFICATION { get; set; }

        public int ChangeFlag { get; set; }
    }

    /// <summary>
    /// This class does not inherit BaseSkillModel, so its timestamps use Json.NET's default date
    /// handling instead of NullDateHandlerConverter.
    /// </summary>
    public class SKILL_API_MASTER
    {
        public int SKILL_ID { get; set; }

        public string SKILL_NAME { get; set; }

        public DateTime LOAD_TS { get; set; }

        public DateTime UPD_TS { get; set; }
    }

    public class EMP_WORK_ELIGIBLE_COUNTRY : BaseSkillModel
    {
        public string EMP_PREF_COUNTRY_CODE { get; set; }

        public string EMP_PREF_COUNTRY_NAME { get; set; }

        public int ChangeFlag { get; set; }
    }

    public class Emp_Skill_Master : BaseSkillModel
    {
        public int IsAPI { get; set; }
        public string EMP_CURRENT_LOC { get; set; }

        public string EMP_COUNTRY { get; set; }

        public string EMP_ZIP { get; set; }

        public float EMP_TOT_EXP { get; set; }

        public string EMP_DOC_LINK { get; set; }
        public int ChangeFlag { get; set; }

        public string EMP_PRIMARY_TECH_ID { get; set; }

        public string EMP_PRIMARY_TECH { get; set; }

        /// <summary>
        /// A primary skill over 10 characters is cut to 10 and "..." is added, so "abcdefghijkl"
        /// becomes "abcdefghij...". Null or empty gives null. Values assigned to this property are
        /// discarded.
        /// </summary>
        [JsonIgnore]
        public string EMP_PRIMARYTECH
        {
            get
            {
                string _EMP_PRIMARY_TECH = EMP_PRIMARY_TECH;
                if (!string.IsNullOrEmpty(_EMP_PRIMARY_TECH))
                {
                    if (_EMP_PRIMARY_TECH.Length > 10)
                    {
                        return _EMP_PRIMARY_TECH.Substring(0, 10) + "...";
                    }

                    return _EMP_PRIMARY_TECH;
                }
                else
                {
                    return null;
                }
            }
            set { }
        }

        public float EMP_PRIMARY_EXP { get; set; }

        /// <summary>
        /// Calling ToString on a float never returns an empty string, so this always gives the
        /// number plus " y". For example, 3.5 becomes "3.5 y", and the decimal separator follows
        /// the current culture.
        /// </summary>
        [JsonIgnore]
        public string EMP_PRIMARYEXP
        {
            get
            {
                string _EMPPRIMARYEXP = EMP_PRIMARY_EXP.ToString();
                if (!string.IsNullOrEmpty(_EMPPRIMARYEXP))
                {
                    return _EMPPRIMARYEXP + " y";
                }
                else
                {
                    return "";
                }
            }
            set { }
        }

        public int EMP_PRIMARY_RATING { get; set; }

        public string FACEBOOK_URL { get; set; }

        public string TWITTER_URL { get; set; }

        public string LINKEDIN_URL { get; set; }

        public string INSTAGRAM_URL { get; set; }

        public string SOURCE_FROM { get; set; }
    }

    /// <summary>
    /// Each list holds one row type, so a whole profile can be read or sent as one object.
    /// </summary>
    public class EMP_Skill_Mster_MappingList
    {
        public List<Emp_Skill_Master> EMP_SKILL_MASTER { get; set; }

        public List<Trn_Emp_Skill_Mapping> TRN_EMP_SKILL_MAPPING { get; set; }

        public List<EMP_WORK_ELIGIBLE_COUNTRY> EMP_WORK_ELIGIBLE_COUNTRY { get; set; }

        public List<SKILL_API_MASTER> SKILL_API_MASTER { get; set; }

        public List<EMP_CERTIFICATIONS> EMP_CERTIFICATIONS { get; set; }

        public List<EMP_DESIGNATION_MAPPING> EMP_DESIGNATION_MAPPING { get; set; }
    }

    public class Skill
    {
        public string id { get; set; }

        public string skill_name { get; set; }

        public string r { get; set; }

        public string is_role { get; set; }

        public string ancestor_names { get; set; }

        /// <summary>
        /// Ignored by JSON; the value is set and used only in the app.
        /// </summary>
        [JsonIgnore]
        public int ListHeight { get; set; }
    }

    public class SkillList
    {
        public List<Skill> skills { get; set; }
    }

    public class RelatedCategory
    {
        public string id { get; set; }

        public string skill_name { get; set; }
    }

    /// <summary>
    /// The same type is used in both the search result lists here and in RelatedCatogorySkillsList.
    /// </summary>
    public class RelatedSkill
    {
        public string skill_id { get; set; }
        public string ancestor_names { get; set; }

        public string parent_id { get; set; }

        public string id { get; set; }

        public string skill_name { get; set; }

        public string plus { get; set; }

        public string rating_type { get; set; }

        public string rating_legend { get; set; }

        public string c { get; set; }
        public string note { get; set; }

        public string is_deprecated { get; set; }
        public string a_ids { get; set; }
    }

    
    public class RelatedSkillSearchList
    {
        public string skill_name { get; set; }

        public string is_role { get; set; }

        public string id { get; set; }

        public string category_name { get; set; }

        public string category_id { get; set; }

        public int is_category { get; set; }

        public List<RelatedCategory> related_categories { get; set; }

        public List<RelatedSkill> related_skills { get; set; }
    }

    public class Trn_Emp_Skill_Mapping : BaseSkillModel
    {
        
        public int MAP_ID { get; set; }
        public string SKILL_ID { get; set; }

        public string SKILL_NAME { get; set; }

        /// <summary>
        /// On a tablet the cut is at 20 characters, and on other devices at 10. A 15-character name
        /// shows whole on a tablet but as its first 10 characters plus "..." elsewhere.
        /// Device.Idiom is read on every get. Null or empty gives null.
        /// </summary>
        [JsonIgnore]
        public string SKILLNAME
        {
            get
            {
                string _SKILL_NAME = SKILL_NAME;
               
                if (!string.IsNullOrEmpty(_SKILL_NAME))
                {
                        if (Device.Idiom == TargetIdiom.Tablet)
                        {
                            if (_SKILL_NAME.Length > 20)
                            {
                                return _SKILL_NAME.Substring(0, 20) + "...";
                            }

                            return _SKILL_NAME;
                        }
                        else {
                            if (_SKILL_NAME.Length > 10)
                            {
                                return _SKILL_NAME.Substring(0, 10) + "...";
                            }

                            return _SKILL_NAME;
                        }
   
                }
                else
                {
                    return null;
                }
            }
            set { }
        }

        public string CAT_ID { get; set; }

        public string CAT_NAME { get; set; }

        public string PARENT_SKILL_ID { get; set; }

        public string PARENT_SKILL_NAME { get; set; }

        public int RATING { get; set; }

        public string COMMENTS { get; set; }

        public int SKILL_STATUS { get; set; }
        public int SKILL_TYPE { get; set; }

        public int IS_ROLE { get; set; }

        public string SKILL_NAME_FROM { get; set; }

        /// <summary>
        /// The text form of RATING, so a rating of 4 shows as "4".
        /// </summary>
        [JsonIgnore]
        public string RATING1
        {
            get
            {
                return RATING.ToString();
            }
        }
        public int ChangeFlag { get; set; }
        public int IsAPI { get; set; }
        public float SKILL_EXPERIENCE { get; set; }

        /// <summary>
        /// Like EMP_PRIMARYEXP, this always gives the number plus " y", so 2 becomes "2 y". The
        /// null branch is never taken, because calling ToString on a float is never empty.
        /// </summary>
        [JsonIgnore]
        public string SKILLEXPERIENCE
        {
            get
            {
                string _SKillEXPERIENCE = SKILL_EXPERIENCE.ToString();
                if (!string.IsNullOrEmpty(_SKillEXPERIENCE))
                {
                    return _SKillEXPERIENCE + " y";
                }
                else
                {
                    return null;
                }
            }
            set { }
        }
    }
    
    public class CountryData
    {
        public string COUNTRY_CODE { get; set; }

        public string COUNTRY_NAME { get; set; }
    }

    public class CountryDataList
    {
        public List<CountryData> COUNTRY_DATA { get; set; }
    }
  
    /// <summary>
    /// Here EMP_TOT_EXP is a string, while Emp_Skill_Master stores it as a float.
    /// </summary>
    public class EMPDATA
    {
        public string EMP_ID { get; set; }

        public string EMP_DISPLAY_NAME { get; set; }

        public string EMP_CURRENT_LOC { get; set; }

        public string EMP_COUNTRY { get; set; }

        public string EMP_ZIP { get; set; }

        public string EMP_TOT_EXP { get; set; }

        public string EMP_EXPERT_TECH { get; set; }

      }

    public class BANDDESIGNATION
    {
        public int DESIGNATION_ID { get; set; }

        public string DESIGNATION { get; set; }

    }

    /// <summary>
    /// Links an employee to a designation by DESIGNATION_ID and records it with its own MAP_ID.
    /// </summary>
    public class EMP_DESIGNATION_MAPPING : BaseSkillModel
    {
        public int DESIGNATION_ID { get; set; }

        public int MAP_ID { get; set; }

        public int ChangeFlag { get; set; }
    }
    /// <summary>
    /// Every field is a string, so numbers and dates from this table have to be parsed by whoever
    /// uses them.
    /// </summary>
    public class PSJOB
    {
        public string EMP_ID { get; set; }

        public string EMP_DISPLAY_NAME { get; set; }

        public string EMP_CURRENT_LOC { get; set; }

        public string EMP_COUNTRY { get; set; }

        public string EMP_ZIP { get; set; }

        public string EMP_TOT_EXP { get; set; }

        public string EMP_PRIMARY_TECH_ID { get; set; }

        public string EMP_PRIMARY_TECH { get; set; }

        public string EMP_PRIMARY_EXP { get; set; }

        public string EMP_PRIMARY_RATING { get; set; }

        public string EMP_EXPERT_TECH { get; set; }

        public string EMP_PHOTO { get; set; }

        public string HOME_PROJECT_ID { get; set; }

        public string ACCOUNT_NAME { get; set; }

        public string EMP_EMAIL { get; set; }

        public string EMP_PH_PREFERRED { get; set; }

        public string EMP_DOJ { get; set; }

        public string SUPERVISOR_EMP_ID { get; set; }

        public string EMP_TYPE { get; set; }

        public string EMP_LOCATION_COUNTRY { get; set; }

        public string BAND { get; set; }
        public string EMP_DESIGNATION { get; set; }

        public string EMP_COST { get; set; }

        public string TOTAL_EXPERIENCE_FUSION { get; set; }

    }

    public class Table1
    {
        public string EMP_ID { get; set; }

        public string EMP_PREF_COUNTRY_CODE { get; set; }

        public string EMP_PREF_COUNTRY_NAME { get; set; }
    }

    /// <summary>
    /// Table2 has no type of its own, so its items stay as Json.NET tokens, such as JObject, and
    /// are not turned into model objects.
    /// </summary>
    public class EmployeeDataList
    {
        public List<Table1> Table1 { get; set; }

        public List<object> Table2 { get; set; }

        public List<PSJOB> PS_JOB { get; set; }

        public List<BANDDESIGNATION> BAND_DESIGNATION { get; set; }
    }
}

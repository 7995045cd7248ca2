/*
 * Describes one competency line of a service order as deserialized strings, plus display helpers
 * that shorten the competency text and turn the importance and experience codes into labels.
 */
namespace JalveTo.Models
{
	public class CompetencyDetail
	{
		public string LastUpdatedBy { get; set; }
		public string Experience { get; set; }

		public string Competency { get; set; }

		public string PrimaryFlag { get; set; }

		public string LastUpdatedDttm { get; set; }

		public int LineNbr { get; set; }

		public string Proficiency { get; set; }

		public string Importance { get; set; }
        public string CompetencyDesc { get {
                if (Competency.Length > 30)
                {
                    return Competency.Substring(0, 30) + "..." ;
                }
                return Competency; } }
        [Newtonsoft.Json.JsonIgnore]
        public string ImportanceValue { get { var imp = Importance; if (imp == "EIM") { return "Desired"; } if (imp == "REQ") { return "Required"; } return imp; } }
        /// <summary>
        /// Experience must parse as an integer: 0 gives "&lt; 1 years", 1 gives "1 year", 12 and
        /// above give "&gt; 10 years", and 2 to 11 print as is, so 11 gives "11 years".
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string ReqExperience { get { var val =int.Parse(Experience) ; if (val == 1) { return val.ToString() + " year"; } if (val == 0) { return "< 1 years"; } if (val > 11) { return "> 10 years"; } return val.ToString() + " years"; } }


	}
}

/*
 * Flat comp-off record with string fields for the employee, project, status, dates and both
 * parties' comments; JSON ignores ShortName and IsPending, so code sets them.
 */
namespace JalveTo.Models.CompOffModels
{
    public class CompOffDetails
    {
        public string Name { get; set; }
        public string EmpID { get; set; }
        public string ProjectID { get; set; }
        public string Status { get; set; }
        public string AppliedDate { get; set; }
        public string SubmittedOn { get; set; }
        public string ExpDate { get; set; }
        public string EmpComments { get; set; }
        public string ApproverComments { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public string ShortName { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public bool IsPending { get; set; }
    }
}

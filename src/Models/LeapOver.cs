/*
 * Data shapes for travel requests exchanged as JSON: the LeapOver record and the envelope that
 * lists them, the body posted for one request with its result and token replies, the base64 policy
 * holder, and a city, country and region record. Newtonsoft's JsonIgnore keeps display-only text
 * out of JSON, and object-typed members take whatever JSON value arrives.
 */
using System;
using Newtonsoft.Json;

namespace JalveTo.Models
{
    public class LeapOver
    {
        /// <summary>
        /// Typed as object so any JSON value binds here, whether a number, a string or null;
        /// CreatedByUser, ModifiedByUser and ModifiedOn work the same way.
        /// </summary>
        public object RequestNumber { get; set; }
        public DateTime TripDate { get; set; }
        
        public string TripDateConverted { get; set; }
        public string Reason { get; set; }
        public double EstimatedTravelCost { get; set; }
        public string FromRegion { get; set; }
        public string ProjectId { get; set; }
        public string FullName { get; set; }
        public string ProjectName { get; set; }
        public string ApprovalManager { get; set; }
        public string Status { get; set; }
        public bool IsInternational { get; set; }
        public bool HasQuestionnaire { get; set; }
        public double BudgetBalanceAmount { get; set; }
        public int Id { get; set; }
        public object CreatedByUser { get; set; }
        public int CreatedByUserId { get; set; }
        public DateTime CreatedOn { get; set; }
        public object ModifiedByUser { get; set; }
        public int ModifiedByUserId { get; set; }
        public object ModifiedOn { get; set; }
        public bool IsDeleted { get; set; }
         public string request_type { get; set; }
        /// <summary>
        /// Display text of TripDate as day/month/year with literal slashes, so the culture's date
        /// separator never changes it; JsonIgnore leaves it out of serialized JSON.
        /// </summary>
        [JsonIgnore]
        public string TripDatelabel{
            get{
                return TripDate.ToString("dd'/'MM'/'yyyy");
            }
        }
    }

    /// <summary>
    /// Outgoing body that names one LeapOver by its Id and sends Type, Comments and Token with it
    /// in the same JSON object.
    /// </summary>
    public class LeapOverPostBody
    {
        public string Type { get; set; }
        public int Id { get; set; }
        public string Comments { get; set; }
        public string Token { get; set; }
    }

    public class LeapOverPostResult
    {
        public string Status { get; set; }
        public string Message { get; set; }
        public string Title { get; set; }
    }

    public class LeapOverToken
    {
        public string Status { get; set; }
        public string Token { get; set; }
    }

    /// <summary>
    /// List envelope; ObservableCollection raises change events, so a list bound to it updates when
    /// items are added or removed after load.
    /// </summary>
    public class LeapOverRootObject
    {
        public string LeapOverWithToken { get; set; }
        public System.Collections.ObjectModel.ObservableCollection<LeapOver> LeapOver { get; set; }

    }
    /// <summary>
    /// The travel policy document of Config.TravelDocUrl, as base64 text.
    /// </summary>
    public class LeapoverPolicy
    {
        public string Content { get; set; }
    }

    /// <summary>
    /// Differs from LeapOverToken only by the casing of its name; this one holds a numeric ID and
    /// the time the token was generated.
    /// </summary>
    public class LeapoverToken{
        public int ID { get; set; }
        public DateTime TokenGenerated { get; set; }
    }

    public class LeapOverRequestRootObject
    {
        public string DepartedCity { get; set; }
        public string DepartedCountry { get; set; }
        public string ToRegion { get; set; }
        public string CurrentCity { get; set; }
        public string CurrentCountry { get; set; }
    }
}

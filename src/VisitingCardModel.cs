/*
 * Carries the fields read from a visiting card, keeping multi-valued items such as emails,
 * websites and phone numbers as lists. VisitingCardModel holds a single string payload named data.
 */
using System.Collections.Generic;
using JalveTo.Models.Generics;
using Newtonsoft.Json;

namespace JalveTo
{
    public class VisitingCardContacts : ServiceResponseObject<VisitingCardContacts>
    {
        public string Name { get; set; }
        public List<string> Email { get; set; }
        public List<string> Website { get; set; }
        public List<string> PhoneNumber { get; set; }
        public List<object> Fax { get; set; }
        public string Designation { get; set; }
        public List<string> AddressLines { get; set; }
        public List<string> AdditionalTextExtracted { get; set; }
        /// <summary>
        /// Excluded from JSON in both directions, so it only holds text set in code.
        /// </summary>
        [JsonIgnore]
        public string ErrorMessage { get; set; }
    }

    public class VisitingCardModel
    {
        public string data { get; set; }
    }
}

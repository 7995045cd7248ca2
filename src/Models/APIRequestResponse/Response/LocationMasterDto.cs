/*
 * Models the location lookup reply: LocationResponse, parsed with GetObjectFromJson, holds under
 * ExpenseLocationResp a list of location codes and descriptions, read from the Locations key
 * through SingleOrArrayConverter.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using JalveTo.Models.Generics;

namespace JalveTo.Models.APIRequestResponse.Response
{
    public class Location
    {
        public string LocationCode { get; set; }
        public string LocationDescr { get; set; }
    }

    public class LocationList
    {
        [Newtonsoft.Json.JsonProperty("Locations")]
        [JsonConverter(typeof(JalveTo.Helper.SingleOrArrayConverter<Location>))]
        public List<Location> Locations { get; set; }
    }

    public class LocationResponse: ServiceResponseObject<LocationResponse>
    {
        public LocationList ExpenseLocationResp { get; set; }
    }
}

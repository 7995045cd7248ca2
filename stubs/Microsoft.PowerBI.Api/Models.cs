// Stand-in for the Microsoft.PowerBI.Api.V2.Models that src/ uses (package Microsoft.PowerBI.Api,
// not served here): the OData lists of tiles and reports as the REST API returns them.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Microsoft.PowerBI.Api.V2.Models
{
    public class Tile
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }
    }

    public class Report
    {
        [JsonProperty("id")]
        public string Id { get; set; }
    }

    public class ODataResponseListTile
    {
        [JsonProperty("value")]
        public IList<Tile> Value { get; set; }
    }

    public class ODataResponseListReport
    {
        [JsonProperty("value")]
        public IList<Report> Value { get; set; }
    }
}

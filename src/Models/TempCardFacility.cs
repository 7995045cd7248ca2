/*
 * Wraps a list of locations, each a name and code pair, under the LOCATION key.
 */
using System.Collections.Generic;

namespace JalveTo.Models
{
    public class TempCardFacilityList
    {
        public List<LOCATION> LOCATION { get; set; }
    }


    public class LOCATION
    {
        public string LOCATION_NAME { get; set; }
        public string LOCATION_CODE { get; set; }


    }
}

/*
 * SO_LINE_DETAILS holds a list of LINE_DETAILS entries, each naming a line by its line,
 * distribution and sequence numbers, all as strings.
 */
using System.Collections.Generic;

namespace JalveTo.Models
{   
    public class LINE_DETAILS
    {
        public string LineNBR { get; set; }

        public string DistNumber { get; set; }

        public string SEQ_NO { get; set; }
    }

    public class SO_LINE_DETAILS
    {
        public List<LINE_DETAILS> LINE_DETAILS { get; set; }
    }
  
}

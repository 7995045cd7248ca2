/*
 * Holds one tile record as the tile management view model loads it from the server and posts it
 * back, with STATUS kept as a text flag.
 */
using System;

namespace JalveTo.ViewModels
{
    public class MST_APPLICATION
    {
        public int APPLICATION_ID { get; set; }

        public string APPLICATION_NAME { get; set; }

        public int ORDER_OF_DISPLAY { get; set; }

        public string APPLIATION_VERSION { get; set; }

        public string STATUS { get; set; }

        public string GROUP_ICON { get; set; }

        public DateTime UPDATED_DATE { get; set; }
    }
}

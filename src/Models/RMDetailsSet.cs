/*
 * Static properties hold one set of these values for the whole process; each assignment replaces
 * the previous value for every reader.
 */
using System;

namespace JalveTo.Models
{
    public static class RMDetailsSet {
        public static DateTime Changedate { get; set; }
        public static string SupervisorName { get; set; }
        public static string comments { get; set; }
        public static string SupervisorID { get; set; }
        public static string userID { get; set; }


    }

}

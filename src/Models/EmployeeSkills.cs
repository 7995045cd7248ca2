/*
 * Holds one skill record for an employee, serialized with Newtonsoft.Json, and adds a read-only
 * display form of the last-used date that JSON leaves out.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace JalveTo.Models
{
    public class EmployeeSkills : INotifyPropertyChanged
    {
        public string SkillName { get; set; }
        public string Proficiency { get; set; }
        public string LastUsedDate { get; set; }

        /// <summary>
        /// Ignored by JSON and read-only, so it only formats LastUsedDate for display and is never
        /// written back.
        /// </summary>
        [JsonIgnore]
        public string Last_UsedDate
        {
            get
            {
                var date = LastUsedDate;
                // The quoted slashes stay literal whatever the culture's date separator, so
                // "2021-03-05" parses and comes back as "05/03/2021".
                if (DateTime.TryParse(date, out DateTime d))
                    return d.ToString("dd'/'MM'/'yyyy");
                // Text that fails to parse is cut to its first 10 characters; null passes through
                // as null.
                return date?.Length > 10 ? date.Substring(0, 10) : date;
            }
        }

        public string MonthsWorked { get; set; }
        public string Employee { get; set; }
        public int ID { get; set; }
        public int LookupID { get; set; }
        public bool IsNew { get; set; }
        public string EmpID { get; set; }
        


        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

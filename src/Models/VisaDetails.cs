/*
 * Holds one visa record for an employee and derives a display form of its validity end date.
 * Unlike the skill model, it has no JSON attributes, so Validtill_date carries no JsonIgnore.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace JalveTo.Models
{
    public class VisaDetails : INotifyPropertyChanged
    {
        public string Status { get; set; }
        public string VisaStartDate { get; set; }
        public string Validtill { get; set; }

        public string Validtill_date
        {
            get
            {
                var date = Validtill;
                // Null and empty values are returned unchanged, before any parsing is tried.
                if (!string.IsNullOrEmpty(date))
                {
                    // A parseable value such as "2024-12-31" comes back as "31/12/2024", with the
                    // slashes kept literal whatever the culture's separator.
                    if (DateTime.TryParse(date, out DateTime d))
                        return d.ToString("dd'/'MM'/'yyyy");
                    // Unparseable text longer than 10 characters keeps only its first 10; shorter
                    // text is returned as is.
                    return date.Length > 10 ? date.Substring(0, 10) : date;
                }
                return date;
            }
        }

        public string Employee { get; set; }
        public string Employee_ID { get; set; }
        public string Employee_Name { get; set; }
        public int ID { get; set; }
        public int LookupID { get; set; }
        public bool IsNew { get; set; }
        public bool IsRefresh { get; set; }
        public string EmpID { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

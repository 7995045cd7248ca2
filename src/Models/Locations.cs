/*
 * A named location with a checked flag for a selectable list; only LocationName reaches JSON,
 * while the check state stays in memory.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace JalveTo.Models
{
    public class Locations : INotifyPropertyChanged
    {
        public string LocationName { get; set; }

        [JsonIgnore]
        private bool _isChecked;

        [JsonIgnore]
        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }

            set
            {
                // PropertyChanged is raised for IsChecked on every assignment, even when the value
                // is unchanged, so bound views refresh each time.
                _isChecked = value;
                this.OnPropertyChanged("IsChecked");
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

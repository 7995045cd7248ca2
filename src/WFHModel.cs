/*
 * A work-from-home item with text fields read from JSON plus a local IsChecked flag, which raises
 * PropertyChanged so bound views update.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace JalveTo
{
    public class WFHModel: INotifyPropertyChanged
    {
        [JsonIgnore]
        private bool _isChecked;

        /// <summary>
        /// Only IsChecked raises notifications, so changing these plain properties after binding
        /// does not refresh a view.
        /// </summary>
        public string Name { get; set; }
        public string Startdate { get; set; }
        public string Supervisor { get; set; }
        public string UID { get; set; }
        public string Enddate { get; set; }
        public string Description { get; set; }

       

        [JsonIgnore]
        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                _isChecked = value;
                // Passes the name explicitly; CallerMemberName would supply the same "IsChecked"
                // here.
                OnPropertyChanged("IsChecked");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

/*
 * Holds one selectable theme option with its title and image, and raises a change notification
 * only when its selection flag actually flips, so listeners can track which theme is chosen.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace JalveTo.Models
{
    public class OBLELINAppTheme : INotifyPropertyChanged
    {
        private bool _isSelected;


        public AppTheme ThemeId { get; set; }

        public string Title { get; set; }
        public string ImageUrl { get; set; }
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // Assigning the current value again raises no event.
                if (_isSelected != value)
                {
                    _isSelected = value;
                    OnPropertyChanged(nameof(IsSelected));
                }
            }
        }

        /// <summary>
        /// Starts true; while false, OnPropertyChanged drops every notification.
        /// </summary>
        private bool _canNotifyPropertyChange = true;

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (!_canNotifyPropertyChange) return;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

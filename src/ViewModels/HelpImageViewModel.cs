/*
 * Holds a collection of help image items for binding and calls OnPropertyChanged only when a
 * different collection instance is assigned.
 */
using System.Collections.ObjectModel;

namespace JalveTo.ViewModels {
    public partial class HelpImageViewModel : BaseViewModel {
        private ObservableCollection<HelpImageClass> _helpImage;
        public ObservableCollection<HelpImageClass> HelpImage {
            get { return _helpImage; }
            set {
                // Compares references, so adding or removing items inside the current collection
                // never reaches this setter.
                if (_helpImage != value) {
                    _helpImage = value;
                    OnPropertyChanged(nameof(HelpImage));
                }
            }
        }

    }
}

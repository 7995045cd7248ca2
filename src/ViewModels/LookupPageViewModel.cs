/*
 * Keeps a fixed source list and republishes a filtered copy whenever the search text changes, with
 * a status message for the empty cases. The constructor shows the whole list by filtering with an
 * empty string. SelectedItem is only stored here for the page to read.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using JalveTo.Resources;

namespace JalveTo.ViewModels
{
    /// <summary>
    /// A searchable list of lookup values (locations, projects, expense types, currencies).
    /// </summary>
    public class LookupPageViewModel : BaseViewModel
    {
        private readonly IList<string> _allItems;
        private ObservableCollection<string> _lookupItems;
        private string _statusMessage;

        public ObservableCollection<string> LookupItems
        {
            get => _lookupItems;
            set { _lookupItems = value; RaisePropertyChanged(); }
        }

        public string StatusMessage
        {
            get => _statusMessage;
            set { _statusMessage = value; RaisePropertyChanged(); }
        }

        public string SelectedItem { get; set; }

        public LookupPageViewModel(IList<string> lookupItems, string selectedItem)
        {
            // A null list becomes an empty one, so filtering never meets a null source and the
            // page shows Constants.NoResultsFound.
            _allItems = lookupItems ?? new List<string>();
            SelectedItem = selectedItem;
            SearchAndFilterList(string.Empty);
        }

        /// <summary>
        /// Keeps the values that contain the text, whatever its case.
        /// </summary>
        public void SearchAndFilterList(string text)
        {
            var found = string.IsNullOrWhiteSpace(text)
                ? _allItems.ToList()
                : _allItems.Where(i => i != null && i.ToLower().Contains(text.Trim().ToLower())).ToList();
            // A new collection is assigned each time, so the view rebinds instead of receiving
            // item-level changes.
            LookupItems = new ObservableCollection<string>(found);
            if (found.Count > 0)
                StatusMessage = string.Empty;
            else
                StatusMessage = _allItems.Count == 0 ? Constants.NoResultsFound : Constants.NoSearchFound;
        }
    }
}

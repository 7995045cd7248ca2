/*
 * Keeps Profiles in step with the templates stored by ExpenseProfileRepo. Each change reads the
 * whole stored list, edits it, writes it back and then reloads. Profiles therefore always shows
 * what is stored, not an in-memory edit.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using JalveTo.Models;
using JalveTo.Repository;

namespace JalveTo.ViewModels
{
    /// <summary>
    /// The user's expense templates: the general information of a report, saved under a name.
    /// </summary>
    public class ExpenseProfileViewModel : BaseViewModel
    {
        private readonly ExpenseProfileRepo _repo = new ExpenseProfileRepo();
        private ObservableCollection<ExpenseProfile> _profiles = new ObservableCollection<ExpenseProfile>();

        public event Action<int> OnProfileListChanged;

        public ObservableCollection<ExpenseProfile> Profiles
        {
            get => _profiles;
            private set
            {
                _profiles = value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(IsEmpty));
                // Listeners get the new count after every reload, including the first one from
                // InitializeProfiles.
                OnProfileListChanged?.Invoke(_profiles.Count);
            }
        }

        public bool IsEmpty => Profiles.Count == 0;

        public void InitializeProfiles()
        {
            Profiles = new ObservableCollection<ExpenseProfile>(_repo.GetExpenseProfiles());
        }

        public void SaveProfile(ExpenseProfile profile)
        {
            var profiles = _repo.GetExpenseProfiles();
            // No duplicate check: saving a profile with an existing ID stores two entries.
            profiles.Add(profile);
            _repo.SaveExpenseProfiles(profiles);
            InitializeProfiles();
        }

        public void DeleteProfile(string profileID)
        {
            // Every profile with that ID is dropped. An unknown ID rewrites the list unchanged.
            var profiles = _repo.GetExpenseProfiles().Where(p => p.ID != profileID).ToList();
            _repo.SaveExpenseProfiles(profiles);
            InitializeProfiles();
        }
    }
}

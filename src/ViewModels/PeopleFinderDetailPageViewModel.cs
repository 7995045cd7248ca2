using JalveTo.Models.PF;

namespace JalveTo.ViewModels
{
    /// <summary>
    /// The person picked from the people finder results, as the search returned them.
    /// </summary>
    public class PeopleFinderDetailPageViewModel : BaseViewModel
    {
        Details _peopleFinderDetailView;

        public Details PeopleFinderDetailView
        {
            get => _peopleFinderDetailView;
            set
            {
                if (_peopleFinderDetailView != value)
                {
                    _peopleFinderDetailView = value;
                    OnPropertyChanged(nameof(PeopleFinderDetailView));
                }
            }
        }

        /// <summary>
        /// The details come with the page, so there is nothing to load again.
        /// </summary>
        public void refresh()
        {
        }
    }
}

using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using JalveTo.Models.NewsAtNoon;
using JalveTo.Strings.NewsAtNoon;
using Xamarin.Forms;

namespace JalveTo.ViewModels.NewsAtNoon
{
    /// <summary>
    /// Searches the stored articles by text and, once the advanced page applied one, by date range.
    /// </summary>
    public class SearchArticlesListPageViewModel : ArticlesListViewModel
    {
        public SearchArticlesListPageViewModel()
        {
            SearchQuery = new SearchArticlesQuery();
            SearchQuery.LoadDefaultRange();
            SearchArticlesCommand = new Command(async parameter => await Refresh());
        }

        public SearchArticlesQuery SearchQuery { get; set; }

        public ICommand SearchArticlesCommand { get; }

        /// <summary>
        /// Shown while no article is: what to do before the first search, else that none matched.
        /// </summary>
        public string ErrorLabel => string.IsNullOrWhiteSpace(SearchQuery.SearchString) && !SearchQuery.IsCustomRange
            ? StringResource.EnterSearchStringLabel
            : StringResource.NoArticlesLabel;

        public void NotifyChange()
        {
            OnPropertyChanged(nameof(SearchQuery));
            OnPropertyChanged(nameof(ErrorLabel));
        }

        protected override async Task<IEnumerable<Article>> LoadArticles(CancellationToken cancellationToken)
        {
            return await ArticlesRepository.Search(SearchQuery, null, cancellationToken);
        }
    }
}

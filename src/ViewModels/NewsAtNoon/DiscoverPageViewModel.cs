using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using JalveTo.Models.NewsAtNoon;
using JalveTo.Services.NewsAtNoon.CategoryServices;
using Xamarin.Forms;

namespace JalveTo.ViewModels.NewsAtNoon
{
    /// <summary>
    /// The categories of News@Noon, each shown with its newest stored articles. The server's
    /// categories and articles are stored first, so the page also shows what was fetched before.
    /// </summary>
    public class DiscoverPageViewModel : RefreshingViewModel
    {
        readonly ICategoriesService _categoriesService = DependencyService.Get<ICategoriesService>();
        readonly ICategoriesRepository _categoriesRepository = DependencyService.Get<ICategoriesRepository>();

        ObservableCollection<Category> _categories = new ObservableCollection<Category>();
        public ObservableCollection<Category> Categories
        {
            get => _categories;
            set
            {
                _categories = value;
                OnPropertyChanged(nameof(Categories));
            }
        }

        /// <summary>
        /// Fetches and stores the categories and their articles, then shows them.
        /// </summary>
        public async Task InitSync()
        {
            try
            {
                await Reload(TokenSource.Token);
            }
            catch (Exception)
            {
            }
        }

        public async Task LoadCategories()
        {
            var categories = await _categoriesRepository.GetAllCategories(TokenSource.Token);
            Categories = new ObservableCollection<Category>(categories.SortCategories());
        }

        /// <summary>
        /// A category changed elsewhere (a bookmark) replaces its row, which reloads it.
        /// </summary>
        public void ReloadCategory(Category category)
        {
            var shown = Categories.FirstOrDefault(x => x.Id == category.Id);
            if (shown != null)
            {
                Categories[Categories.IndexOf(shown)] = category;
            }
        }

        protected override async Task Reload(CancellationToken cancellationToken)
        {
            var categories = await _categoriesService.GetCategories(cancellationToken);
            await _categoriesRepository.SaveCategories(categories, cancellationToken);
            foreach (var category in categories)
            {
                await ArticlesListViewModel.SyncArticles(category, ArticlesListViewModel.PageSize, cancellationToken);
            }
            await LoadCategories();
        }
    }
}

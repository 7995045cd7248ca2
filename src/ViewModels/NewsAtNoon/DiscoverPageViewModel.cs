using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using JalveTo.Models.NewsAtNoon;
using JalveTo.Services.NewsAtNoon.CategoryServices;
using Xamarin.Forms;

namespace JalveTo.ViewModels.NewsAtNoon
{
    /// <summary>
    /// The categories of News@Noon, each shown with its newest stored articles. The server's
    /// categories and articles are stored first, so the page also shows what was fetched before.
    /// </summary>
    public class DiscoverPageViewModel : BaseViewModel
    {
        readonly ICategoriesService _categoriesService = DependencyService.Get<ICategoriesService>();
        readonly ICategoriesRepository _categoriesRepository = DependencyService.Get<ICategoriesRepository>();
        readonly CancellationTokenSource _tokenSource = new CancellationTokenSource();

        public DiscoverPageViewModel()
        {
            RefreshCommand = new Command(async parameter => await Refresh());
        }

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

        bool _isRefreshing;
        public bool IsRefreshing
        {
            get => _isRefreshing;
            set
            {
                _isRefreshing = value;
                OnPropertyChanged(nameof(IsRefreshing));
            }
        }

        public ICommand RefreshCommand { get; }

        /// <summary>
        /// Fetches and stores the categories and their articles, then shows them.
        /// </summary>
        public async Task InitSync()
        {
            try
            {
                await Sync(_tokenSource.Token);
                await LoadCategories();
            }
            catch (Exception)
            {
            }
        }

        public async Task LoadCategories()
        {
            var categories = await _categoriesRepository.GetAllCategories(_tokenSource.Token);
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

        async Task Refresh()
        {
            try
            {
                IsRefreshing = true;
                await Sync(_tokenSource.Token);
                await LoadCategories();
            }
            catch (Exception)
            {
            }
            finally
            {
                IsRefreshing = false;
            }
        }

        async Task Sync(CancellationToken cancellationToken)
        {
            var categories = await _categoriesService.GetCategories(cancellationToken);
            await _categoriesRepository.SaveCategories(categories, cancellationToken);
            foreach (var category in categories)
            {
                await ArticlesListViewModel.SyncArticles(category, ArticlesListViewModel.PageSize, cancellationToken);
            }
        }
    }
}

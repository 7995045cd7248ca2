using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using JalveTo.Models.NewsAtNoon;
using JalveTo.Models.NewsAtNoon.ResponseDtos;
using JalveTo.Services.NewsAtNoon.ArticleServices;
using Xamarin.Forms;

namespace JalveTo.ViewModels.NewsAtNoon
{
    /// <summary>
    /// What the News@Noon article lists share: the articles shown, pull to refresh, and the
    /// favourite state of a shown article kept current.
    /// </summary>
    public abstract class ArticlesListViewModel : RefreshingViewModel
    {
        /// <summary>
        /// Articles asked of the server for one category at a time.
        /// </summary>
        public const int PageSize = 20;

        protected readonly IArticlesService ArticlesService = DependencyService.Get<IArticlesService>();
        protected readonly IArticlesRepository ArticlesRepository = DependencyService.Get<IArticlesRepository>();

        ObservableCollection<Article> _articles = new ObservableCollection<Article>();
        public ObservableCollection<Article> Articles
        {
            get => _articles;
            set
            {
                _articles = value;
                OnPropertyChanged(nameof(Articles));
                OnPropertyChanged(nameof(HasArticles));
            }
        }

        public bool HasArticles => Articles.Any();

        /// <summary>
        /// The articles of this list, fetched and stored where the list needs it.
        /// </summary>
        protected abstract Task<IEnumerable<Article>> LoadArticles(CancellationToken cancellationToken);

        protected override async Task Reload(CancellationToken cancellationToken)
        {
            Articles = new ObservableCollection<Article>(await LoadArticles(cancellationToken));
        }

        public void UpdateArticleInView(Article article)
        {
            foreach (var shown in Articles.Where(x => x.Id == article?.Id))
            {
                shown.Update(article);
            }
        }

        /// <summary>
        /// Asks the server for the newest articles of a category (featured and trending have their
        /// own calls) and stores them.
        /// </summary>
        internal static async Task SyncArticles(Category category, int pageSize, CancellationToken cancellationToken)
        {
            var service = DependencyService.Get<IArticlesService>();
            GetArticlesResult result;
            if (category.IsFeatured)
            {
                result = await service.GetFeaturedArticles(1, pageSize, cancellationToken);
            }
            else if (category.IsTrending)
            {
                result = await service.GetTrendingArticles(1, pageSize, cancellationToken);
            }
            else
            {
                result = await service.GetArticles(category.Id, 1, pageSize, cancellationToken);
            }

            if (result?.Articles != null)
            {
                await DependencyService.Get<IArticlesRepository>().SaveArticles(result.Articles, cancellationToken);
            }
        }
    }
}

/*
 * Loads the articles a notification lists by id. It fetches them from the server, stores any that
 * come back, then reads them from the repository filtered to the same ids.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using JalveTo.Models.NewsAtNoon;

namespace JalveTo.ViewModels.NewsAtNoon
{
    /// <summary>
    /// The articles a News@Noon notification announces.
    /// </summary>
    public class NewArticlesPageViewModel : ArticlesListViewModel
    {
        public NanNotification NotificationDetail { get; set; }

        protected override async Task<IEnumerable<Article>> LoadArticles(CancellationToken cancellationToken)
        {
            // With no notification or no id list, the request uses an empty list instead of null.
            var ids = NotificationDetail?.FreshArticles ?? new List<string>();
            var result = await ArticlesService.GetArticles(ids, cancellationToken);
            if (result?.Articles != null)
            {
                await ArticlesRepository.SaveArticles(result.Articles, cancellationToken);
            }
            // Runs even when the fetch returned no articles, so it returns whatever the repository
            // already holds for these ids.
            return await ArticlesRepository.GetFreshArticles(ids, null, cancellationToken);
        }
    }
}

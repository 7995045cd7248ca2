/*
 * Tells the article service that the current user viewed an article. The service and the user id
 * are resolved when the command is built, and the call's result is ignored.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using JalveTo.Models.NewsAtNoon.RequestDtos;
using JalveTo.Services.NewsAtNoon.ArticleServices;
using Xamarin.Forms;
using JalveTo.Views.Helper.NewsAtNoon.Config;

namespace JalveTo.Models.NewsAtNoon.ActionCommands
{
    public class ArticleViewedByUserCommand
    {
        private readonly string _articleId;
        private readonly string _userId;
        private readonly IArticlesService _articlesService;
        public CancellationTokenSource TokenSource { get; }

        public ArticleViewedByUserCommand(string articleId, CancellationToken cancellationToken)
        {
            _articleId = articleId;
            TokenSource = cancellationToken == CancellationToken.None ? new CancellationTokenSource() : CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            _userId = DependencyService.Get<IAppConfig>().GetUserId();
            _articlesService = DependencyService.Get<IArticlesService>();
        }

        public async Task Execute()
        {
            // Yielding first makes Execute hand an incomplete task back to its caller at once, so
            // slow work before the service's first await does not hold up the caller; errors
            // surface through the returned task.
            await Task.Yield();
            await _articlesService.ViewArticle(ViewArticleResourceParameters.Create(_articleId,_userId),TokenSource.Token).ConfigureAwait(false);
        }
    }
}

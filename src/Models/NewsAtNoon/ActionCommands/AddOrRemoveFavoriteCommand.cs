/*
 * Adds or removes an article favorite for the current user, then refreshes the locally stored
 * copy. Execute checks the network and sends the change through the favorite service. It saves the
 * articles that come back into the articles repository, reads the affected article again and
 * raises the static ArticleUpdated event with it. Because the event is static, subscribers hear
 * updates from every command instance.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using JalveTo.Models.NewsAtNoon.RequestDtos;
using JalveTo.Services;
using JalveTo.Services.NewsAtNoon.ArticleServices;
using JalveTo.Services.NewsAtNoon.DeviceServices;
using JalveTo.Services.NewsAtNoon.FavoriteServices;
using Xamarin.Forms;
using JalveTo.Views.Helper.NewsAtNoon.Config;

namespace JalveTo.Models.NewsAtNoon.ActionCommands
{
    public class AddOrRemoveFavoriteCommand
    {
        private readonly string _articleId;
        private readonly bool _isAdd;
        private readonly IArticlesRepository _articlesRepository;
        private readonly string _userId;
        private readonly IFavoriteService _favoriteService;
        private readonly IFavoriteRepository _favoriteRepository;
        public CancellationTokenSource TokenSource { get; }
        public static event Action<Article> ArticleUpdated;

        public AddOrRemoveFavoriteCommand(string articleId, bool isAdd, CancellationToken cancellationToken)
        {
            _articleId = articleId;
            _isAdd = isAdd;
            // A caller token is linked so that either side can cancel the requests;
            // CancellationToken.None gets a standalone source that can be cancelled only through
            // TokenSource.
            TokenSource = cancellationToken == CancellationToken.None ? new CancellationTokenSource() : CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            _userId = DependencyService.Get<IAppConfig>().GetUserId();
            _favoriteService = DependencyService.Get<IFavoriteService>();
            _favoriteRepository = DependencyService.Get<IFavoriteRepository>();
            _articlesRepository = DependencyService.Get<IArticlesRepository>();
        }

        public async Task Execute()
        {
            if (!await DependencyService.Get<INetworkHelper>().IsNetworkAvailable())
            {
                // With no network, a toast is shown and Execute returns before any request or
                // repository call.
                DependencyService.Get<IToastService>().ShowToastAsync(
                    "Network Unavailable. Please check your network connection.", true);
                return;
            }
            var res = await _favoriteService.AddOrRemoveFavoriteArticle(AddRemoveFavoriteArticleResourceParameters.Create(_articleId, _isAdd, _userId), TokenSource.Token);
            
            // ArticleUpdated fires only when the request succeeds, the save returns true and the
            // article can be read back. Exceptions are not caught here and reach the caller.
            if (res.Success)
            {
                if (await _articlesRepository.SaveArticles(res.Articles, TokenSource.Token))
                {
                    var art = await _articlesRepository.GetArticle(_articleId, TokenSource.Token);
                    if (art != null)
                    {
                        OnArticleUpdated(art);
                    }
                }
            }
        }

        private static void OnArticleUpdated(Article obj)
        {
            ArticleUpdated?.Invoke(obj);
        }
    }
}

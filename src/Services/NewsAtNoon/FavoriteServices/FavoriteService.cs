using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using JalveTo.Models.NewsAtNoon.RequestDtos;
using JalveTo.Models.NewsAtNoon.ResponseDtos;
using JalveTo.Views.Helper.NewsAtNoon;
using JalveTo.Views.Helper.NewsAtNoon.Config;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace JalveTo.Services.NewsAtNoon.FavoriteServices
{
    /// <summary>
    /// Marks or unmarks an article as the user's favourite on the News@Noon service, which answers
    /// with the changed articles.
    /// </summary>
    public class FavoriteService : IFavoriteService
    {
        private readonly IAppConfig _appConfig;

        public FavoriteService()
        {
            _appConfig = DependencyService.Get<IAppConfig>();
        }

        /// <summary>
        /// Never throws: a network, HTTP or parse failure gives a result with Success false.
        /// </summary>
        public async Task<GetArticlesResult> AddOrRemoveFavoriteArticle(AddRemoveFavoriteArticleResourceParameters parameters, CancellationToken cancellationToken)
        {
            try
            {
                Uri.TryCreate(new Uri(_appConfig.GetServiceUri()), "/api/Favorites/AddOrRemoveFavoriteArticle", out var uri);
                using (var req = new HttpRequestMessage(HttpMethod.Post, uri))
                {
                    req.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    req.AddUsernameToRequestHeaders();
                    await req.AddAuthorizedRequestHeaders();
                    req.Content = new StringContent(JsonConvert.SerializeObject(parameters), Encoding.UTF8, "application/json");
                    using (var client = new HttpClient())
                    using (var result = await client.SendAsync(req, cancellationToken))
                    {
                        if (result.IsSuccessStatusCode)
                        {
                            var res = JsonConvert.DeserializeObject<GetArticlesResult>(await result.Content.ReadAsStringAsync());
                            if (res != null)
                                return res;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return new GetArticlesResult { Success = false, Message = "error occured" };
        }
    }

    /// <summary>
    /// The user's favourite articles as kept on the device. The favourites themselves are stored
    /// with the articles (IArticlesRepository.GetFavoriteArticles); nothing else is asked of it yet.
    /// </summary>
    public interface IFavoriteRepository
    {
    }

    public class FavoriteRepository : IFavoriteRepository
    {
    }
}

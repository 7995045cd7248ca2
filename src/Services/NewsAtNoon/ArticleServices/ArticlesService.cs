/*
 * Fetches and updates news articles through an HTTP JSON API: paged lists by category, featured or
 * trending; fresh copies of given article IDs; recording an article view; and checking which IDs
 * are obsolete. Every method follows the same path. It resolves a relative route against the
 * configured service base URI, builds a request with a JSON Accept header plus username and
 * authorization headers, sends it on a new HttpClient, and deserializes the body with
 * Newtonsoft.Json. The only shared state is the configuration read once at construction. No
 * exception escapes a call, and each failure maps to null, false or a failure object depending on
 * the return type.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using JalveTo.Models.NewsAtNoon.RequestDtos;
using JalveTo.Models.NewsAtNoon.ResponseDtos;
using JalveTo.Views.Helper.NewsAtNoon;
using JalveTo.Views.Helper.NewsAtNoon.Config;
using Xamarin.Forms;

namespace JalveTo.Services.NewsAtNoon.ArticleServices
{
    public class ArticlesService : IArticlesService
    {
        /// <summary>
        /// Supplies the base address for every request through GetServiceUri; it is never
        /// reassigned after construction.
        /// </summary>
        private readonly IAppConfig _appConfig;

        public ArticlesService()
        {
            // Resolved once, so the IAppConfig implementation must be registered before this
            // service is created; if this is null, each call fails inside its try block and
            // returns its failure value.
            _appConfig = DependencyService.Get<IAppConfig>();
        }
        /// <summary>
        /// Returns a page of articles for one category, or null when sending fails, the status is
        /// not a success, the body deserializes to null, or Success is not true. For example,
        /// categoryId "5", pageNo 2 and pageSize 10 give the query
        /// Category=5&amp;PageNumber=2&amp;PageSize=10.
        /// </summary>
        public async Task<GetArticlesResult> GetArticles(string categoryId, int pageNo, int pageSize, CancellationToken cancellationToken)
        {
            try
            {
                Uri.TryCreate(new Uri(_appConfig.GetServiceUri()),
                    $"/api/getArticle/getArticles?Category={categoryId}&PageNumber={pageNo}&PageSize={pageSize}", out var _uri);
                using (var req = new HttpRequestMessage(HttpMethod.Get, _uri))
                {

                    req.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    // Both header helpers must run before SendAsync. The authorization step is
                    // awaited so its headers are in place when the request goes out.
                    req.AddUsernameToRequestHeaders();
                    await req.AddAuthorizedRequestHeaders();

                    // A fresh client is created and disposed for every call, so no connection
                    // state is kept between requests.
                    using (var client = new HttpClient())
                    {
                        using (var result = await client.SendAsync(req, cancellationToken))
                        {
                            if (result.IsSuccessStatusCode)
                            {
                                var responseBodyAsText = await result.Content.ReadAsStringAsync();
                                var result_ = JsonConvert.DeserializeObject<GetArticlesResult>(responseBodyAsText);
                                // The null-conditional covers a body of "null", which deserializes
                                // to null rather than throwing.
                                if (result_?.Success == true)
                                {
                                    return result_;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // ignored
            }

            // Cancellation also ends here, because the OperationCanceledException is caught like
            // any other error; callers cannot tell it apart from a server failure.
            return null;
        }

        /// <summary>
        /// Overload that posts a list of IDs and returns their current data. Unlike the paged
        /// calls, it returns whatever deserializes without checking Success, so a success status
        /// with a "null" body yields null rather than the fallback below.
        /// </summary>
        public async Task<GetFreshArticlesResult> GetArticles(List<string> articleIds, CancellationToken cancellationToken)
        {
            try
            {
                Uri.TryCreate(new Uri(_appConfig.GetServiceUri()), "/api/getFreshArticle/GetArticles", out var _uri);
                using (var req = new HttpRequestMessage(HttpMethod.Post, _uri))
                {

                    req.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    req.AddUsernameToRequestHeaders();
                    await req.AddAuthorizedRequestHeaders();

                    // Wraps the list in GetArticlesResourceParameters so the server receives an
                    // object with an ArticleIds property, not a bare array.
                    var bodyJson = JsonConvert.SerializeObject(new GetArticlesResourceParameters {ArticleIds = articleIds});
                    req.Content = new StringContent(bodyJson, Encoding.UTF8, "application/json");

                    using (var client = new HttpClient())
                    {
                        using (var result = await client.SendAsync(req, cancellationToken))
                        {
                            if (result.IsSuccessStatusCode)
                            {
                                var responseBodyAsText = await result.Content.ReadAsStringAsync();
                                var result_ = JsonConvert.DeserializeObject<GetFreshArticlesResult>(responseBodyAsText);
                                return result_;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // ignored
            }

            // On any failure it returns a non-null result with an empty Articles list, so callers
            // can read Success and iterate without a null check.
            return new GetFreshArticlesResult
            {
                Success = false,
                Message = "operation failed",
                Articles = new List<Models.NewsAtNoon.Article>()
            };
        }

        /// <summary>
        /// Same flow and null-on-failure contract as the category query, but it filters with
        /// OnlyFeatured=true instead of a category.
        /// </summary>
        public async Task<GetArticlesResult> GetFeaturedArticles(int pageNo, int pageSize, CancellationToken cancellationToken)
        {
            try
            {
                Uri.TryCreate(new Uri(_appConfig.GetServiceUri()),
                    $"/api/getArticle/getArticles?OnlyFeatured=true&PageNumber={pageNo}&PageSize={pageSize}", out var _uri);
                using (var req = new HttpRequestMessage(HttpMethod.Get, _uri))
                {

                    req.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    req.AddUsernameToRequestHeaders();
                    await req.AddAuthorizedRequestHeaders();

                    using (var client = new HttpClient())
                    {
                        using (var result = await client.SendAsync(req, cancellationToken))
                        {
                            if (result.IsSuccessStatusCode)
                            {
                                var responseBodyAsText = await result.Content.ReadAsStringAsync();
                                var result_ = JsonConvert.DeserializeObject<GetArticlesResult>(responseBodyAsText);
                                if (result_?.Success == true)
                                {
                                    return result_;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // ignored
            }

            return null;
        }

        /// <summary>
        /// Same as the featured query, filtering with OnlyTrending=true.
        /// </summary>
        public async Task<GetArticlesResult> GetTrendingArticles(int pageNo, int pageSize, CancellationToken cancellationToken)
        {
            try
            {
                Uri.TryCreate(new Uri(_appConfig.GetServiceUri()),
                    $"/api/getArticle/getArticles?OnlyTrending=true&PageNumber={pageNo}&PageSize={pageSize}", out var _uri);
                using (var req = new HttpRequestMessage(HttpMethod.Get, _uri))
                {

                    req.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    req.AddUsernameToRequestHeaders();
                    await req.AddAuthorizedRequestHeaders();

                    using (var client = new HttpClient())
                    {
                        using (var result = await client.SendAsync(req, cancellationToken))
                        {
                            if (result.IsSuccessStatusCode)
                            {
                                var responseBodyAsText = await result.Content.ReadAsStringAsync();
                                var result_ = JsonConvert.DeserializeObject<GetArticlesResult>(responseBodyAsText);
                                if (result_?.Success == true)
                                {
                                    return result_;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // ignored
            }

            return null;
        }

        /// <summary>
        /// Records a view of one article and reports only whether the server answered with Success
        /// true. A null parameter throws inside the try block and yields false.
        /// </summary>
        public async Task<bool> ViewArticle(ViewArticleResourceParameters parameter, CancellationToken cancellationToken)
        {
            try
            {
                // The ID is concatenated into the query unescaped; for ArticleId 42 the route
                // becomes "/api/viewArticle/ViewArticle?ArticleId=42".
                Uri.TryCreate(new Uri(_appConfig.GetServiceUri()), "/api/viewArticle/ViewArticle?ArticleId="+parameter.ArticleId, out var _uri);
                using (var req = new HttpRequestMessage(HttpMethod.Get, _uri))
                {

                    req.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    req.AddUsernameToRequestHeaders();
                    await req.AddAuthorizedRequestHeaders();

                    using (var client = new HttpClient())
                    {
                        using (var result = await client.SendAsync(req, cancellationToken))
                        {
                            if (result.IsSuccessStatusCode)
                            {
                                var responseBodyAsText = await result.Content.ReadAsStringAsync();
                                var result_ = JsonConvert.DeserializeObject<ViewArticleResult>(responseBodyAsText);
                                // A "null" body or a missing Success value counts as false.
                                return result_?.Success ?? false;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // ignored
            }

            return false;
        }

        /// <summary>
        /// Posts the caller's parameters and returns the server's list of obsolete article IDs. As
        /// with the ID-list overload, Success is passed through unchecked on a success status.
        /// </summary>
        public async Task<GetObsoleteArticlesResult> GetObsoleteArticles(ArticlesObsoleteResourceParameters parameter, CancellationToken cancellationToken)
        {
            try
            {
                Uri.TryCreate(new Uri(_appConfig.GetServiceUri()), "/api/getArticle/getObsoleteArticles", out var _uri);
                using (var req = new HttpRequestMessage(HttpMethod.Post, _uri))
                {

                    req.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    req.AddUsernameToRequestHeaders();
                    await req.AddAuthorizedRequestHeaders();

                    // The whole parameter object is serialized as the body, so its property names
                    // become the JSON field names the server reads.
                    var bodyJson = JsonConvert.SerializeObject(parameter);
                    req.Content = new StringContent(bodyJson, Encoding.UTF8, "application/json");

                    using (var client = new HttpClient())
                    {
                        using (var result = await client.SendAsync(req, cancellationToken))
                        {
                            if (result.IsSuccessStatusCode)
                            {
                                var responseBodyAsText = await result.Content.ReadAsStringAsync();
                                var result_ = JsonConvert.DeserializeObject<GetObsoleteArticlesResult>(responseBodyAsText);
                                return result_;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // ignored
            }

            // Failure returns an empty ObsoleteArticles list rather than null, so a caller that
            // removes the listed IDs simply removes nothing.
            return new GetObsoleteArticlesResult
            {
                Success = false,
                Message = "operation failed",
                ObsoleteArticles = new List<string>()
            };
        }
    }
}

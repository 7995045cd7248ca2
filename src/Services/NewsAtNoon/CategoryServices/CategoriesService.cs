/*
 * Builds the category list for the news screens. Two built-in entries, Featured and Trending,
 * always come first. Server categories are appended after them when the request succeeds. The list
 * is fetched with an authorized GET and deserialized as a categories result. Any failure returns
 * just the two built-in entries.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using JalveTo.Models.NewsAtNoon;
using JalveTo.Models.NewsAtNoon.ResponseDtos;
using JalveTo.Views.Helper.NewsAtNoon;
using JalveTo.Views.Helper.NewsAtNoon.Config;
using Xamarin.Forms;
using Newtonsoft.Json;
using System.Linq;
using Xamarin.Essentials;
using JalveTo.Services.NewsAtNoon.DeviceServices;

namespace JalveTo.Services.NewsAtNoon.CategoryServices
{
    public class CategoriesService : ICategoriesService
    {
        private readonly IAppConfig _appConfig;

        public CategoriesService()
        {
            _appConfig = DependencyService.Get<IAppConfig>();
        }

        /// <summary>
        /// Creates fresh objects on every call. This lets callers modify the returned list without
        /// affecting later calls.
        /// </summary>
        private List<Category> GetDefaultCategories(CancellationToken cancellationToken)
        {
            var categories = new List<Models.NewsAtNoon.Category>()
            {
                new Models.NewsAtNoon.Category()
                {
                    // Each built-in entry is marked by its flag, IsFeatured or IsTrending, and
                    // given a negative id.
                    Id = "-1",
                    Title = "Featured",
                    IsFeatured = true
                },
                new Models.NewsAtNoon.Category()
                {
                    Id = "-2",
                    Title = "Trending",
                    IsTrending = true,
                },
            };
            return categories;
        }

        public async Task<List<Category>> GetCategories(CancellationToken cancellationToken)
        {
            // Seeding the list first means every exit path returns at least these two entries.
            var categories = GetDefaultCategories(cancellationToken);
            try
            {
                Uri uri;
                Uri.TryCreate(new Uri(_appConfig.GetServiceUri()), "/api/category/getCategories", out uri);
                using (var req = new HttpRequestMessage(HttpMethod.Get, uri))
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
                                var strContent = await result.Content.ReadAsStringAsync();
                                var res = JsonConvert.DeserializeObject<GetCategoriesResult>(strContent);
                                // Server categories are appended only when Success is true and the
                                // list is non-empty. A null Categories list throws inside Any,
                                // which is caught, and the two defaults are returned.
                                if (res?.Success == true && res.Categories.Any())
                                {
                                    categories.AddRange(res.Categories);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            // On success the list holds the two defaults followed by the server's categories in
            // the server's order.
            return categories;
        }
    }
}

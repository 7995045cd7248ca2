/*
 * Sends a bookmark toggle for a category to the service and returns the service's reply. The
 * parameters are serialized to JSON and posted with the user name and authorization headers. A
 * success status yields the deserialized reply. Any other status, or any exception, yields a
 * result with Success false and a fixed message, so callers always receive a result object.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using JalveTo.Models.NewsAtNoon;
using JalveTo.Models.NewsAtNoon.RequestDtos;
using JalveTo.Models.NewsAtNoon.ResponseDtos;
using JalveTo.Views.Helper.NewsAtNoon;
using JalveTo.Views.Helper.NewsAtNoon.Config;
using Xamarin.Forms;
using Newtonsoft.Json;
using System.Text;

namespace JalveTo.Services.NewsAtNoon.BookmarkServices
{
    public class BookmarkService : IBookmarkService
    {
        private readonly IAppConfig _appConfig;

        public BookmarkService()
        {
            _appConfig = DependencyService.Get<IAppConfig>();
        }

        public async Task<GetCategoriesResult> AddOrRemoveBookmark(AddOrRemoveCategoryBookmarkResourceParameters parameters,
            CancellationToken cancellationToken)
        {
            try
            {
                Uri uri;
                Uri.TryCreate(new Uri(_appConfig.GetServiceUri()), "/api/Bookmarks/AddOrRemoveCategoryBookmark", out uri);
                using (var req = new HttpRequestMessage(HttpMethod.Post, uri))
                {
                    req.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    req.AddUsernameToRequestHeaders();
                    await req.AddAuthorizedRequestHeaders();
                    // The parameters object is sent as-is as the UTF-8 JSON body.
                    var jsonStr = JsonConvert.SerializeObject(parameters);
                    req.Content = new StringContent(jsonStr, Encoding.UTF8, "application/json");

                    using (var client = new HttpClient())
                    {
                        using (var result = await client.SendAsync(req, cancellationToken))
                        {
                            if (result.IsSuccessStatusCode)
                            {
                                var resultJsonStr = await result.Content.ReadAsStringAsync();
                                // The body is read as a categories result, so a success carries
                                // the server's reply and not just a flag.
                                return JsonConvert.DeserializeObject<GetCategoriesResult>(resultJsonStr);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // Returned for non-success statuses as well as for exceptions, so callers check
            // Success instead of catching.
            return new GetCategoriesResult()
            {
                Success = false,
                Message = "error occured"
            };
        }
    }
}

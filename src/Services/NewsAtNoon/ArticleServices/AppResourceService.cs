/*
 * Resolves the header picture for a screen by keeping one resource id per screen name, both in a
 * static in-memory map and in the user's LiteDB store, and building the image URL from that id.
 * Readers take the id from memory or the store. When none is known they get a bundled file and a
 * background sync is started. A sync asks the server for the current id at the device's nearest
 * supported scale, upserts a changed id or deletes it on a 404, and then hands the new URL to
 * FFImageLoading. Starting a sync cancels the token of the previous one on this instance.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using LiteDB;
using JalveTo.Models.NewsAtNoon;
using JalveTo.Services.NewsAtNoon.DeviceServices;
using JalveTo.Views.Helper.NewsAtNoon;
using JalveTo.Views.Helper.NewsAtNoon.Config;
using Xamarin.Forms;
using FFImageLoading.Forms;
using FFImageLoading;
using System.Linq;

namespace JalveTo.Services.NewsAtNoon.ArticleServices
{
    public class AppResourceService : IAppResourceService
    {
        private readonly IAppConfig _appConfig;
        private IDataBaseAccess _dataBaseAccess;
        /// <summary>
        /// Maps each supported display scale to the exact text sent as the dpi query value. Only
        /// these six values are ever sent.
        /// </summary>
        private static Dictionary<double, string> _supportedScales = new Dictionary<double, string> {
			{0.75, "0.75"},
			{1.0, "1.0"},
			{1.5, "1.5"},
			{2.0, "2.0"},
			{3.0, "3.0"},
			{4.0, "4.0"},
		};
        /// <summary>
        /// Static, so all instances share one cache keyed by screen name. It holds only entries
        /// found in the store or confirmed by the server.
        /// </summary>
        private static Dictionary<string, AppResourceData> _appResourceData = new Dictionary<string, AppResourceData>();
        /// <summary>
        /// Source for the sync currently in flight. It is replaced on every sync.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        public AppResourceService()
        {
            _appConfig = DependencyService.Get<IAppConfig>();
            _dataBaseAccess = DependencyService.Get<IDataBaseAccess>();
        }

        /// <summary>
        /// Returns true only when the server sent a new non-zero id that differs from the cached
        /// one and it was stored. Every other outcome, including no network and any exception,
        /// returns false.
        /// </summary>
        private async Task<bool> SyncResources(string screenName, CancellationToken cancellationToken)
        {
            try
            {
                var networkHelper = DependencyService.Get<INetworkHelper>();
                if (await networkHelper.IsNetworkAvailable())
                {
                    Uri uri;
                    Uri.TryCreate(new Uri(_appConfig.GetServiceUri()), $"/api/screenImageResource/getImageId?screenId={screenName}&dpi={GetSupportedScaleValue()}", out uri);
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
                                    // A body that is not a number, or the id 0, leaves both the
                                    // cache and the store untouched.
                                    if (long.TryParse(strContent, out var id))
                                    {
                                        if (id != 0)
                                        {
                                            // The caller has already loaded the store's row into
                                            // the cache, so this check in effect compares against
                                            // the stored id as well.
                                            if (_appResourceData.TryGetValue(screenName, out var data)
                                                && data?.ResourceId == id)
                                            {
                                                return false;
                                            }
                                            // The cache entry is dropped so the next read reloads
                                            // the fresh row from the store.
                                            _appResourceData.Remove(screenName);
                                            return SaveResourceIdInDb(screenName, id);
                                        }
                                    }
                                }
                                else if (result.StatusCode == System.Net.HttpStatusCode.NotFound)
                                {
                                    // A 404 means the server has no picture for this screen.
                                    // Clearing both the cache and the store makes readers fall
                                    // back to the bundled file.
                                    _appResourceData.Remove(screenName);
                                    //if our resource is not found then delete it from db
                                    DeleteResourceIdInDb(screenName);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        // The store is opened in shared mode, as in CategoriesRepository: this runs beside the
        // discover page's sync.
        private bool DeleteResourceIdInDb(string screenName)
        {
            using (var db = new LiteDatabase(new ConnectionString(_dataBaseAccess.DatabasePath(_appConfig.GetUserDbName())) { Connection = ConnectionType.Shared }))
            {
                var col = db.GetCollection<AppResourceData>();
                col.Delete(screenName);
                return true;
            }
        }

        private bool SaveResourceIdInDb(string screenName, long resourceId)
        {
            using (var db = new LiteDatabase(new ConnectionString(_dataBaseAccess.DatabasePath(_appConfig.GetUserDbName())) { Connection = ConnectionType.Shared }))
            {
                var col = db.GetCollection<AppResourceData>();
                col.Upsert(new AppResourceData()
                {
                    ScreenName = screenName,
                    ResourceId = resourceId
                });
                return true;
            }
        }

        private string GetSupportedScaleValue()
        {
            var deviceScale = DependencyService.Get<IDPIProvider>().Scale;
            // Picks the key nearest the device scale. A scale of 2.6 is 0.4 from 3.0 and 0.6 from
            // 2.0, so "3.0" is sent. Because the comparison is strict, a tie such as 2.5 keeps the
            // key compared second.
            var cloestScale = _supportedScales.Keys.Aggregate((x, y) => Math.Abs(x - deviceScale) < Math.Abs(y - deviceScale) ? x : y);
            return _supportedScales[cloestScale];
        }

        /// <summary>
        /// Checks memory first, then the store. Only found rows are cached, so a screen with no row
        /// is queried again on every call.
        /// </summary>
        private AppResourceData getAppResourceData(string screenName)
        {
            if (_appResourceData.TryGetValue(screenName, out var data))
            {
                return data;
            }
            else
            {
                using (var db = new LiteDatabase(new ConnectionString(_dataBaseAccess.DatabasePath(_appConfig.GetUserDbName())) { Connection = ConnectionType.Shared }))
                {
                    var col = db.GetCollection<AppResourceData>();
                    data = col.FindById(screenName);
                    if (data != null)
                    {
                        _appResourceData[screenName] = data;
                    }
                    return data;
                }
            }
        }

        /// <summary>
        /// Returns the server image when an id is known. Otherwise it returns the bundled picture,
        /// and a later call can pick up the id a sync stored.
        /// </summary>
        public async Task<ImageSource> GetListBackgroundResource(CancellationToken cancellationToken)
        {
            try
            {
                var screenName = "HeaderBackgroundImage";
                var data = getAppResourceData(screenName);
                if (data != null)
                {
                    return ImageSource.FromUri(GetResourceUri(data));
                }
                else
                {
                    // This call is not awaited, so the fallback is returned at once while the sync
                    // runs on.
                    TrySyncResource(screenName, cancellationToken);
                }
            }
            catch (Exception)
            {
            }
            return ImageSource.FromFile("listbg2.png");
        }

        private async Task TrySyncResource(string screenName, CancellationToken cancellationToken)
        {
            try
            {
                // Cancels the previous sync. The caller's token is checked only here, before
                // starting, while the request itself listens to the new internal token.
                _cancellationTokenSource?.Cancel(false);
                if (!cancellationToken.IsCancellationRequested)
                {
                    _cancellationTokenSource = new CancellationTokenSource();
                    var token = _cancellationTokenSource.Token;
                    // Reads the old id before syncing, which also fills the cache that the sync
                    // compares against.
                    var oldData = getAppResourceData(screenName);
                    if (await SyncResources(screenName, token))
                    {
                        var newData = getAppResourceData(screenName);
                        if (newData != null && oldData?.ResourceId != newData.ResourceId)
                        {
                            // Passes the new URL to FFImageLoading with a four-day cache duration,
                            // only when the id actually changed.
                            ImageService.Instance.LoadUrl($"{GetResourceUri(newData)}",  TimeSpan.FromDays(4));
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public async Task Sync(CancellationToken cancellationToken)
        {
            try
            {
                // Yields so the caller gets its task back before any work runs.
                await Task.Yield();
                var screenName = "HeaderBackgroundImage";
                await TrySyncResource(screenName, cancellationToken);

            }
            catch (Exception)
            {

            }
        }

        private Uri GetResourceUri(AppResourceData data)
        {
            // The image endpoint is addressed by resource id alone. The scale only affects which
            // id the server returns.
            return new Uri(new Uri(_appConfig.GetServiceUri()), $"/ScreenImage/GetImage?Id={data.ResourceId}");
        }
    }
}

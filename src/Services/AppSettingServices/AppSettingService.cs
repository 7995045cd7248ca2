/*
 * Reads and writes one AppSetting row per user in a LiteDB file whose path comes from that user's
 * database name. Reads can use the current user's id or a given user name. A save always goes to
 * the current user's file.
 */
using System.Linq;
using System.Threading;
using JalveTo.Models;
using JalveTo.Services.NewsAtNoon.DeviceServices;
using JalveTo.Views.Helper.NewsAtNoon.Config;
using LiteDB;
using Xamarin.Forms;

namespace JalveTo.Services.AppSettingServices
{
    /// <summary>
    /// The user's app settings, one row (Id 1) in that user's local database. A user with no saved
    /// settings gets notifications allowed.
    /// </summary>
    public class AppSettingService : IAppSettingService
    {
        private readonly IAppConfig _appConfig;
        private readonly IDataBaseAccess _dataBaseAccess;

        public AppSettingService()
        {
            _appConfig = DependencyService.Get<IAppConfig>();
            _dataBaseAccess = DependencyService.Get<IDataBaseAccess>();
        }

        public AppSetting GetAppSetting()
        {
            return GetAppSetting(_appConfig.GetUserId());
        }

        public AppSetting GetAppSetting(string userName)
        {
            // Each call opens and disposes its own database, so nothing stays open between calls.
            using (var db = new LiteDatabase(_dataBaseAccess.DatabasePath(_appConfig.GetUserDbName(userName))))
            {
                var setting = db.GetCollection<AppSetting>().Find(x => x.Id == 1, 0).SingleOrDefault();
                // The default is only returned, not written. It is stored once SaveAppSetting is
                // called with it.
                return setting ?? new AppSetting { Id = 1, AllowNotification = true };
            }
        }

        public bool SaveAppSetting(AppSetting appSetting, CancellationToken cancellationToken)
        {
            if (appSetting == null)
                return false;
            // Forcing Id 1 makes the upsert replace the single settings row instead of adding a
            // second one that GetAppSetting would not read.
            appSetting.Id = 1;
            // No user name is passed here, so a save always targets the current user's file, even
            // though GetAppSetting(userName) can read another user's.
            using (var db = new LiteDatabase(_dataBaseAccess.DatabasePath(_appConfig.GetUserDbName())))
            {
                db.GetCollection<AppSetting>().Upsert(appSetting);
                return true;
            }
        }
    }
}

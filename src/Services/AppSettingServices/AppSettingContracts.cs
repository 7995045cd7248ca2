/*
 * App setting contracts: register and unregister notifications per platform, and read settings,
 * optionally for a named user. Saving takes a cancellation token and reports a bool.
 */
using System.Threading;
using System.Threading.Tasks;
using JalveTo.Models;

namespace JalveTo.Services.AppSettingServices
{
    public interface IAppSettingDependencyService
    {
        Task RegisterNotifications();
        Task UnRegisterNotifications();
    }

    public interface IAppSettingService
    {
        AppSetting GetAppSetting();
        AppSetting GetAppSetting(string userName);
        bool SaveAppSetting(AppSetting appSetting, CancellationToken cancellationToken);
    }
}

// Stand-in for src/Droid's AppSettingDependencyService: push notifications (Google's service)
// can't be had here, so registering and unregistering do nothing.
using System.Threading.Tasks;
using JalveTo.Services.AppSettingServices;
using Xamarin.Forms;

[assembly: Dependency(typeof(JalveTo.Host.AppSettingDependencyService))]

namespace JalveTo.Host
{
    public class AppSettingDependencyService : IAppSettingDependencyService
    {
        public Task RegisterNotifications() => Task.CompletedTask;
        public Task UnRegisterNotifications() => Task.CompletedTask;
    }
}

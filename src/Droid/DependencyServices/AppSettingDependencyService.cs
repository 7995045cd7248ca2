/*
 * Android side of the app-setting service that turns push notifications on or off. Registering
 * goes through the IPNSRegistration dependency, and unregistering calls
 * GcmService.ManualUnRegister directly.
 */
using System.Threading.Tasks;
using JalveTo.Droid.DependencyServices;
using JalveTo.Services;
using JalveTo.Services.AppSettingServices;
using Xamarin.Forms;

[assembly: Dependency(typeof(AppSettingDependencyService))]
namespace JalveTo.Droid.DependencyServices
{
    public class AppSettingDependencyService : IAppSettingDependencyService
    {
       
        public async Task RegisterNotifications()
        {
            // Task.Yield hands an unfinished task back to the caller first, so the registration
            // work runs after the caller resumes.
            await Task.Yield();
            DependencyService.Get<IPNSRegistration>().Register();
        }

        public async Task UnRegisterNotifications()
        {
            await Task.Yield();
            GcmService.ManualUnRegister();            
        }
    }
}

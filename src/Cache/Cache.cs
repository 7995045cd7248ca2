/*
 * Registers the secure-storage implementations of the four cache interfaces with the Xamarin.Forms
 * dependency service.
 */
using JalveTo.Cache;
using Xamarin.Forms;

namespace JalveTo.Cache {  
    public class Cache
    {
        /// <summary>
        /// Must run before any DependencyService.Get call for these interfaces, or that call finds
        /// no registered implementation.
        /// </summary>
        public static void RegisterCache()
        {
            DependencyService.Register<IProfileCache, CrossSecureStorageProfileCache>();
            DependencyService.Register<IMenuCache, CrossSecureStorageMenuCache>();
            DependencyService.Register<IPendingTicketsCache, CrossSecureStoragePendingTicketsCache>();
            DependencyService.Register<ITimeSheetProjectsCache, CrossSecureStorageTimeSheetProjectsCache>();
        }
    }
}

/*
 * Caches time-sheet project allocations and project categories as JSON strings in the platform
 * secure storage, reading and writing through CrossSecureStorage.Current. Projects are kept under
 * a caller-chosen key that defaults to TimeSheetProjects, while categories always use the
 * TimeSheetProjectCat key. Every save raises OnCacheUpdated after its write returns. Every method
 * turns any exception into a null or false result instead of throwing.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Plugin.SecureStorage;

using System.Threading.Tasks;

namespace JalveTo.Cache
{
    class CrossSecureStorageTimeSheetProjectsCache : ITimeSheetProjectsCache
    {
        public event Action OnCacheUpdated;

        public const string TimeSheetProjects = "tmprojects";

        public const string TimeSheetProjectCat = "tmprojectcat";

        /// <summary>
        /// Any failure while reading or deserializing the stored value yields null, so callers must
        /// treat null as a cache miss.
        /// </summary>
        public async Task<TimeSheetProjects> GetTimeSheetProjects(string tspKey = TimeSheetProjects)
        {
            try
            {
                var results = JsonConvert.DeserializeObject<TimeSheetProjects>(CrossSecureStorage.Current.GetValue(tspKey));
                return results;
            }
            catch (Exception ex) {

                return null;
            }
        }

        public async Task<bool> SaveTimeSheetProjects(TimeSheetProjects timeSheetProjects, string tspKey = TimeSheetProjects)
        {
            try
            {
                string serialized = JsonConvert.SerializeObject(timeSheetProjects);

                // The event fires only after SetValue returns; if serialization or the write
                // throws, the catch returns false and listeners are not notified.
                CrossSecureStorage.Current.SetValue(tspKey, serialized);
                OnCacheUpdated?.Invoke();

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Unlike projects, categories have no key parameter, so each save overwrites the single
        /// entry under TimeSheetProjectCat.
        /// </summary>
        public async Task<bool> SaveTimeSheetProjectCategorys(TimeSheetProjectCategorys timeSheetProjectCategorys)
        {
            try
            {
                string serialized = JsonConvert.SerializeObject(timeSheetProjectCategorys);

                CrossSecureStorage.Current.SetValue(TimeSheetProjectCat, serialized);
                OnCacheUpdated?.Invoke();

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public async Task<TimeSheetProjectCategorys> GetTimeSheetProjectCategorys()
        {
            try
            {
                var results = JsonConvert.DeserializeObject<TimeSheetProjectCategorys>(CrossSecureStorage.Current.GetValue(TimeSheetProjectCat));
                return results;
            }
            catch (Exception ex)
            {

                return null;
            }
        }


    }
    public class TimeSheetProjects
    {
        public List<AllocationDetail> MyAllocationProjects { get; set; }

        public string currentDate { get; set; }
    }

    public class TimeSheetProjectCategorys
    {
        public List<TimeEntryType> AllProjectTypes { get; set; }
    }
}

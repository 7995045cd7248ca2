/*
 * Persists the employee profile as JSON under one secure-storage key and reads it back, raising
 * OnProfileCacheUpdated after each successful save.
 */
using Plugin.SecureStorage;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using JalveTo.Models.EmpProfile;

namespace JalveTo.Cache
{
    public class CrossSecureStorageProfileCache : IProfileCache
    {

        /// <summary>
        /// This constant shares its name with the Profile type: in expressions such as the GetValue
        /// key it means this string, and as a generic argument it means the type.
        /// </summary>
        public const string Profile = "profile";  

        /// <summary>
        /// Raised after the write, so a handler that reads now gets the saved profile. It does not
        /// fire when the save fails.
        /// </summary>
        public event Action OnProfileCacheUpdated;

        public async Task<Profile> GetProfile()
        {
            try
            {
                string cachedProfile = null;
                cachedProfile = CrossSecureStorage.Current.GetValue(Profile, null);
                // A missing key makes this deserialize null, which throws into the catch, so
                // callers get null.
                return JsonConvert.DeserializeObject<Profile>(cachedProfile);
            }
            catch (Exception e)
            {
                return null;
            }
        }

        public  async Task<bool> SaveProfile(Profile profile)
        {
            try
            {
                string cached = JsonConvert.SerializeObject(profile);
                CrossSecureStorage.Current.SetValue(Profile, cached);
                OnProfileCacheUpdated?.Invoke();
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }
    }
}

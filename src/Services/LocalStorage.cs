/*
 * Wraps CrossSecureStorage with three keys, each holding one object serialized as JSON. Read, Save
 * and Delete turn any exception into null or false, so callers never see storage or JSON errors.
 * The Task-returning methods run synchronously and wrap their result with Task.FromResult. Only a
 * successful profile save raises OnProfileCacheUpdated.
 */
using System;
using System.Threading.Tasks;
using JalveTo.Models.EmpProfile;
using Newtonsoft.Json;
using Plugin.SecureStorage;
using Xamarin.Auth;

namespace JalveTo.Services
{
    /// <summary>
    /// Keeps the signed-in user's profile and login accounts (Google and the company directory)
    /// in the secure store, as JSON under one key each. A missing or unreadable value reads as
    /// null.
    /// </summary>
    public class LocalStorage : ILocalStorage
    {
        public const string ProfileKey = "localprofile";
        public const string GoogleKey = "googleaccount";
        public const string OblelinKey = "oblelinaccount";

        /// <summary>
        /// Handlers run synchronously on the thread that saved, after the new profile is already
        /// stored.
        /// </summary>
        public event Action OnProfileCacheUpdated;

        public Task<bool> SaveProfile(Profile profile)
        {
            var saved = Save(ProfileKey, profile);
            // A failed save raises nothing, so listeners still hold the old cached profile.
            if (saved)
                OnProfileCacheUpdated?.Invoke();
            return Task.FromResult(saved);
        }

        public Task<Profile> GetProfile() => Task.FromResult(Read<Profile>(ProfileKey));

        public bool DeleteProfile() => Delete(ProfileKey);

        public Task<Account> GetGoogleData() => Task.FromResult(Read<Account>(GoogleKey));

        public Task<bool> SaveGoogleData(Account account) => Task.FromResult(Save(GoogleKey, account));

        public bool DeleteGoogleData() => Delete(GoogleKey);

        public Task<Account> GetOBLELINLoginData() => Task.FromResult(Read<Account>(OblelinKey));

        public Task<bool> SaveOblelinData(Account account) => Task.FromResult(Save(OblelinKey, account));

        public bool DeleteOblelinLoginData() => Delete(OblelinKey);

        public bool DeleteAll()
        {
            // All three deletes run before their results are combined, so a failure on one key
            // does not skip the others.
            var profile = DeleteProfile();
            var google = DeleteGoogleData();
            var oblelin = DeleteOblelinLoginData();
            // True only if every key is gone or was already absent.
            return profile && google && oblelin;
        }

        static T Read<T>(string key) where T : class
        {
            try
            {
                var json = CrossSecureStorage.Current.GetValue(key, null);
                // A missing key gives null. A stored JSON "null", which is what saving a null
                // object writes, also reads back as null.
                return json == null ? null : JsonConvert.DeserializeObject<T>(json);
            }
            catch (Exception)
            {
                return null;
            }
        }

        static bool Save(string key, object value)
        {
            try
            {
                return CrossSecureStorage.Current.SetValue(key, JsonConvert.SerializeObject(value));
            }
            catch (Exception)
            {
                return false;
            }
        }

        static bool Delete(string key)
        {
            try
            {
                // A key that is not there counts as deleted, so deleting twice still returns true.
                return !CrossSecureStorage.Current.HasKey(key) || CrossSecureStorage.Current.DeleteKey(key);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}

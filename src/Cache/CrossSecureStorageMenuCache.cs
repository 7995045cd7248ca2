/*
 * Stores the menu list and a login string as JSON in secure storage under two fixed keys, and
 * reads them back. Each method is async but never awaits, so its task is already complete when it
 * returns. Each method catches every exception and turns a failure into a null, false or
 * empty-string result instead of throwing.
 */
using Plugin.SecureStorage;
using JalveTo.Models;
using JalveTo.Models.EmpProfile;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace JalveTo.Cache
{
    public class CrossSecureStorageMenuCache : IMenuCache
    {
        public const string Menu = "menuitems";
        public const string IsLoginSSO = "loginsso";

        public async Task<ExternalMenusList> GetMenu()
        {
            try
            {
                string cachedMenu = null;
                // If the key was never saved, GetValue yields null and DeserializeObject throws on
                // null input, so the catch returns null.
                cachedMenu = CrossSecureStorage.Current.GetValue(Menu, null);
                return JsonConvert.DeserializeObject<ExternalMenusList>(cachedMenu);
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public async Task<bool> SaveMenu(ExternalMenusList menus)
        {
            try
            {
                string cached = JsonConvert.SerializeObject(menus);
                CrossSecureStorage.Current.SetValue(Menu, cached);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public async Task<bool> SaveLogin(string loginSSO)
        {
            try
            {
                // Serializing a string stores it quoted, for example yes becomes "yes", and
                // GetIsLoginSSO removes the quotes again when it deserializes.
                string cached = JsonConvert.SerializeObject(loginSSO);
                CrossSecureStorage.Current.SetValue(IsLoginSSO, cached);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }


        public async Task<string> GetIsLoginSSO()
        {
            try
            {
                string cached = null;
                cached = CrossSecureStorage.Current.GetValue(IsLoginSSO, null);
                return JsonConvert.DeserializeObject<string>(cached);
            }
            catch (Exception ex)
            {
                // Returned when nothing is stored or the stored text cannot be parsed, so callers
                // get an empty string rather than an exception.
                return "";
            }
        }
    }
}

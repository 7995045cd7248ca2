/*
 * Stores the current user's expense profile list as JSON through FileHelper, under a key made of
 * the user id plus "-Profile" (for example 42-Profile). Loading and saving each build that key
 * themselves, so any change to it must be made in both places. Only saving holds the mutex.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Threading;
using JalveTo.Helper;
using JalveTo.Models;
using JalveTo.Resources;

namespace JalveTo.Repository
{
    public class ExpenseProfileRepo
    {
         FileHelper _fileHelper;
        public ExpenseProfileRepo()
        {
            _fileHelper = new FileHelper();
        }
        /// <summary>
        /// Because this field is static, saves from every instance share one lock. The save runs
        /// synchronously, so the mutex is released on the same thread that acquired it.
        /// </summary>
        private static Mutex _writeMutex = new Mutex();

        public List<ExpenseProfile> GetExpenseProfiles()
        {
            try
            {
                var filePath =  Config.UserId + "-Profile";
                var json = _fileHelper.GetJsonFile(filePath);
                var profiles = JsonConvert.DeserializeObject<List<ExpenseProfile>>(json);
                // A null result, as from a JSON null, becomes an empty list. A
                // JsonSerializationException also returns an empty list.
                return profiles ?? new List<ExpenseProfile>();
            }
            catch (JsonSerializationException)
            {
                return new List<ExpenseProfile>();
            }
        }

        public bool SaveExpenseProfiles(IList<ExpenseProfile> profiles)
        {
            _writeMutex.WaitOne();
            try
            {
                var json = JsonConvert.SerializeObject(profiles);
               var fileName = Config.UserId + "-Profile";
                _fileHelper.SaveJsonFile(fileName, json);
                return true;
            }
            catch (JsonSerializationException)
            {
                return false;
            }
            finally
            {
                _writeMutex.ReleaseMutex();
            }
        }
    }
}

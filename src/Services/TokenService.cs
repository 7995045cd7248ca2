/*
 * Stores and reads a single LeapoverToken record in the per-user LiteDB database, looked up by ID
 * 1. LeapovertokenTime is a separate record type that pairs an id with a time value. Each call
 * opens and disposes its own database handle.
 */
using LiteDB;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Services.NewsAtNoon.DeviceServices;
using JalveTo.Views.Helper.NewsAtNoon.Config;
using Xamarin.Forms;

namespace JalveTo.Services
{
    public class TokenService : ITokenService
    {
        private readonly IDataBaseAccess _dataBaseAccess;
        private readonly IAppConfig _appConfig;
        public TokenService()
        {
            _appConfig = DependencyService.Get<IAppConfig>();
            _dataBaseAccess = DependencyService.Get<IDataBaseAccess>();
        }

        //GetSavedtokenTime

        public LeapoverToken GetOldTokenTime()
        {
            var gettoken = new LeapoverToken();
            using (var db = new LiteDatabase(_dataBaseAccess.DatabasePath(_appConfig.GetUserDbName())))
            {
                // Returns null when nothing has been saved yet.
                var data = db.GetCollection<LeapoverToken>().Find(x => x.ID == 1, 0).SingleOrDefault();
                
                return data;

            }
        }

        /// <summary>
        /// A null record is rejected with false. Otherwise Task.Yield lets the caller continue
        /// before the synchronous database work runs.
        /// </summary>
        public async Task<bool> SaveTokenTime(LeapoverToken tokentime, CancellationToken cancellationToken)
        {
            if (tokentime == null)
            {
                return false;
            }

            await Task.Yield();

            using (var db = new LiteDatabase(_dataBaseAccess.DatabasePath(_appConfig.GetUserDbName())))
            {
                var col = db.GetCollection<LeapoverToken>();
                // The branch depends on whether a record with ID 1 exists. Update and Upsert take
                // their key from tokentime itself, so the saved record must have ID 1 for
                // GetOldTokenTime to find it.
                if (col.Exists(x => x.ID == 1))
                {
                    col.Update(tokentime);

                }
                else
                {
                     col.Upsert(tokentime);

                }
                return true;
            }
        }
    }

    public class LeapovertokenTime
    {
        /// <summary>
        /// BsonId marks Id as the LiteDB document key.
        /// </summary>
        [BsonId]
        public int Id { get; set; }
        public DateTime Token { get; set; }
    }
}

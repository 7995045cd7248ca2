using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using JalveTo.Models.NewsAtNoon;
using JalveTo.Services.NewsAtNoon.DeviceServices;
using JalveTo.Views.Helper.NewsAtNoon.Config;
using Xamarin.Forms;

namespace JalveTo.Services.NewsAtNoon.CategoryServices
{
    /// <summary>
    /// Each call opens the user database by path and disposes it before returning, so no connection
    /// outlives a method. It opens it in LiteDB's shared mode, so calls that overlap (the discover
    /// page's sync and its rows, the header picture's sync) take the file one at a time: two
    /// instances open on one file at once lose writes or throw.
    /// </summary>
    public class CategoriesRepository : ICategoriesRepository
    {
        private readonly IAppConfig _appConfig;
        private readonly IDataBaseAccess _dataBaseAccess;

        public CategoriesRepository()
        {
            _appConfig = DependencyService.Get<IAppConfig>();
            _dataBaseAccess = DependencyService.Get<IDataBaseAccess>();
        }

        public async Task<bool> DeleteCategories(List<Category> categories, CancellationToken cancellationToken)
        {
            // Yields once so the synchronous LiteDB work runs after the caller regains control;
            // the cancellation token is never checked afterwards.
            await Task.Yield();
            using (var db = new LiteDB.LiteDatabase(new LiteDB.ConnectionString(_dataBaseAccess.DatabasePath(_appConfig.GetUserDbName())) { Connection = LiteDB.ConnectionType.Shared }))
            {
                var col = db.GetCollection<Category>();
                // Deletes by Id one at a time; an empty list touches nothing and still returns
                // true.
                foreach (var category in categories)
                {
                    col.Delete(category.Id);
                }

                return true;
            }
        }

        public async Task<bool> SaveCategories(List<Category> categories, CancellationToken cancellationToken)
        {
            await Task.Yield();
            using (var db = new LiteDB.LiteDatabase(new LiteDB.ConnectionString(_dataBaseAccess.DatabasePath(_appConfig.GetUserDbName())) { Connection = LiteDB.ConnectionType.Shared }))
            {
                var col = db.GetCollection<Category>();
                // Upsert inserts new Ids and replaces existing ones, so saving the same list twice
                // leaves no duplicates.
                col.Upsert(categories);
                return true;
            }
        }

        public async Task<List<Category>> GetAllCategories(CancellationToken cancellationToken)
        {
            await Task.Yield();
            using (var db = new LiteDB.LiteDatabase(new LiteDB.ConnectionString(_dataBaseAccess.DatabasePath(_appConfig.GetUserDbName())) { Connection = LiteDB.ConnectionType.Shared }))
            {
                var col = db.GetCollection<Category>();
                return col.FindAll().ToList();
            }
        }

        public async Task<Category> GetCategory(string categoryId, CancellationToken cancellationToken)
        {
            await Task.Yield();
            using (var db = new LiteDB.LiteDatabase(new LiteDB.ConnectionString(_dataBaseAccess.DatabasePath(_appConfig.GetUserDbName())) { Connection = LiteDB.ConnectionType.Shared }))
            {
                var col = db.GetCollection<Category>();
                // Returns null when no category has this Id.
                return col.FindById(categoryId);
            }
        }
    }
}

/*
 * Keeps a local list of expense IDs in the per-user LiteDB file: it reads them all, stores one,
 * and deletes by ID. Each method opens and disposes its own database handle on the path built from
 * the configured user database name, so no connection is held between calls. ExpenseService saves
 * each successfully submitted expense's key through the IExpenseids interface that this class
 * implements.
 */
using LiteDB;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Services.NewsAtNoon.DeviceServices;
using JalveTo.Views.Helper.NewsAtNoon.Config;
using Xamarin.Forms;

namespace JalveTo.Services
{
    public class ExpenseIDService : IExpenseids
    {
        private readonly IDataBaseAccess _dataBaseAccess;
        private readonly IAppConfig _appConfig;

        /// <summary>
        /// Both dependencies come from the Xamarin.Forms DependencyService, so they must be
        /// registered before this constructor runs.
        /// </summary>
        public ExpenseIDService()
        {

            _appConfig = DependencyService.Get<IAppConfig>();
            _dataBaseAccess = DependencyService.Get<IDataBaseAccess>();
        }

        public List<Expenseids> GetExpenseid()
        {
            // ToList materialises the results before the using block disposes the database.
            using (var db = new LiteDatabase(_dataBaseAccess.DatabasePath(_appConfig.GetUserDbName())))
            {

                var data = db.GetCollection<Expenseids>().FindAll();
                return data.ToList();
            }

        }

        public async Task<bool> SaveExpenseids(Expenseids expenseid, CancellationToken cancellationToken)
        {
            // A null record is refused with false instead of an exception.
            if (expenseid == null)
            {
                return false;
            }

            using (var db = new LiteDatabase(_dataBaseAccess.DatabasePath(_appConfig.GetUserDbName())))
            {
                var col = db.GetCollection<Expenseids>();
                // Branches on whether a record with the same ExpenseId already exists; the Upsert
                // branch adds the record when none does.
                if (col.Exists(x => x.ExpenseId == expenseid.ExpenseId))
                {
                    col.Update(expenseid);

                }
                else
                {
                    col.Upsert(expenseid);

                }
                return true;
            }


        }

        public async Task<bool> DeleteExpenseids(string expenseid, CancellationToken cancellationToken)
        {
            if (expenseid == null)
            {
                return false;
            }

            // Task.Yield returns control to the caller before the synchronous database work runs.
            await Task.Yield();
            using (var db = new LiteDatabase(_dataBaseAccess.DatabasePath(_appConfig.GetUserDbName())))
            {
                var col = db.GetCollection<Expenseids>();
                Expenseids expense = new Expenseids();
                expense.ExpenseId= expenseid;
                // Removes every record with this ID, so duplicates are cleared as well; it still
                // returns true when nothing matched.
                col.DeleteMany(a => a.ExpenseId == expenseid);

                return true;
            }
        }
    }
   
}

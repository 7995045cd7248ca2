/*
 * Caches the per-user pending approval counts and the module list in the local LiteDB database,
 * each as a single document under id 1. Counts are stored as strings, one per approval category.
 * UpdatePendingTickets reads the cached document, subtracts an amount from one category, and
 * writes the document back through SaveTicketCount. SaveTicketCount raises OnCacheUpdated unless
 * the caller turns that off. Each method opens and disposes its own database handle.
 */
using LiteDB;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Services.HttpServices;
using JalveTo.Services.NewsAtNoon.DeviceServices;
using JalveTo.Views.Helper.NewsAtNoon.Config;
using Xamarin.Forms;

namespace JalveTo.Services
{
    public class TicketCountService : ITicketCountService
    {
        private readonly IAppConfig _appConfig;
        private readonly IDataBaseAccess _dataBaseAccess;

        /// <summary>
        /// Raised after a count save when isCacheEvent is true, and after a modules update when the
        /// modules collection already has a document.
        /// </summary>
        public event Action OnCacheUpdated;

        public TicketCountService()
        {
            _appConfig = DependencyService.Get<IAppConfig>();
            _dataBaseAccess = DependencyService.Get<IDataBaseAccess>();
        }

        public PendingTickets GetTicketCount()
        {
            using (var db = new LiteDatabase(_dataBaseAccess.DatabasePath(_appConfig.GetUserDbName())))
            {
                // Returns null when no count document has been saved yet.
                return db.GetCollection<PendingTickets>().Find(x => x.Id == 1, 0).SingleOrDefault();
            }
        }

        public async Task<bool> UpdatePendingTickets(ApprovalCategory page, int count)
        {
            var data = GetTicketCount();

            // With nothing cached, nothing is saved, but the method still returns true.
            if (data !=null)
            {
                // Example: an Expense count of "5" with count 2 becomes "3". A null string
                // converts to 0, so an unset category becomes "-2". Non-numeric text throws a
                // FormatException. Categories not listed here leave the document unchanged, but it
                // is still saved.
                switch (page)
                {
                    case ApprovalCategory.LeapOver:
                        data.leapOverApprovalListCount = (Convert.ToInt32(data.leapOverApprovalListCount) - count).ToString();
                        break;
                    case ApprovalCategory.Expense:
                        data.Expense = (Convert.ToInt32(data.Expense) - count).ToString();
                        break;
                    case ApprovalCategory.Timesheet:
                        data.timeSheetApprovalCount = (Convert.ToInt32(data.timeSheetApprovalCount) - count).ToString();
                        break;
                    case ApprovalCategory.PurchaseOrder:
                        data.PurchaseOrder = (Convert.ToInt32(data.PurchaseOrder) - count).ToString();
                        break;
                    case ApprovalCategory.PurchaseRequest:
                        data.PurchaseRequest = (Convert.ToInt32(data.PurchaseRequest) - count).ToString();
                        break;
                    case ApprovalCategory.CashAdvance:
                        data.CashAdvance = (Convert.ToInt32(data.CashAdvance) - count).ToString();
                        break;
                    case ApprovalCategory.Esettlement:
                        data.EMInvoice = (Convert.ToInt32(data.EMInvoice) - count).ToString();
                        break;
                    case ApprovalCategory.Comoff:
                        data.CompOff = (Convert.ToInt32(data.CompOff) - count).ToString();
                        break;
                    case ApprovalCategory.iSlove:
                        data.Isolve = (Convert.ToInt32(data.Isolve) - count).ToString();
                        break;
                    case ApprovalCategory.SoFinance:
                        data.ServiceOrderFin = (Convert.ToInt32(data.ServiceOrderFin) - count).ToString();
                        break;
                    case ApprovalCategory.SoRMG:
                        data.ServiceOrderRMG = (Convert.ToInt32(data.ServiceOrderRMG) - count).ToString();
                        break;
                    case ApprovalCategory.VisitorRequest:
                        data.VMTRequest = (Convert.ToInt32(data.VMTRequest) - count).ToString();
                        break;
                }

                // Saving with the default isCacheEvent value raises OnCacheUpdated.
                await SaveTicketCount(data, CancellationToken.None);
            }

            return true;
        }

        public async Task<bool> SaveTicketCount(PendingTickets pendingTickets, CancellationToken cancellationToken, bool isCacheEvent = true)
        {
            if (pendingTickets == null)
            {
                return false;
            }

            await Task.Yield();

            using (var db = new LiteDatabase(_dataBaseAccess.DatabasePath(_appConfig.GetUserDbName())))
            {
                var col = db.GetCollection<PendingTickets>();

                // The document is always written under id 1, whatever id the object itself
                // carries, so GetTicketCount finds it.
                if (col.Exists(x => x.Id == 1))
                {
                    col.Update(1, pendingTickets);
                }
                else
                {
                    col.Upsert(1, pendingTickets);
                }

                if (isCacheEvent)
                {
                    OnCacheUpdated?.Invoke();
                }

                return true;
            }
        }

        public string GetModules()
        {
            using (var db = new LiteDatabase(_dataBaseAccess.DatabasePath(_appConfig.GetUserDbName())))
            {
                var data = db.GetCollection<JalveToModules>().Find(x => x.Id == 1, 0).SingleOrDefault();

                // An unset module list comes back as an empty string, not null.
                return data==null?string.Empty: data.Modules;
            }

        }

        public async Task<bool> SaveModules(string modules, CancellationToken cancellationToken, bool isCacheEvent = true)
        {
            // A null or empty module list is rejected with false, and nothing is written.
            if (string.IsNullOrEmpty(modules))
            {
                return false;
            }

            await Task.Yield();

            using (var db = new LiteDatabase(_dataBaseAccess.DatabasePath(_appConfig.GetUserDbName())))
            {
                var col = db.GetCollection<JalveToModules>();
                // Any existing document sends the save down the update path on id 1. Only that
                // path raises OnCacheUpdated, so the first save of modules never fires the event.
                if (col.Count()>0)
                {
                    col.Update(1, new JalveToModules() { Modules = modules });
                    if (isCacheEvent)
                    {
                        OnCacheUpdated?.Invoke();
                    }
                } 
                else
                {
                    // The first save sets Id to 1 explicitly, so that later Update(1, …) calls and
                    // GetModules find the document.
                    col.Upsert(new JalveToModules() { Id = 1, Modules = modules });
                }

                return true;
            }
        }
    }
}

/*
 * Loads the user's module list from the server and fills in the pending-approvals count on the
 * APPROVALS entry. GetAvaillableModules fetches the list, sets group icons and stores it as JSON
 * through ITicketCountService. SyncPendingTickets fetches ticket counts into the same service, and
 * GetTicketCount reads them back after a sync that is either awaited or left running in the
 * background. GetCountAlone and GetAvaillableModulesWithCount add the per-type counts into the
 * module's count. A failed response ends up in the static ErrorMessage rather than being thrown.
 */
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using JalveTo.Cache;
using JalveTo.DataServices;
using JalveTo.Models;
using JalveTo.Services;
using Xamarin.Forms;
using Plugin.SecureStorage;
using System.Text;

namespace JalveTo.Tasks
{
    public class GetModulesTask
    {
        /// <summary>
        /// Last failure message from either fetch; it is shared and overwritten on each failure.
        /// </summary>
        public static string ErrorMessage;
        /// <summary>
        /// Updates the APPROVALS count on a module list the caller already has. With isCache it
        /// reads the stored counts without any network call. Otherwise it awaits a fresh sync and
        /// passes isCacheEvent through to the save.
        /// </summary>
        public async static Task<ModuleApplication> GetCountAlone(ModuleApplication result, bool isCache=false,bool isCacheEvent=true)
        {
            try
            {
                var nonStdCount = 0;
                if (result?.MstApplicationCollection?.MstApplication != null)
                {

                    foreach (var app in result.MstApplicationCollection.MstApplication)
                    {
                        
                        // Only the first entry named APPROVALS is handled, because the break below
                        // stops the loop.
                        if (app?.appName == "APPROVALS")
                        {
                            PendingTickets ticketCountFirst;
                            if (isCache)
                            {
                                ticketCountFirst = DependencyService.Get<ITicketCountService>().GetTicketCount();
                            }
                            else
                            {
                                ticketCountFirst = await GetTicketCount(true,isCacheEvent);
                            }
                            // The stored read can return null, and then the count is reset to 0;
                            // GetTicketCount itself falls back to an empty object instead.
                            if (ticketCountFirst != null)
                            {
                                // Each field is a numeric string. Empty counts as 0, and
                                // Convert.ToInt32 also maps null to 0, but a non-numeric value
                                // throws, and the catch then returns the list with the count left
                                // as it was.
                                int Expense = ticketCountFirst.Expense == string.Empty ? 0 : Convert.ToInt32(ticketCountFirst.Expense);
                                int PurchaseRequest = ticketCountFirst.PurchaseRequest == string.Empty ? 0 : Convert.ToInt32(ticketCountFirst.PurchaseRequest);
                                int CashAdvance = ticketCountFirst.CashAdvance == string.Empty ? 0 : Convert.ToInt32(ticketCountFirst.CashAdvance);
                                int Isolve = ticketCountFirst.Isolve == string.Empty ? 0 : Convert.ToInt32(ticketCountFirst.Isolve);
                                int CompOff = ticketCountFirst.CompOff == string.Empty ? 0 : Convert.ToInt32(ticketCountFirst.CompOff);
                                int Leave = ticketCountFirst.Leave == string.Empty ? 0 : Convert.ToInt32(ticketCountFirst.Leave);
                                nonStdCount = ticketCountFirst.rmChange == string.Empty ? 0 : Convert.ToInt32(ticketCountFirst.rmChange);
                                int ServiceOrderFin = ticketCountFirst.ServiceOrderFin == string.Empty ? 0 : Convert.ToInt32(ticketCountFirst.ServiceOrderFin);
                                int ServiceOrderRMG = ticketCountFirst.ServiceOrderRMG == string.Empty ? 0 : Convert.ToInt32(ticketCountFirst.ServiceOrderRMG);
                                int PurchaseOrder = ticketCountFirst.PurchaseOrder == string.Empty ? 0 : Convert.ToInt32(ticketCountFirst.PurchaseOrder);
                                int EMInvoice = ticketCountFirst.EMInvoice == string.Empty ? 0 : Convert.ToInt32(ticketCountFirst.EMInvoice);
                                int LeapOverApprovalListCount = ticketCountFirst.leapOverApprovalListCount == string.Empty ? 0 : Convert.ToInt32(ticketCountFirst.leapOverApprovalListCount);
                                int VMTRequest = ticketCountFirst.VMTRequest == string.Empty ? 0 : Convert.ToInt32(ticketCountFirst.VMTRequest);
                                int timeSheetApprovalList = ticketCountFirst.timeSheetApprovalCount == string.Empty ? 0 : Convert.ToInt32(ticketCountFirst.timeSheetApprovalCount);

                                // Sums fourteen fields. For example, Expense "3", Leave "",
                                // rmChange "2" and all others "0" give 3 + 0 + 2 = 5.
                                var ticketCount = Expense + PurchaseRequest + CashAdvance + Isolve + CompOff + Leave + nonStdCount + ServiceOrderFin + ServiceOrderRMG + PurchaseOrder + EMInvoice + LeapOverApprovalListCount + VMTRequest+ timeSheetApprovalList;
                                app.count = ticketCount;
                            }
                            else
                            {
                                app.count = 0;
                            }
                            break;
                        }
                    }
                }
                return result;
            }
            catch (Exception)
            {
                return result;
            }
        }
        /// <summary>
        /// Fetches the module list afresh and then sets the APPROVALS count. With isWait false the
        /// counts are read from the store while a sync runs in the background, so they may be those
        /// of the previous sync.
        /// </summary>
        public async static Task<ModuleApplication> GetAvaillableModulesWithCount(bool isWait=false)
        {

            // Called outside the try, so an exception from the fetch reaches the caller.
            var result = await GetAvaillableModules();
            var nonStdCount = 0;
            try
            {
                if (result?.MstApplicationCollection?.MstApplication != null)
                {

                    foreach (var app in result.MstApplicationCollection.MstApplication)
                    {
                        if (app?.appName == "APPROVALS")
                        {

                            // GetTicketCount returns a new PendingTickets when nothing is stored,
                            // rather than null.
                            var ticketCountFirst = await GetTicketCount(isWait);

                            if (ticketCountFirst != null)
                            {
                                int Expense = ticketCountFirst.Expense == string.Empty ? 0 : Convert.ToInt32(ticketCountFirst.Expense);
                                int PurchaseRequest = ticketCountFirst.PurchaseRequest == string.Empty ? 0 : Convert.ToInt32(ticketCountFirst.PurchaseRequest);
                                int CashAdvance = ticketCountFirst.CashAdvance == string.Empty ? 0 : Convert.ToInt32(ticketCountFirst.CashAdvance);
                                int Isolve = ticketCountFirst.Isolve == string.Empty ? 0 : Convert.ToInt32(ticketCountFirst.Isolve);
                                int CompOff = ticketCountFirst.CompOff == string.Empty ? 0 : Convert.ToInt32(ticketCountFirst.CompOff);
                                int Leave = ticketCountFirst.Leave == string.Empty ? 0 : Convert.ToInt32(ticketCountFirst.Leave);
                                nonStdCount = ticketCountFirst.rmChange == string.Empty ? 0 : Convert.ToInt32(ticketCountFirst.rmChange);
                                int PurchaseOrder = ticketCountFirst.PurchaseOrder == string.Empty ? 0 : Convert.ToInt32(ticketCountFirst.PurchaseOrder);
                                int EMInvoice = ticketCountFirst.EMInvoice == string.Empty ? 0 : Convert.ToInt32(ticketCountFirst.EMInvoice);
                                int LeapOverApprovalListCount = ticketCountFirst.leapOverApprovalListCount == string.Empty ? 0 : Convert.ToInt32(ticketCountFirst.leapOverApprovalListCount);
                                int VMTRequest = ticketCountFirst.VMTRequest == string.Empty ? 0 : Convert.ToInt32(ticketCountFirst.VMTRequest);
                                int timeSheetApprovalList = ticketCountFirst.timeSheetApprovalCount == string.Empty ? 0 : Convert.ToInt32(ticketCountFirst.timeSheetApprovalCount);

                                // Sums twelve fields; unlike GetCountAlone, it does not add
                                // ServiceOrderFin or ServiceOrderRMG.
                                var ticketCount = Expense + PurchaseRequest + CashAdvance + Isolve + CompOff + Leave + nonStdCount + PurchaseOrder + EMInvoice + LeapOverApprovalListCount + VMTRequest+ timeSheetApprovalList;
                                app.count = ticketCount;
                            }
                            else
                            {
                                app.count = 0;
                            }
                            break;
                        }
                    }
                }
                return result;
            }
            catch (Exception)
            {
                return result;
            }
        }
        /// <summary>
        /// Looks up the light-theme icon whose description matches the name, ignoring case. No
        /// match gives null, more than one match makes SingleOrDefault throw, and a null name
        /// throws too.
        /// </summary>
        private static string GetIconName(string tileName)
        {
            return DataService.GetThemeIconsList(AppTheme.Light).Where(x => x.description.ToLower() == tileName.ToLower()).Select(x => x.image).SingleOrDefault(); ;
        }
        /// <summary>
        /// On a failed response it returns an empty list container instead of null, so callers can
        /// iterate. On success it returns the parsed object even when its list is empty or missing,
        /// and in that case nothing is stored.
        /// </summary>
        public static async Task<ModuleApplication> GetAvaillableModules()
        {
            // Set before the request, whatever its result.
            App.IsModuleServiceUp = true;
            string url = Config.GetAvaillableModulesUrl;
            var parameters = $"?UID={Config.UserId}";
            var message = new StringBuilder();
            var Modules = await ServiceProvider.GetHttpService().GetAsync<ModuleApplication>(parameters,url, message, true, true, false, false);
            if (Modules != null && Modules.GetType() == typeof(ModuleApplication))
            {
                // sync logic - be carefull while managing here, because of perticular modules 

                if (Modules != null &&
                    Modules.MstApplicationCollection != null &&
                    Modules.MstApplicationCollection.MstApplication != null &&Modules.MstApplicationCollection.MstApplication.Count>0)
                {
                    // Icons are resolved before serialising, so the stored JSON includes them.
                    Modules.MstApplicationCollection.MstApplication.ForEach(x =>
                    {
                        x.groupIcon = GetIconName(x.applicationName);
                    });
                    Modules.MstApplicationCollection.MstApplication.ToObservableCollection();
                    var FirstCacheModules = JsonConvert.SerializeObject(Modules);
                    // Only a non-empty list replaces the stored modules.
                    await DependencyService.Get<ITicketCountService>().SaveModules(FirstCacheModules, CancellationToken.None,true);
                }
                return Modules;
            }
            else
            {
                ErrorMessage = message.ToString();
            }
            return new ModuleApplication()
            {
                MstApplicationCollection = new MstApplicationCollection()
                {
                    MstApplication = new System.Collections.Generic.List<MstApplication>()
                }
            };
        }
        public string OnReply()
        {
            return "ds";
        }
        /// <summary>
        /// Resolved once by the type initialiser, not on each use.
        /// </summary>
        static IPendingTicketsCache _pendingTicketsCache = DependencyService.Get<IPendingTicketsCache>();
        /// <summary>
        /// With isAwait the stored counts are read after the sync finishes. Otherwise the sync is
        /// started without waiting, always with isCacheEvent true, and the read may see the
        /// previous counts. An exception in that background sync is not observed here.
        /// </summary>
        public static async Task<PendingTickets> GetTicketCount(bool isAwait=false,bool isCacheEvent=true)
        {
            if (isAwait)
            {
                await SyncPendingTickets(isCacheEvent);
            }
            else
            {
                _ = SyncPendingTickets(true);
            }
            var ticketCount = DependencyService.Get<ITicketCountService>().GetTicketCount();
            if (ticketCount != null)
            {
                return ticketCount;
            }
            // Returns an empty object when nothing is stored, so callers never get null from here.
            return new PendingTickets();
        }
        /// <summary>
        /// Saves the server's pending counts and passes isCacheEvent to the save. On a failed
        /// response it only records ErrorMessage and keeps the old stored counts.
        /// </summary>
        public async static Task SyncPendingTickets(bool isCacheEvent=true)
        {
            string url = Config.GetPendingTickets;
            var parameters = $"?UID={Config.UserId}";
            var message = new StringBuilder();
            var Tickets = await ServiceProvider.GetHttpService().GetAsync<Tickets>(parameters, url, message,true,true, false, false);
            if (Tickets != null && Tickets.GetType() == typeof(Tickets))
            {              
                await DependencyService.Get<ITicketCountService>().SaveTicketCount(Tickets?.PendingTickets,CancellationToken.None, isCacheEvent);
            }
            else
            {
                ErrorMessage = message.ToString();
            }
        }  
    }
}

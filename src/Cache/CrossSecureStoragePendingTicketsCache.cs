/*
 * Persists the pending-tickets model as JSON under one secure-storage key and reads it back,
 * notifying subscribers after each successful save.
 */
using Plugin.SecureStorage;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using JalveTo.Models;

namespace JalveTo.Cache
{
    public class CrossSecureStoragePendingTicketsCache : IPendingTicketsCache
    {

        public const string PendingTickets = "pendingtickets";

        /// <summary>
        /// Raised only after SetValue succeeds and carries no arguments, so a handler must call
        /// GetTickets to see the new data.
        /// </summary>
        public event Action OnCacheUpdated;
        public async Task<PendingTickets> GetTickets()
        {
            try
            {
                string cachedTickets = null;
                cachedTickets = CrossSecureStorage.Current.GetValue(PendingTickets, null);
                // Returns null both when nothing is stored and when the stored text cannot be
                // deserialized into the model.
                return JsonConvert.DeserializeObject<Models.PendingTickets>(cachedTickets);
            }
            catch (Exception e)
            {
                return null;
            }
        }

        public async Task<bool> SaveTickets(Models.PendingTickets tickets)
        {
            try
            {
                string cached = JsonConvert.SerializeObject(tickets);
                CrossSecureStorage.Current.SetValue(PendingTickets, cached);
                OnCacheUpdated?.Invoke();
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

    }
}

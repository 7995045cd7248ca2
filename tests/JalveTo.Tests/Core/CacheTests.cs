/*
 * Checks that the secure-storage caches write values through CrossSecureStorage and read them
 * back, that an unset key reads as null or an empty string, and that the tickets and profile
 * caches raise their update events once a save has stored the value. xUnit builds a new instance
 * for each test and disposes it afterwards. The constructor also calls Dispose, so every key is
 * deleted both before and after each test because the store is shared between them.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JalveTo.Cache;
using JalveTo.Models;
using Plugin.SecureStorage;
using Xunit;

namespace JalveTo.Tests.Core
{
    /// <summary>
    /// The caches keep what the app shows before the server answers (the menus, the pending counts,
    /// the time sheet projects) in the secure store.
    /// </summary>
    public class CacheTests : IDisposable
    {
        /// <summary>
        /// The keys cleared around each test; a key left out here could carry a value saved by one
        /// test into the next.
        /// </summary>
        static readonly string[] Keys = { CrossSecureStorageMenuCache.Menu, CrossSecureStorageMenuCache.IsLoginSSO, CrossSecureStoragePendingTicketsCache.PendingTickets, CrossSecureStorageProfileCache.Profile, "tmprojects", "tsapprv" };

        public CacheTests() => Dispose();

        public void Dispose()
        {
            foreach (var key in Keys)
                CrossSecureStorage.Current.DeleteKey(key);
        }

        [Fact]
        public async Task MenusAndTheSignInFlagAreReadBackAsSavedAndMissingOnesReadAsNothing()
        {
            var cache = new CrossSecureStorageMenuCache();
            Assert.Null(await cache.GetMenu());
            // An unset sign-in flag reads as an empty string, while an unset menu reads as null.
            Assert.Equal("", await cache.GetIsLoginSSO());

            Assert.True(await cache.SaveMenu(new ExternalMenusList { ExternalMenusResult = new List<ExternalMenus> { new ExternalMenus() } }));
            Assert.True(await cache.SaveLogin("true"));

            Assert.Single((await cache.GetMenu()).ExternalMenusResult);
            Assert.Equal("true", await cache.GetIsLoginSSO());
        }

        [Fact]
        public async Task SavedPendingCountsRaiseTheUpdateAfterTheyAreStored()
        {
            var cache = new CrossSecureStoragePendingTicketsCache();
            string seen = null;
            // The handler reads the cache synchronously through Result. seen ends up holding the
            // saved Expense value, which shows the event fired only once the new value was
            // readable.
            cache.OnCacheUpdated += () => seen = cache.GetTickets().Result?.Expense;

            Assert.Null(await cache.GetTickets());
            Assert.True(await cache.SaveTickets(new PendingTickets { Expense = "2", Leave = "3" }));

            Assert.Equal("2", seen);
            Assert.Equal("3", (await cache.GetTickets()).Leave);
        }

        [Fact]
        public async Task ASavedProfileRaisesTheUpdateAfterItIsStored()
        {
            var cache = new CrossSecureStorageProfileCache();
            Models.EmpProfile.Profile seen = null;
            cache.OnProfileCacheUpdated += () => seen = cache.GetProfile().Result;

            Assert.True(await cache.SaveProfile(new Models.EmpProfile.Profile { EmployeeProfile = new Models.EmpProfile.EmployeeProfile() }));

            Assert.NotNull(seen?.EmployeeProfile);
        }

        [Fact]
        public async Task TimeSheetProjectsAreKeptApartByWeekKey()
        {
            ITimeSheetProjectsCache cache = new CrossSecureStorageTimeSheetProjectsCache();

            await cache.SaveTimeSheetProjects(new TimeSheetProjects { currentDate = "2021-03-01" });
            // Passing Config.TSPprvWeek as the key stores this object apart from the first. The
            // read without a key and the read with that key each get back their own currentDate.
            await cache.SaveTimeSheetProjects(new TimeSheetProjects { currentDate = "2021-02-22" }, Config.TSPprvWeek);

            Assert.Equal("2021-03-01", (await cache.GetTimeSheetProjects()).currentDate);
            Assert.Equal("2021-02-22", (await cache.GetTimeSheetProjects(Config.TSPprvWeek)).currentDate);
        }
    }
}

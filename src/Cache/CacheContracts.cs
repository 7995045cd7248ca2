/*
 * Async cache contracts for menus, pending tickets, the profile and timesheet projects. Each save
 * reports success as a bool. Three of the four interfaces raise an Action event when their cache
 * changes.
 */
using System;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Models.EmpProfile;

namespace JalveTo.Cache
{
    public interface IMenuCache
    {
        Task<bool> SaveMenu(ExternalMenusList menus);
        Task<ExternalMenusList> GetMenu();
        Task<bool> SaveLogin(string loginSSO);
        Task<string> GetIsLoginSSO();
    }

    public interface IPendingTicketsCache
    {
        event Action OnCacheUpdated;
        Task<bool> SaveTickets(PendingTickets tickets);
        Task<PendingTickets> GetTickets();
    }

    public interface IProfileCache
    {
        event Action OnProfileCacheUpdated;
        Task<bool> SaveProfile(Profile profile);
        Task<Profile> GetProfile();
    }

    public interface ITimeSheetProjectsCache
    {
        event Action OnCacheUpdated;
        /// <summary>
        /// The save and the get both default the key to "tmprojects". Callers that omit it on both
        /// calls use the same key; a custom key must be passed to both calls to match.
        /// </summary>
        Task<bool> SaveTimeSheetProjects(TimeSheetProjects timeSheetProjects, string tspKey = "tmprojects");
        Task<TimeSheetProjects> GetTimeSheetProjects(string tspKey = "tmprojects");
        Task<bool> SaveTimeSheetProjectCategorys(TimeSheetProjectCategorys timeSheetProjectCategorys);
        Task<TimeSheetProjectCategorys> GetTimeSheetProjectCategorys();
    }
}

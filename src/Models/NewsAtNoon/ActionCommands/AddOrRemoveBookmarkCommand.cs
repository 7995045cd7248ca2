/*
 * One-shot command that adds or removes a category bookmark for the current user and then
 * refreshes local data. Execute checks the network and sends the request through the bookmark
 * service. It then stores the returned categories in the categories repository, reads the affected
 * category back and announces it through the static CategoryUpdated event. The services and the
 * user id are resolved when the command is built.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using JalveTo.Models.NewsAtNoon.RequestDtos;
using JalveTo.Services;
using JalveTo.Services.NewsAtNoon.BookmarkServices;
using JalveTo.Services.NewsAtNoon.DeviceServices;
using JalveTo.Services.NewsAtNoon.CategoryServices;
using Xamarin.Forms;
using JalveTo.Views.Helper.NewsAtNoon.Config;

namespace JalveTo.Models.NewsAtNoon.ActionCommands
{
    public class AddOrRemoveBookmarkCommand
    {
        private readonly string _categoryId;
        private readonly bool _isAdd;
        private readonly ICategoriesRepository _categoriesRepository;
        private readonly string _userId;
        private readonly IBookmarkService _bookmarkService;
        /// <summary>
        /// Linked to the caller's token when one is given, so cancelling either one cancels the
        /// requests; with CancellationToken.None a standalone source is created, which only this
        /// property can cancel.
        /// </summary>
        public CancellationTokenSource TokenSource { get; }
        public static event Action<Category> CategoryUpdated;

        public AddOrRemoveBookmarkCommand(string categoryId, bool isAdd, CancellationToken cancellationToken)
        {
            _categoryId = categoryId;
            _isAdd = isAdd;
            TokenSource = cancellationToken == CancellationToken.None ? new CancellationTokenSource() : CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            _userId = DependencyService.Get<IAppConfig>().GetUserId();
            _bookmarkService = DependencyService.Get<IBookmarkService>();
            _categoriesRepository = DependencyService.Get<ICategoriesRepository>();
        }

        public async Task Execute()
        {
            if (!await DependencyService.Get<INetworkHelper>().IsNetworkAvailable())
            {
                DependencyService.Get<IToastService>().ShowToastAsync(
                    "Network Unavailable. Please check your network connection.", true);
                return;
            }
            var res = await _bookmarkService.AddOrRemoveBookmark(AddOrRemoveCategoryBookmarkResourceParameters.Create(_categoryId, _isAdd, _userId), TokenSource.Token);

            // A failed response, a failed save or a missing category ends the command quietly.
            // Nothing here catches exceptions, so service or cancellation errors reach the caller.
            if (res.Success)
            {
                if (await _categoriesRepository.SaveCategories(res.Categories, TokenSource.Token))
                {
                    var cat = await _categoriesRepository.GetCategory(_categoryId, TokenSource.Token);
                    if (cat != null)
                    {
                        OnCategoryUpdated(cat);
                    }
                }
            }
        }

        private static void OnCategoryUpdated(Category obj)
        {
            CategoryUpdated?.Invoke(obj);
        }
    }
}

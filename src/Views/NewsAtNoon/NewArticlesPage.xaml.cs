/*
 * Shows a list of new articles for a notification, opens an article's details when one is chosen,
 * and keeps the list in step with favorite changes. The constructor sets up the view model and
 * subscribes to the static ArticleUpdated event, and each event is passed on to the view model.
 * CreatePage hands the notification to that view model and starts a refresh. The appear and
 * disappear overrides manage the subscription, and the back handler drops it.
 */
using System;
using System.Linq;
using JalveTo.Helper.NewsAtNoon;
using JalveTo.Models.NewsAtNoon;
using JalveTo.Models.NewsAtNoon.ActionCommands;
using JalveTo.Views.NewsAtNoon.UserControls;
using JalveTo.ViewModels.NewsAtNoon;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo.Views.NewsAtNoon
{
   [XamlCompilation(XamlCompilationOptions.Compile)]
   public partial class NewArticlesPage : ContentPage
   {
      private bool _navigating;

      public NewArticlesPage()
      {
         InitializeComponent();
         noArticleMessageLabel.Text = "No Articles Found";
         listView.RowHeight = Styles.NewsAtNoon.BrandStyleResources.LargeImageListViewRowHeight;
         BindingContext = new NewArticlesPageViewModel();
         // ArticleUpdated is static, so this handler keeps the page alive until it is removed in
         // the back handler or when the page leaves the navigation stack.
         AddOrRemoveFavoriteCommand.ArticleUpdated += AddOrRemoveFavoriteCommand_ArticleUpdated;
      }

      private void AddOrRemoveFavoriteCommand_ArticleUpdated(Article obj)
      {
         ViewModel?.UpdateArticleInView(obj);
      }

      public static NewArticlesPage CreatePage(NanNotification nanNotification)
      {
         // The object initializer sets NotificationDetail on the view model the constructor made,
         // before RefreshCommand runs with the same notification.
         var page = new NewArticlesPage {ViewModel = {NotificationDetail = nanNotification}};
         page.ViewModel.RefreshCommand?.Execute(nanNotification);
         return page;
      }

      /// <summary>
      /// Gives null if BindingContext holds another type, which is why callers use null-conditional
      /// access.
      /// </summary>
      public NewArticlesPageViewModel ViewModel => BindingContext as NewArticlesPageViewModel;

      protected override void OnAppearing()
      {
         base.OnAppearing();
         // Removing first leaves a single subscription, although the constructor already added one
         // and the page may appear many times.
         AddOrRemoveFavoriteCommand.ArticleUpdated -= AddOrRemoveFavoriteCommand_ArticleUpdated;
         AddOrRemoveFavoriteCommand.ArticleUpdated += AddOrRemoveFavoriteCommand_ArticleUpdated;
      }

      protected override void OnDisappearing()
      {
         base.OnDisappearing();
         // A page only covered by a pushed page is still in the stack and keeps listening; only a
         // page that has left the stack detaches here.
         if (!Navigation.NavigationStack.Contains(this))
            AddOrRemoveFavoriteCommand.ArticleUpdated -= AddOrRemoveFavoriteCommand_ArticleUpdated;
      }

      private async void ArticleUserControl_OnViewArticle(Article obj)
      {
         // The flag drops repeated taps while a push is pending, and the shared mutex makes this
         // push wait for other navigation that uses the same helper.
         if (_navigating) return;
         try
         {
            _navigating = true;
            await NavigationStackHelper.GetNavigationMutex().WaitAsync();
            await Navigation.PushAsync(ArticleDetailsPage.LoadArticle(obj));
         }
         catch (Exception)
         {
         }
         finally
         {
            NavigationStackHelper.GetNavigationMutex().Release();
            _navigating = false;

         }
      }

      private void ListViewHeaderUserControl_OnBackPressed(Page obj)
      {
         // The handler is detached even when the header passes a null page.
         AddOrRemoveFavoriteCommand.ArticleUpdated -= AddOrRemoveFavoriteCommand_ArticleUpdated;
         if (obj == null) return;
      }

      private void ListView_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
      {
         Helper.NewsAtNoon.ListViewExtension.ListView_OnItemSelected(sender, e);
      }
   }
}

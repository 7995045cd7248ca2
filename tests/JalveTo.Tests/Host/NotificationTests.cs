/*
 * Checks that an app started from a News@Noon notification lands on the new articles after
 * sign-in. The notification's extras go in through the LoaderPage and LoaderPageData environment
 * variables, set before HostPlatform.OpenFromNotification is called and the login page is shown.
 * The finally block clears both variables and calls OpenFromNotification again, so later tests
 * don't start as if from the notification.
 */
using System;
using JalveTo.Host;
using JalveTo.Models;
using JalveTo.Views.NewsAtNoon;
using Xamarin.Forms;
using Xunit;

namespace JalveTo.Tests.Host
{
    public class NotificationTests : IClassFixture<Api>
    {
        readonly Api api;

        public NotificationTests(Api api)
        {
            this.api = api;
            api.Clear();
            api.AnswerFrom("Shell/Data");
            api.AnswerFrom("News/Data");
            HostPlatform.CreateApp();
            DependencyService.Get<ILocalStorage>().DeleteAll();   // a user not yet signed in
            Config.UserId = User.Id = "U00001";
        }

        // A tap on a News@Noon notification (GcmService.createNewsNoonNotification's extras) starts the app.
        [Fact]
        public void A_NEWSNOON_notification_opens_its_new_articles_after_sign_in()
        {
            Environment.SetEnvironmentVariable("LoaderPage", "NEWSNOON");
            // The data names the fresh article a3, which must reach the fresh-articles request.
            Environment.SetEnvironmentVariable("LoaderPageData", "{\"Title\":\"News@Noon\",\"FreshArticles\":[\"a3\"],\"Type\":0}");
            try
            {
                HostPlatform.OpenFromNotification();
                Screen.Show(new LoginPage());
                Screen.Tap("Login With OBLELIN");

                Screen.WaitFor("Town hall on Friday");
                // The new articles page, not the home, must be on top of the main navigation page.
                Assert.IsType<NewArticlesPage>((Application.Current.MainPage as NavigationPage)?.CurrentPage);
                Assert.Contains("\"a3\"", api.Posted("api/getFreshArticle/GetArticles"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("LoaderPage", null);
                Environment.SetEnvironmentVariable("LoaderPageData", null);
                HostPlatform.OpenFromNotification();
            }
        }
    }
}

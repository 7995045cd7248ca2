/*
 * Drives the News@Noon and Newsbytes pages through Screen against the News/Data answers, and
 * directly checks the repositories and converters behind them. Each test starts with the shared
 * Api fixture cleared and the app created, which registers the News@Noon services looked up
 * through DependencyService. The user's database file is then deleted, so articles, favourites and
 * bookmarks hold only what the pages sync in that test. The helpers wait for results instead of
 * sleeping a fixed time. Wait retries Screen.WaitFor for up to 10 s, Opened polls the top page for
 * up to 10 s, and TapIcon retries a tap until the icon is shown.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using JalveTo.Host;
using JalveTo.Models;
using JalveTo.Services.NewsAtNoon.ArticleServices;
using JalveTo.Services.NewsAtNoon.BookmarkServices;
using JalveTo.Services.NewsAtNoon.CategoryServices;
using JalveTo.Services.NewsAtNoon.DeviceServices;
using JalveTo.Services.NewsAtNoon.FavoriteServices;
using JalveTo.Views.Helper.NewsAtNoon.Config;
using JalveTo.Views.Helper.NewsAtNoon.DeviceWrappers;
using JalveTo.Views.NewsAtNoon;
using JalveTo.Views.NewsAtNoon.Converters;
using Xamarin.Forms;
using Xunit;

namespace JalveTo.Tests.News
{
    public class NewsTests : IClassFixture<Api>
    {
        readonly Api api;

        public NewsTests(Api api)
        {
            this.api = api;
            api.Clear();
            api.AnswerFrom("News/Data");
            // This must run before NewUserDatabase, which looks up the registered services to find
            // the database path.
            HostPlatform.CreateApp();   // the app registers the News@Noon services
            Config.UserId = "U00001";
            NewUserDatabase();
        }

        // A first start: the signed-in user's LiteDB store (News@Noon's articles, favourites and bookmarks among what it keeps) is gone.
        internal static void NewUserDatabase() => System.IO.File.Delete(DependencyService.Get<IDataBaseAccess>().DatabasePath(DependencyService.Get<IAppConfig>().GetUserDbName()));

        static void Show(Func<Page> page)
        {
            HostPlatform.CreateApp();
            // Current casts MainPage to NavigationPage, which this wrapping provides; the
            // navigation page also lets the shown page push others.
            Screen.Show(new NavigationPage(page()));
        }

        // News@Noon opens as App.LauncNewsAtNoonApp opens it: the discover page in a navigation page.
        static void OpenNewsAtNoon()
        {
            Show(() => new DiscoverPage());
            // Waits for an article that only appears once the categories and their articles have
            // loaded.
            Wait("Canteen opens a new counter");
        }

        static string Wait(string text)
        {
            // Each attempt lets Screen.WaitFor wait 1 s. A failure before the 10 s deadline is
            // retried after 100 ms, and the first failure after the deadline propagates to the
            // test.
            for (var until = DateTime.Now.AddSeconds(10); ; Thread.Sleep(100))
            {
                try { return Screen.WaitFor(text, 1); }
                catch (Exception) when (DateTime.Now < until) { }
            }
        }

        static Page Current => ((NavigationPage)Application.Current.MainPage).CurrentPage;

        internal static T Opened<T>() where T : Page
        {
            // Polls up to 100 times, 100 ms apart. If the wait runs out, Assert.IsType then fails
            // and reports the page actually on top.
            for (int i = 0; i < 100 && !(Current is T); i++)
                Thread.Sleep(100);
            return Assert.IsType<T>(Current);
        }

        // An icon with no text (a heart, a bookmark, the search glass), once shown: a finger taps it.
        static void TapIcon(string file) => Self.Eventually.Do(() => Screen.Tap($"({file})"));

        [Fact]
        public void Discover_shows_the_categories_with_their_articles()
        {
            OpenNewsAtNoon();

            var screen = Screen.Text();
            Assert.Contains("FEATURED", screen);
            Assert.Contains("TRENDING", screen);
            Assert.Contains("WORLD", screen);
            Assert.Contains("Rain expected at noon", screen);
        }

        [Fact]
        public void News_at_noon_from_its_tile_shows_an_articles_category_in_upper_case()
        {
            // A module list holding only NEWS@NOON gives the home one tile to tap.
            api.Answer("api/apps", "{\"MstApplicationCollection\":{\"MstApplication\":[{\"applicationName\":\"NEWS@NOON\",\"appName\":\"NEWS@NOON\"}]}}");
            App.HomePageVM = null;   // the home's tiles are loaded anew, from this module list
            Screen.Show(new Views.Home.HomeShellPage());
            Screen.WaitFor("NEWS@NOON");
            Screen.Tap("NEWS@NOON");

            // The row prints the category title in upper case before the article title.
            Assert.Contains("| WORLD | Rain expected at noon", Wait("Rain expected at noon"));
        }

        [Fact]
        public void Article_lists_show_a_category_and_the_favourites()
        {
            OpenNewsAtNoon();
            Screen.Tap("VIEW ALL");

            Assert.Equal("Featured", Opened<ContentArticlesListPage>().ViewModel.CurrentCategory.Title);
            Assert.DoesNotContain("Canteen opens a new counter", Wait("Rain expected at noon"));

            Screen.Tap("Favourites");
            Assert.True(Opened<ContentArticlesListPage>().ViewModel.IsFavoriteArticlesPage);
            Assert.DoesNotContain("Rain expected at noon", Wait("Canteen opens a new counter"));
        }

        [Fact]
        public void Article_details_are_read_and_marked_favourite()
        {
            // The answer is set before the page opens, so each favourite post gets a successful
            // reply.
            api.Answer("api/Favorites/AddOrRemoveFavoriteArticle", new { Success = true, Articles = new[] { new { Id = "a1", Title = "Rain expected at noon", CategoryId = "7", IsFeatured = true, IsFavorite = true } } });
            OpenNewsAtNoon();
            Screen.Tap("Rain expected at noon");
            Assert.Contains("Clouds gather.", Wait("forecast"));

            TapIcon("heartempty.png");

            Assert.Contains("\"MarkFavorite\":true", api.Posted("api/Favorites/AddOrRemoveFavoriteArticle"));
            TapIcon("heartfill.png");
            // The second post is made asynchronously, so the test waits until two requests have
            // arrived before checking for MarkFavorite false.
            for (int i = 0; i < 100 && api.Received("api/Favorites/AddOrRemoveFavoriteArticle").Count < 2; i++)
                Thread.Sleep(100);
            Assert.Contains("\"MarkFavorite\":false", api.Posted("api/Favorites/AddOrRemoveFavoriteArticle"));
        }

        [Fact]
        public void Article_details_read_aloud_open_links_and_play_the_video()
        {
            OpenNewsAtNoon();
            Screen.Tap("Rain expected at noon");
            Wait("forecast");
            // Speech and browser opening show up as console lines, so Console.Out is captured. The
            // finally block restores it even when a tap fails.
            var console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                TapIcon("speaker.png");
                Screen.Tap("forecast");
                Screen.Tap("1. forecast");
                TapIcon("video_play.png");
                Wait("Proceed in browser");
                // The video asks before leaving the app; proceeding opens its embed address in the
                // browser.
                Screen.Tap("Proceed in browser");
                // The description is read aloud 100 ms after the title, beside the taps.
                for (int i = 0; i < 100 && !(output.ToString().Contains("embed/video/1") && output.ToString().Contains("Speak: Clouds gather.")); i++)
                    Thread.Sleep(100);
            }
            finally
            {
                Console.SetOut(console);
            }

            Assert.Contains("Speak: Rain expected at noon", output.ToString());
            Assert.Contains("Speak: Clouds gather.", output.ToString());
            Assert.Contains("Open in browser: https://weather.company.example/rain", output.ToString());
            Assert.Contains("Open in browser: https://web.microsoftstream.com/embed/video/1", output.ToString());
        }

        [Fact]
        public void A_bookmarked_category_lists_its_articles_under_bookmarks()
        {
            OpenNewsAtNoon();
            TapIcon("bookmark_add.png");

            // Adding the bookmark posts AddBookmark true, and the icon then changes to
            // bookmark_remove.
            Assert.Contains("\"AddBookmark\":true", api.Posted("api/Bookmarks/AddOrRemoveCategoryBookmark"));
            TapIcon("bookmark_remove.png");
            Screen.Tap("Bookmarks");

            Assert.True(Opened<ContentArticlesListPage>().ViewModel.IsBookmarkedCategoryArticlesPage);
            Wait("Canteen opens a new counter");
        }

        [Fact]
        public void Search_finds_stored_articles_by_text_and_by_date_range()
        {
            OpenNewsAtNoon();
            TapIcon("search.png");
            Wait("Advanced Search");

            // Typing filters the stored articles by text; canteen matches only the canteen
            // article.
            Screen.Type("Enter search term", "canteen");
            Assert.DoesNotContain("Rain expected at noon", Wait("Canteen opens a new counter"));

            Screen.Type("Enter search term", "");
            Screen.Tap("Advanced Search");
            Opened<SearchArticlesAdvancedPage>();
            // With the term cleared, the start date box (1 March 2024 in the short date pattern)
            // opens its dialog. The picker takes 5 March, and Apply lists the rain article without
            // the canteen one.
            Screen.Tap(new DateTime(2024, 3, 1).ToString("d"));   // the start date's box opens its dialog
            Screen.Type("startDatePicker", "2024-03-05");
            Screen.Tap("Apply");

            Opened<SearchArticlesListPage>();
            Assert.DoesNotContain("Canteen opens a new counter", Wait("Rain expected at noon"));
        }

        [Fact]
        public void An_advanced_search_start_after_its_end_is_refused()
        {
            // Start and end span 1 to 5 March and match the min and max bounds, so 6 March lies
            // after the end.
            var query = new Models.NewsAtNoon.SearchArticlesQuery { StartDateTime = new DateTime(2024, 3, 1), EndDateTime = new DateTime(2024, 3, 5), MinDateTime = new DateTime(2024, 3, 1), MaxDateTime = new DateTime(2024, 3, 5) };
            SearchArticlesAdvancedPage page = null;
            Show(() => page = SearchArticlesAdvancedPage.CreateAdvancedPage(query));

            Screen.Tap(new DateTime(2024, 3, 1).ToString("d"));
            Screen.Type("startDatePicker", "2024-03-06");

            Assert.Contains("(toast) Start Date can not be greater than End Date", Screen.Text());
            // The page refuses with a toast and moves the start picker back to the end date, 5
            // March, rather than keeping 6 March.
            Assert.Equal(new DateTime(2024, 3, 5), page.FindByName<DatePicker>("startDatePicker").Date);
        }

        [Fact]
        public void Discover_without_the_server_still_shows_featured_and_trending()
        {
            // The answers loaded by the constructor are cleared, so the server gives no replies:
            // featured and trending still show, but the WORLD category doesn't.
            api.Clear();
            Show(() => new DiscoverPage());

            Assert.Contains("FEATURED", Wait("TRENDING"));
            Assert.DoesNotContain("WORLD", Screen.Text());
        }

        [Fact]
        public void Newsbytes_shows_its_tabs_and_searches_them()
        {
            // Two menus under NEWSBYTES give two tabs, printed in upper case.
            App.GetMenuItems = new() { new ExternalMenus { MenuName = "Tech", ParentTile = "NEWSBYTES" }, new ExternalMenus { MenuName = "Sport", ParentTile = "NEWSBYTES" } };
            Show(() => new NewsbytesPage());

            var screen = Wait("Chips get faster");
            Assert.Contains("tabs: TECH | SPORT", screen);
            Assert.Contains("05-March-2024", screen);
            // At first only the first tab's news is on screen; after the search icon is tapped,
            // both tabs' news appears.
            Assert.DoesNotContain("Cup final tonight", screen);

            TapIcon("search.png");
            Assert.DoesNotContain("No results found", Wait("Cup final tonight"));
            // The term kick-off matches only the sport item.
            Screen.Type("Search", "kick-off");
            Assert.DoesNotContain("Chips get faster", Wait("Cup final tonight"));
        }

        // The discover page saves what it syncs while its rows and header read the same new file.
        [Fact]
        public void Store_calls_that_overlap_keep_every_write()
        {
            var categories = DependencyService.Get<ICategoriesRepository>();
            var articles = DependencyService.Get<IArticlesRepository>();
            var path = DependencyService.Get<IDataBaseAccess>().DatabasePath(DependencyService.Get<IAppConfig>().GetUserDbName());
            // Each of the thirty rounds starts from an empty file and runs two saves and a read at
            // once. Afterwards the category must be stored exactly once and the article must be
            // found, so no overlapping call lost a write.
            for (int round = 0; round < 30; round++)
            {
                System.IO.File.WriteAllBytes(path, new byte[0]);   // a new store, as DatabasePath makes it
                System.Threading.Tasks.Task.WaitAll(
                    categories.SaveCategories(new() { new Models.NewsAtNoon.Category { Id = "7", Title = "World" } }, default),
                    articles.SaveArticles(new() { new Models.NewsAtNoon.Article { Id = "a1", CategoryId = "7" } }, default),
                    categories.GetAllCategories(default));

                Assert.Single(categories.GetAllCategories(default).Result);
                Assert.NotNull(articles.GetArticle("a1", default).Result);
            }
        }

        /// <summary>
        /// Only a StringCase value or the bare string Upper changes the case; the qualified string
        /// StringCase.Upper leaves the text as it is. CapsEachWord capitalises each word and keeps
        /// the double space.
        /// </summary>
        [Theory]
        [InlineData("hello  wORLD", StringCase.CapsEachWord, "Hello  World")]
        [InlineData("World", "Upper", "WORLD")]
        [InlineData("World", "StringCase.Upper", "World")]
        public void Category_titles_change_case_as_asked(string text, object parameter, string shown)
        {
            Assert.Equal(shown, new StringCaseConverter().Convert(text, typeof(string), parameter, null));
        }

        /// <summary>
        /// A date prints as day, full month name and year joined by hyphens; an empty date prints
        /// as empty.
        /// </summary>
        [Theory]
        [InlineData("2024-03-05", "05-March-2024")]
        [InlineData("", "")]
        public void Newsbytes_dates_show_day_month_and_year(string published, string shown)
        {
            Assert.Equal(shown, new NewsBytesData { PublishedDate = published }.PublishDate);
        }
    }
}

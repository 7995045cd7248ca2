/*
 * Checks how the test host turns the running Xamarin.Forms app into text and input. Each test
 * shows a page through Screen, then finds and acts on controls by the text Screen gives for them.
 * The cases are an alert, an image's bare tap area, a repeated name picked by number, a tabbed
 * page's toolbar item, a field that opens a search on focus, a hidden date picker, a picker
 * reached by its caption, and a web-page link. The constructor clears the shared Api fixture and
 * creates the app. Each test then loads the answers it needs from a data folder or adds single
 * answers.
 */
using System;
using JalveTo.Host;
using JalveTo.Messages;
using JalveTo.Models;
using Xamarin.Forms;
using Xunit;

namespace JalveTo.Tests.Host
{
    public class HostTests : IClassFixture<Api>
    {
        readonly Api api;

        public HostTests(Api api)
        {
            this.api = api;
            // The fixture is shared by every test in the class, so answers left by an earlier test
            // are cleared before this one adds its own.
            api.Clear();
            HostPlatform.CreateApp();
        }

        [Fact]
        public async System.Threading.Tasks.Task An_alert_reaches_the_host_and_a_tap_answers_it()
        {
            Screen.Show(new JalveTo.Views.Test());
            // The returned task is held rather than awaited, because the alert stays open until a
            // tap answers it. The test taps Ok first and awaits the result afterwards.
            var answer = new ViewMessages().ShowAlert("Delete", "Delete this line?");

            // The alert prints as one line with its title, its message and its buttons in
            // brackets.
            Assert.Contains("ALERT Delete: Delete this line? [Ok][Cancel]", Screen.WaitFor("ALERT"));
            Screen.Tap("Ok");
            Assert.True(await answer);
            Assert.DoesNotContain("ALERT", Screen.Text());
        }

        [Fact]
        public void A_tap_area_over_a_picture_is_named_by_the_picture()
        {
            api.AnswerFrom("News/Data");
            // The one article's ImageUrl is a bare path. Its picture's tap area is then named in
            // parentheses by the file name alone.
            api.Answer("api/getArticle/getArticles", new { Success = true, Articles = new[] { new { Id = "a4", Title = "Harbour at dawn", CategoryId = "7", CategoryTitle = "World", ImageUrl = "/images/harbour.png" } } });
            Config.UserId = "U00001";
            News.NewsTests.NewUserDatabase();
            Screen.Show(new NavigationPage(new Views.NewsAtNoon.DiscoverPage()));
            // Eventually retries while the discover page is still loading its articles.
            Self.Eventually.Do(() => Screen.Tap("Harbour at dawn"));

            Self.Eventually.Do(() => Screen.Tap("(harbour.png)"));   // the bare tap area over the article's image

            // Passes only once the image view page is on top of the navigation stack; Opened polls
            // for it for up to 10 s.
            News.NewsTests.Opened<Views.NewsAtNoon.ImageViewPage>();
        }

        [Fact]
        public void The_second_of_a_repeated_name_is_tapped_by_its_number()
        {
            api.AnswerFrom("Expense/Data");
            Config.UserId = "1001";
            Screen.Show(new NavigationPage(new ESettlementReportPage()));
            Self.Eventually.Do(() => Screen.Tap("Acme Supplies"));
            Screen.WaitFor("2/2");   // the invoice's two lines, each with its Distribution Details...

            // Both lines of the invoice show the same link text, so the plain name would be
            // ambiguous; the #2 suffix picks the second.
            Screen.Tap("Distribution Details...#2");

            Assert.Contains("P300", Screen.WaitFor("Distribution Items"));   // line 2's distribution
        }

        [Fact]
        public void A_tabbed_pages_own_toolbar_item_shows_with_its_tabs_and_takes_a_tap()
        {
            api.AnswerFrom("News/Data");
            // A single Newsbytes menu gives the page one tab to load.
            App.GetMenuItems = new() { new ExternalMenus { MenuName = "Tech", ParentTile = "NEWSBYTES" } };
            Screen.Show(new NavigationPage(new NewsbytesPage()));

            Screen.WaitFor("[Searchbar]");   // Newsbytes adds its search once the news arrives
            Screen.Tap("Searchbar");

            // The tap opens an empty search field, printed as [Search: ].
            Screen.WaitFor("[Search: ]");
        }

        [Fact]
        public void Typing_focuses_a_field_first()
        {
            api.AnswerFrom("Self/Data");
            Config.UserId = User.Id = "E100";
            Screen.Show(new NavigationPage(new Views.CompetencyPage()));
            Screen.WaitFor("Kubernetes");

            Screen.Type("Role", "Sol");   // the role search opens when its field is focused

            // The search that opens on focus shows this heading.
            Screen.WaitFor("SEARCH ROLES");
        }

        [Fact]
        public void A_hidden_picker_the_app_focuses_takes_a_date()
        {
            api.AnswerFrom("News/Data");
            Config.UserId = "U00001";
            News.NewsTests.NewUserDatabase();
            Screen.Show(new NavigationPage(new Views.NewsAtNoon.DiscoverPage()));
            Self.Eventually.Do(() => Screen.Tap("search.png"));
            Self.Eventually.Do(() => Screen.Tap("Advanced Search"));
            // The screen text is split into lines; the start date sits two lines below its caption
            // and is parsed from there.
            var lines = Screen.WaitFor("Start date").Split(Environment.NewLine);
            var start = DateTime.Parse(lines[Array.IndexOf(lines, "Start date") + 2]);
            // The picker's control name is absent while its dialog is closed.
            Assert.DoesNotContain("startDatePicker", string.Join(" ", lines));

            Screen.Tap(start.ToString("d"));   // the start date's box
            // Typing into the picker by its control name sets the date in the open dialog, given
            // as yyyy-MM-dd.
            Screen.Type("startDatePicker", start.AddDays(1).ToString("yyyy-MM-dd"));

            // The box then shows the next day, in the same short date pattern that was used to
            // find it.
            Assert.Contains(start.AddDays(1).ToString("d"), Screen.Text());
            Assert.DoesNotContain("startDatePicker", Screen.Text());   // its dialog closed
        }

        [Fact]
        public void A_field_with_a_shared_name_is_reached_by_its_caption()
        {
            api.AnswerFrom("Expense/Data");
            Config.UserId = "1001";
            Models.EmpProfile.MyProfile.type = "Employee";
            // An empty list of saved expense profiles, so the new report starts without saved
            // templates.
            new Repository.ExpenseProfileRepo().SaveExpenseProfiles(new System.Collections.Generic.List<ExpenseProfile>());
            Screen.Show(new NavigationPage(new Views.ExpenseListPage()));
            Screen.WaitFor("Team offsite");
            Screen.Tap("more_icon.png");   // a new report
            Self.Eventually.Do(() => Screen.Type("Project", ""));   // its lookup opens on focus
            Self.Eventually.Do(() => Screen.Tap("P100"));

            Self.Eventually.Do(() => Screen.Pick("Approver ID", "Asha Rao"));   // one of the pickers named _picker

            // The approver field is printed by its caption, followed by the chosen id and name.
            Screen.WaitFor("[*Approver ID: 2002, Asha Rao]");
        }

        [Fact]
        public void A_link_of_a_web_page_is_tapped()
        {
            api.AnswerFrom("Web/Data");
            User.Id = "E300";
            User.Name = "Meera Nair";
            // Clearing local storage and the home view model makes the home shell load its state
            // anew.
            DependencyService.Get<ILocalStorage>().DeleteAll();
            App.HomePageVM = null;
            // The Dia page answers with a single relative link that carries the user's id and name
            // in its query.
            api.Answer("dia/Pages/DiaMobileView.aspx", "<a href=\"DiaMobileView.aspx?id=E300&name=Meera&eu=enc-E300\">Start again</a>");
            Screen.Show(new Views.Home.HomeShellPage());
            Self.Eventually.Do(() => Screen.Tap("DIA"));

            // The link prints with its text and its full address, with the relative href resolved
            // against the page's address.
            Screen.WaitFor("(link) Start again: https://chatbot.example/dia/Pages/DiaMobileView.aspx?id=E300&name=Meera&eu=enc-E300");
            Screen.Tap("Start again");

            Assert.DoesNotContain("(busy)", Screen.Text());   // Dia's own page is let through: Navigated hides its loading indicator
        }
    }
}

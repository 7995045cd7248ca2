/*
 * UI tests cover pages that show a site in a web view, where WaitFor finds text such as "(web)"
 * followed by the address that was loaded. The CRM and HRMS tests check the address opened, or the
 * message shown when there is nothing to open. The chat page and PDF viewer tests raise link
 * navigations and check where each one leads. Answers come from Web/Data unless a test sets its
 * own.
 */
using JalveTo.Host;
using JalveTo.Models;
using JalveTo.Views;
using Plugin.SecureStorage;
using Xamarin.Forms;
using Xunit;

namespace JalveTo.Tests.Web
{
    /// <summary>The CRM and HRMS tiles, the chat bot's page and the viewers: pages that show a site.</summary>
    public class WebPageTests : IClassFixture<Api>
    {
        readonly Api api;

        public WebPageTests(Api api)
        {
            this.api = api;
            api.Clear();
            api.AnswerFrom("Web/Data");
            Config.UserId = User.Id = "E300";
            User.Name = "Meera Nair";
            HostPlatform.CreateApp();
        }

        [Fact]
        public void CRM_menu_opens_the_link_of_the_entry_tapped()
        {
            // The stored crmmenulist entry is removed, so the menu starts without a saved list.
            if (CrossSecureStorage.Current.HasKey("crmmenulist"))
                CrossSecureStorage.Current.DeleteKey("crmmenulist");
            Screen.Show(new NavigationPage(new CRMMenu(Config.CRMMenu_Title)));
            Screen.WaitFor("SERVICE");

            Screen.Tap("Open");

            var screen = Screen.WaitFor("(web) https://crm.company.example/cases");
            Assert.Contains("Open cases", screen);
        }

        [Fact]
        public void CRM_menu_with_no_entries_says_it_is_not_available()
        {
            if (CrossSecureStorage.Current.HasKey("crmmenulist"))
                CrossSecureStorage.Current.DeleteKey("crmmenulist");
            // An empty CRMMenuList makes the page show its not-available message instead of
            // entries.
            api.Answer("api/CRMMenu", new { CRMMenuList = new object[0] });

            Screen.Show(new NavigationPage(new CRMMenu(Config.CRMMenu_Title)));

            Screen.WaitFor("CRM Menu items not available now, Please try later!");
        }

        [Fact]
        public void HRMS_opens_the_HRMS_site()
        {
            Screen.Show(new NavigationPage(new HRMSPage(Config.HRMS_Title, PageType.Fusion, Config.HRMSURL)));

            Screen.WaitFor("(web) https://hrms.company.example/fscmUI/faces/FuseWelcome");
        }

        [Fact]
        public void HRMS_with_no_address_says_it_is_not_available()
        {
            // An empty address leads to the not-available message instead of a loaded page.
            Screen.Show(new NavigationPage(new HRMSPage(Config.HRMS_Title, PageType.Fusion, "")));

            Screen.WaitFor("FUSION not available now, Please try later!");
        }

        [Fact]
        public void Dia_chat_opens_the_assistant_for_the_user_and_other_links_in_the_browser()
        {
            api.Answer("dia/Pages/DiaMobileView.aspx", "<p>See the <a href=\"https://intranet.company.example/leave\">leave policy</a></p>");
            Screen.Show(new NavigationPage(new ChatBotWebView()));
            // The address carries the user id, only the first word of User.Name, and an eu value
            // that contains the id.
            Screen.WaitFor("(web) https://chatbot.example/dia/Pages/DiaMobileView.aspx?id=E300&name=Meera&eu=enc-E300");

            Screen.WaitFor("(link) leave policy");
            // The answered page holds one link, and tapping it must open it outside the assistant.
            Screen.Tap("leave policy");

            var screen = Screen.WaitFor("(opened) https://intranet.company.example/leave");
            Assert.Contains("(busy)", screen);   // cancelled: no Navigated, which would hide the assistant's loading indicator
        }

        [Fact]
        public void A_document_shows_in_the_viewer_and_a_link_in_it_opens_a_web_page()
        {
            var viewer = new PDFViewer("Policy.pdf", null, ".pdf", "POLICY");
            Screen.Show(new NavigationPage(viewer));
            var web = viewer.FindByName<Helper.Controls.PdfWebView>("viewer");
            // The viewer's web view must point at the document's file path under Attachment. The
            // next step raises Navigating directly through IWebViewController, as a tapped link
            // would.
            Assert.Equal(DependencyService.Get<Services.DependencyServices.IFileHelper>().GetFilePath("Policy.pdf", "Attachment"), web.Uri);

            ((IWebViewController)web).SendNavigating(new WebNavigatingEventArgs(WebNavigationEvent.NewPage, null, "https://intranet.company.example/rules"));

            Screen.WaitFor("(web) https://intranet.company.example/rules");
        }

        [Fact]
        public void A_PDF_linked_from_a_document_is_fetched_and_opened()
        {
            // base64string is the Base64 of the ASCII text, so once decoded the saved file must
            // hold exactly that text.
            api.Answer("api/QMSHandBookRef", new { Issuccess = true, base64string = System.Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes("%PDF-1.4 rules")) });
            var saved = DependencyService.Get<Services.DependencyServices.IFileHelper>().GetFilePath("Pdf_file.pdf", "Attachment");
            if (System.IO.File.Exists(saved))
                System.IO.File.Delete(saved);
            var viewer = new PDFViewer("Policy.pdf", null, ".pdf", "POLICY");
            Screen.Show(new NavigationPage(viewer));

            ((IWebViewController)viewer.FindByName<WebView>("viewer")).SendNavigating(new WebNavigatingEventArgs(WebNavigationEvent.NewPage, null, "https://docs.company.example/rules.pdf"));

            // PM HandBook appears once the linked PDF has been fetched, and the file's contents
            // are checked at the path found above.
            Screen.WaitFor("PM HandBook");
            Assert.Equal("%PDF-1.4 rules", System.IO.File.ReadAllText(saved));
        }
    }
}

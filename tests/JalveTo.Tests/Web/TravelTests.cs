/*
 * One UI test opens the travel page, taps the policy entry and checks that the PDF viewer shows
 * the file saved under Attachment, holding the served contents.
 */
using System.IO;
using JalveTo.Host;
using JalveTo.Models;
using JalveTo.Services.DependencyServices;
using JalveTo.Views;
using JalveTo.Views.Leapover;
using Xamarin.Forms;
using Xunit;

namespace JalveTo.Tests.Web
{
    /// <summary>The TRAVEL / LEAPOVER tile.</summary>
    public class TravelTests : IClassFixture<Api>
    {
        public TravelTests(Api api)
        {
            api.Clear();
            api.AnswerFrom("Web/Data");
            Config.UserId = User.Id = "E300";
            HostPlatform.CreateApp();
        }

        [Fact]
        public void Travel_policy_is_fetched_and_shown_in_the_viewer()
        {
            var files = DependencyService.Get<IFileHelper>();
            var saved = files.GetFilePath("TravelPolicyDoc.pdf", "Attachment");
            // Any earlier copy is deleted, so the contents read at the end must come from this
            // run's fetch.
            if (System.IO.File.Exists(saved))
                System.IO.File.Delete(saved);
            Screen.Show(new NavigationPage(new TravelHomePage()));
            Screen.WaitFor("LEAPOVER");

            Screen.Tap("TRAVEL POLICY");

            Screen.WaitFor("(web)");
            var viewer = (PDFViewer)((NavigationPage)Application.Current.MainPage).CurrentPage;
            // The viewer's PdfWebView must point at the saved file's path.
            Assert.Equal(saved, viewer.FindByName<Helper.Controls.PdfWebView>("viewer").Uri);
            Assert.Equal("%PDF-1.4 travel policy", System.IO.File.ReadAllText(saved));
        }
    }
}

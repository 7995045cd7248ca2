/*
 * Checks that the employee handbook link downloads the PDF into the Attachment folder under
 * HostPlatform.DataFolder and opens it in PDFViewer. The test waits for the viewer to be the last
 * page on the navigation stack, then reads the saved file back and compares its text.
 */
using System.IO;
using System.Linq;
using JalveTo.Host;
using JalveTo.Models;
using JalveTo.Views;
using Xamarin.Forms;
using Xunit;

namespace JalveTo.Tests.Self
{
    public class HandbookTests : SelfDataTests
    {
        public HandbookTests(Api api) : base(api) { }

        [Fact]
        public void Employee_handbook_is_downloaded_and_opened()
        {
            var navigation = new NavigationPage(new EmployeeSelfServicePage());
            Screen.Show(navigation);
            Screen.Tap("PM HANDBOOK");

            Screen.Tap("EMPLOYEE HANDBOOK");

            // Throwing InvalidOperationException while the last page isn't a PDFViewer makes
            // Eventually retry for up to 10 s.
            Eventually.Do(() => _ = navigation.Navigation.NavigationStack.Last() as PDFViewer ?? throw new System.InvalidOperationException());
            var saved = Path.Combine(HostPlatform.DataFolder, "Attachment", "PM_Handbook.pdf");
            Assert.Equal("%PDF-1.4\n%%EOF\n", System.IO.File.ReadAllText(saved));
        }
    }
}

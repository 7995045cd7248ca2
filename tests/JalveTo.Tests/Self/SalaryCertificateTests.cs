/*
 * Checks that generating a salary certificate posts the signed-in user's id and shows the message
 * the server answers, or a retry message when the answer carries none.
 */
using System.Threading.Tasks;
using JalveTo.Host;
using JalveTo.Models;
using JalveTo.Tasks;
using Xamarin.Forms;
using Xunit;

namespace JalveTo.Tests.Self
{
    public class SalaryCertificateTests : IClassFixture<Api>
    {
        readonly Api api;

        public SalaryCertificateTests(Api api)
        {
            this.api = api;
            // Answers are cleared here and set per case rather than loaded from Self/Data, and
            // only Config.UserId is set, since that is what the posted body must carry.
            api.Clear();
            Config.UserId = "E100";
        }

        [Theory]
        [InlineData("{\"hrmsresponse\":{\"success\":\"true\",\"message\":\"Certificate sent to your mail\"}}", "Certificate sent to your mail")]
        [InlineData("{}", "Please try again later !!")]
        public async Task Salary_certificate_is_asked_for_the_signed_in_employee_and_the_answer_shown(string answer, string shown)
        {
            api.Answer("api/Salary", answer);
            Screen.Show(new NavigationPage(new EmployeeSelfServicePage()));
            Screen.Tap("GENERATE SALARY CERTIFICATE");

            Screen.Tap("GENERATE");

            Screen.WaitFor(shown);
            // The expected body goes through the app's own Common.Serialise so its text matches
            // the posted body exactly.
            var expected = await Common.Serialise(new SalaryInput { salarycertificate = new salarycertificate { empid = "E100" } }).ReadAsStringAsync();
            Assert.Equal(expected, api.Posted("api/Salary"));
        }
    }
}

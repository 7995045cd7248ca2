using JalveTo.Host;
using JalveTo.Models;
using Xunit;

namespace JalveTo.Tests.Self
{
    /// <summary>
    /// Tests of the signed-in employee E100, with the API stand-in answering from Self/Data.
    /// </summary>
    public abstract class SelfDataTests : IClassFixture<Api>
    {
        protected readonly Api api;

        protected SelfDataTests(Api api)
        {
            this.api = api;
            api.Clear();
            api.AnswerFrom("Self/Data");
            Config.UserId = User.Id = "E100";
            HostPlatform.CreateApp();
        }
    }
}

/*
 * UI tests for the chat bot page work over the Direct Line conversation path c1, with the Api
 * fixture answering from the Web/Data folder and recording each activity posted. One test checks a
 * typed message and the bot's reply, and the other taps a card button and checks the answer that
 * is sent.
 */
using JalveTo.Host;
using JalveTo.Models;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace JalveTo.Tests.Web
{
    public class ChatBotTests : IClassFixture<Api>
    {
        readonly Api api;

        public ChatBotTests(Api api)
        {
            this.api = api;
            api.Clear();
            api.AnswerFrom("Web/Data");
            User.Id = "E300";
            User.Name = "Meera Nair";
            HostPlatform.CreateApp();
        }

        [Fact]
        public void Chat_bot_posts_the_message_and_shows_the_reply()
        {
            Screen.Show(new NavigationPage(new ChatBotClientPage()));

            Screen.Type("Type your message...", "leave balance");
            Screen.Tap("Send");

            var screen = Screen.WaitFor("You have 12 days of leave");
            Assert.Contains("leave balance", screen);
            var activity = JObject.Parse(api.Posted("v3/directline/conversations/c1/activities"));
            Assert.Equal("leave balance", (string)activity["text"]);
            // The activity's sender id must be the User.Id set in the constructor.
            Assert.Equal("E300", (string)activity["from"]["id"]);
        }

        [Fact]
        public void A_button_of_the_bot_s_card_sends_its_answer()
        {
            // This answer replaces the folder's answer for the activities path with one message
            // whose attachment is a card with two imBack buttons, each carrying a value to send.
            api.Answer("v3/directline/conversations/c1/activities", new
            {
                watermark = "3",
                activities = new[] { new { type = "message", from = new { id = "dia" }, attachments = new[] { new { content = new
                {
                    text = "Which asset?",
                    buttons = new[] { new { type = "imBack", title = "Laptop", value = "Laptop" }, new { type = "imBack", title = "Phone", value = "Phone" } }
                } } } } }
            });
            Screen.Show(new NavigationPage(new ChatBotClientPage()));
            Screen.Type("Type your message...", "new asset");
            Screen.Tap("Send");
            Screen.WaitFor("Which asset?");

            Screen.Tap("Phone");

            // The button's post is the second on this path, after the typed message, so the test
            // waits for two posts before reading the text.
            Shell.ShellTests.Until(() => api.Received("v3/directline/conversations/c1/activities").Count >= 2);
            Assert.Equal("Phone", (string)JObject.Parse(api.Posted("v3/directline/conversations/c1/activities"))["text"]);
        }
    }
}

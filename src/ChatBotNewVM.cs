/*
 * Runs the chat with the bot over REST calls. Send shows the user's text, starts a conversation
 * the first time, posts the text as a message activity and then polls for replies. ReadReplies
 * keeps a watermark between polls, so each poll returns only newer activities. Show turns each bot
 * reply into list entries and hands button and image data to static App lists that the chat cells
 * read. The send button stays disabled while a send is in progress.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using JalveTo.Models;
using JalveTo.Models.ChatBot;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace JalveTo
{
    /// <summary>
    /// The chat with the bot (Dia) over the Direct Line service: the user's messages are posted to
    /// the conversation (started with the first one), and the bot's replies are read back and shown:
    /// text as a plain incoming message; a card with buttons or images through the App lists that
    /// the button and image cells read when they are built.
    /// </summary>
    public class ChatBotNewVM : BaseViewModel
    {
        /// <summary>
        /// One HttpClient is shared by every chat view model, and its connections are reused across
        /// calls.
        /// </summary>
        static readonly HttpClient Client = new HttpClient();
        /// <summary>
        /// Null until the first Send; after that every message of this view model goes to the same
        /// conversation.
        /// </summary>
        string conversationId;
        /// <summary>
        /// The position returned by the last poll; while it is empty, a poll reads the conversation
        /// from its start.
        /// </summary>
        string watermark;

        public ObservableCollection<ChatBotMessageVM> Messages { get; } = new ObservableCollection<ChatBotMessageVM>();

        string outGoingText;
        public string OutGoingText
        {
            get { return outGoingText; }
            set { outGoingText = value; OnPropertyChanged(nameof(OutGoingText)); }
        }

        bool isSendButtonEnabled = true;
        public bool IsSendButtonEnabled
        {
            get { return isSendButtonEnabled; }
            set { isSendButtonEnabled = value; OnPropertyChanged(nameof(IsSendButtonEnabled)); }
        }

        public DateTime MessagDateTime { get; } = DateTime.Now;

        public ICommand SendCommand => new Command(async () => await Send(OutGoingText));

        /// <summary>
        /// Sends the answer that a button of a bot message gave (App.AppendButtonMessage).
        /// </summary>
        public ICommand SendCommandFromBotMessage => new Command(async () => await Send(App.AppendButtonMessage));

        async Task Send(string text)
        {
            // Blank or whitespace text is ignored: no message is added and no call is made.
            if (string.IsNullOrWhiteSpace(text))
                return;
            // Show uses App.UserMessage to build the messages of link buttons.
            App.UserMessage = text;
            Messages.Add(new ChatBotMessageVM { Text = text, MessagDateTime = DateTime.Now, UserImage = User.Image });
            IsSendButtonEnabled = false;
            OperationInProgress = true;
            try
            {
                // The conversation is started only once, and its id is read from the
                // "conversationId" field of the response JSON.
                if (conversationId == null)
                {
                    var started = JObject.Parse(await Call(HttpMethod.Post, Config.botUriStartConversation, null));
                    conversationId = (string)started["conversationId"];
                }
                var url = string.Format(Config.botUriChat, conversationId);
                var activity = new Activity { type = "message", from = new From { id = User.Id, name = User.Name }, text = text };
                // Null fields of the activity are left out of the posted JSON.
                await Call(HttpMethod.Post, url, JsonConvert.SerializeObject(activity, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }));
                await ReadReplies(url);
            }
            catch (Exception ex)
            {
                // Any failure, including a non-success status, is only logged; the user's message
                // stays in the list and no reply is shown.
                Config.WriteLogInfo("Send", ex.Message, "", "", "ChatBotNewVM", "");
            }
            finally
            {
                // Runs after failures too, so the send button is always enabled again.
                OperationInProgress = false;
                IsSendButtonEnabled = true;
            }
        }

        /// <summary>
        /// Reads the conversation from the last watermark until the bot has answered (10 tries, a
        /// second apart).
        /// </summary>
        async Task ReadReplies(string url)
        {
            // At most 10 polls about a second apart; if the bot has not answered by then, the
            // method returns without showing anything.
            for (int attempt = 0; attempt < 10; attempt++)
            {
                var query = string.IsNullOrEmpty(watermark) ? "" : "?watermark=" + Uri.EscapeDataString(watermark);
                var result = JsonConvert.DeserializeObject<GetResult>(await Call(HttpMethod.Get, url + query, null));
                // A missing result or watermark keeps the old watermark, so the next poll does not
                // start again from the beginning.
                watermark = result?.watermark ?? watermark;
                // The user's own message comes back in the conversation too, but it was already
                // shown by Send, so only message activities from others are kept.
                var replies = (result?.activities ?? new List<Activity>()).Where(a => a.type == "message" && a.from?.id != User.Id).ToList();
                foreach (var reply in replies)
                    Show(reply);
                // Stops at the first poll that has any reply; later bot messages are picked up
                // from the watermark on the next send.
                if (replies.Count > 0)
                    return;
                await Task.Delay(1000);
            }
        }

        void Show(Activity reply)
        {
            // The reply's text gets its own bubble, ahead of any attachments.
            if (!string.IsNullOrEmpty(reply.text))
                Messages.Add(Incoming(reply.text));
            foreach (var content in (reply.attachments ?? new List<Models.ChatBot.Attachment>()).Select(a => a.content).Where(c => c != null))
            {
                if (content.buttons != null && content.buttons.Count > 0)
                {
                    // For example, 3 buttons with 2 of type openUrl make a mixed card
                    // (ButtonWithAndWithoutLinks); 3 of 3 set ButtonWithLinks instead.
                    int links = content.buttons.Count(b => b.type == "openUrl");
                    var heading = new ContentCheck
                    {
                        ChatBotString = content.text ?? content.title,
                        ButtonWithLinks = links == content.buttons.Count,
                        ButtonWithAndWithoutLinks = links > 0 && links < content.buttons.Count
                    };
                    App.BotHeadingContents.Add(heading);
                    // Counts only link buttons, starting at 1.
                    int index = 1;
                    foreach (var button in content.buttons)
                    {
                        var item = new FullContents { content = button.title, url = button.value };
                        if (button.type == "openUrl")
                        {
                            // The keys the button cell gives its link buttons (see SetContent).
                            item.additional_tag = button.id;
                            // With UserMessage "hi" and no AppendButtonMessage, the first link
                            // button gets "hi1" and the second "hi2"; if AppendButtonMessage is
                            // set, only the first link button gets it.
                            item.buttonMessage = index == 1 && App.AppendButtonMessage != null ? App.AppendButtonMessage : App.UserMessage + index;
                            index++;
                            App.Items.Add(item);
                            if (heading.ButtonWithLinks)
                                App.buttonListforUrls.Add(button.title);
                        }
                        else
                        {
                            App.AddtoListItems.Add(item);
                            // Plain buttons go to App.buttonList only when the card mixes no links
                            // with them.
                            if (!heading.ButtonWithAndWithoutLinks)
                                App.buttonList.Add(button.title);
                        }
                        if (heading.ButtonWithAndWithoutLinks)
                            App.buttonWithandWithoutUrls.Add(button);
                    }
                    // The message itself has no text; ButtonValue tells the list to draw the
                    // button cell from the App lists filled above.
                    var message = Incoming(null);
                    message.ButtonValue = true;
                    Messages.Add(message);
                }
                else if (content.images != null && content.images.Count > 0)
                {
                    // The list is replaced, not extended, so only the latest image card's URLs are
                    // kept.
                    App.ImageUrls = content.images.ToList();
                    var message = Incoming(content.text);
                    message.ImageValue = true;
                    Messages.Add(message);
                }
            }
        }

        static ChatBotMessageVM Incoming(string text)
        {
            return new ChatBotMessageVM { Text = text, IsIncoming = true, MessagDateTime = DateTime.Now };
        }

        static async Task<string> Call(HttpMethod method, string url, string json)
        {
            using (var request = new HttpRequestMessage(method, url))
            {
                // Every call carries the bot key from Config as a Bearer token.
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", Config.botSecret);
                // Only POST gets a body; a null json, as when a conversation is started, is sent
                // as an empty JSON body.
                if (method == HttpMethod.Post)
                    request.Content = new StringContent(json ?? "", Encoding.UTF8, "application/json");
                using (var response = await Client.SendAsync(request))
                {
                    // A non-success status throws here, and Send catches and logs it.
                    response.EnsureSuccessStatusCode();
                    return await response.Content.ReadAsStringAsync();
                }
            }
        }
    }
}

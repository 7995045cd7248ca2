/*
 * Data shapes for a chat exchange: a conversation and token response, an outgoing activity with
 * its sender, and the id returned after posting. Lowercase property names line up with JSON keys
 * as they are.
 */
namespace JalveTo.Models
{
    public class MessageRequest
    {
        public string conversationId { get; set; }
        public string token { get; set; }
        public int expires_in { get; set; }
        public string streamUrl { get; set; }
        public string referenceGrammarId { get; set; }
    }

    public class ActivityToPost
    {
        public string type { get; set; }
        public ChatUser from { get; set; }
        public string text { get; set; }
        public string locale { get; set; }
    }

    public class ChatUser
    {
        /// <summary>
        /// The only constructor needs both the name and the id, so a sender is never built with
        /// just one of them.
        /// </summary>
        public ChatUser(string name, string id)
        {
            this.Name = name;
            this.Id = id;
        }

        public string Id { get; set; }

        public string Name { get; set; }
    }

    /// <summary>
    /// Holds only the id of the posted activity.
    /// </summary>
    public class PostResult
    {
        public string id { get; set; }
    }
}

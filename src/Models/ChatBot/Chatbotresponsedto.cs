/*
 * Models chatbot replies. GetResult holds a batch of Activity items and a watermark string. Each
 * Activity names its sender and conversation, carries text, and may hold attachments whose Content
 * brings a title, subtitle, text, buttons and image URLs. FullContents and ContentCheck are flat
 * holders outside that tree. Property names are written in lower case to match the JSON keys as
 * they stand.
 */
using System.Collections.Generic;

namespace JalveTo.Models.ChatBot
{
    public class From
    {
        public string id { get; set; }
        public string name { get; set; }
    }

    public class Conversation
    {
        public string id { get; set; }
    }

    public class Activity
    {
        public string type { get; set; }
        public string id { get; set; }
        public string timestamp { get; set; }
        public string channelId { get; set; }
        public From from { get; set; }
        public Conversation conversation { get; set; }
        public string text { get; set; }
        public List<Attachment> attachments { get; set; }
        /// <summary>
        /// Entities are typed object, so each JSON object entry arrives as a JObject that callers
        /// must inspect themselves.
        /// </summary>
        public List<object> entities { get; set; }
        public string replyToId { get; set; }
    }

    public class GetResult
    {
        public List<Activity> activities { get; set; }
        public string watermark { get; set; }
    }

    public class Attachment
    {
        public Content content { get; set; }
        public string contentType { get; set; }
    }

    public class Content
    {
        public string title { get; set; }
        public string subtitle { get; set; }
        public string text { get; set; }
        public List<Button> buttons { get; set; }
        public List<Urls> images { get; set; }
    }

    public class Button
    {
        public string type { get; set; }
        public string title { get; set; }
        public string value { get; set; }
        public string id { get; set; }
    }

    public class Urls
    {
        public string url { get; set; }
    }

    public class FullContents
    {
        public string content { get; set; }
        public string url { get; set; }
        public string additional_tag { get; set; }
        public string buttonMessage { get; set; }
    }

    public class ContentCheck
    {
        public string ChatBotString { get; set; }

        public bool ButtonWithLinks { get; set; }
        public bool ButtonWithAndWithoutLinks { get; set; }
        /// <summary>
        /// ButtonforImageUrls starts true while the other two flags start false, until code sets
        /// them.
        /// </summary>
        public bool ButtonforImageUrls { get; set; } = true;
    }
}

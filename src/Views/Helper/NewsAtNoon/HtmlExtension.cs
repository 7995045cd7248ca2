using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using JalveTo.Views.NewsAtNoon.UserControls;

namespace JalveTo.Views.Helper.NewsAtNoon
{
    /// <summary>
    /// What an article's HTML text holds: the text to read, and its links.
    /// </summary>
    public static class HtmlExtension
    {
        public static string GetPlainTextFromHtml(this string html)
        {
            // Line and paragraph ends become new lines; other tags go; entities are decoded.
            var text = Regex.Replace(html, @"<\s*br\s*/?\s*>|<\s*/\s*(p|div|li|h[1-6])\s*>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, "<[^>]*>", string.Empty);
            return WebUtility.HtmlDecode(text).Trim();
        }

        public static IReadOnlyList<HtmlTextUrl> GetUrlsFromHtml(this string html)
        {
            return HtmlTextUrl.GetUrlsFromHtml(html);
        }
    }
}

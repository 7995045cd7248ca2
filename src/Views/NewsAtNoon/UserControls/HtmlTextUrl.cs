/*
 * Pulls anchor tags out of an HTML string with a regular expression and turns each into an entry
 * with trimmed href and inner text, its zero-based position among the matches and a numbered
 * display label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace JalveTo.Views.NewsAtNoon.UserControls
{
	public class HtmlTextUrl : IDisposable
	{
		public string Label { get; private set; }
		public string Url { get; private set; }
		public int Index { get; }
		public string DisplayLabel { get; private set; }

		protected HtmlTextUrl(int index, string url, string label)
		{
			Label = label?.Trim();
			Url = url?.Trim();
			Index = index;
			// Position 0 with label "Home" gives "1. Home"; a null label gives "1. ".
			DisplayLabel = $"{Index + 1}. {Label}";
		}

		public static IReadOnlyList<HtmlTextUrl> GetUrlsFromHtml(string htmlString)
		{
			// Group 1 is the quoted href and group 2 the inner text up to the next closing tag,
			// nested markup included; without Singleline that text cannot span a newline.
			var urls = Regex
				.Matches(htmlString, @"<\s*[a,A]\s+(?:[^>]*?\s+)?[hH][rR][eE][fF]=[""']\s*(.*?)\s*[""']\s*>\s*(.*?)\s*<\s*\/\s*[a,A]>").Cast<Match>().ToArray()
				.Select((m, index) => new HtmlTextUrl(index, m.Groups[1].Value, m.Groups[2].Value)).ToList();
			return urls.AsReadOnly();
		}


		public void Dispose()
		{
			// Index survives disposal; only the strings are cleared.
			DisplayLabel = Url = Label = null;
		}
	}
}

/*
 * Label that, whenever Text changes, derives PlainText and a list of link entries from it if
 * TextType is Html, or copies Text and clears the list otherwise. A command on its own tap
 * recognizer raises Tapped with the label itself. Replacing the link list disposes the entries of
 * the old one.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using JalveTo.Views.Helper.NewsAtNoon;

namespace JalveTo.Views.NewsAtNoon.UserControls
{
	public class HtmlLinkLabel : Label
	{
		public TapGestureRecognizer TappedGestureRecognizer { get; }
		public string PlainText { get; private set; }
		private IReadOnlyList<HtmlTextUrl> _urls;

		public IReadOnlyList<HtmlTextUrl> Urls
		{
			get => _urls;
			private set
			{
				if (!Equals(_urls, value))
				{
					// Old entries are disposed before the swap, so anyone still holding one sees
					// its strings nulled; assigning the same list again skips this.
					_urls?.ForEach(x => x.Dispose());
					_urls = value;
				}
			}
		}

		public event Action<HtmlLinkLabel> Tapped;

		public HtmlLinkLabel()
		{
			TappedGestureRecognizer = new TapGestureRecognizer
			{
				Command = new Command(OnTapped)
			};
			GestureRecognizers.Add(TappedGestureRecognizer);
		}

		protected virtual void OnTapped()
		{
			Tapped?.Invoke(this);
		}

		protected override void OnPropertyChanged(string propertyName = null)
		{
			if (nameof(Text) == propertyName)
			{
				if (TextType == TextType.Html)
				{
					PlainText = Text?.GetPlainTextFromHtml();
					Urls = Text?.GetUrlsFromHtml();
				}
				else
				{
					PlainText = Text;
					Urls = null;
				}
			}

			// The base call comes last, so PropertyChanged handlers for Text already see the new
			// PlainText and Urls.
			base.OnPropertyChanged(propertyName);
		}
	}
}

using System;
using System.Net;

namespace JalveTo
{
    /// <summary>
    /// A web view navigation that carries the page's cookies: the URL being opened.
    /// </summary>
    public class CookieNavigationEventArgs : EventArgs
    {
        public string Url { get; set; }
    }

    /// <summary>
    /// Raised when the page has loaded, with the cookies it set.
    /// </summary>
    public class CookieNavigatedEventArgs : CookieNavigationEventArgs
    {
        public CookieCollection Cookies { get; set; }
    }
}

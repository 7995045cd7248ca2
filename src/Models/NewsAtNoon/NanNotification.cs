/*
 * A News At Noon notification: a title, a description, the identifiers of fresh articles and its
 * NewsNoonNotificationType.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace JalveTo.Models.NewsAtNoon
{
    public class NanNotification
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public List<string> FreshArticles { get; set; }
        public NewsNoonNotificationType Type { get; set; }
    }
}

/*
 * Chooses the page to open for a notification. Callers store the notification's type in
 * NotificationType and its payload in NotificationData, then read GetPage, which builds a new page
 * on every read. Known approval types map to their own pages, several types get a placeholder page
 * that shows only a title, and news notifications are routed according to their payload.
 */
using System.Linq;
using JalveTo.Models.NewsAtNoon;
using JalveTo.Views.NewsAtNoon;
using Xamarin.Forms;

namespace JalveTo.Helper
{
    static class PageLoader
    {
        public static string NotificationType { get; set; }
        public const string NewsNoonNotificationType = "NEWSNOON";

        /// <summary>
        /// Any type not listed here, including a null NotificationType, falls through to
        /// HomePageTiles.
        /// </summary>
        public static ContentPage GetPage
        {
            get
            {
                switch (NotificationType)
                {
                    case "Expense_Reports":
                        return new ExpenseReportsPage();

                    case "Leave":
                        return new ContentPage { Title = "Leave" };

                    case "Cash_Advance":
                        return new ContentPage { Title = "Cash_Advance" };

                    case "Purchase_Request":
                        return new ContentPage { Title = "Purchase_Request" };

                    case "Purchase_Order":
                        return new ContentPage { Title = "Purchase_Order" };

                    case "Visitor_Management":
                        return new ContentPage { Title = "Visitor_Management" };

                    case "Multiple":
                        return new ApprovalsPage();

                    case NewsNoonNotificationType:
                        {
                            // News notifications open the new-articles page only for "Articles"
                            // notifications that carry at least one article. Every other case
                            // opens DiscoverPage.
                            var res = NotificationData as NanNotification;
                            // The as cast gives null when the payload is missing or of another
                            // type, so such notifications open DiscoverPage.
                            if (res != null)
                            {
                                if (res.Type == Models.NewsAtNoon.NewsNoonNotificationType.Articles && res.FreshArticles?.Any() == true)
                                {
                                    return NewArticlesPage.CreatePage(res);
                                }
                            } 
                            return new DiscoverPage();
                        }
                    default:

                        return new HomePageTiles();

                }
            }
        }

        /// <summary>
        /// Only the news case reads this; other types ignore whatever payload an earlier
        /// notification left here.
        /// </summary>
        public static object NotificationData { get; set; }
    }



}

/*
 * News item fields as read from JSON, with display helpers that shorten long titles and reformat
 * the published date; NewsBytes is the root that holds one item under the key newsbytes.
 */
using System;
using Newtonsoft.Json;
namespace JalveTo.Models
{
    public class NewsBytesData
    {
        public string Body { get; set; }

        public string Title { get; set; }

        public string Url { get; set; }

        public string Image { get; set; }

        public string PublishedDate { get; set; }

        public bool isImageVisible { get; set; }

        /// <summary>
        /// Titles longer than 120 characters are cut to 120 and get "..." added, so a 150-character
        /// title shows as 123 characters.
        /// </summary>
        [JsonIgnore]
        public string NewsTitle
        {
            get
            {
                return Title.Length > 120 ? Title.Substring(0, 120) + "..." : Title;
            }
        }

        /// <summary>
        /// A parsable date shows as a two-digit day, the full month name and a four-digit year
        /// joined by hyphens; an empty string is returned unchanged.
        /// </summary>
        [JsonIgnore]
        public string PublishDate
        {
            get
            {
                var dtstr = PublishedDate;
                if (dtstr != "")
                {
                    DateTime dtime;

                    if (DateTime.TryParse(dtstr, out dtime))
                    {
                        return dtime.ToString("dd-MMMM-yyyy");
                    }
                    else
                    {
                        return dtime.ToString("{0:MMMM dd, yyyy }");
                    }
                }
                else
                    return PublishedDate;
            }
        }
        public string PartitionKey { get; set; }

        public string RowKey { get; set; }

        public DateTime Timestamp { get; set; }

        public object ETag { get; set; }
    }

    public class NewsBytes
    {
        public NewsBytesData newsbytes { get; set; }
    }
}

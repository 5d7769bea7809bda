/*
 * Plain data holder for one feed entry; the full constructor only copies its arguments into the
 * matching properties.
 */
using System;

namespace PersonalFinance
{
    public class FeedUrl
    {
        public FeedUrl()
        {
        }

        public FeedUrl(Guid feedUrlGuid, string title, string site, string siteUrl, DateTime updatedDateTime)
        {
            FeedUrlGuid = feedUrlGuid;
            Title = title;
            Site = site;
            SiteUrl = siteUrl;
            UpdatedDateTime = updatedDateTime;
        }

        public string Title { get; set; }

        /// <summary>
        /// Joins site and title for display, e.g. "Blog: Markets today"; a null part shows as
        /// empty.
        /// </summary>
        public string TitleText
        {
            get 
            { 
                return Site+": "+Title; 
            }
        }

        public string Site { get; set; }

        public string SiteUrl { get; set; }

        public DateTime UpdatedDateTime { get; set; }

        public Guid FeedUrlGuid { get; set; }
    }
}

/*
 * Static helpers around App.Database for FeedUrl records. Save and Delete each write and then
 * Flush, and GetAllFeedUrls reads records in date index order. All of them need App.Database to
 * have been set by engine activation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.IO.IsolatedStorage;
using Wintellect.Sterling.Indexes;
using Wintellect.Sterling.Linq;
using Wintellect.Sterling.Database;

namespace PersonalFinance
{
    public class PersonalFinanceDatabaseOperations
    {
        public static void Save(FeedUrl feedurl)
        {
            PersonalFinance.
                    App.Database.Save<FeedUrl>(feedurl);

            // Flush writes the pending change to storage straight away.
            PersonalFinance.
                    App.Database.Flush();
            
        }
        public static void Delete(FeedUrl feedurl)
        {
            // Records with an empty Guid key are ignored, so nothing is deleted or flushed for
            // them.
            if (feedurl.FeedUrlGuid != Guid.Empty)
            {

                PersonalFinance.
                        App.Database.Delete(typeof(FeedUrl),
                        feedurl.FeedUrlGuid);

                PersonalFinance.
                        App.Database.Flush();
            }
        }

        #region Get
        /// <summary>
        /// Gets all feedurl records in the Feedurls table.
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<FeedUrl> GetAllFeedUrls()
        {
            // Reads index entries ordered by UpdatedDateTime, oldest first, and loads each full
            // record through LazyValue. The LINQ chain is deferred, so it runs when the caller
            // enumerates it.
            return App.Database.
                   Query<FeedUrl, DateTime, Guid>(FeedUrlConstants.FeedUrlTableDateIndex).
                   OrderBy(feedUrl => feedUrl.Index).
                   Select(feedUrl => feedUrl.LazyValue.Value);
        }
        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.Windows;
using Microsoft.Phone.Controls;
using Wintellect.Sterling.Database;

namespace PersonalFinance
{
    /// <summary>
    /// Sterling finds this class by its Name; changing the name points the app at a new, empty
    /// store.
    /// </summary>
    public class PersonalFinanceDatabase : BaseDatabaseInstance
    {
        public override string Name
        {
            get { return "PersonalFinanceDatabase"; }
        }

        protected override List<ITableDefinition> RegisterTables()
        {
            // FeedUrlGuid is the key, and the date index is what GetAllFeedUrls queries, so the
            // index name must match FeedUrlConstants.
            return new List<ITableDefinition>
            {
                CreateTableDefinition<FeedUrl, Guid>(feedUrl => feedUrl.FeedUrlGuid)
                    .WithIndex<FeedUrl, DateTime, Guid>(FeedUrlConstants.FeedUrlTableDateIndex,
                    feedUrl => feedUrl.UpdatedDateTime),
            };
        }
    }
}

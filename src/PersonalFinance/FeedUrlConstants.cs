using System;

namespace PersonalFinance
{
    /// <summary>
    /// FeedUrl Table Constants
    /// </summary>
    public class FeedUrlConstants
    {
        /// <summary>
        /// FeedUrl Table Index Column
        /// </summary>
        public const string FeedUrlTableDateIndex = "FeedUrlTableDateIndex";
    }
}

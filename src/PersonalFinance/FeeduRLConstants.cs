using System;

namespace PersonalFinance
{
    /// <summary>
    /// FeedUrl Table Constants
    /// </summary>
    public class FeeduRLConstants
    {
        /// <summary>
        /// FeedUrl Table Index Column
        /// </summary>
        public const string FeedUrlTableDateIndex = "FeedUrlTableDateIndex";
    }
}

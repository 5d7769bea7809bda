/*
 * Checks that FeedItem.FromString shifts an RFC 822 date to UTC by its zone and rejects malformed
 * dates; the assembly attribute makes all test classes run one at a time.
 */
using System;
using PersonalFinance;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PersonalFinance.Tests
{
    public class FeedItemTests
    {
        [Fact]
        public void FromStringShiftsByTheZone()
        {
            // 14:54 EDT is four hours behind UTC, giving 18:54; +0530 takes off 5:30, giving
            // 09:24; -0130 adds 1:30, giving 16:24.
            Assert.Equal(new DateTime(2010, 9, 3, 18, 54, 0), FeedItem.FromString("Fri, 03 Sep 2010 14:54:00 EDT"));
            Assert.Equal(new DateTime(2010, 9, 3, 9, 24, 0), FeedItem.FromString("Fri, 03 Sep 2010 14:54:00 +0530"));
            Assert.Equal(new DateTime(2010, 9, 3, 16, 24, 0), FeedItem.FromString("Fri, 03 Sep 2010 14:54:00 -0130"));
        }

        [Theory]
        [InlineData("Thu, 03 Sep 2010 14:54:00 GMT")]
        [InlineData("Fri, 03 Sep 2010 14:54:00 J")]
        [InlineData("nospace")]
        public void FromStringRejectsWhatIsNotAnRfc822Date(string date)
        {
            Assert.Throws<FormatException>(() => FeedItem.FromString(date));
        }
    }
}

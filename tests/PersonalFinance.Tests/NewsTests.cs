/*
 * Checks the site list, article page and mail against the shared FeedServer, and RSSClient on its
 * own. Each instance starts the server through its field, so the proxy is set before the app
 * fetches anything. OpenCnnMoney is also the starting point of FavouritesTests. Load turns
 * RSSClient's ItemsReceived event into a blocking call for the client tests.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Phone;
using Xunit;

namespace PersonalFinance.Tests
{
    public class NewsTests
    {
        readonly FeedServer server = FeedServer.Start();

        internal static Handset OpenCnnMoney()
        {
            // This static helper runs without a NewsTests instance, so it starts the server
            // itself.
            FeedServer.Start();
            Handset phone = PhoneTests.Launch();
            phone.Tap("CNN Money");
            // Before this wait the page shows only the running progress bar; afterwards the items
            // are listed.
            phone.Wait();
            return phone;
        }

        [Fact]
        public void SiteListShowsTheFeedsItems()
        {
            Handset phone = PhoneTests.Launch();
            phone.Tap("CNN Money");
            Assert.Contains("(progress bar running)", phone.Screen());

            phone.Wait();
            // Only the first item has a pubDate, so the others end in "Published:"; its
            // description is shown without HTML tags.
            Assert.Equal("== SiteNewsList ==\n(ad)\nCNN Money\n" +
                "1. Rates rise | Rates up | Published:Fri, 03 Sep 2010 14:54:00 EDT\n" +
                "2. Gold & silver | Metals | Published:\n" +
                "3. Third | More | Published:\n", phone.Screen());
            Assert.Equal("http://rss.cnn.com/rss/money_pf.rss", server.Requested.Last());
            phone.Back();
            Assert.StartsWith("== MainPage ==", phone.Screen());
        }

        [Fact]
        public void EachSiteButtonOpensItsOwnFeedAndTitle()
        {
            Handset phone = PhoneTests.Launch();
            // Site buttons are the screen lines in square brackets; the test expects the Money
            // button's page to show "MONEY" and each other page its own label.
            string[] buttons = phone.Screen().Split('\n').Where(line => line.StartsWith("[")).Select(line => line.Trim('[', ']')).ToArray();
            var feeds = new HashSet<string>();
            foreach (string button in buttons)
            {
                phone.Tap(button);
                phone.Wait();
                feeds.Add(server.Requested.Last());
                Assert.Contains("\n" + (button == "Money" ? "MONEY" : button) + "\n", phone.Screen());
                phone.Back();
            }
            // As many distinct addresses as buttons means no two buttons fetch the same feed.
            Assert.Equal(18, buttons.Length);
            Assert.Equal(18, feeds.Count);
        }

        [Fact]
        public void PickedArticleOpensInTheBrowser()
        {
            Handset phone = OpenCnnMoney();
            phone.Pick(1);

            Assert.Equal("== ViewArticle ==\n(ad)\nbrowser: http://example.test/1\n" +
                "menu: mail article | add to favourites | view favourites\n", phone.Screen());
            int requests = server.Requested.Count;
            phone.Back();
            phone.Wait();
            // Going back to the list fetches the feed exactly once more.
            Assert.Equal(requests + 1, server.Requested.Count);
            Assert.Contains("1. Rates rise", phone.Screen());
        }

        [Fact]
        public void ArticleIsMailed()
        {
            Handset phone = OpenCnnMoney();
            phone.Pick(2);
            phone.Tap("mail article");

            // The escaped ampersands of the title and link must show as plain ampersands in the
            // mail.
            Assert.Contains("Subject: Stock Market News: Gold & silver\nBody:\nCNN Money\n\n  http://example.test/2?id=2&page=1\n", phone.Screen());
        }

        static IList<FeedItem> Load(string address, int numberOfItems)
        {
            IList<FeedItem> items = null;
            // The list arrives through ItemsReceived, so Load blocks on this event for up to ten
            // seconds and fails the test if it never comes.
            var received = new ManualResetEventSlim();
            var client = new RSSClient(address, numberOfItems);
            client.ItemsReceived += (sender, list) =>
            {
                items = list;
                received.Set();
            };
            client.LoadItems();

            Assert.True(received.Wait(10000));
            return items;
        }

        [Fact]
        public void RssClientReadsItemsByItsRules()
        {
            // A limit of 2 keeps only the first two of the feed's three items.
            IList<FeedItem> items = Load("http://feeds.test/rules", 2);
            Assert.Equal(new[] { "Rates rise", "Gold & silver" }, items.Select(item => item.Title));
            Assert.Equal("http://example.test/1", items[0].Link);
            Assert.Equal("Rates up", items[0].Description);
            Assert.Equal(new[] { "Banks", "Rates" }, items[0].Categories);
            Assert.Equal("Fri, 03 Sep 2010 14:54:00 EDT", items[0].PublishDate);
        }

        [Fact]
        public void RssClientHandsOnAnEmptyListWhenTheFetchFails()
        {
            // The server answers 404 for this address, and the client must still raise the event
            // with an empty list.
            Assert.Empty(Load("http://feeds.test/missing", 20));
        }
    }
}

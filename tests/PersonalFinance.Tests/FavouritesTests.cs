/*
 * Drives the app's favourites through a Handset. The constructor opens the CNN Money list via
 * NewsTests.OpenCnnMoney, records the guids already stored and picks the first article, so each
 * test starts on the ViewArticle page of "Rates rise". Tests then tap, type, pick and hold, and
 * check both the screen text and the store as read back by
 * PersonalFinanceDatabaseOperations.GetAllFeedUrls. The recorded guids let Dispose tell the added
 * favourites apart and give their list numbers, since the store also holds whatever was there
 * before.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Phone;
using Xunit;

namespace PersonalFinance.Tests
{
    /// <summary>
    /// Each test deletes the favourites it added, so the store is left as it was found.
    /// </summary>
    public class FavouritesTests : IDisposable
    {
        readonly Handset phone = NewsTests.OpenCnnMoney();
        /// <summary>
        /// List numbers come from this count: with 3 favourites already stored, the first one added
        /// shows as "4.".
        /// </summary>
        readonly List<Guid> before;

        public FavouritesTests()
        {
            before = Favourites().Select(f => f.FeedUrlGuid).ToList();
            phone.Pick(1);
        }

        public void Dispose()
        {
            foreach (FeedUrl added in Favourites().Where(f => !before.Contains(f.FeedUrlGuid)))
                PersonalFinanceDatabaseOperations.Delete(added);
        }

        static List<FeedUrl> Favourites()
        {
            return PersonalFinanceDatabaseOperations.GetAllFeedUrls().ToList();
        }

        static FeedUrl Add(string title, DateTime time)
        {
            // The title is also the end of the url, so a title with a query string makes a url
            // with one.
            var favourite = new FeedUrl(Guid.NewGuid(), title, "WSJ", "http://example.test/" + title, time);
            PersonalFinanceDatabaseOperations.Save(favourite);
            return favourite;
        }

        [Fact]
        public void AddSavesTheArticleAndCancelSavesNothing()
        {
            phone.Tap("add to favourites");
            Assert.Contains("FavoriteName = Rates rise\nFavoriteUrl = http://example.test/1\n", phone.Screen());
            // The assertion below expects the saved title without this trailing space, and the
            // site to come from the open feed, not from the form.
            phone.Type("FavoriteName", "Rates rise again ");
            phone.Tap("save");

            Assert.StartsWith("== ViewArticle ==", phone.Screen());
            FeedUrl saved = Favourites().Single(f => !before.Contains(f.FeedUrlGuid));
            Assert.Equal(("Rates rise again", "CNN Money", "http://example.test/1"), (saved.Title, saved.Site, saved.SiteUrl));
            Assert.True(DateTime.Now - saved.UpdatedDateTime < TimeSpan.FromMinutes(1));

            phone.Tap("add to favourites");
            phone.Tap("cancel");
            Assert.StartsWith("== ViewArticle ==", phone.Screen());
            // One more than before: only the first save counts, and cancel stores nothing.
            Assert.Equal(before.Count + 1, Favourites().Count);
        }

        [Fact]
        public void ListShowsEveryFavourite()
        {
            phone.Tap("add to favourites");
            phone.Tap("save");
            phone.Tap("add to favourites");
            phone.Tap("save");
            phone.Tap("view favourites");

            // Saving the same article twice gives two separate entries, numbered after the
            // existing ones, e.g. "3." and "4." when 2 were stored.
            Assert.EndsWith((before.Count + 1) + ". CNN Money: Rates rise\n" + (before.Count + 2) + ". CNN Money: Rates rise\n", phone.Screen());
        }

        [Fact]
        public void PickedFavouriteOpensInTheBrowser()
        {
            Add("Bonds?kind=gilts&page=2", DateTime.Now);
            phone.Tap("view favourites");
            phone.Pick(before.Count + 1);

            // The query string, with its ampersand, must reach the browser unchanged.
            Assert.Contains("browser: http://example.test/Bonds?kind=gilts&page=2\n", phone.Screen());
        }

        [Fact]
        public void HoldDeleteRemovesTheFavourite()
        {
            FeedUrl kept = Add("Kept", DateTime.Now);
            // Dropped is one second newer, so it is expected after Kept at position before.Count +
            // 2, which the hold then deletes.
            Add("Dropped", DateTime.Now.AddSeconds(1));
            phone.Tap("view favourites");
            phone.Hold(before.Count + 2, "delete");

            Assert.Equal(kept.FeedUrlGuid, Favourites().Last().FeedUrlGuid);
            Assert.EndsWith((before.Count + 1) + ". WSJ: Kept\n", phone.Screen());
        }

        [Fact]
        public void FavouritesOutliveClosingAndLeaving()
        {
            FeedUrl saved = Add("Kept", DateTime.Now);
            // The favourite must survive both a fresh launch and leaving and returning to the app,
            // with its time unchanged.
            phone.Quit();
            Handset restarted = NewsTests.OpenCnnMoney();
            restarted.Pick(1);
            restarted.Leave();
            restarted.Return();
            restarted.Tap("view favourites");

            Assert.EndsWith(". WSJ: Kept\n", restarted.Screen());
            Assert.Equal(saved.UpdatedDateTime, Favourites().Last().UpdatedDateTime);
        }

        [Fact]
        public void StoreRules()
        {
            FeedUrl newer = Add("Newer", DateTime.Now);
            FeedUrl older = Add("Older", DateTime.Now.AddDays(-1));
            // A favourite with another guid but the same title, site, url and time is deleted;
            // both stored ones are expected to remain, listed oldest first.
            PersonalFinanceDatabaseOperations.Delete(new FeedUrl(Guid.Empty, "Newer", "WSJ", newer.SiteUrl, newer.UpdatedDateTime));

            Assert.Equal(new[] { "Older", "Newer" }, Favourites().Skip(before.Count).Select(f => f.Title));
        }
    }
}

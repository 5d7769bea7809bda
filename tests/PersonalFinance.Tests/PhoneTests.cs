/*
 * Launches the app from its assembly on a Handset and checks the main page's site buttons and menu
 * and the feedback mail sent from the about page; Launch is where the other test classes start the
 * app.
 */
using Phone;
using Xunit;

namespace PersonalFinance.Tests
{
    public class PhoneTests
    {
        internal static Handset Launch()
        {
            return new Handset(typeof(App).Assembly);
        }

        [Fact]
        public void LaunchShowsTheMainPage()
        {
            Handset phone = Launch();

            Assert.NotNull(App.Database);
            string screen = phone.Screen();
            Assert.StartsWith("== MainPage ==\nPersonal Finance\n[Money]\n[MSNBC]\n", screen);
            Assert.Contains("[Independent]\nmenu: about\n", screen);
        }

        [Fact]
        public void AboutMailsTheTrimmedComment()
        {
            Handset phone = Launch();
            phone.Tap("about");
            // The comment has leading spaces and a trailing space and newline; the mail body must
            // hold it trimmed.
            phone.Type("commentstext", "  Add a gold feed \n");
            phone.Tap("Submit");

            Assert.Contains("Mail to: Personal Finance <feedback@support.example>\n" +
                "Subject: Propose new feature/Comments to Personal Finance\nBody:\nAdd a gold feed\n", phone.Screen());
            phone.Back();
            Assert.StartsWith("== MainPage ==", phone.Screen());
        }
    }
}

/*
 * Shows one article in an embedded web browser, with an ad strip and app-bar actions. PageUri
 * builds the address that carries link, title and site. OnNavigatedTo reads them back into private
 * properties and loads the link, and the mail and favourites handlers reuse those properties. A
 * failure in navigation, ad setup or the button handlers is caught and ignored, leaving the page
 * as it was.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using Microsoft.Advertising.Mobile.UI;
using System.Text;

namespace PersonalFinance
{
    public partial class ViewArticle : PhoneApplicationPage
    {
        AdControl viewArticleAdControl;
        
        public ViewArticle()
        {
            InitializeComponent();

            // When offline the constructor stops after the message, so no ad control is created.
            if (!NetworkStatusCheck.Online)
            {
                MessageBox.Show("Network is not available at this time. Try once network is available.");
                return;
            }

            AdControl.TestMode = false;
            CreateAdvertisement();
        }

        private string SiteUrl { get; set; }

        private string ArticleTitle { get; set; }

        private string Site { get; set; }

        /// <summary>
        /// The address that opens an article here. Link and title are escaped, so a '&', '=' or '#'
        /// in either arrives whole; a missing one goes as empty.
        /// </summary>
        public static Uri PageUri(string link, string title, string site)
        {
            return new Uri("/ViewArticle.xaml?selectedItem=" + Uri.EscapeDataString(link ?? string.Empty) + "&title=" + Uri.EscapeDataString(title ?? string.Empty) + "&site=" + site, UriKind.Relative);
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            try
            {
                string selectedItem = string.Empty;
                string title = string.Empty;
                string site = string.Empty;

                // Title and site are read only when selectedItem is present; otherwise the
                // properties stay unset and the browser gets no source.
                if (NavigationContext.QueryString.TryGetValue("selectedItem", out selectedItem))
                {
                    SiteUrl = selectedItem;

                    NavigationContext.QueryString.TryGetValue("title", out title);
                    ArticleTitle = title;

                    NavigationContext.QueryString.TryGetValue("site", out site);
                    Site = site;

                    // The link must be an absolute address; a relative or malformed one throws
                    // here and is swallowed below, so the browser gets no source.
                    ArticleWebBrowser.Source = new Uri(selectedItem, UriKind.Absolute);
                }
            }
            catch (Exception ex)
            {

            }            
        }

        private void CreateAdvertisement()
        {
            try
            {
                viewArticleAdControl = new AdControl();
                viewArticleAdControl.ApplicationId = "YOUR_AD_APPLICATION_ID";
                viewArticleAdControl.AdUnitId = "YOUR_AD_UNIT_ID";
                viewArticleAdControl.AdModel = AdModel.Contextual;
                viewArticleAdControl.RotationEnabled = true;

                // The control is added to ViewArticleAdGrid only if every property above was set
                // without throwing.
                this.ViewArticleAdGrid.Children.Add(viewArticleAdControl);
            }
            catch (Exception ex)
            {

            }
        }


        private void Mail_Click(object sender, EventArgs e)
        {
            try
            {
                var article = new StringBuilder();

                // The body is the site name, a blank line, then the link on its own line, indented
                // by two spaces.
                article.Append(Site + "\n\n");
                article.Append(string.Format("  {0}\n", SiteUrl));

                var emailComposerTask = new EmailComposeTask
                {
                    Subject = "Stock Market News: " + ArticleTitle,
                    Body = article.ToString()
                };
                emailComposerTask.Show();
            }
            catch (Exception ex)
            { 
            }
        }

        private void AddToFavourites_Click(object sender, EventArgs e)
        {
            try
            {
                // The three values go into StaticData's shared slots before navigating, since the
                // favourites page is opened with a bare address that carries none of them.
                StaticData.FavoriteUrl = SiteUrl;
                StaticData.FavoriteTitle = ArticleTitle;
                StaticData.FavoriteSite = Site;
                NavigationService.Navigate(new Uri("/AddFavorite.xaml", UriKind.RelativeOrAbsolute));
            }
            catch (Exception ex)
            {

            }
        }

        private void ViewFavourites_Click(object sender, EventArgs e)
        {
            try
            {
                NavigationService.Navigate(new Uri("/ViewFavourites.xaml", UriKind.RelativeOrAbsolute));
            }
            catch (Exception ex)
            {

            }
        }

        private void PhoneApplicationPage_BackKeyPress(object sender, CancelEventArgs e)
        {
            // Both this handler and LoadCompleted flip the indeterminate flag rather than set it,
            // then collapse the bar, so the bar is hidden whichever runs, in either order.
            customIndeterminateProgressBar.IsIndeterminate = !customIndeterminateProgressBar.IsIndeterminate;
            customIndeterminateProgressBar.Visibility = Visibility.Collapsed;
        }

        private void ArticleWebBrowser_LoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            customIndeterminateProgressBar.IsIndeterminate = !customIndeterminateProgressBar.IsIndeterminate;
            customIndeterminateProgressBar.Visibility = Visibility.Collapsed;
        }
    }
}

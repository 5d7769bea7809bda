/*
 * Shows the latest items of one feed, chosen by the site key in the page's query string, and opens
 * a tapped item in ViewArticle. OnNavigatedTo maps the key to a feed URL and page title, then
 * starts an RSSClient. Later, rssClient_ItemsReceived binds the results and hides the progress bar
 * on the UI thread. The constructor checks the network and adds an advertising control to
 * NewsSiteAdGrid. The selection handler checks the network again before each article opens.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.Windows.Navigation;
using Microsoft.Advertising.Mobile.UI;

namespace PersonalFinance
{
    public partial class SiteNewsList : PhoneApplicationPage
    {
        //Site URL's
        public const string MONEYUrl = "http://rss.cnn.com/rss/magazines_moneymag.rss";
        /// <summary>
        /// Feed address constants, one per site key handled in OnNavigatedTo; the first four are
        /// public and the rest private.
        /// </summary>
        public const string MSNBCUrl = "http://pheedo.msnbc.msn.com/id/3032257/device/rss/";
        public const string SMARTMONEYUrl = "http://feeds.smartmoney.com/smartmoney/pf";
        public const string CNNMONEYUrl = "http://rss.cnn.com/rss/money_pf.rss";
        private const string FOXUrl = "http://feeds.foxbusiness.com/foxbusiness/personal_finance";
        private const string WSJUrl = "http://online.wsj.com/xml/rss/3_7104.xml";
        private const string THISISMONEYUrl = "http://www.thisismoney.co.uk/xml/page-rss.xml?in_page_id=137";
        private const string MARKETWATCHUrl = "http://feeds.marketwatch.com/marketwatch/pf/";
        private const string FORBESUrl = "http://www.forbes.com/finance/index.xml";
        private const string FINANCIALTIMESUrl = "http://www.ft.com/rss/personal-finance";
        private const string THESTREETUrl = "http://feeds.thestreet.com/tsc/feeds/rss/personal-finance";
        private const string MONEYNEWSUrl = "http://www.moneynews.co.uk/rss/rss.xml";
        private const string MSNMONEYNEWSUrl = "http://money.msn.com/money-week.aspx";
        private const string MONEYWEEKUrl = "http://www.moneyweek.com/rss-personal-finance.xml";
        private const string ECONOMICTIMESUrl = "http://economictimes.indiatimes.com/rssfeeds/837555174.cms";
        private const string SIFYUrl = "http://www.sify.com/rssfeeds/finance.php";
        private const string TELEGRAPHUrl = "http://www.telegraph.co.uk/finance/personalfinance/rss";
        private const string INDEPENDENTUrl = "http://www.independent.co.uk/money/rss";

        /// <summary>
        /// Created by CreateAdvertisement and kept for the page's lifetime; it stays null if the
        /// page was built while offline.
        /// </summary>
        AdControl newsSiteAdControl = null;

        // Constructor
        public SiteNewsList()
        {
            try
            {
                InitializeComponent();
                this.SupportedOrientations = SupportedPageOrientation.Portrait | SupportedPageOrientation.Landscape;
                //Check For Internet Connection
                if (!NetworkStatusCheck.Online)
                {
                    // When offline, the message is shown and the constructor returns before the ad
                    // control is created. OnNavigatedTo still requests the feed afterwards.
                    MessageBox.Show("Network is not available at this time. Try again once network is available.");
                    return;
                }
                // TestMode is set on the AdControl type rather than on an instance, so this
                // affects every ad control.
                AdControl.TestMode = false;
                CreateAdvertisement();
            }
            catch (Exception ex)
            {

            }
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            try
            {
                string site = string.Empty;

                // Defaults to the first feed, so a key that matches no case below still loads a
                // feed; the title then keeps its previous text.
                string feedUrl = MONEYUrl;

                // Without a site parameter nothing is requested, so the list stays empty and
                // rssClient_ItemsReceived never runs.
                if (NavigationContext.QueryString.TryGetValue("site", out site))
                {

                    // Each case sets both the feed address and the heading. The heading is later
                    // passed to ViewArticle as the site argument when an item is opened.
                    switch (site)
                    {
                        case "MONEY":
                            feedUrl = MONEYUrl;
                            PageTitle.Text = "MONEY";
                            break;
                        case "SMARTMONEY":
                            feedUrl = SMARTMONEYUrl;
                            PageTitle.Text = "Smart Money";
                            break;
                        case "MSNBC":
                            feedUrl = MSNBCUrl;
                            PageTitle.Text = "MSNBC";
                            break;
                        case "CNNMONEY":
                            feedUrl = CNNMONEYUrl;
                            PageTitle.Text = "CNN Money";
                            break;
                        case "FOX":
                            feedUrl = FOXUrl;
                            PageTitle.Text = "FOX";
                            break;
                        case "WSJ":
                            feedUrl = WSJUrl;
                            PageTitle.Text = "WSJ";
                            break;
                        case "THISISMONEY":
                            feedUrl = THISISMONEYUrl;
                            PageTitle.Text = "This Is Money";
                            break;
                        case "MARKETWATCH":
                            feedUrl = MARKETWATCHUrl;
                            PageTitle.Text = "Market Watch";
                            break;
                        case "FORBES":
                            feedUrl = FORBESUrl;
                            PageTitle.Text = "Forbes";
                            break;
                        case "FINANCIALTIMES":
                            feedUrl = FINANCIALTIMESUrl;
                            PageTitle.Text = "Financial Times";
                            break;
                        case "THESTREET":
                            feedUrl = THESTREETUrl;
                            PageTitle.Text = "The Street";
                            break;
                        case "MONEYNEWS":
                            feedUrl = MONEYNEWSUrl;
                            PageTitle.Text = "Money News";
                            break;
                        case "MSNMONEY":
                            feedUrl = MSNMONEYNEWSUrl;
                            PageTitle.Text = "MSN Money";
                            break;                        
                        case "MONEYWEEK":
                            feedUrl = MONEYWEEKUrl;
                            PageTitle.Text = "Money Week";
                            break;
                        case "ECONOMICTIMES":
                            feedUrl = ECONOMICTIMESUrl;
                            PageTitle.Text = "Economic Times";
                            break;
                        case "SIFY":
                            feedUrl = SIFYUrl;
                            PageTitle.Text = "Sify";
                            break;
                        case "TELEGRAPH":
                            feedUrl = TELEGRAPHUrl;
                            PageTitle.Text = "Telegraph";
                            break;
                        case "INDEPENDENT":
                            feedUrl = INDEPENDENTUrl;
                            PageTitle.Text = "Independent";
                            break;
                    }
                    // A new client is made on every visit to this page, including returns from
                    // ViewArticle, so the feed is fetched again each time.
                    RSSClient client = new RSSClient(feedUrl, 20);

                    // The handler is attached before LoadItems so that a result arriving during
                    // the call is not missed.
                    client.ItemsReceived += rssClient_ItemsReceived;

                    client.LoadItems();
                }

            }
            catch (Exception ex)
            {
            }
        }
        #region Events
        void rssClient_ItemsReceived(RSSClient client, IList<FeedItem> items)
        {
            // The client's callback may come on another thread, so the UI changes are posted to
            // the dispatcher.
            Dispatcher.BeginInvoke(() =>

            {
                // Binding the list replaces any items from an earlier load.
                SiteNewsListBox.ItemsSource = items;
                this.customIndeterminateProgressBar.IsIndeterminate = !this.customIndeterminateProgressBar.IsIndeterminate;
                // Collapsing the bar hides it once the items are shown.
                this.customIndeterminateProgressBar.Visibility = Visibility.Collapsed;
            });
        }

        private void SiteNewsListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Resetting SelectedIndex to -1 at the end raises this event again; this check
                // makes that second call do nothing.
                if (SiteNewsListBox.SelectedIndex == -1)
                    return;

                if (!NetworkStatusCheck.Online)
                {
                    MessageBox.Show("Network is not available at this time. Try again once network is available.");
                    return;
                }

                // SelectedItem is a FeedItem because the list is bound to the items delivered by
                // the client.
                FeedItem selectedItem = (FeedItem)SiteNewsListBox.SelectedItem;
                // Passes the item's link and title plus the trimmed page heading, which
                // ViewArticle receives as the site argument.
                NavigationService.Navigate(ViewArticle.PageUri(selectedItem.Link, selectedItem.Title, PageTitle.Text.Trim()));


                // Clearing the selection lets the same item be tapped again after coming back.
                SiteNewsListBox.SelectedIndex = -1;
            }
            catch (Exception ex)
            {

            }
        }
        #endregion

        private void CreateAdvertisement()
        {
            try
            {
                // The control is built in code and added to NewsSiteAdGrid, so its placement comes
                // from that grid.
                newsSiteAdControl = new AdControl();
                newsSiteAdControl.ApplicationId = "YOUR_AD_APPLICATION_ID";
                newsSiteAdControl.AdUnitId = "YOUR_AD_UNIT_ID";
                newsSiteAdControl.AdModel = AdModel.Contextual;
                newsSiteAdControl.RotationEnabled = true;
                NewsSiteAdGrid.Children.Add(newsSiteAdControl);
            }
            catch (Exception ex)
            {

            }
        }

        private void PhoneApplicationPage_BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Pressing Back hides the progress bar so it stops showing as the page leaves, for
            // example before the feed has arrived.
            this.customIndeterminateProgressBar.IsIndeterminate = !this.customIndeterminateProgressBar.IsIndeterminate;
            this.customIndeterminateProgressBar.Visibility = Visibility.Collapsed;
        }
    }
}

/*
 * Home page that opens the news list for a chosen site. Each site button passes a fixed site key
 * in the query string of SiteNewsList.xaml. Every button except About goes through CheckNetwork,
 * so no site navigation happens while offline.
 */
using System;
using System.Windows;
using Microsoft.Phone.Controls;
using System.Windows.Navigation;
namespace PersonalFinance
{
    public partial class MainPage : PhoneApplicationPage
    {
        // Constructor
        public MainPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// When NetworkStatusCheck reports no connection, this shows a message and stays on this
        /// page. Otherwise it navigates to the given URI, which for the site buttons is relative to
        /// the app root.
        /// </summary>
        private void CheckNetwork(string url)
        {
            if (!NetworkStatusCheck.Online)
            {
                MessageBox.Show("Network is not available at this time. Try once network is available.");
                return;
            }
            else
            {
                NavigationService.Navigate(new Uri(url, UriKind.RelativeOrAbsolute));
            }
        }
        private void Money_Click(object sender, RoutedEventArgs e)
        {
            // The site value must match a case label in SiteNewsList.OnNavigatedTo. An unmatched
            // key still loads the default feed there but leaves the page title unchanged.
            CheckNetwork("/SiteNewsList.xaml?site=MONEY");
        }
        private void MSNBC_Click(object sender, RoutedEventArgs e)
        {
            CheckNetwork("/SiteNewsList.xaml?site=MSNBC");
        }
        private void SmartMoney_Click(object sender, RoutedEventArgs e)
        {
            CheckNetwork("/SiteNewsList.xaml?site=SMARTMONEY");
        }

        private void CNNMoney_Click(object sender, RoutedEventArgs e)
        {
            CheckNetwork("/SiteNewsList.xaml?site=CNNMONEY");
        }

        private void FOX_Click(object sender, RoutedEventArgs e)
        {
            CheckNetwork("/SiteNewsList.xaml?site=FOX");
        }

        private void WSJ_Click(object sender, RoutedEventArgs e)
        {
            CheckNetwork("/SiteNewsList.xaml?site=WSJ");
        }

        private void ThisIsMoney_Click(object sender, RoutedEventArgs e)
        {
            CheckNetwork("/SiteNewsList.xaml?site=THISISMONEY");
        }

        private void MarketWatch_Click(object sender, RoutedEventArgs e)
        {
            CheckNetwork("/SiteNewsList.xaml?site=MARKETWATCH");
        }

        private void Forbes_Click(object sender, RoutedEventArgs e)
        {
            CheckNetwork("/SiteNewsList.xaml?site=FORBES");
        }

        private void FinancialTimes_Click(object sender, RoutedEventArgs e)
        {
            CheckNetwork("/SiteNewsList.xaml?site=FINANCIALTIMES");
        }

        private void TheStreet_Click(object sender, RoutedEventArgs e)
        {
            CheckNetwork("/SiteNewsList.xaml?site=THESTREET");
        }

        private void MoneyNews_Click(object sender, RoutedEventArgs e)
        {
            CheckNetwork("/SiteNewsList.xaml?site=MONEYNEWS");
        }

        private void About_Click(object sender, EventArgs e)
        {
            // The About page is opened directly, without the CheckNetwork gate.
            NavigationService.Navigate(new Uri("/About.xaml", UriKind.Relative));
        }

        private void MSNMoney_Click(object sender, RoutedEventArgs e)
        {
            // The key MSNMONEY maps to a constant in SiteNewsList whose name differs from the key.
            CheckNetwork("/SiteNewsList.xaml?site=MSNMONEY");
        }

        private void MoneyWeek_Click(object sender, RoutedEventArgs e)
        {
            CheckNetwork("/SiteNewsList.xaml?site=MONEYWEEK");
        }

        private void Economictimes_Click(object sender, RoutedEventArgs e)
        {
            CheckNetwork("/SiteNewsList.xaml?site=ECONOMICTIMES");
        }

        private void Sify_Click(object sender, RoutedEventArgs e)
        {
            CheckNetwork("/SiteNewsList.xaml?site=SIFY");
        }

        private void Telegraph_Click(object sender, RoutedEventArgs e)
        {
            CheckNetwork("/SiteNewsList.xaml?site=TELEGRAPH");
        }

        private void Independent_Click(object sender, RoutedEventArgs e)
        {
            // Adding a site needs a handler like this one plus a matching case and URL constant in
            // SiteNewsList.
            CheckNetwork("/SiteNewsList.xaml?site=INDEPENDENT");
        }
    }
}

/*
 * Lists the saved favourites and lets the user open or delete them. The list is bound to
 * GetAllFeedUrls on construction, and a tap opens the saved URL in ViewArticle. Delete acts on the
 * ListBoxItem found under the pointer at the last mouse-down.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.Windows.Navigation;

namespace PersonalFinance
{
    public partial class ViewFavourites : PhoneApplicationPage
    {
        /// <summary>
        /// Set by MainListBoxItem_MouseLeftButtonDown and read by ContextMenuDelete_Click, so the
        /// mouse-down must happen first.
        /// </summary>
        private ListBoxItem contextListBoxItem;

        public ViewFavourites()
        {
            InitializeComponent();
            LoadFavourites();
        }
        public void LoadFavourites()
        {
            try
            {
                // The query is deferred, so records are read from the database when the list box
                // enumerates them.
                FavouritesListBox.ItemsSource = PersonalFinanceDatabaseOperations.GetAllFeedUrls();
            }
            catch (Exception ex)
            {
                
            }
        }

        private void FavouritesListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (FavouritesListBox.SelectedIndex == -1)
                    return;

                if (!NetworkStatusCheck.Online)
                {
                    MessageBox.Show("Network is not available at this time. Try again once network is available.");
                    return;
                }

                FeedUrl selectedItem = (FeedUrl)FavouritesListBox.SelectedItem;

                // SiteUrl and Title are the values saved by AddFavorite.
                NavigationService.Navigate(ViewArticle.PageUri(selectedItem.SiteUrl, selectedItem.Title, selectedItem.Site));


                // Reset so the same favourite can be tapped again; the SelectionChanged call this
                // raises stops at the -1 check.
                FavouritesListBox.SelectedIndex = -1;
            }
            catch (Exception ex)
            {

            }
        }

        private void ContextMenuDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                FeedUrl feedUrl = (FeedUrl)contextListBoxItem.Content;
                if (feedUrl != null)
                {
                    PersonalFinanceDatabaseOperations.Delete(feedUrl);
                    // Rebinding runs the query again, so the deleted record disappears from the
                    // list.
                    LoadFavourites();
                }
            }
            catch (Exception ex)
            {
                
            }
        }

        private void MainListBoxItem_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The position is taken relative to the application root, because
                // FindElementsInHostCoordinates expects host coordinates.
                Point point = e.GetPosition(null);
                // Cleared first so that an earlier item is not kept when the pointer is over no
                // ListBoxItem.
                contextListBoxItem = null;
                foreach (UIElement element in
                   VisualTreeHelper.FindElementsInHostCoordinates(point, this))
                {
                    if (element is ListBoxItem)
                    {
                        contextListBoxItem = (ListBoxItem)element;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                
            }
        }
    }
}

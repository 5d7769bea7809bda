/*
 * Lets the user save the page held in StaticData as a favourite. On arrival the name and URL boxes
 * are pre-filled from StaticData, and saving stores a new FeedUrl record before going back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.Windows.Navigation;

namespace PersonalFinance
{
    public partial class AddFavorite : PhoneApplicationPage
    {
        //Constructor
        public AddFavorite()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            try
            {
                // The boxes are filled only when a favourite URL has been set; otherwise they keep
                // the text they already had.
                if (StaticData.FavoriteUrl != null)
                {
                    FavoriteName.Text = StaticData.FavoriteTitle;
                    FavoriteUrl.Text = StaticData.FavoriteUrl;
                }
            }
            catch (Exception ex)
            {

            }
        }

        private void AddFavorite_Click(object sender, EventArgs e)
        {
            try
            {
                // Each save gets a fresh Guid key, so saving the same URL twice makes two records.
                // DateTime.Now becomes the date index value that orders the favourites list.
                FeedUrl feedUrl = new FeedUrl(Guid.NewGuid(), FavoriteName.Text.Trim(),StaticData.FavoriteSite, FavoriteUrl.Text.Trim(), DateTime.Now);
                PersonalFinanceDatabaseOperations.Save(feedUrl);
                if (NavigationService.CanGoBack)
                {
                    NavigationService.GoBack();
                }
            }
            catch (Exception ex)
            {
                
            }
        }

        private void Cancel_Click(object sender, EventArgs e)
        {
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
        }
    }
}

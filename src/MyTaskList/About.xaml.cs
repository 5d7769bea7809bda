/*
 * Handles the about page's two buttons. One opens the phone's email composer, prefilled with the
 * text typed in the comments box. The other opens the store's review page for the app.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;

namespace MyTaskList
{
    public partial class About : PhoneApplicationPage
    {
        // Constructor
        public About()
        {
            InitializeComponent();
            
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            // Leading and trailing whitespace is trimmed from the typed comment before it becomes
            // the body.
            var emailComposerTask = new EmailComposeTask
            {
                To = "Personal Finance <feedback@support.example>",
                Subject  = "Propose new feature/Comments to Personal Finance",
                Body =  commentstext.Text.Trim()
            };
            emailComposerTask.Show();
        }


        private void Review_Click(object sender, RoutedEventArgs e)
        {
            MarketplaceReviewTask task = new MarketplaceReviewTask();
            task.Show();
        }

    }
}

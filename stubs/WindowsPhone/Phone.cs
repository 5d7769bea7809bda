// Stand-in for the Windows Phone 7 platform: pages, the navigation frame, the shell, tasks and the ad control.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Navigation;
using System.Xml.Linq;

namespace Microsoft.Phone.Controls
{
    [Flags]
    public enum SupportedPageOrientation
    {
        Portrait = 1,
        Landscape = 2,
        PortraitOrLandscape = 3
    }

    public class PhoneApplicationPage : FrameworkElement
    {
        public NavigationService NavigationService { get; internal set; }

        public NavigationContext NavigationContext { get; internal set; }

        public SupportedPageOrientation SupportedOrientations { get; set; }

        public Microsoft.Phone.Shell.ApplicationBar ApplicationBar { get; set; }

        public UIElement Content { get; set; }

        public event EventHandler<CancelEventArgs> BackKeyPress;

        protected internal virtual void OnNavigatedTo(NavigationEventArgs e)
        {
        }

        internal void RaiseBackKeyPress(CancelEventArgs e)
        {
            BackKeyPress?.Invoke(this, e);
        }

        internal override IEnumerable<UIElement> Elements
        {
            get { return ElementsOf(Content); }
        }
    }

    /// <summary>
    /// Finds "/X.xaml" in the app's assembly, builds its x:Class and keeps a back stack.
    /// </summary>
    public class PhoneApplicationFrame : FrameworkElement
    {
        readonly Stack<(PhoneApplicationPage Page, Uri Source)> backStack = new Stack<(PhoneApplicationPage, Uri)>();
        (PhoneApplicationPage Page, Uri Source) current;

        public PhoneApplicationFrame()
        {
            // The phone navigates the frame that the app creates.
            Current = this;
        }

        internal static PhoneApplicationFrame Current { get; private set; }

        internal PhoneApplicationPage Page
        {
            get { return current.Page; }
        }

        public bool CanGoBack
        {
            get { return backStack.Count > 0; }
        }

        public event NavigatedEventHandler Navigated;

        public event NavigationFailedEventHandler NavigationFailed;

        /// <summary>
        /// Navigation finishes before this returns, because Navigated and the new page's
        /// OnNavigatedTo run inside the call. The phone's frame navigates asynchronously and raises
        /// them later.
        /// </summary>
        public bool Navigate(Uri source)
        {
            string[] parts = source.OriginalString.Split(new[] { '?' }, 2);
            var assembly = Application.Current.GetType().Assembly;
            XElement root = XamlLoader.Read(assembly, parts[0]);
            if (root == null)
            {
                var args = new NavigationFailedEventArgs { Exception = new InvalidOperationException("No page " + parts[0]) };
                NavigationFailed?.Invoke(this, args);
                if (!args.Handled)
                    throw args.Exception;
                return false;
            }
            var page = (PhoneApplicationPage)Activator.CreateInstance(assembly.GetType((string)root.Attribute(XamlLoader.X + "Class")));
            page.NavigationService = new NavigationService(this);
            page.NavigationContext = new NavigationContext(parts.Length > 1 ? parts[1] : string.Empty);
            if (current.Page != null)
                backStack.Push(current);
            Show((page, source));
            return true;
        }

        public void GoBack()
        {
            // The previous page's OnNavigatedTo runs before GoBack returns. On the phone, going
            // back completes asynchronously.
            Show(backStack.Pop());
        }

        void Show((PhoneApplicationPage Page, Uri Source) entry)
        {
            // The page being left gets no OnNavigatingFrom or OnNavigatedFrom here, though the
            // phone's frame raises both on it before the new page shows.
            current = entry;
            var args = new NavigationEventArgs(entry.Page, entry.Source);
            Navigated?.Invoke(this, args);
            entry.Page.OnNavigatedTo(args);
        }
    }

    public class WebBrowser : FrameworkElement
    {
        Uri source;

        /// <summary>
        /// There is no renderer: the address is kept and LoadCompleted follows on the dispatcher.
        /// </summary>
        public Uri Source
        {
            get { return source; }
            set
            {
                source = value;
                Dispatcher.BeginInvoke(() => LoadCompleted?.Invoke(this, new NavigationEventArgs(this, value)));
            }
        }

        public event LoadCompletedEventHandler LoadCompleted;
    }

    public static class ContextMenuService
    {
        static readonly System.Runtime.CompilerServices.ConditionalWeakTable<DependencyObject, ContextMenu> menus =
            new System.Runtime.CompilerServices.ConditionalWeakTable<DependencyObject, ContextMenu>();

        public static ContextMenu GetContextMenu(DependencyObject element)
        {
            return menus.TryGetValue(element, out ContextMenu menu) ? menu : null;
        }

        public static void SetContextMenu(DependencyObject element, ContextMenu value)
        {
            menus.AddOrUpdate(element, value);
        }
    }

    public class ContextMenu : FrameworkElement
    {
        public List<object> Items { get; } = new List<object>();
    }

    public class MenuItem : FrameworkElement
    {
        public object Header { get; set; }

        public event RoutedEventHandler Click;

        internal void RaiseClick()
        {
            Click?.Invoke(this, new RoutedEventArgs());
        }
    }
}

namespace System.Windows.Navigation
{
    public sealed class NavigationService
    {
        readonly Microsoft.Phone.Controls.PhoneApplicationFrame frame;

        internal NavigationService(Microsoft.Phone.Controls.PhoneApplicationFrame frame)
        {
            this.frame = frame;
        }

        public bool CanGoBack
        {
            get { return frame.CanGoBack; }
        }

        public bool Navigate(Uri source)
        {
            return frame.Navigate(source);
        }

        public void GoBack()
        {
            frame.GoBack();
        }
    }

    public sealed class NavigationContext
    {
        /// <summary>
        /// Split on '&amp;' and at the first '=' of each pair, then unescaped.
        /// </summary>
        internal NavigationContext(string query)
        {
            QueryString = new Dictionary<string, string>();
            foreach (string pair in query.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] keyValue = pair.Split(new[] { '=' }, 2);
                QueryString[Uri.UnescapeDataString(keyValue[0])] = keyValue.Length > 1 ? Uri.UnescapeDataString(keyValue[1]) : string.Empty;
            }
        }

        public IDictionary<string, string> QueryString { get; private set; }
    }

    public class NavigationEventArgs : EventArgs
    {
        internal NavigationEventArgs(object content, Uri uri)
        {
            Content = content;
            Uri = uri;
        }

        public object Content { get; private set; }

        public Uri Uri { get; private set; }
    }

    public class NavigationFailedEventArgs : EventArgs
    {
        public Exception Exception { get; internal set; }

        public bool Handled { get; set; }
    }

    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);

    public delegate void NavigationFailedEventHandler(object sender, NavigationFailedEventArgs e);

    public delegate void LoadCompletedEventHandler(object sender, NavigationEventArgs e);
}

namespace Microsoft.Phone.Shell
{
    public class PhoneApplicationService
    {
        public event EventHandler<LaunchingEventArgs> Launching;

        public event EventHandler<ActivatedEventArgs> Activated;

        public event EventHandler<DeactivatedEventArgs> Deactivated;

        public event EventHandler<ClosingEventArgs> Closing;

        internal void RaiseLaunching()
        {
            Launching?.Invoke(this, new LaunchingEventArgs());
        }

        internal void RaiseActivated()
        {
            Activated?.Invoke(this, new ActivatedEventArgs());
        }

        internal void RaiseDeactivated()
        {
            Deactivated?.Invoke(this, new DeactivatedEventArgs());
        }

        internal void RaiseClosing()
        {
            Closing?.Invoke(this, new ClosingEventArgs());
        }
    }

    public class LaunchingEventArgs : EventArgs
    {
    }

    public class ActivatedEventArgs : EventArgs
    {
    }

    public class DeactivatedEventArgs : EventArgs
    {
    }

    public class ClosingEventArgs : EventArgs
    {
    }

    public class ApplicationBar
    {
        public List<object> MenuItems { get; } = new List<object>();
    }

    public class ApplicationBarMenuItem
    {
        public string Text { get; set; }

        public event EventHandler Click;

        internal void RaiseClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace Microsoft.Phone.Tasks
{
    /// <summary>
    /// The phone's mail composer is not rebuilt: Show puts what it would open on the screen.
    /// </summary>
    public sealed class EmailComposeTask
    {
        public string To { get; set; }

        public string Subject { get; set; }

        public string Body { get; set; }

        public void Show()
        {
            Screen.Shown.Add("Mail to: " + To + "\nSubject: " + Subject + "\nBody:\n" + Body);
        }
    }

    /// <summary>
    /// The store is not rebuilt: Show puts what it would open on the screen.
    /// </summary>
    public sealed class MarketplaceReviewTask
    {
        public void Show()
        {
            Screen.Shown.Add("Store: the review page of this app opens");
        }
    }
}

namespace Microsoft.Advertising.Mobile.UI
{
    public enum AdModel
    {
        Contextual
    }

    /// <summary>
    /// There is no ad service: the control only takes its place in the page.
    /// </summary>
    public class AdControl : FrameworkElement
    {
        public static bool TestMode { get; set; }

        public string ApplicationId { get; set; }

        public string AdUnitId { get; set; }

        public AdModel AdModel { get; set; }

        public bool RotationEnabled { get; set; }
    }
}

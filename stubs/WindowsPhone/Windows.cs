// Stand-in for the Windows Phone 7 platform: System.Windows, its dispatcher, input and hit testing.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace System.Windows
{
    public class Application
    {
        public Application()
        {
            Current = this;
            Host = new SilverlightHost();
            ApplicationLifetimeObjects = new List<object>();
        }

        public static Application Current { get; private set; }

        public SilverlightHost Host { get; private set; }

        public UIElement RootVisual { get; set; }

        public IList<object> ApplicationLifetimeObjects { get; private set; }

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            string path = resourceLocator.OriginalString;
            XamlLoader.Load(component, path.Substring(path.IndexOf(";component/") + ";component/".Length));
        }

        /// <summary>
        /// Returns whether the app marked the exception handled.
        /// </summary>
        internal bool RaiseUnhandledException(Exception exception)
        {
            var args = new ApplicationUnhandledExceptionEventArgs { ExceptionObject = exception };
            UnhandledException?.Invoke(this, args);
            return args.Handled;
        }
    }

    public class SilverlightHost
    {
        public Settings Settings { get; } = new Settings();
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public Exception ExceptionObject { get; set; }

        public bool Handled { get; set; }
    }

    public static class MessageBox
    {
        /// <summary>
        /// Unlike the platform MessageBox, which shows a modal dialog and blocks until it is
        /// dismissed, this stub only appends the text to Screen.Shown and returns at once.
        /// </summary>
        public static void Show(string messageBoxText)
        {
            Screen.Shown.Add("MessageBox: " + messageBoxText);
        }
    }

    /// <summary>
    /// What dialogs and tasks put over the page, until the phone has shown it.
    /// </summary>
    internal static class Screen
    {
        internal static readonly List<string> Shown = new List<string>();
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public enum Visibility
    {
        Visible,
        Collapsed
    }

    public struct Point
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }
    }

    public class DependencyObject
    {
        public Dispatcher Dispatcher
        {
            get { return Dispatcher.Current; }
        }
    }

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }

        public event MouseButtonEventHandler MouseLeftButtonDown;

        internal virtual IEnumerable<UIElement> Elements
        {
            get { return Enumerable.Empty<UIElement>(); }
        }

        /// <summary>
        /// The elements of a content property that holds at most one.
        /// </summary>
        internal static IEnumerable<UIElement> ElementsOf(object content)
        {
            return content is UIElement element ? new[] { element } : Enumerable.Empty<UIElement>();
        }

        internal IEnumerable<UIElement> Descendants()
        {
            return new[] { this }.Concat(Elements.SelectMany(element => element.Descendants()));
        }

        internal void RaiseMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            MouseLeftButtonDown?.Invoke(this, e);
        }
    }

    public class FrameworkElement : UIElement
    {
        public string Name { get; set; }

        public object FindName(string name)
        {
            return Descendants().OfType<FrameworkElement>().FirstOrDefault(element => element.Name == name);
        }
    }

    public class DataTemplate
    {
        internal Func<object, UIElement> LoadContent;
    }
}

namespace System.Windows.Threading
{
    /// <summary>
    /// The phone's one UI thread: work handed in is run when the phone runs the queue.
    /// </summary>
    public sealed class Dispatcher
    {
        internal static readonly Dispatcher Current = new Dispatcher();

        readonly BlockingCollection<(Action Work, bool FromBackground)> queue = new BlockingCollection<(Action, bool)>();
        Thread uiThread;
        bool delivered;

        /// <summary>
        /// Unlike the platform dispatcher, which runs queued work on its own UI loop, this stub
        /// runs the action only when Run or Wait drains the queue, and Attach throws away anything
        /// queued before it.
        /// </summary>
        public void BeginInvoke(Action a)
        {
            queue.Add((a, Thread.CurrentThread != uiThread));
        }

        internal void Attach()
        {
            uiThread = Thread.CurrentThread;
            while (queue.TryTake(out _))
            {
            }
        }

        internal void Run()
        {
            while (queue.TryTake(out var entry))
                Execute(entry);
        }

        /// <summary>
        /// Runs the queue until work from another thread, such as a download, has been run.
        /// </summary>
        internal void Wait(TimeSpan timeout)
        {
            DateTime end = DateTime.UtcNow + timeout;
            TimeSpan left;
            while (!delivered && (left = end - DateTime.UtcNow) > TimeSpan.Zero && queue.TryTake(out var entry, left))
                Execute(entry);
            Run();
            delivered = false;
        }

        void Execute((Action Work, bool FromBackground) entry)
        {
            delivered |= entry.FromBackground;
            entry.Work();
        }
    }
}

namespace System.Windows.Input
{
    public class MouseButtonEventArgs : RoutedEventArgs
    {
        readonly Point position;

        internal MouseButtonEventArgs(Point position)
        {
            this.position = position;
        }

        /// <summary>
        /// The relativeTo argument is ignored: this stub returns the point it was built with,
        /// whereas the platform gives the position relative to the element passed.
        /// </summary>
        public Point GetPosition(UIElement relativeTo)
        {
            return position;
        }
    }

    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);
}

namespace System.Windows.Media
{
    public static class VisualTreeHelper
    {
        /// <summary>
        /// There is no renderer: each list item takes one fixed row of its list, so a point finds
        /// the item of that row, its content first.
        /// </summary>
        public static IEnumerable<UIElement> FindElementsInHostCoordinates(Point intersectingPoint, UIElement subtree)
        {
            return subtree.Descendants().OfType<ListBox>()
                .SelectMany(list => list.Items.Where((item, index) => (int)(intersectingPoint.Y / ListBox.RowHeight) == index))
                .SelectMany(item => new UIElement[] { item.Presenter, item })
                .Where(element => element != null);
        }
    }
}

namespace System.Windows.Ink
{
    internal class Namespace
    {
    }
}

namespace System.Windows.Media.Animation
{
    internal class Namespace
    {
    }
}

// Stand-in for the phone: launches the app, delivers taps, Back, leaving and closing, and reads the screen.
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml.Linq;
using Microsoft.Advertising.Mobile.UI;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace Phone
{
    /// <summary>
    /// A command that names nothing on the screen; the app is not involved.
    /// </summary>
    public class NotOnScreenException : Exception
    {
        public NotOnScreenException(string message) : base(message)
        {
        }
    }

    public class Handset
    {
        Application app;
        PhoneApplicationService service;

        /// <summary>
        /// Creates the app, raises Launching and shows the manifest's DefaultTask page.
        /// </summary>
        public Handset(Assembly appAssembly)
        {
            Dispatcher.Current.Attach();
            Do(() =>
            {
                app = (Application)Activator.CreateInstance(appAssembly.GetTypes().Single(type => type.IsSubclassOf(typeof(Application))));
                service = app.ApplicationLifetimeObjects.OfType<PhoneApplicationService>().Single();
                service.RaiseLaunching();
                using (Stream manifest = appAssembly.GetManifestResourceStream("WMAppManifest.xml"))
                {
                    XElement task = XDocument.Load(manifest).Descendants().Single(element => element.Name.LocalName == "DefaultTask");
                    PhoneApplicationFrame.Current.Navigate(new Uri("/" + (string)task.Attribute("NavigationPage"), UriKind.Relative));
                }
            });
        }

        public bool Closed { get; private set; }

        public PhoneApplicationPage Page
        {
            get { return PhoneApplicationFrame.Current.Page; }
        }

        public void Tap(string text)
        {
            Button button = Page.Descendants().OfType<Button>().FirstOrDefault(b => (b.Content as string) == text);
            ApplicationBarMenuItem item = Page.ApplicationBar?.MenuItems.OfType<ApplicationBarMenuItem>().FirstOrDefault(i => i.Text == text);
            if (button == null && item == null)
                throw new NotOnScreenException("Nothing to tap is called \"" + text + "\".");
            Do(button != null ? button.RaiseClick : item.RaiseClick);
        }

        public void Pick(int number)
        {
            ListBox list = ListWith(number);
            Do(() => list.SelectedIndex = number - 1);
        }

        /// <summary>
        /// Presses list item N where the fixed layout puts it, then taps its context menu's item.
        /// </summary>
        public void Hold(int number, string text)
        {
            ListBoxItem item = ListWith(number).Items[number - 1];
            MenuItem menuItem = item.Descendants().Select(ContextMenuService.GetContextMenu).Where(menu => menu != null)
                .SelectMany(menu => menu.Items.OfType<MenuItem>()).FirstOrDefault(m => (m.Header as string) == text);
            if (menuItem == null)
                throw new NotOnScreenException("Item " + number + " has no menu item \"" + text + "\".");
            var press = new MouseButtonEventArgs(new Point(0, (number - 0.5) * ListBox.RowHeight));
            Do(() =>
            {
                foreach (UIElement element in item.Descendants())
                    element.RaiseMouseLeftButtonDown(press);
                menuItem.RaiseClick();
            });
        }

        public void Type(string name, string text)
        {
            TextBox box = Page.Descendants().OfType<TextBox>().FirstOrDefault(b => b.Name == name)
                ?? throw new NotOnScreenException("There is no text box " + name + ".");
            Do(() => box.Text = text);
        }

        /// <summary>
        /// The hardware Back key: on the first page it closes the app.
        /// </summary>
        public void Back()
        {
            Do(() =>
            {
                var args = new CancelEventArgs();
                Page.RaiseBackKeyPress(args);
                if (args.Cancel)
                    return;
                if (PhoneApplicationFrame.Current.CanGoBack)
                    PhoneApplicationFrame.Current.GoBack();
                else
                    Close();
            });
        }

        public void Wait()
        {
            Do(() => Dispatcher.Current.Wait(TimeSpan.FromSeconds(30)));
        }

        public void Leave()
        {
            Do(service.RaiseDeactivated);
        }

        public void Return()
        {
            Do(service.RaiseActivated);
        }

        public void Quit()
        {
            Do(Close);
        }

        void Close()
        {
            service.RaiseClosing();
            Closed = true;
        }

        public string Screen()
        {
            var text = new StringBuilder();
            if (Closed)
                text.AppendLine("(the app is closed)");
            else
            {
                text.AppendLine("== " + Page.GetType().Name + " ==");
                Print(Page, text);
                if (Page.ApplicationBar != null)
                    text.AppendLine("menu: " + string.Join(" | ", Page.ApplicationBar.MenuItems.OfType<ApplicationBarMenuItem>().Select(i => i.Text)));
            }
            foreach (string shown in System.Windows.Screen.Shown)
                text.AppendLine(shown);
            return text.ToString();
        }

        ListBox ListWith(int number)
        {
            ListBox list = Page.Descendants().OfType<ListBox>().FirstOrDefault();
            if (list == null || number < 1 || number > list.Items.Count)
                throw new NotOnScreenException("There is no list item " + number + ".");
            return list;
        }

        /// <summary>
        /// Runs a user's action and then the UI thread's queue; what escapes the app goes to
        /// Application.UnhandledException and, unless handled there, ends the app.
        /// </summary>
        void Do(Action action)
        {
            System.Windows.Screen.Shown.Clear();
            try
            {
                action();
                Dispatcher.Current.Run();
            }
            catch (Exception exception) when (app == null || !app.RaiseUnhandledException(exception))
            {
                Closed = true;
                throw;
            }
        }

        static void Print(UIElement element, StringBuilder text)
        {
            if (element.Visibility == Visibility.Collapsed)
                return;
            switch (element)
            {
                case TextBlock block:
                    text.AppendLine(block.Text);
                    break;
                case Button button:
                    text.AppendLine("[" + button.Content + "]");
                    return;
                case TextBox box:
                    text.AppendLine(box.Name + " = " + box.Text);
                    break;
                case ProgressBar bar:
                    text.AppendLine(bar.IsIndeterminate ? "(progress bar running)" : "(progress bar)");
                    break;
                case WebBrowser browser:
                    text.AppendLine("browser: " + browser.Source);
                    break;
                case AdControl _:
                    text.AppendLine("(ad)");
                    break;
                case ListBox list:
                    for (int i = 0; i < list.Items.Count; i++)
                        text.AppendLine((i + 1) + ". " + string.Join(" | ", list.Items[i].Descendants().OfType<TextBlock>().Select(b => b.Text)));
                    return;
            }
            foreach (UIElement child in element.Elements)
                Print(child, text);
        }
    }
}

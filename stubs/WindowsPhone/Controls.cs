// Stand-in for the Windows Phone 7 platform: the controls of System.Windows.Controls that the views use.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace System.Windows.Controls
{
    public class Panel : FrameworkElement
    {
        public List<UIElement> Children { get; } = new List<UIElement>();

        internal override IEnumerable<UIElement> Elements
        {
            get { return Children; }
        }
    }

    public class Grid : Panel
    {
    }

    public class StackPanel : Panel
    {
    }

    public class ContentControl : FrameworkElement
    {
        public object Content { get; set; }

        internal override IEnumerable<UIElement> Elements
        {
            get { return ElementsOf(Content); }
        }
    }

    public class Button : ContentControl
    {
        public event RoutedEventHandler Click;

        internal void RaiseClick()
        {
            Click?.Invoke(this, new RoutedEventArgs());
        }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
    }

    public class TextBox : FrameworkElement
    {
        public string Text { get; set; } = string.Empty;
    }

    public class ProgressBar : FrameworkElement
    {
        public bool IsIndeterminate { get; set; }
    }

    /// <summary>
    /// Content is the bound item; Presenter is what the list's item template made for it.
    /// </summary>
    public class ListBoxItem : ContentControl
    {
        internal UIElement Presenter;

        internal override IEnumerable<UIElement> Elements
        {
            get { return ElementsOf(Presenter); }
        }
    }

    public class ListBox : FrameworkElement
    {
        internal const double RowHeight = 80;

        IEnumerable itemsSource;
        int selectedIndex = -1;
        internal List<ListBoxItem> Items = new List<ListBoxItem>();

        public DataTemplate ItemTemplate { get; set; }

        public IEnumerable ItemsSource
        {
            get { return itemsSource; }
            // Items are built once, from the collection as it stands and with the ItemTemplate
            // already set. Unlike the platform's ListBox, later changes to an observable
            // collection, or a template set afterwards, do not reach the list.
            set
            {
                itemsSource = value;
                selectedIndex = -1;
                Items = (value ?? new object[0]).Cast<object>().Select(item => new ListBoxItem
                {
                    Content = item,
                    Presenter = ItemTemplate?.LoadContent(item)
                }).ToList();
            }
        }

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (value == selectedIndex)
                    return;
                selectedIndex = value;
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
            }
        }

        public object SelectedItem
        {
            get { return selectedIndex < 0 ? null : Items[selectedIndex].Content; }
        }

        public event SelectionChangedEventHandler SelectionChanged;

        internal override IEnumerable<UIElement> Elements
        {
            get { return Items; }
        }
    }

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
}

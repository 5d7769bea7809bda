// Stand-in for the phone's XAML reader: builds a page's stand-in elements from its embedded .xaml.
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Xml.Linq;
using Microsoft.Phone.Controls;

namespace System.Windows
{
    /// <summary>
    /// Sets the attributes whose property the stand-in has, hooks each event attribute to the
    /// component's handler of that name, and skips what only a renderer needs.
    /// </summary>
    internal static class XamlLoader
    {
        internal static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        internal static XElement Read(Assembly assembly, string path)
        {
            using (Stream stream = assembly.GetManifestResourceStream(path.TrimStart('/')))
                return stream == null ? null : XDocument.Load(stream).Root;
        }

        internal static void Load(object component, string path)
        {
            Fill(component, Read(component.GetType().Assembly, path), component, null);
        }

        static void Fill(object target, XElement element, object component, object item)
        {
            foreach (XAttribute attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
                SetAttribute(target, attribute, component, item);
            foreach (XElement child in element.Elements())
            {
                string[] parts = child.Name.LocalName.Split('.');
                if (parts.Length == 1)
                {
                    AddChild(target, Create(child, component, item));
                    continue;
                }
                var values = child.Elements().Select(e => Create(e, component, item)).Where(v => v != null).ToList();
                PropertyInfo property = target.GetType().GetProperty(parts[1]);
                if (property?.GetValue(target) is IList list)
                    values.ForEach(v => list.Add(v));
                else if (property != null && values.Count > 0)
                    property.SetValue(target, values[0]);
                else if (values.Count > 0)
                    FindType(child.Name.NamespaceName, parts[0])?.GetMethod("Set" + parts[1])?.Invoke(null, new[] { target, values[0] });
            }
        }

        static object Create(XElement element, object component, object item)
        {
            if (element.Name.LocalName == "DataTemplate")
            {
                XElement root = element.Elements().First();
                return new DataTemplate { LoadContent = data => (UIElement)Create(root, component, data) };
            }
            Type type = FindType(element.Name.NamespaceName, element.Name.LocalName);
            // An element whose type is not found is dropped as null, whereas the platform's XAML
            // parser fails on an unknown type.
            if (type == null)
                return null;
            object instance = Activator.CreateInstance(type);
            Fill(instance, element, component, item);
            return instance;
        }

        static Type FindType(string xmlNamespace, string name)
        {
            string[] namespaces = xmlNamespace.StartsWith("clr-namespace:")
                ? new[] { xmlNamespace.Substring("clr-namespace:".Length).Split(';')[0] }
                : new[] { "System.Windows.Controls", "System.Windows" };
            return namespaces.Select(n => typeof(XamlLoader).Assembly.GetType(n + "." + name)).FirstOrDefault(t => t != null);
        }

        static void SetAttribute(object target, XAttribute attribute, object component, object item)
        {
            string name = attribute.Name.LocalName;
            string value = attribute.Value;
            if (attribute.Name == X + "Name")
                ((FrameworkElement)target).Name = value;
            if (attribute.Name.Namespace == X || name.Contains('.'))
                return;
            EventInfo handlerEvent = target.GetType().GetEvent(name);
            if (handlerEvent != null)
            {
                MethodInfo handler = component.GetType().GetMethod(value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                handlerEvent.AddEventHandler(target, Delegate.CreateDelegate(handlerEvent.EventHandlerType, component, handler));
                return;
            }
            PropertyInfo property = target.GetType().GetProperty(name);
            // StaticResource references are skipped and the property keeps its default, whereas
            // the platform resolves them from the resources.
            if (property == null || !property.CanWrite || value.StartsWith("{StaticResource"))
                return;
            // Only a plain property path is read, its value is set as a string, and outside an
            // item template the binding is dropped rather than following a DataContext.
            if (value.StartsWith("{Binding"))
            {
                // Bound inside an item template, against the item.
                if (item != null)
                    property.SetValue(target, Convert.ToString(item.GetType().GetProperty(value.Substring(8).Trim(' ', '}')).GetValue(item)));
                return;
            }
            object converted = property.PropertyType.IsEnum ? Enum.Parse(property.PropertyType, value)
                : property.PropertyType == typeof(object) ? value
                : Convert.ChangeType(value, property.PropertyType, CultureInfo.InvariantCulture);
            property.SetValue(target, converted);
        }

        static void AddChild(object parent, object child)
        {
            if (child == null)
                return;
            switch (parent)
            {
                case Panel panel:
                    panel.Children.Add((UIElement)child);
                    break;
                case ContentControl control:
                    control.Content = child;
                    break;
                case PhoneApplicationPage page:
                    page.Content = (UIElement)child;
                    break;
                case ContextMenu menu:
                    menu.Items.Add(child);
                    break;
            }
        }
    }
}

// Stand-in for the Silverlight 2 runtime's XAML loader (Application.LoadComponent): builds the element tree
// from the XAML that the build embedded, sets its attributes, registers each x:Name and hooks each event
// attribute to the code-behind's handler.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

namespace System.Windows
{
    internal static class XamlLoader
    {
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        /// <summary>
        /// Elements are looked up by local name alone among this assembly's exported types, with
        /// their XML namespace ignored, unlike Silverlight, which maps them through xmlns
        /// declarations; an unknown name throws KeyNotFoundException here, not XamlParseException.
        /// </summary>
        private static readonly Dictionary<string, Type> Types = typeof(XamlLoader).Assembly.GetExportedTypes()
            .GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.First());

        internal static void Load(object component, Uri resourceLocator)
        {
            // "/Assembly;component/Page.xaml": the build embeds each XAML file under its file name.
            string path = resourceLocator.OriginalString;
            string name = path.Substring(path.IndexOf(";component/", StringComparison.Ordinal) + ";component/".Length);
            XElement root;
            using (var stream = component.GetType().Assembly.GetManifestResourceStream(name))
            {
                if (stream == null)
                    throw new InvalidOperationException("No XAML resource " + path);
                root = XElement.Load(stream);
            }

            var names = new Dictionary<string, object>();
            if (component is FrameworkElement element)
                element.NameScope = names;
            Apply(component, root, component, names);
        }

        private static void Apply(object target, XElement xaml, object codeBehind, Dictionary<string, object> names)
        {
            foreach (XAttribute attribute in xaml.Attributes())
            {
                if (attribute.IsNamespaceDeclaration)
                    continue;
                string name = attribute.Name.LocalName;
                if (attribute.Name.Namespace == X)
                {
                    if (name == "Name")
                    {
                        names[attribute.Value] = target;
                        if (target is FrameworkElement fe)
                            fe.Name = attribute.Value;
                    }
                    continue;
                }

                int dot = name.IndexOf('.');
                if (dot > 0)
                {
                    // An attached property, such as Canvas.Left.
                    var dp = (DependencyProperty)Types[name.Substring(0, dot)].GetField(name.Substring(dot + 1) + "Property").GetValue(null);
                    ((DependencyObject)target).SetValue(dp, Convert(dp.DefaultValue.GetType(), attribute.Value));
                }
                else if (target.GetType().GetEvent(name) is EventInfo ev)
                {
                    MethodInfo handler = codeBehind.GetType().GetMethod(attribute.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    ev.AddEventHandler(target, Delegate.CreateDelegate(ev.EventHandlerType, codeBehind, handler));
                }
                else
                {
                    PropertyInfo property = target.GetType().GetProperty(name);
                    property.SetValue(target, Convert(property.PropertyType, attribute.Value));
                }
            }

            foreach (XElement child in xaml.Elements())
            {
                string name = child.Name.LocalName;
                int dot = name.IndexOf('.');
                if (dot > 0)
                {
                    // A property element, such as Image.RenderTransform.
                    target.GetType().GetProperty(name.Substring(dot + 1)).SetValue(target, Create(child.Elements().Single(), codeBehind, names));
                }
                else if (target is UserControl userControl)
                {
                    userControl.Content = (UIElement)Create(child, codeBehind, names);
                }
                else
                {
                    ((Panel)target).Children.Add((UIElement)Create(child, codeBehind, names));
                }
            }
        }

        private static object Create(XElement xaml, object codeBehind, Dictionary<string, object> names)
        {
            object created = Activator.CreateInstance(Types[xaml.Name.LocalName]);
            Apply(created, xaml, codeBehind, names);
            return created;
        }

        private static object Convert(Type type, string value)
        {
            if (type == typeof(double))
                return double.Parse(value, CultureInfo.InvariantCulture);
            if (type.IsEnum)
                return Enum.Parse(type, value);
            if (type == typeof(ImageSource))
                return new BitmapImage(new Uri(value, UriKind.Relative));
            // Any other type gets the raw string: there are no type converters such as
            // Silverlight's for brushes or thicknesses.
            return value;
        }
    }
}

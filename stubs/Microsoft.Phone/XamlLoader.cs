// Stand-in for Silverlight's XAML reader: builds a component from the XAML that the markup compiler embedded.
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml.Linq;

namespace System.Windows
{
    static class XamlLoader
    {
        const string Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        static readonly XName NameAttribute = XName.Get("Name", "http://schemas.microsoft.com/winfx/2006/xaml");

        public static void Load(object component, Uri resourceLocator)
        {
            var parts = resourceLocator.OriginalString.Split(";component/");
            using var stream = Assembly.Load(parts[0].TrimStart('/')).GetManifestResourceStream(parts[1]);
            Apply(component, XElement.Load(stream), component);
        }

        static void Apply(object target, XElement xml, object root)
        {
            // Markup extensions (values in braces), dotted attached properties and attributes in
            // other namespaces are skipped by this stub, unlike Silverlight's XAML reader, which
            // evaluates them.
            foreach (var attribute in xml.Attributes())
            {
                if (attribute.Name == NameAttribute)
                {
                    ((FrameworkElement)target).Name = attribute.Value;
                    ((FrameworkElement)root).names[attribute.Value] = target;
                }
                else if (attribute.Name.Namespace == XNamespace.None && !attribute.Name.LocalName.Contains('.') && !attribute.Value.StartsWith('{'))
                    Set(target, attribute.Name.LocalName, attribute.Value, root);
            }
            foreach (var child in xml.Elements())
            {
                var name = child.Name.LocalName;
                var isProperty = name.Contains('.');
                var property = isProperty ? name.Split('.')[1] : target.GetType().GetCustomAttribute<ContentPropertyAttribute>()?.Name;
                var info = property == null ? null : target.GetType().GetProperty(property);
                // Children naming no known property are silently dropped here, unlike Silverlight,
                // which throws a XamlParseException.
                if (info == null) continue;
                foreach (var element in isProperty ? child.Elements() : new[] { child })
                {
                    var value = Create(element, root);
                    if (info.GetValue(target) is IList list) list.Add(value);
                    else info.SetValue(target, value);
                }
            }
        }

        static object Create(XElement xml, object root)
        {
            var name = xml.Name.LocalName;
            Type type;
            if (xml.Name.NamespaceName == Presentation)
                type = typeof(XamlLoader).Assembly.GetTypes().First(t => t.Name == name && t.Namespace.StartsWith("System.Windows"));
            else
            {
                var clr = Regex.Match(xml.Name.NamespaceName, "^clr-namespace:([^;]+)(;assembly=(.+))?");
                var assembly = clr.Groups[3].Success ? Assembly.Load(clr.Groups[3].Value) : root.GetType().Assembly;
                type = assembly.GetType(clr.Groups[1].Value + "." + name, true);
            }
            var element = Activator.CreateInstance(type);
            Apply(element, xml, root);
            return element;
        }

        internal static void Set(object target, string name, string value, object root)
        {
            var type = target.GetType();
            if (type.GetEvent(name) is EventInfo e)
                e.AddEventHandler(target, Delegate.CreateDelegate(e.EventHandlerType, root, value));
            else if (type.GetProperty(name) is PropertyInfo p && p.CanWrite)
                p.SetValue(target, Convert(p.PropertyType, value));
        }

        static object Convert(Type type, string value) =>
            type == typeof(double) ? double.Parse(value, CultureInfo.InvariantCulture)
            : type == typeof(bool) ? bool.Parse(value)
            : type.IsEnum ? Enum.Parse(type, value)
            : type == typeof(Uri) ? new Uri(value, UriKind.RelativeOrAbsolute)
            : type == typeof(Color) ? ToColor(value)
            : type == typeof(Brush) ? new SolidColorBrush(ToColor(value))
            : value;

        static Color ToColor(string value)
        {
            if (!value.StartsWith('#')) return (Color)typeof(Colors).GetProperty(value).GetValue(null);
            var argb = uint.Parse(value.Substring(1), NumberStyles.HexNumber);
            return Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
        }
    }
}

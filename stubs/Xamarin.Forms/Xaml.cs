// Stands in for Xamarin.Forms.Xaml: the runtime XAML loader, name scopes, bindings and value conversion.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Xamarin.Forms
{
    public static class NameScopeExtensions
    {
        public static T FindByName<T>(this Element element, string name)
        {
            for (; element != null; element = element.Parent)
            {
                if (element.NameScope != null)
                {
                    return element.NameScope.TryGetValue(name, out var found) ? (T)found : default(T);
                }
            }
            return default(T);
        }
    }

    // a {Binding Path} on one property of one element
    class BindingExpression
    {
        readonly BindableObject target;
        readonly PropertyInfo property;
        readonly string path;
        INotifyPropertyChanged watched;

        public BindingExpression(BindableObject target, PropertyInfo property, string path)
        {
            this.target = target;
            this.property = property;
            this.path = path;
        }

        public void Apply(object source)
        {
            if (watched != null)
            {
                watched.PropertyChanged -= OnSourceChanged;
            }
            watched = source as INotifyPropertyChanged;
            if (watched != null)
            {
                watched.PropertyChanged += OnSourceChanged;
            }
            Read(source);
        }

        void OnSourceChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == path)
            {
                Read(sender);
            }
        }

        void Read(object source)
        {
            // The path is looked up as a single public property name on the source, so a dotted
            // path such as Name.First or an indexer finds nothing and the target keeps its old
            // value. Xamarin.Forms bindings follow dotted and indexed paths. Here values also flow
            // only from source to target, with no TwoWay write-back, converter or string format.
            var sourceProperty = source?.GetType().GetProperty(path);
            if (sourceProperty != null)
            {
                property.SetValue(target, Xaml.XamlConverter.Convert(sourceProperty.GetValue(source), property.PropertyType));
            }
        }
    }
}

namespace Xamarin.Forms.Xaml
{
    public enum XamlCompilationOptions { Skip = 1, Compile = 2 }

    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class)]
    public sealed class XamlCompilationAttribute : Attribute
    {
        /// <summary>
        /// The option is only stored. This stub always parses the embedded XAML at run time through
        /// LoadFromXaml, whereas in Xamarin.Forms Compile has the build turn the XAML into code.
        /// </summary>
        public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions)
        {
            XamlCompilationOptions = xamlCompilationOptions;
        }

        public XamlCompilationOptions XamlCompilationOptions { get; set; }
    }

    public static class Extensions
    {
        public static TXaml LoadFromXaml<TXaml>(this TXaml view, Type callingType)
        {
            new XamlLoader(view).Load(FindXaml(callingType));
            return view;
        }

        static XElement FindXaml(Type type)
        {
            foreach (var name in type.Assembly.GetManifestResourceNames().Where(n => n.EndsWith(".xaml")))
            {
                using (var stream = type.Assembly.GetManifestResourceStream(name))
                {
                    var root = XDocument.Load(stream).Root;
                    if ((string)root.Attribute(XamlLoader.X + "Class") == type.FullName)
                    {
                        return root;
                    }
                }
            }
            throw new FileNotFoundException("No embedded XAML with x:Class " + type.FullName);
        }
    }

    class XamlLoader
    {
        public static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2009/xaml";
        static readonly XNamespace FormsNamespace = "http://xamarin.com/schemas/2014/forms";

        readonly object root;
        readonly Dictionary<string, object> names = new Dictionary<string, object>();
        readonly List<ResourceDictionary> dictionaries = new List<ResourceDictionary>();

        public XamlLoader(object root)
        {
            this.root = root;
        }

        public void Load(XElement xml)
        {
            if (root is Element element)
            {
                element.NameScope = names;
            }
            Fill(root, xml);
        }

        object Create(XElement xml)
        {
            var type = ResolveType(xml.Name);
            var typeArguments = (string)xml.Attribute(X + "TypeArguments");
            if (typeArguments != null)
            {
                type = type.MakeGenericType(ResolveTypeName(typeArguments, xml));
            }
            if (!xml.HasElements && !string.IsNullOrWhiteSpace(xml.Value))
            {
                return XamlConverter.Convert(xml.Value.Trim(), type);
            }
            var instance = Activator.CreateInstance(type, true);
            if (instance is ResourceDictionary dictionary)
            {
                dictionaries.Add(dictionary);
                Fill(instance, xml);
                dictionaries.Remove(dictionary);
            }
            else
            {
                Fill(instance, xml);
            }
            return instance;
        }

        void Fill(object instance, XElement xml)
        {
            // a style comes first, so that the element's own attributes win over its setters
            foreach (var attribute in xml.Attributes().OrderBy(a => a.Name.LocalName == "Style" ? 0 : 1))
            {
                if (attribute.IsNamespaceDeclaration)
                {
                    continue;
                }
                if (attribute.Name.Namespace == X)
                {
                    if (attribute.Name.LocalName == "Name")
                    {
                        names[attribute.Value] = instance;
                        if (instance is Element element)
                        {
                            element.StyleId = attribute.Value;
                        }
                    }
                    continue;
                }
                SetAttribute(instance, attribute.Name.LocalName, attribute.Value, xml);
            }
            foreach (var child in xml.Elements())
            {
                if (child.Name.LocalName.Contains('.'))
                {
                    var property = GetProperty(instance, child.Name.LocalName.Substring(child.Name.LocalName.IndexOf('.') + 1));
                    var values = child.Elements().Select(Create).ToList();
                    if (property.GetValue(instance) is IList list && !property.CanWrite)
                    {
                        values.ForEach(v => list.Add(v));
                    }
                    else
                    {
                        property.SetValue(instance, XamlConverter.Convert(values.Single(), property.PropertyType));
                    }
                }
                else
                {
                    AddContent(instance, Create(child), child);
                }
            }
        }

        void AddContent(object instance, object content, XElement xml)
        {
            if (instance is ResourceDictionary dictionary)
            {
                var key = (string)xml.Attribute(X + "Key") ?? ((Style)content).TargetType.FullName;
                dictionary[key] = content;
            }
            else if (instance is Style style)
            {
                style.Setters.Add((Setter)content);
            }
            else if (instance.GetType().GetProperty("Children")?.GetValue(instance) is IList children)
            {
                children.Add(content);
            }
            else
            {
                GetProperty(instance, "Content").SetValue(instance, content);
            }
        }

        void SetAttribute(object instance, string name, string value, XElement xml)
        {
            if (name.Contains('.'))
            {
                // attached property, e.g. Grid.Row: kept on the element
                var owner = ResolveType(xml.GetDefaultNamespace() + name.Substring(0, name.IndexOf('.')));
                var setter = owner.GetMethod("Set" + name.Substring(name.IndexOf('.') + 1), BindingFlags.Public | BindingFlags.Static);
                if (setter != null)
                {
                    setter.Invoke(null, new[] { instance, XamlConverter.Convert(value, setter.GetParameters()[1].ParameterType) });
                }
                else
                {
                    ((BindableObject)instance).Attached[name] = value;
                }
                return;
            }
            var eventInfo = instance.GetType().GetEvent(name);
            if (eventInfo != null)
            {
                var method = root.GetType().GetMethod(value, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                eventInfo.AddEventHandler(instance, Delegate.CreateDelegate(eventInfo.EventHandlerType, root, method));
                return;
            }
            var property = GetProperty(instance, name);
            if (value.StartsWith("{"))
            {
                var parts = value.Trim('{', '}').Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
                var argument = parts[1].Split(',')[0].Trim();
                // Only Binding, StaticResource and DynamicResource are recognized, and only their
                // first argument before any comma. Any other markup extension, such as x:Static,
                // falls through and its braced text is converted as a literal. A DynamicResource
                // is read once here, while in Xamarin.Forms it keeps following later changes to
                // the resource.
                switch (parts[0])
                {
                    case "Binding":
                        var binding = new BindingExpression((BindableObject)instance, property, argument.Replace("Path=", ""));
                        ((BindableObject)instance).Bindings.Add(binding);
                        binding.Apply(((BindableObject)instance).BindingContext);
                        return;
                    case "StaticResource":
                    case "DynamicResource":
                        if (TryFindResource(argument, out var resource))
                        {
                            property.SetValue(instance, XamlConverter.Convert(resource, property.PropertyType));
                        }
                        else if (parts[0] == "StaticResource")
                        {
                            // Xamarin.Forms reports a missing static resource with a
                            // XamlParseException, and this stub throws KeyNotFoundException
                            // instead.
                            throw new KeyNotFoundException("No resource " + argument);
                        }
                        return;
                }
            }
            object converted = property.PropertyType == typeof(Type) ? ResolveTypeName(value, xml) : XamlConverter.Convert(value, property.PropertyType);
            property.SetValue(instance, converted);
        }

        bool TryFindResource(string key, out object value)
        {
            var scopes = Enumerable.Reverse(dictionaries).ToList();
            scopes.Add((root as VisualElement)?.Resources);
            scopes.Add((root as Application)?.Resources);
            scopes.Add(Application.Current?.Resources);
            foreach (var scope in scopes)
            {
                if (scope != null && scope.TryGetValue(key, out value))
                {
                    return true;
                }
            }
            value = null;
            return false;
        }

        static PropertyInfo GetProperty(object instance, string name)
        {
            return instance.GetType().GetProperty(name) ?? throw new MissingMemberException(instance.GetType().FullName, name);
        }

        static Type ResolveTypeName(string name, XElement xml)
        {
            var prefix = name.Contains(':') ? name.Substring(0, name.IndexOf(':')) : null;
            var ns = prefix == null ? xml.GetDefaultNamespace() : xml.GetNamespaceOfPrefix(prefix);
            return ResolveType(ns + name.Substring(name.IndexOf(':') + 1));
        }

        static Type ResolveType(XName name)
        {
            Type type = null;
            if (name.Namespace == X)
            {
                type = Type.GetType("System." + name.LocalName);
            }
            else if (name.Namespace == FormsNamespace)
            {
                var assembly = typeof(Element).Assembly;
                type = assembly.GetType("Xamarin.Forms." + name.LocalName) ?? assembly.GetType("Xamarin.Forms." + name.LocalName + "`1");
            }
            else if (name.NamespaceName.StartsWith("clr-namespace:"))
            {
                var ns = name.NamespaceName.Substring("clr-namespace:".Length).Split(';')[0];
                type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(ns + "." + name.LocalName)).FirstOrDefault(t => t != null);
            }
            return type ?? throw new TypeLoadException("No type for XAML element " + name);
        }
    }

    // string and value conversions for XAML attributes, setters and bindings
    static class XamlConverter
    {
        static readonly Dictionary<string, double> namedSizes = new Dictionary<string, double>
        {
            ["Default"] = 14, ["Micro"] = 10, ["Small"] = 14, ["Medium"] = 17, ["Large"] = 22
        };

        public static object Convert(object value, Type type)
        {
            if (value == null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type.IsInstanceOfType(value))
            {
                return value;
            }
            var implicitOperator = value.GetType().GetMethods(BindingFlags.Public | BindingFlags.Static)
                .Concat(type.GetMethods(BindingFlags.Public | BindingFlags.Static))
                .FirstOrDefault(m => m.Name == "op_Implicit" && m.ReturnType == type && m.GetParameters()[0].ParameterType.IsInstanceOfType(value));
            if (implicitOperator != null)
            {
                return implicitOperator.Invoke(null, new[] { value });
            }
            if (value is string text)
            {
                return FromString(text.Trim(), type);
            }
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        static object FromString(string text, Type type)
        {
            if (type == typeof(object))
            {
                return text;
            }
            if (type == typeof(bool))
            {
                return bool.Parse(text);
            }
            if (type == typeof(int))
            {
                return int.Parse(text, CultureInfo.InvariantCulture);
            }
            if (type == typeof(double))
            {
                // Named sizes such as Large are accepted here for every double property. In
                // Xamarin.Forms only font-size properties map them, through their FontSize
                // converter, and the values vary by platform.
                return namedSizes.TryGetValue(text, out var size) ? size : double.Parse(text, CultureInfo.InvariantCulture);
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, text, true);
            }
            if (type == typeof(Color))
            {
                return Color.Parse(text);
            }
            if (type == typeof(LayoutOptions))
            {
                return typeof(LayoutOptions).GetField(text, BindingFlags.Public | BindingFlags.Static).GetValue(null);
            }
            if (type == typeof(Thickness))
            {
                var n = text.Split(',').Select(p => double.Parse(p, CultureInfo.InvariantCulture)).ToArray();
                return n.Length == 1 ? new Thickness(n[0]) : n.Length == 2 ? new Thickness(n[0], n[1]) : new Thickness(n[0], n[1], n[2], n[3]);
            }
            if (type == typeof(GridLength))
            {
                if (text == "Auto")
                {
                    return GridLength.Auto;
                }
                if (text.EndsWith("*"))
                {
                    return new GridLength(text == "*" ? 1 : double.Parse(text.TrimEnd('*'), CultureInfo.InvariantCulture), GridUnitType.Star);
                }
                return new GridLength(double.Parse(text, CultureInfo.InvariantCulture));
            }
            throw new FormatException($"Cannot convert \"{text}\" to {type.Name}");
        }
    }
}

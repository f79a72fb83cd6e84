// Stands in for Xamarin.Forms core: elements, layouts, pages, navigation, values, MessagingCenter, DependencyService and Device.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public class BindableProperty
    {
        public string PropertyName { get; private set; }
        public Type ReturnType { get; private set; }
        public Type DeclaringType { get; private set; }
        public object DefaultValue { get; private set; }

        /// <summary>
        /// Unlike Xamarin.Forms, this stub's Create takes no binding mode, validation or
        /// property-changed callbacks. It only records the four values it is given.
        /// </summary>
        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null)
        {
            return new BindableProperty { PropertyName = propertyName, ReturnType = returnType, DeclaringType = declaringType, DefaultValue = defaultValue };
        }
    }

    public class BindableObject : INotifyPropertyChanged
    {
        readonly Dictionary<BindableProperty, object> values = new Dictionary<BindableProperty, object>();
        internal readonly Dictionary<string, object> Attached = new Dictionary<string, object>();
        internal readonly List<BindingExpression> Bindings = new List<BindingExpression>();
        object bindingContext;
        object inheritedContext;
        bool hasOwnContext;

        public event PropertyChangedEventHandler PropertyChanged;

        public object BindingContext
        {
            get { return hasOwnContext ? bindingContext : inheritedContext; }
            set
            {
                bindingContext = value;
                hasOwnContext = true;
                OnBindingContextChanged();
            }
        }

        internal void SetInheritedBindingContext(object context)
        {
            inheritedContext = context;
            if (!hasOwnContext)
            {
                OnBindingContextChanged();
            }
        }

        protected virtual void OnBindingContextChanged()
        {
            foreach (var binding in Bindings)
            {
                binding.Apply(BindingContext);
            }
        }

        public object GetValue(BindableProperty property)
        {
            return values.TryGetValue(property, out var value) ? value : property.DefaultValue;
        }

        /// <summary>
        /// This stub raises PropertyChanged on every call, even when the stored value is unchanged.
        /// Xamarin.Forms skips the event when the new value equals the old one, and it also raises
        /// PropertyChanging, which this stub never does.
        /// </summary>
        public void SetValue(BindableProperty property, object value)
        {
            values[property] = value;
            OnPropertyChanged(property.PropertyName);
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class Element : BindableObject
    {
        Element parent;

        public string StyleId { get; set; }

        public Element Parent
        {
            get { return parent; }
            set
            {
                parent = value;
                SetInheritedBindingContext(value?.BindingContext);
            }
        }

        // the x:Name scope of a XAML root
        internal Dictionary<string, object> NameScope;

        // the platform renderer attached to this element, if any
        internal object Renderer;

        internal virtual IEnumerable<Element> LogicalChildren => Enumerable.Empty<Element>();

        // makes this element the parent of a child it takes as content
        internal T Adopt<T>(T child) where T : Element
        {
            if (child != null)
            {
                child.Parent = this;
            }
            return child;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            foreach (var child in LogicalChildren)
            {
                child.SetInheritedBindingContext(BindingContext);
            }
        }
    }

    class ChildList<T> : Collection<T> where T : Element
    {
        readonly Element owner;

        public ChildList(Element owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            item.Parent = owner;
        }

        protected override void RemoveItem(int index)
        {
            this[index].Parent = null;
            base.RemoveItem(index);
        }
    }

    public class Easing { }

    public class VisualElement : Element
    {
        Style style;
        ResourceDictionary resources;
        INavigation navigation;

        public bool IsVisible { get; set; } = true;
        public bool IsEnabled { get; set; } = true;
        public Color BackgroundColor { get; set; } = Color.Default;
        public double TranslationX { get; set; }
        public double TranslationY { get; set; }
        public double WidthRequest { get; set; } = -1;
        public double HeightRequest { get; set; } = -1;
        public double Rotation { get; set; }

        public Style Style
        {
            get { return style; }
            set
            {
                style = value;
                value?.ApplyTo(this);
            }
        }

        public ResourceDictionary Resources
        {
            get { return resources ?? (resources = new ResourceDictionary()); }
            set { resources = value; }
        }

        public INavigation Navigation => navigation ?? (navigation = new NavigationProxy(this));

        /// <summary>
        /// This stub jumps straight to x and y, ignores length and easing, and completes at once
        /// with true. Xamarin.Forms animates over length milliseconds, and its true result means
        /// the animation was cancelled, while false means it finished.
        /// </summary>
        public Task<bool> TranslateTo(double x, double y, uint length = 250, Easing easing = null)
        {
            TranslationX = x;
            TranslationY = y;
            return Task.FromResult(true);
        }
    }

    public interface IGestureRecognizer { }

    public class TapGestureRecognizer : Element, IGestureRecognizer
    {
        public int NumberOfTapsRequired { get; set; } = 1;

        public event EventHandler Tapped;

        internal void SendTapped(View sender)
        {
            Tapped?.Invoke(sender, EventArgs.Empty);
        }
    }

    public class View : VisualElement
    {
        public Thickness Margin { get; set; }
        public LayoutOptions HorizontalOptions { get; set; } = LayoutOptions.Fill;
        public LayoutOptions VerticalOptions { get; set; } = LayoutOptions.Fill;
        public IList<IGestureRecognizer> GestureRecognizers { get; } = new List<IGestureRecognizer>();
    }

    public class Layout : View
    {
        public Thickness Padding { get; set; }
    }

    public class Layout<T> : Layout where T : View
    {
        public Layout()
        {
            Children = new ChildList<T>(this);
        }

        public IList<T> Children { get; }

        internal override IEnumerable<Element> LogicalChildren => Children;
    }

    public enum StackOrientation { Vertical, Horizontal }

    public class StackLayout : Layout<View>
    {
        public StackOrientation Orientation { get; set; }
        public double Spacing { get; set; } = 6;
    }

    public class AbsoluteLayout : Layout<View> { }

    public enum GridUnitType { Absolute, Star, Auto }

    public struct GridLength
    {
        public GridLength(double value, GridUnitType type = GridUnitType.Absolute)
        {
            Value = value;
            GridUnitType = type;
        }

        public double Value { get; }
        public GridUnitType GridUnitType { get; }
        public static GridLength Auto => new GridLength(1, GridUnitType.Auto);
        public static GridLength Star => new GridLength(1, GridUnitType.Star);
    }

    public class RowDefinition
    {
        public GridLength Height { get; set; } = GridLength.Star;
    }

    public class ColumnDefinition
    {
        public GridLength Width { get; set; } = GridLength.Star;
    }

    public class Grid : Layout<View>
    {
        public List<RowDefinition> RowDefinitions { get; } = new List<RowDefinition>();
        public List<ColumnDefinition> ColumnDefinitions { get; } = new List<ColumnDefinition>();
        public double RowSpacing { get; set; } = 6;

        public static void SetRow(BindableObject bindable, int value) => bindable.Attached["Grid.Row"] = value;
        public static void SetRowSpan(BindableObject bindable, int value) => bindable.Attached["Grid.RowSpan"] = value;
        public static void SetColumn(BindableObject bindable, int value) => bindable.Attached["Grid.Column"] = value;
        public static void SetColumnSpan(BindableObject bindable, int value) => bindable.Attached["Grid.ColumnSpan"] = value;
    }

    public class ContentView : Layout
    {
        View content;

        public View Content
        {
            get { return content; }
            set { content = Adopt(value); }
        }

        internal override IEnumerable<Element> LogicalChildren => content == null ? Enumerable.Empty<Element>() : new Element[] { content };
    }

    public enum TextAlignment { Start, Center, End }

    public enum LineBreakMode { NoWrap, WordWrap, CharacterWrap, HeadTruncation, TailTruncation, MiddleTruncation }

    public class Label : View
    {
        public string Text { get; set; }
        public Color TextColor { get; set; } = Color.Default;
        public double FontSize { get; set; } = 14;
        public string FontFamily { get; set; }
        public TextAlignment HorizontalTextAlignment { get; set; }
        public TextAlignment VerticalTextAlignment { get; set; }
        public LineBreakMode LineBreakMode { get; set; } = LineBreakMode.WordWrap;
    }

    public class Button : View
    {
        public string Text { get; set; }
        public Color TextColor { get; set; } = Color.Default;
        public Color BorderColor { get; set; } = Color.Default;
        public double FontSize { get; set; } = 14;
        public string FontFamily { get; set; }

        public event EventHandler Clicked;

        internal void SendClicked()
        {
            Clicked?.Invoke(this, EventArgs.Empty);
        }
    }

    public enum Aspect { AspectFit, AspectFill, Fill }

    public class ImageSource
    {
        public string File { get; private set; }

        public static ImageSource FromFile(string file) => new ImageSource { File = file };

        public static implicit operator ImageSource(string file) => file == null ? null : FromFile(file);

        public override string ToString() => File;
    }

    public class Image : View
    {
        public ImageSource Source { get; set; }
        public Aspect Aspect { get; set; }
    }

    public class BoxView : View
    {
        public Color Color { get; set; } = Color.Default;
    }

    public struct Color
    {
        public Color(double r, double g, double b, double a = 1)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public double R { get; }
        public double G { get; }
        public double B { get; }
        public double A { get; }
        public bool IsDefault => A < 0;

        public static Color Default => new Color(-1, -1, -1, -1);
        public static Color Transparent => new Color(1, 1, 1, 0);
        public static Color White => new Color(1, 1, 1);
        public static Color Black => new Color(0, 0, 0);

        /// <summary>
        /// Only the six- and eight-digit forms decode correctly in this stub. Xamarin.Forms also
        /// accepts the three- and four-digit short forms.
        /// </summary>
        public static Color FromHex(string hex)
        {
            hex = hex.TrimStart('#');
            int argb = Convert.ToInt32(hex, 16);
            double alpha = hex.Length == 8 ? ((argb >> 24) & 0xFF) / 255.0 : 1;
            return new Color(((argb >> 16) & 0xFF) / 255.0, ((argb >> 8) & 0xFF) / 255.0, (argb & 0xFF) / 255.0, alpha);
        }

        internal static Color Parse(string text)
        {
            if (text.StartsWith("#"))
            {
                return FromHex(text);
            }
            var named = typeof(Color).GetProperty(text, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            if (named == null)
            {
                throw new FormatException("Unknown color " + text);
            }
            return (Color)named.GetValue(null);
        }

        /// <summary>
        /// This stub gives #RRGGBB and drops alpha. Xamarin.Forms returns a bracketed text that
        /// lists A, R, G, B and the hue values.
        /// </summary>
        public override string ToString()
        {
            return $"#{(int)Math.Round(R * 255):X2}{(int)Math.Round(G * 255):X2}{(int)Math.Round(B * 255):X2}";
        }
    }

    public struct Thickness
    {
        public Thickness(double uniform) : this(uniform, uniform, uniform, uniform)
        {
        }

        public Thickness(double horizontal, double vertical) : this(horizontal, vertical, horizontal, vertical)
        {
        }

        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; }
        public double Top { get; }
        public double Right { get; }
        public double Bottom { get; }
    }

    public enum LayoutAlignment { Start, Center, End, Fill }

    public struct LayoutOptions
    {
        public LayoutOptions(LayoutAlignment alignment, bool expands)
        {
            Alignment = alignment;
            Expands = expands;
        }

        public LayoutAlignment Alignment { get; }
        public bool Expands { get; }

        public static readonly LayoutOptions Start = new LayoutOptions(LayoutAlignment.Start, false);
        public static readonly LayoutOptions Center = new LayoutOptions(LayoutAlignment.Center, false);
        public static readonly LayoutOptions End = new LayoutOptions(LayoutAlignment.End, false);
        public static readonly LayoutOptions Fill = new LayoutOptions(LayoutAlignment.Fill, false);
        public static readonly LayoutOptions StartAndExpand = new LayoutOptions(LayoutAlignment.Start, true);
        public static readonly LayoutOptions CenterAndExpand = new LayoutOptions(LayoutAlignment.Center, true);
        public static readonly LayoutOptions EndAndExpand = new LayoutOptions(LayoutAlignment.End, true);
        public static readonly LayoutOptions FillAndExpand = new LayoutOptions(LayoutAlignment.Fill, true);
    }

    public class Setter
    {
        /// <summary>
        /// In this stub a setter names its target as a string, and Style.ApplyTo matches it to a
        /// CLR property by reflection. In Xamarin.Forms, Setter.Property is a BindableProperty.
        /// </summary>
        public string Property { get; set; }
        public object Value { get; set; }
    }

    public class Style
    {
        internal Style()
        {
        }

        public Style(Type targetType)
        {
            TargetType = targetType;
        }

        public Type TargetType { get; set; }
        public IList<Setter> Setters { get; } = new List<Setter>();

        internal void ApplyTo(BindableObject target)
        {
            foreach (var setter in Setters)
            {
                var property = target.GetType().GetProperty(setter.Property);
                if (property != null && property.CanWrite)
                {
                    property.SetValue(target, Xaml.XamlConverter.Convert(setter.Value, property.PropertyType));
                }
            }
        }
    }

    public class ResourceDictionary : Dictionary<string, object> { }

    public class OnPlatform<T>
    {
        public T Android { get; set; }
        public T iOS { get; set; }

        /// <summary>
        /// This stub always converts to the Android value. Xamarin.Forms picks the value for
        /// Device.RuntimePlatform, which this stub fixes to Android anyway.
        /// </summary>
        public static implicit operator T(OnPlatform<T> onPlatform) => onPlatform.Android;
    }

    /// <summary>
    /// This stub declares only PushAsync. The Xamarin.Forms interface also has PopAsync, the modal
    /// methods and the stack lists.
    /// </summary>
    public interface INavigation
    {
        Task PushAsync(Page page);
    }

    // a view's navigation: that of the NavigationPage it is shown in
    class NavigationProxy : INavigation
    {
        readonly Element owner;

        public NavigationProxy(Element owner)
        {
            this.owner = owner;
        }

        public Task PushAsync(Page page)
        {
            for (var element = owner; element != null; element = element.Parent)
            {
                if (element is NavigationPage navigationPage)
                {
                    return navigationPage.PushAsync(page);
                }
            }
            throw new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");
        }
    }

    public class Page : VisualElement
    {
        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            var answer = new TaskCompletionSource<bool>();
            global::Android.Phone.ShowDialog(title, message, new[] { accept, cancel }, pressed => answer.SetResult(pressed == accept));
            return answer.Task;
        }

        public Task DisplayAlert(string title, string message, string cancel)
        {
            var answer = new TaskCompletionSource<bool>();
            global::Android.Phone.ShowDialog(title, message, new[] { cancel }, pressed => answer.SetResult(true));
            return answer.Task;
        }

        public IPlatformElementConfiguration<T, Page> On<T>() where T : IConfigPlatform
        {
            return new PlatformElementConfiguration<T, Page>(this);
        }

        public bool SendBackButtonPressed() => OnBackButtonPressed();

        internal void SendAppearing() => OnAppearing();

        protected virtual bool OnBackButtonPressed() => false;

        protected virtual void OnAppearing() { }
    }

    public class ContentPage : Page
    {
        View content;

        public View Content
        {
            get { return content; }
            set { content = Adopt(value); }
        }

        internal override IEnumerable<Element> LogicalChildren => content == null ? Enumerable.Empty<Element>() : new Element[] { content };
    }

    public class NavigationPage : Page
    {
        readonly List<Page> stack = new List<Page>();

        public NavigationPage(Page root)
        {
            stack.Add(root);
            root.Parent = this;
        }

        public Page CurrentPage => stack[stack.Count - 1];
        public Color BarTextColor { get; set; } = Color.Default;
        public Color BarBackgroundColor { get; set; } = Color.Default;

        public static void SetHasNavigationBar(BindableObject page, bool value) => page.Attached["NavigationPage.HasNavigationBar"] = value;

        public Task PushAsync(Page page)
        {
            stack.Add(page);
            page.Parent = this;
            Shown();
            return Task.CompletedTask;
        }

        /// <summary>
        /// This stub removes the top page unconditionally, even when it is the root. Xamarin.Forms
        /// leaves the root page in place when the stack holds only one page.
        /// </summary>
        public Task PopAsync()
        {
            stack.RemoveAt(stack.Count - 1);
            Shown();
            return Task.CompletedTask;
        }

        void Shown()
        {
            var application = Application.Current;
            if (application != null && application.MainPage == this)
            {
                application.PageShown?.Invoke(this);
            }
        }

        protected override bool OnBackButtonPressed()
        {
            if (CurrentPage.SendBackButtonPressed())
            {
                return true;
            }
            if (stack.Count > 1)
            {
                PopAsync();
                return true;
            }
            return false;
        }
    }

    public class Application : Element
    {
        Page mainPage;
        ResourceDictionary resources;

        // set by the platform once the application is loaded: shows a page that became current
        internal Action<Page> PageShown;

        public Application()
        {
            Current = this;
        }

        public static Application Current { get; set; }

        public ResourceDictionary Resources
        {
            get { return resources ?? (resources = new ResourceDictionary()); }
            set { resources = value; }
        }

        public Page MainPage
        {
            get { return mainPage; }
            set
            {
                mainPage = value;
                value.Parent = this;
                PageShown?.Invoke(value);
            }
        }

        public void SendOnAppLinkRequestReceived(Uri uri) => OnAppLinkRequestReceived(uri);

        internal void SendStart() => OnStart();

        protected virtual void OnStart() { }

        /// <summary>
        /// No code in this stub calls OnSleep or OnResume. Xamarin.Forms calls them when the app
        /// goes into the background and when it returns.
        /// </summary>
        protected virtual void OnSleep() { }

        protected virtual void OnResume() { }

        protected virtual void OnAppLinkRequestReceived(Uri uri)
        {
        }
    }

    /// <summary>
    /// This stub has no Unsubscribe and keeps strong references to subscribers. Xamarin.Forms can
    /// unsubscribe and holds subscribers through weak references.
    /// </summary>
    public static class MessagingCenter
    {
        class Subscription
        {
            public object Subscriber;
            public string Message;
            public Type SenderType;
            public Action<object> Callback;
        }

        static readonly List<Subscription> subscriptions = new List<Subscription>();

        public static void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback) where TSender : class
        {
            lock (subscriptions)
            {
                subscriptions.Add(new Subscription { Subscriber = subscriber, Message = message, SenderType = typeof(TSender), Callback = sender => callback((TSender)sender) });
            }
        }

        public static void Send<TSender>(TSender sender, string message) where TSender : class
        {
            List<Subscription> matching;
            lock (subscriptions)
            {
                matching = subscriptions.Where(s => s.Message == message && s.SenderType == typeof(TSender)).ToList();
            }
            foreach (var subscription in matching)
            {
                subscription.Callback(sender);
            }
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class DependencyAttribute : Attribute
    {
        public DependencyAttribute(Type implementorType)
        {
            Implementor = implementorType;
        }

        public Type Implementor { get; }
    }

    public static class DependencyService
    {
        static readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

        /// <summary>
        /// This stub has no Register method and no fetch-target argument. It finds an
        /// implementation only through Dependency attributes on loaded assemblies and keeps one
        /// shared instance per type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T Get<T>() where T : class
        {
            var implementor = FindImplementor(typeof(T));
            if (implementor == null)
            {
                foreach (var assembly in new[] { Assembly.GetEntryAssembly(), Assembly.GetCallingAssembly(), typeof(T).Assembly })
                {
                    LoadReferences(assembly);
                }
                implementor = FindImplementor(typeof(T));
            }
            if (implementor == null)
            {
                return null;
            }
            lock (instances)
            {
                if (!instances.TryGetValue(implementor, out var instance))
                {
                    instances[implementor] = instance = Activator.CreateInstance(implementor);
                }
                return (T)instance;
            }
        }

        static Type FindImplementor(Type service)
        {
            return AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a => a.GetCustomAttributes<DependencyAttribute>())
                .Select(d => d.Implementor)
                .FirstOrDefault(service.IsAssignableFrom);
        }

        static void LoadReferences(Assembly assembly)
        {
            if (assembly == null)
            {
                return;
            }
            foreach (var name in assembly.GetReferencedAssemblies())
            {
                try
                {
                    Assembly.Load(name);
                }
                catch (System.IO.IOException)
                {
                }
            }
        }
    }

    public static class Device
    {
        public const string Android = "Android";
        public const string iOS = "iOS";

        /// <summary>
        /// This stub always reports Android, whatever device it runs on.
        /// </summary>
        public static string RuntimePlatform => Android;

        /// <summary>
        /// On the main thread, this stub runs the action at once and inline. Xamarin.Forms on
        /// Android always posts the action, so it runs later even when the caller is already on the
        /// main thread.
        /// </summary>
        public static void BeginInvokeOnMainThread(Action action)
        {
            if (global::Android.Phone.OnMainThread)
            {
                action();
            }
            else
            {
                global::Android.Phone.Post(action);
            }
        }

        public static void OpenUri(Uri uri)
        {
            global::Android.Phone.Show("open", uri.ToString());
        }
    }

    public static class Forms
    {
        public static global::Android.Content.Context Context { get; private set; }

        /// <summary>
        /// This stub only stores the activity and ignores the bundle. Xamarin.Forms Init also sets
        /// up its platform services.
        /// </summary>
        public static void Init(global::Android.Content.Context activity, global::Android.OS.Bundle bundle)
        {
            Context = activity;
        }
    }
}

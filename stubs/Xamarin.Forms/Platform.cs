// Stands in for Xamarin.Forms.PlatformConfiguration (iOSSpecific, AndroidSpecific) and Xamarin.Forms.Platform.Android: the activity that shows the app, renderers, the phone's tap and screen.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public interface IConfigPlatform { }

    public interface IPlatformElementConfiguration<out TPlatform, out TElement> where TPlatform : IConfigPlatform where TElement : Element
    {
        TElement Element { get; }
    }

    class PlatformElementConfiguration<TPlatform, TElement> : IPlatformElementConfiguration<TPlatform, TElement> where TPlatform : IConfigPlatform where TElement : Element
    {
        public PlatformElementConfiguration(TElement element)
        {
            Element = element;
        }

        public TElement Element { get; }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class ExportRendererAttribute : Attribute
    {
        public ExportRendererAttribute(Type handler, Type target)
        {
            Handler = handler;
            Target = target;
        }

        public Type Handler { get; }
        public Type Target { get; }
    }
}

namespace Xamarin.Forms.PlatformConfiguration
{
    public sealed class iOS : IConfigPlatform { }

    public sealed class Android : IConfigPlatform { }
}

namespace Xamarin.Forms.PlatformConfiguration.iOSSpecific
{
    public static class Page
    {
        public static IPlatformElementConfiguration<iOS, global::Xamarin.Forms.Page> SetUseSafeArea(this IPlatformElementConfiguration<iOS, global::Xamarin.Forms.Page> config, bool value)
        {
            // Only the flag is written into the Attached dictionary, and nothing reads it to pad
            // the page. In Xamarin.Forms this sets the page's UseSafeArea bindable property, and
            // the iOS page renderer then insets the content by the safe-area margins.
            config.Element.Attached["iOS.UseSafeArea"] = value;
            return config;
        }
    }
}

namespace Xamarin.Forms.PlatformConfiguration.AndroidSpecific
{
    public enum WindowSoftInputModeAdjust { Pan, Resize, Unspecified }
}

namespace Xamarin.Forms.Platform.Android
{
    using global::Android.Content;

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    interface IVisualElementRenderer
    {
        void SetElement(VisualElement element);
        object NativeView { get; }
    }

    public abstract class ViewRenderer<TView, TNativeView> : global::Android.Views.ViewGroup, IVisualElementRenderer where TView : View where TNativeView : global::Android.Views.View
    {
        protected ViewRenderer(Context context) : base(context)
        {
        }

        public TView Element { get; private set; }
        public TNativeView Control { get; private set; }

        object IVisualElementRenderer.NativeView => Control;

        void IVisualElementRenderer.SetElement(VisualElement element)
        {
            var oldElement = Element;
            Element = (TView)element;
            OnElementChanged(new ElementChangedEventArgs<TView>(oldElement, Element));
        }

        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
            AddView(control);
        }

        /// <summary>
        /// The base here does nothing. In Xamarin.Forms the renderer also raises its ElementChanged
        /// event and gets later property changes through OnElementPropertyChanged, which this stub
        /// lacks, so a renderer here sees only the element swap.
        /// </summary>
        protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
        }
    }

    /// <summary>
    /// This stub derives from Activity, while the real FormsAppCompatActivity derives from
    /// AppCompatActivity.
    /// </summary>
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        static Dictionary<Type, Type> renderers;
        Application application;

        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        protected void LoadApplication(Application application)
        {
            this.application = application;
            application.PageShown = Show;
            global::Android.Phone.Tap = Tap;
            global::Android.Phone.Screen = Screen;
            application.SendStart();
            Show(application.MainPage);
            SendAppLink(Intent);
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            SendAppLink(intent);
        }

        public override void OnBackPressed()
        {
            if (application?.MainPage != null && application.MainPage.SendBackButtonPressed())
            {
                return;
            }
            base.OnBackPressed();
        }

        void SendAppLink(Intent intent)
        {
            if (application != null && intent != null && intent.Action == Intent.ActionView && intent.Data != null)
            {
                application.SendOnAppLinkRequestReceived(new Uri(intent.Data.ToString()));
            }
        }

        Page CurrentPage
        {
            get
            {
                var page = application?.MainPage;
                return page is NavigationPage navigationPage ? navigationPage.CurrentPage : page;
            }
        }

        void Show(Page page)
        {
            if (page is NavigationPage navigationPage)
            {
                page = navigationPage.CurrentPage;
            }
            global::Android.Phone.Show("page", page.GetType().Name);
            AttachRenderers(page);
            page.SendAppearing();
        }

        void AttachRenderers(Element element)
        {
            if (element.Renderer == null && element is VisualElement visual)
            {
                var rendererType = FindRenderer(element.GetType());
                if (rendererType != null)
                {
                    var renderer = (IVisualElementRenderer)Activator.CreateInstance(rendererType, (Context)this);
                    element.Renderer = renderer;
                    renderer.SetElement(visual);
                }
            }
            foreach (var child in element.LogicalChildren.ToList())
            {
                AttachRenderers(child);
            }
        }

        static Type FindRenderer(Type type)
        {
            if (renderers == null)
            {
                renderers = new Dictionary<Type, Type>();
                foreach (var export in AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetCustomAttributes(typeof(ExportRendererAttribute), false)).Cast<ExportRendererAttribute>())
                {
                    renderers[export.Handler] = export.Target;
                }
            }
            for (; type != null; type = type.BaseType)
            {
                if (renderers.TryGetValue(type, out var renderer))
                {
                    return renderer;
                }
            }
            return null;
        }

        // the visible elements of the current page, with their depth among the shown ones
        static IEnumerable<(Element Element, int Depth)> Visible(Element element, int depth)
        {
            foreach (var child in element.LogicalChildren.ToList())
            {
                if (child is VisualElement visual && !visual.IsVisible)
                {
                    continue;
                }
                bool shown = !(child is Layout) || child.StyleId != null;
                if (shown)
                {
                    yield return (child, depth);
                }
                foreach (var inner in Visible(child, shown ? depth + 1 : depth))
                {
                    yield return inner;
                }
            }
        }

        bool Tap(string name)
        {
            var page = CurrentPage;
            if (page == null)
            {
                return false;
            }
            var element = Visible(page, 0).Select(v => v.Element).FirstOrDefault(e => e.StyleId == name);
            if (element is Button button)
            {
                button.SendClicked();
                return true;
            }
            if (element is View view)
            {
                foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                {
                    tap.SendTapped(view);
                }
                return true;
            }
            return false;
        }

        IEnumerable<string> Screen()
        {
            var page = CurrentPage;
            if (page == null)
            {
                return Enumerable.Empty<string>();
            }
            var lines = new List<string> { page.GetType().Name };
            foreach (var (element, depth) in Visible(page, 1))
            {
                var parts = new List<string> { new string(' ', depth * 2) + element.GetType().Name };
                if (element.StyleId != null)
                {
                    parts.Add(element.StyleId);
                }
                if (element is Label label)
                {
                    parts.Add("\"" + label.Text + "\"");
                    if (!label.TextColor.IsDefault)
                    {
                        parts.Add(label.TextColor.ToString());
                    }
                }
                if (element is Button button)
                {
                    parts.Add("\"" + button.Text + "\"");
                    if (!button.TextColor.IsDefault)
                    {
                        parts.Add(button.TextColor.ToString());
                    }
                }
                if (element is Image image && image.Source != null)
                {
                    parts.Add(image.Source.ToString());
                }
                if ((element.Renderer as IVisualElementRenderer)?.NativeView is global::Android.Webkit.WebView webView)
                {
                    parts.Add("url=" + webView.Url);
                }
                lines.Add(string.Join(" ", parts));
            }
            return lines;
        }
    }
}

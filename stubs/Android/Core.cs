// Stands in for the core of Mono.Android: Java objects, contexts, activities, intents, bundles, URIs and views.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        /// <summary>
        /// Releases nothing, where Mono.Android frees the Java peer.
        /// </summary>
        public void Dispose() { }

        // a Java array of objects, as Mono hands one to a method that takes an Object
        public static implicit operator Object(Object[] value) => value == null ? null : new Array(value);

        sealed class Array : Object
        {
            readonly Object[] items;
            public Array(Object[] items) { this.items = items; }
            public override string ToString() => string.Join(" ", (object[])items);
        }
    }

    public class Throwable : System.Exception
    {
        public Throwable(string message = null) : base(message) { }
        public static Throwable FromException(System.Exception e) => new Throwable(e.ToString());
    }

    public class Exception : Throwable
    {
        public Exception(string message = null) : base(message) { }
    }

    public sealed class String : Object
    {
        readonly string value;
        public String(string value) { this.value = value; }
        public override string ToString() => value;
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class GeneratedEnumAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class RegisterAttribute : Attribute { }
}

namespace Java.Interop
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ExportAttribute : Attribute
    {
        public ExportAttribute(string name = null) { Name = name; }
        public string Name { get; }
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();
        public void PutString(string key, string value) => Values[key] = value;
        public ICollection<string> KeySet() => Values.Keys.ToList();
        public override string ToString() => string.Join(", ", Values.Select(v => $"{v.Key}={v.Value}"));
    }

    public enum BuildVersionCodes { Kitkat = 19, Lollipop = 21, LollipopMr1 = 22, M = 23, O = 26, Tiramisu = 33 }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => (BuildVersionCodes)Android.Phone.SdkInt;
        }
    }

    public static class Process
    {
        public static int MyPid() => System.Environment.ProcessId;
        /// <summary>
        /// The pid is ignored and the app closes, where Android kills the given process.
        /// </summary>
        public static void KillProcess(int pid) => Android.Phone.CloseApp();
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string text;
        Uri(string text) { this.text = text; }
        public static Uri Parse(string text) => new Uri(text);
        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.Path);
        public string Scheme => text.Contains(':') ? text.Substring(0, text.IndexOf(':')) : null;
        public string SchemeSpecificPart => Scheme == null ? text : System.Uri.UnescapeDataString(text.Substring(text.IndexOf(':') + 1));
        public string Query
        {
            get
            {
                // Everything after the first '?' is returned, a '#' fragment included, where
                // Android's query stops at '#'.
                var start = text.IndexOf('?');
                return start < 0 ? null : System.Uri.UnescapeDataString(text.Substring(start + 1));
            }
        }
        /// <summary>
        /// Works on any URI and lets a fragment end up in the last value, where Android stops at
        /// '#' and throws for a non-hierarchical URI such as mailto:x?a=b.
        /// </summary>
        public string GetQueryParameter(string name)
        {
            var start = text.IndexOf('?');
            if (start < 0)
                return null;
            foreach (var pair in text.Substring(start + 1).Split('&'))
            {
                var parts = pair.Split('=', 2);
                if (parts[0] == name)
                    return parts.Length > 1 ? System.Uri.UnescapeDataString(parts[1]) : string.Empty;
            }
            return null;
        }
        public override string ToString() => text;
    }
}

namespace Android.Content
{
    using Android.App;
    using Android.OS;

    public class Intent : Java.Lang.Object, IParcelable
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string CategoryOpenable = "android.intent.category.OPENABLE";
        public const string ExtraInitialIntents = "android.intent.extra.INITIAL_INTENTS";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        /// <summary>
        /// The context is ignored and the type itself is kept as Component, where Android stores a
        /// ComponentName of package and class.
        /// </summary>
        public Intent(Context context, Type type) { Component = type; }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public Type Component { get; set; }
        public string Package { get; private set; }
        public string Type { get; private set; }
        public ActivityFlags Flags { get; private set; }
        public List<string> Categories { get; } = new List<string>();
        internal readonly Bundle ExtrasBundle = new Bundle();
        public Bundle Extras => ExtrasBundle.Values.Count == 0 ? null : ExtrasBundle;

        public Intent SetData(Android.Net.Uri uri) { Data = uri; return this; }
        public Intent SetPackage(string package) { Package = package; return this; }
        public Intent SetType(string type) { Type = type; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent AddCategory(string category) { Categories.Add(category); return this; }
        public Intent PutExtra(string key, string value) { ExtrasBundle.Values[key] = value; return this; }
        public Intent PutExtra(string key, bool value) { ExtrasBundle.Values[key] = value; return this; }
        public Intent PutExtra(string key, Java.Lang.Object value) { ExtrasBundle.Values[key] = value; return this; }
        public Intent PutExtra(string key, IParcelable[] value) { ExtrasBundle.Values[key] = value; return this; }
        /// <summary>
        /// Any stored value is turned to text, so a bool extra gives "True", where Android returns
        /// null for a non-string extra.
        /// </summary>
        public string GetStringExtra(string key) => ExtrasBundle.Values.TryGetValue(key, out var v) ? v?.ToString() : null;

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser.PutExtra(ExtraIntent, target);
            chooser.PutExtra(ExtraTitle, title);
            return chooser;
        }

        /// <summary>What the phone prints for this intent.</summary>
        public string Describe()
        {
            var parts = new List<string> { Component?.Name ?? Action };
            if (Data != null) parts.Add(Data.ToString());
            if (Package != null) parts.Add("package=" + Package);
            if (Type != null) parts.Add("type=" + Type);
            foreach (var c in Categories) parts.Add("category=" + c);
            foreach (var extra in ExtrasBundle.Values)
            {
                var value = extra.Value is Intent inner ? "(" + inner.Describe() + ")"
                    : extra.Value is IParcelable[] list ? "(" + string.Join("; ", list.Select(p => (p as Intent)?.Describe() ?? p.ToString())) + ")"
                    : extra.Value?.ToString();
                parts.Add(extra.Key + "=" + value);
            }
            return string.Join(" ", parts);
        }
    }

    [Flags]
    public enum ActivityFlags { NewTask = 0x10000000, SingleTop = 0x20000000 }

    public class IntentFilter : Java.Lang.Object
    {
        public IntentFilter() { }
        public IntentFilter(string action) { AddAction(action); }
        public List<string> Actions { get; } = new List<string>();
        public void AddAction(string action) => Actions.Add(action);
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public class ContentResolver : Java.Lang.Object { }

    public interface IDialogInterface { }

    public interface ISharedPreferences
    {
        bool GetBoolean(string key, bool defValue);
        int GetInt(string key, int defValue);
        string GetString(string key, string defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutString(string key, string value);
        void Apply();
        bool Commit();
    }

    public class IntentSender
    {
        public class SendIntentException : Java.Lang.Exception { }
    }

    public class Context : Java.Lang.Object
    {
        public const string LocationService = "location";
        public const string ConnectivityService = "connectivity";
        public const string NotificationService = "notification";

        public string PackageName => Android.Phone.PackageName;
        public ContentResolver ContentResolver { get; } = new ContentResolver();
        public PM.PackageManager PackageManager { get; } = new PM.PackageManager();
        public Res.Resources Resources { get; } = new Res.Resources();
        public Java.IO.File CacheDir => new Java.IO.File(System.IO.Path.Combine(Android.Phone.DataDir, "cache"));

        public object GetSystemService(string name)
        {
            // Each call returns a new manager, where Android hands back the same service object
            // for a context.
            switch (name)
            {
                case ConnectivityService: return new Android.Net.ConnectivityManager();
                case LocationService: return new Android.Locations.LocationManager();
                case NotificationService: return new Android.App.NotificationManager();
            }
            return null;
        }

        public virtual void StartActivity(Intent intent) => Android.Phone.StartActivity(intent, this);
        public void StartActivity(Type type) => StartActivity(new Intent(this, type));

        public Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) => Android.Phone.RegisterReceiver(receiver, filter, this);
        public void UnregisterReceiver(BroadcastReceiver receiver) => Android.Phone.UnregisterReceiver(receiver);

        public PM.Permission CheckSelfPermission(string permission) => Android.Phone.CheckPermission(permission);
    }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();
    }
}

namespace Android.Util
{
    public class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels => Android.Phone.WidthPixels;
        public int HeightPixels => Android.Phone.HeightPixels;
        /// <summary>
        /// Fixed at 3, where Android reports the device's density.
        /// </summary>
        public float Density => 3f;
    }
}

namespace Android.OS
{
    public interface IParcelable { }
}

namespace Android.App
{
    using Android.Content;
    using Android.OS;

    public class Application : Context
    {
        public static Context Context { get; set; }
    }

    public enum Result { Canceled = 0, Ok = -1 }

    public class Activity : Context
    {
        public Intent Intent { get; set; }
        public Android.Views.Window Window { get; } = new Android.Views.Window();
        public Android.Views.LayoutInflater LayoutInflater => Android.Views.LayoutInflater.From(this);

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults) { }
        public virtual void OnBackPressed() => Finish();

        public void Finish() => Android.Phone.Finished(this);

        public void StartActivityForResult(Intent intent, int requestCode)
        {
            // Nothing starts: the request is only printed and kept as the one awaited result,
            // replacing any earlier one, where Android launches the intent.
            Android.Phone.Show("activity", $"start for result {requestCode} {intent.Describe()}");
            Android.Phone.WaitingForResult = (this, requestCode);
        }

        public void RequestPermissions(string[] permissions, int requestCode) => Android.Phone.RequestPermissions(this, permissions, requestCode);

        public bool ShouldShowRequestPermissionRationale(string permission) => Android.Phone.Permissions.TryGetValue(permission, out var granted) && !granted;

        // the phone's entry points into the activity's life
        internal void DispatchCreate(Bundle state) { OnCreate(state); OnStart(); }
        internal void DispatchNewIntent(Intent intent) => OnNewIntent(intent);
        internal void DispatchDestroy() { OnStop(); OnDestroy(); }
        internal void DispatchActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
    }
}

namespace Android.Views
{
    using Android.Content;

    public partial class View : Java.Lang.Object
    {
        public View(Context context) { Context = context; }
        public Context Context { get; }
        public bool Focusable { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public ScrollbarStyles ScrollBarStyle { get; set; }
        public OverScrollMode OverScrollMode { get; set; }
        public int Id { get; set; }
        internal readonly List<View> Children = new List<View>();

        public void SetLayerType(LayerType type, Android.Graphics.Paint paint) { }

        public T FindViewById<T>(int id) where T : View
        {
            if (Id == id && this is T self)
                return self;
            foreach (var child in Children)
            {
                var found = child.FindViewById<T>(id);
                if (found != null)
                    return found;
            }
            return null;
        }
    }

    public class ViewGroup : View
    {
        public ViewGroup(Context context) : base(context) { }
        public void AddView(View child) => Children.Add(child);

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;
            /// <summary>
            /// Width and height are dropped, where Android keeps them.
            /// </summary>
            public LayoutParams(int width, int height) { }
        }
    }

    public enum LayerType { None, Software, Hardware }
    public enum ScrollbarStyles { InsideOverlay }
    public enum OverScrollMode { Always, IfContentScrolls, Never }

    [Flags]
    public enum SystemUiFlags { HideNavigation = 2, LayoutHideNavigation = 512 }

    [Flags]
    public enum WindowManagerFlags { ForceNotFullscreen = 2048 }

    /// <summary>
    /// Each setting below is dropped, where Android applies it to the window.
    /// </summary>
    public class Window : Java.Lang.Object
    {
        public void SetStatusBarColor(Android.Graphics.Color color) { }
        public void SetBackgroundDrawableResource(int resource) { }
        public void AddFlags(WindowManagerFlags flags) { }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        /// <summary>
        /// Black and White are both the default value and so equal, where Android's colors differ.
        /// </summary>
        public static Color Black => new Color();
        public static Color White => new Color();
    }

    public class Paint : Java.Lang.Object { }
}

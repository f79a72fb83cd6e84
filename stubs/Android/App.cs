// Stands in for Android's app-level services: package manager, permissions, preferences, settings,
// alerts, toasts, notifications, layout inflation, connectivity, location and the system's other corners the app touches.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;
using System.Xml.Linq;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string PostNotifications = "android.permission.POST_NOTIFICATIONS";
        }
    }

    public static class Resource
    {
        public static class Color
        {
            public const int BackgroundDark = 17170446;
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission { Granted = 0, Denied = -1 }

    [Flags]
    public enum ConfigChanges { Orientation = 128, ScreenSize = 1024 }
    public enum LaunchMode { Multiple, SingleTop, SingleTask, SingleInstance }
    public enum ScreenOrientation { Unspecified = -1, Portrait = 1 }
    [Flags]
    public enum PackageInfoFlags { MetaData = 128 }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        public class NameNotFoundException : Java.Lang.Exception
        {
            public NameNotFoundException(string name) : base(name) { }
        }

        /// <summary>
        /// Flags are ignored, and any other installed package comes back without VersionName, where
        /// Android fills it in.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            if (packageName == Android.Phone.PackageName)
                return new PackageInfo { PackageName = packageName, VersionName = Android.Phone.VersionName };
            if (Android.Phone.Installed.Contains(packageName))
                return new PackageInfo { PackageName = packageName };
            throw new NameNotFoundException(packageName);
        }
    }
}

namespace Android.App
{
    using Android.Content;
    using Android.Content.PM;

    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public bool Exported { get; set; }
        public bool AlwaysRetainTaskState { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ServiceAttribute : Attribute
    {
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
        public string DataHost { get; set; }
        public bool AutoVerify { get; set; }
    }

    public class Service : Context { }

    [Flags]
    public enum PendingIntentFlags { OneShot = 0x40000000, Immutable = 0x4000000 }

    public class PendingIntent : Java.Lang.Object
    {
        public Intent Intent { get; private set; }
        /// <summary>
        /// Context, requestCode and flags are ignored and each call makes a new object, where
        /// Android honours the flags and reuses a matching pending intent.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent { Intent = intent };
    }

    public class DialogClickEventArgs : EventArgs { }

    public class AlertDialog : Java.Lang.Object
    {
        readonly Context context;
        string title = string.Empty, message = string.Empty;
        readonly List<(string Text, EventHandler<DialogClickEventArgs> Handler)> buttons = new List<(string, EventHandler<DialogClickEventArgs>)>();
        Android.Views.View view;
        object shown;

        AlertDialog(Context context) { this.context = context; }

        public void SetTitle(string title) => this.title = title;
        public void SetMessage(string message) => this.message = message;
        public void SetView(Android.Views.View view) => this.view = view;
        /// <summary>
        /// Does nothing, where Android lets a cancelable dialog close on Back or an outside touch.
        /// </summary>
        public void SetCancelable(bool cancelable) { }
        public void SetButton(string text, EventHandler<DialogClickEventArgs> handler) => buttons.Add((text, handler));

        public void Show()
        {
            // A set view's texts replace the message, where Android shows both.
            var texts = view == null ? message : string.Join(" / ", view.Texts());
            Android.Phone.RatingBar = view?.FindAll<Android.Widget.RatingBar>().FirstOrDefault();
            // Positive and negative buttons share one list, and a press runs the first handler
            // with that text; the dialog then stays open, where Android dismisses it.
            shown = Android.Phone.ShowDialog(title, texts, buttons.Select(b => b.Text).ToArray(),
                pressed => buttons.First(b => b.Text == pressed).Handler?.Invoke(this, new DialogClickEventArgs()));
        }

        public void Dismiss()
        {
            Android.Phone.CloseDialog(shown);
            Android.Phone.Show("dialog", "dismissed");
        }

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog dialog;
            public Builder(Context context) { dialog = new AlertDialog(context); }
            public Builder SetCancelable(bool cancelable) => this;
            public Builder SetTitle(string title) { dialog.SetTitle(title); return this; }
            public Builder SetMessage(string message) { dialog.SetMessage(message); return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.SetButton(text, handler); return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.SetButton(text, handler); return this; }
            public AlertDialog Create() => dialog;
        }
    }

    public enum NotificationImportance { Default = 3, High = 4 }
    public enum NotificationVisibility { Public = 1 }

    public class NotificationChannel : Java.Lang.Object
    {
        /// <summary>
        /// Id, name and importance are dropped, where Android keeps them on the channel.
        /// </summary>
        public NotificationChannel(string id, string name, NotificationImportance importance) { }
        public void EnableVibration(bool vibration) { }
        public NotificationVisibility LockscreenVisibility { get; set; }
    }

    public class Notification : Java.Lang.Object
    {
        public string Title, Text, Style;
        public PendingIntent ContentIntent;
    }

    public class NotificationManager : Java.Lang.Object
    {
        public static NotificationManager FromContext(Context context) => new NotificationManager();
        public void CreateNotificationChannel(NotificationChannel channel) { }

        public void Notify(int id, Notification notification)
        {
            if (!Android.Phone.NotificationsOn)
                return;
            Android.Phone.Notification = notification;
            Android.Phone.Show("notification", $"{id} {notification.Title} | {notification.Text}{notification.Style}");
        }
    }
}

namespace Android.Widget
{
    using Android.Content;

    public enum ToastLength { Short, Long }

    public class Toast : Java.Lang.Object
    {
        string text;
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { text = text };
        public void Show() => Android.Phone.Show("toast", text);
    }

    public class TextView : Android.Views.View
    {
        public TextView(Context context) : base(context) { }
        public string Text { get; set; }
    }

    public class RatingBarChangeEventArgs : EventArgs
    {
        public float Rating { get; set; }
    }

    public class RatingBar : Android.Views.View
    {
        public RatingBar(Context context) : base(context) { }
        public bool IsIndicator { get; set; }
        public int Max { get; set; }
        public int NumStars { get; set; }
        public float StepSize { get; set; }
        public float Rating { get; set; }
        public event EventHandler<RatingBarChangeEventArgs> RatingBarChange;

        /// <summary>The user touches a star.</summary>
        public void Rate(float rating)
        {
            // Rating is neither clamped to NumStars nor snapped to StepSize, and IsIndicator does
            // not block it, unlike Android.
            Rating = rating;
            RatingBarChange?.Invoke(this, new RatingBarChangeEventArgs { Rating = rating });
        }
    }

    public class RemoteViews : Java.Lang.Object
    {
        internal readonly List<string> Parts = new List<string>();
        public RemoteViews(string packageName, int layoutId) { }
        public void SetImageViewBitmap(int viewId, Android.Graphics.Bitmap bitmap) => Parts.Add($"image {bitmap}");
        public void SetTextViewText(int viewId, string text) => Parts.Add($"text {text}");
    }
}

namespace Android.Views
{
    using Android.Content;

    public partial class View
    {
        internal IEnumerable<T> FindAll<T>() where T : View
            => (this is T self ? new[] { self } : Enumerable.Empty<T>()).Concat(Children.SelectMany(c => c.FindAll<T>()));

        internal IEnumerable<string> Texts()
            => FindAll<Android.Widget.TextView>().Select(t => t.Text).Concat(FindAll<Android.Widget.RatingBar>().Select(r => $"rating bar of {r.NumStars} stars"));
    }

    public class LayoutInflater : Java.Lang.Object
    {
        readonly Context context;
        LayoutInflater(Context context) { this.context = context; }
        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        /// <summary>Builds Resources/layout/NAME.xml, found by its id in the app's Resource.Layout.</summary>
        public View Inflate(int resource, ViewGroup root)
        {
            var name = Android.Phone.ResourceName("Layout", resource);
            using (var stream = Android.Phone.App.GetManifestResourceStream("layout/" + name + ".xml"))
                return Build(XElement.Load(stream));
        }

        /// <summary>
        /// Tags other than TextView and RatingBar become plain ViewGroups, and only text and id are
        /// read; Inflate never attaches to root, where Android returns root with the view added.
        /// </summary>
        View Build(XElement element)
        {
            XNamespace android = "http://schemas.android.com/apk/res/android";
            View view;
            switch (element.Name.LocalName)
            {
                case "TextView": view = new Android.Widget.TextView(context) { Text = (string)element.Attribute(android + "text") }; break;
                case "RatingBar": view = new Android.Widget.RatingBar(context); break;
                default: view = new ViewGroup(context); break;
            }
            var id = (string)element.Attribute(android + "id");
            if (id != null)
                view.Id = Android.Phone.ResourceId("Id", id.Substring(id.IndexOf('/') + 1));
            foreach (var child in element.Elements())
                view.Children.Add(Build(child));
            return view;
        }
    }
}

namespace Android.Preferences
{
    using Android.Content;

    public static class PreferenceManager
    {
        public static ISharedPreferences GetDefaultSharedPreferences(Context context) => new Preferences();

        /// <summary>The app's preferences, kept in a file in the app's data folder.</summary>
        class Preferences : ISharedPreferences, ISharedPreferencesEditor
        {
            static string FilePath => Path.Combine(Android.Phone.DataDir, "shared_prefs.json");
            /// <summary>
            /// Each GetDefaultSharedPreferences call reads the file into a new object, and puts
            /// land in the dictionary the getters read, so they show before Commit; Android shares
            /// one instance and shows edits only after Commit or Apply.
            /// </summary>
            readonly Dictionary<string, JsonElement> values = File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                : new Dictionary<string, JsonElement>();

            public bool GetBoolean(string key, bool defValue) => values.TryGetValue(key, out var v) ? v.GetBoolean() : defValue;
            public int GetInt(string key, int defValue) => values.TryGetValue(key, out var v) ? v.GetInt32() : defValue;
            public string GetString(string key, string defValue) => values.TryGetValue(key, out var v) ? v.GetString() : defValue;
            public ISharedPreferencesEditor Edit() => this;
            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);
            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);

            ISharedPreferencesEditor Put(object key, object value)
            {
                values[(string)key] = JsonSerializer.SerializeToElement(value);
                return this;
            }

            public void Apply() => Commit();

            public bool Commit()
            {
                var saved = File.Exists(FilePath)
                    ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                    : new Dictionary<string, JsonElement>();
                foreach (var value in values)
                    saved[value.Key] = value.Value;
                File.WriteAllText(FilePath, JsonSerializer.Serialize(saved));
                return true;
            }
        }
    }
}

namespace Android.Provider
{
    using Android.Content;

    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";
            public static string GetString(ContentResolver resolver, string name) => name == AndroidId ? Android.Phone.DeviceId : null;
        }
    }

    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ExtraOutput = "output";
    }
}

namespace Android.OS
{
    public static class Environment
    {
        public const string DirectoryPictures = "Pictures";
        public static Java.IO.File GetExternalStoragePublicDirectory(string type) => new Java.IO.File(Path.Combine(Android.Phone.DataDir, "storage", type));
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public static readonly string Separator = "/";
        public File(string path) { Path = path; }
        public File(File parent, string child) { Path = System.IO.Path.Combine(parent.Path, child); }
        public string Path { get; }
        public bool Exists() => System.IO.File.Exists(Path) || Directory.Exists(Path);
        public bool Mkdirs() => Directory.CreateDirectory(Path).Exists;
        public override string ToString() => Path;
    }

    public class IOException : Java.Lang.Exception
    {
        public IOException(string message) : base(message) { }
    }
}

namespace Java.Net
{
    public class URL : Java.Lang.Object
    {
        readonly string spec;
        public URL(string spec) { this.spec = spec; }

        public Stream OpenStream()
        {
            using (var http = new HttpClient())
            {
                var response = http.GetAsync(spec).GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode)
                    throw new Java.IO.IOException($"{spec}: {(int)response.StatusCode}");
                return new MemoryStream(response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult());
            }
        }
    }
}

namespace Java.Math
{
    public class BigDecimal : Java.Lang.Object
    {
        double value;
        public static BigDecimal ValueOf(double value) => new BigDecimal { value = value };
        /// <summary>
        /// A whole value prints with no decimal point, "2" for 2.0, where Java's
        /// BigDecimal.valueOf(2.0) prints "2.0".
        /// </summary>
        public override string ToString() => value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }
}

namespace Java.Util
{
    public class Currency : Java.Lang.Object
    {
        string code;
        public static Currency GetInstance(string code) => new Currency { code = code };
        public override string ToString() => code;
    }
}

namespace Android.Graphics
{
    public class Rect : Java.Lang.Object { }

    public class Bitmap : Java.Lang.Object
    {
        internal byte[] Bytes;
        public override string ToString() => $"({Bytes.Length} bytes)";
    }

    public static class BitmapFactory
    {
        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }
        }

        /// <summary>Reads the stream; gives a bitmap for PNG, JPEG, GIF or WebP data, else null, as Android does for data it can't decode.</summary>
        public static Bitmap DecodeStream(Stream stream, Rect outPadding, Options options)
        {
            // Options are ignored, so InJustDecodeBounds still returns a full bitmap, where
            // Android returns null and reports only the size.
            var memory = new MemoryStream();
            stream.CopyTo(memory);
            var bytes = memory.ToArray();
            bool Starts(params byte[] magic) => bytes.Length >= magic.Length && bytes.Take(magic.Length).SequenceEqual(magic);
            if (Starts(0x89, 0x50, 0x4E, 0x47) || Starts(0xFF, 0xD8, 0xFF) || Starts(0x47, 0x49, 0x46) || Starts(0x52, 0x49, 0x46, 0x46))
                return new Bitmap { Bytes = bytes };
            return null;
        }
    }
}

namespace Android.Media
{
    public enum RingtoneType { Notification = 2 }

    public static class RingtoneManager
    {
        public static Android.Net.Uri GetDefaultUri(RingtoneType type) => Android.Net.Uri.Parse("content://settings/system/notification_sound");
    }
}

namespace Android.Net
{
    public class NetworkInfo : Java.Lang.Object
    {
        public bool IsConnected => Android.Phone.NetworkOn;
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        public const string ConnectivityAction = "android.net.conn.CONNECTIVITY_CHANGE";
        public NetworkInfo ActiveNetworkInfo => Android.Phone.NetworkOn ? new NetworkInfo() : null;
    }
}

namespace Android.Net.Wifi { internal static class Namespace { } }
namespace Android.Telephony { internal static class Namespace { } }
namespace Android.Telephony.Gsm { internal static class Namespace { } }
namespace Android.Views.InputMethods { internal static class Namespace { } }

namespace Android.Locations
{
    using Android.OS;

    public enum Availability { OutOfService, TemporarilyUnavailable, Available }

    public class Location : Java.Lang.Object { }

    public interface ILocationListener
    {
        void OnLocationChanged(Location location);
        void OnProviderDisabled(string provider);
        void OnProviderEnabled(string provider);
        void OnStatusChanged(string provider, Availability status, Bundle extras);
    }

    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        public const string NetworkProvider = "network";
        readonly List<ILocationListener> listeners = new List<ILocationListener>();

        public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener)
        {
            // The listener is only recorded and never called, and GetSystemService makes a new
            // manager each call, so RemoveUpdates on another one finds nothing; Android shares one
            // manager and delivers locations.
            listeners.Add(listener);
            Android.Phone.Show("location", "updates requested from " + provider);
        }

        public void RemoveUpdates(ILocationListener listener)
        {
            if (listeners.RemoveAll(l => l == listener) > 0)
                Android.Phone.Show("location", "updates removed");
        }
        public bool IsProviderEnabled(string provider) => Android.Phone.LocationOn;
    }
}

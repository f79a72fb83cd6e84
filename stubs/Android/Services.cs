// Stands in for Google Play services (tasks, location settings, API client), Firebase (app, analytics,
// Crashlytics, dynamic links, messaging), AndroidX (compat helpers, notifications, custom tabs) and the Facebook SDK's app events.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;

namespace Android.Gms.Tasks
{
    public interface IOnSuccessListener
    {
        void OnSuccess(Java.Lang.Object result);
    }

    public interface IOnFailureListener
    {
        void OnFailure(Java.Lang.Exception e);
    }

    /// <summary>A finished result whose listeners run later on the main thread, as Play services runs them.</summary>
    public class Task : Java.Lang.Object
    {
        readonly Java.Lang.Object result;
        readonly Java.Lang.Exception error;
        internal Task(Java.Lang.Object result, Java.Lang.Exception error = null) { this.result = result; this.error = error; }

        /// <summary>
        /// The activity is ignored; Play services removes an activity-scoped listener when that
        /// activity stops.
        /// </summary>
        public Task AddOnSuccessListener(Activity activity, IOnSuccessListener listener)
        {
            if (error == null)
                Android.Phone.Post(() => listener.OnSuccess(result));
            return this;
        }

        public Task AddOnFailureListener(Activity activity, IOnFailureListener listener)
        {
            if (error != null)
                Android.Phone.Post(() => listener.OnFailure(error));
            return this;
        }
    }
}

namespace Android.Gms.Common
{
    public class ConnectionResult : Java.Lang.Object { }
}

namespace Android.Gms.Common.Apis
{
    public static class CommonStatusCodes
    {
        public const int Success = 0;
        public const int ResolutionRequired = 6;
    }

    public class Api : Java.Lang.Object { }

    public class Status : Java.Lang.Object
    {
        public int StatusCode { get; internal set; }
        public void StartResolutionForResult(Activity activity, int requestCode)
            => Android.Phone.ShowDialog("Turn on device location", $"request {requestCode}", new[] { "OK", "No thanks" }, pressed =>
            {
                Android.Phone.LocationOn |= pressed == "OK";
                activity.DispatchActivityResult(requestCode, pressed == "OK" ? Result.Ok : Result.Canceled, new Intent());
            });
    }

    public class GoogleApiClient : Java.Lang.Object
    {
        public interface IConnectionCallbacks
        {
            void OnConnected(Bundle connectionHint);
            void OnConnectionSuspended(int cause);
        }

        public interface IOnConnectionFailedListener
        {
            void OnConnectionFailed(ConnectionResult result);
        }

        /// <summary>
        /// Does nothing, so no connection callback is ever called; the real client reports
        /// OnConnected or OnConnectionFailed.
        /// </summary>
        public void Connect() { }
        public void Disconnect() { }

        public class Builder : Java.Lang.Object
        {
            public Builder(Context context) { }
            public Builder AddApi(Api api) => this;
            public GoogleApiClient Build() => new GoogleApiClient();
        }
    }
}

namespace Android.Gms.Location
{
    using Android.Gms.Common.Apis;

    public interface ILocationListener
    {
        void OnLocationChanged(Android.Locations.Location location);
    }

    public static class LocationSettingsStatusCodes
    {
        public const int SettingsChangeUnavailable = 8502;
    }

    public class LocationRequest : Java.Lang.Object
    {
        public const int PriorityHighAccuracy = 100;
        public static LocationRequest Create() => new LocationRequest();
        /// <summary>
        /// The priority and both intervals are ignored here, where the real request keeps them.
        /// </summary>
        public LocationRequest SetPriority(int priority) => this;
        public LocationRequest SetInterval(long millis) => this;
        public LocationRequest SetFastestInterval(long millis) => this;
    }

    public class LocationSettingsRequest : Java.Lang.Object
    {
        public class Builder : Java.Lang.Object
        {
            public Builder AddLocationRequest(LocationRequest request) => this;
            public Builder SetAlwaysShow(bool show) => this;
            public LocationSettingsRequest Build() => new LocationSettingsRequest();
        }
    }

    public class LocationSettingsResult : Java.Lang.Object
    {
        public Status Status { get; internal set; }
    }

    public class SettingsApi
    {
        /// <summary>Answers from the phone's location setting, later on the main thread.</summary>
        public Task<LocationSettingsResult> CheckLocationSettingsAsync(GoogleApiClient client, LocationSettingsRequest request)
        {
            var answer = new TaskCompletionSource<LocationSettingsResult>();
            var code = Android.Phone.LocationOn ? CommonStatusCodes.Success : CommonStatusCodes.ResolutionRequired;
            Android.Phone.Post(() => answer.SetResult(new LocationSettingsResult { Status = new Status { StatusCode = code } }));
            return answer.Task;
        }
    }

    public static class LocationServices
    {
        public static Api Api { get; } = new Api();
        public static SettingsApi SettingsApi { get; } = new SettingsApi();
    }
}

namespace Firebase
{
    public class FirebaseApp : Java.Lang.Object
    {
        public static FirebaseApp InitializeApp(Context context) => new FirebaseApp();
    }
}

namespace Firebase.Analytics
{
    public class FirebaseAnalytics : Java.Lang.Object
    {
        public static FirebaseAnalytics GetInstance(Context context) => new FirebaseAnalytics();
        public void LogEvent(string name, Bundle parameters) => Android.Phone.Show("analytics", $"{name} {parameters}".Trim());
    }
}

namespace Firebase.Crashlytics
{
    public class FirebaseCrashlytics : Java.Lang.Object
    {
        public static FirebaseCrashlytics Instance { get; } = new FirebaseCrashlytics();
        /// <summary>
        /// Shows only the first line of the message; Crashlytics keeps the whole message.
        /// </summary>
        public void Log(string message) => Android.Phone.Show("crashlytics", message.Split('\n')[0].Trim());
    }
}

namespace Firebase.DynamicLinks
{
    public class PendingDynamicLinkData : Java.Lang.Object
    {
        public Android.Net.Uri Link { get; internal set; }
    }

    public class FirebaseDynamicLinks : Java.Lang.Object
    {
        public static FirebaseDynamicLinks Instance { get; } = new FirebaseDynamicLinks();

        /// <summary>Resolves the intent's link by its "link" query parameter; without one there is no link data.</summary>
        public Android.Gms.Tasks.Task GetDynamicLink(Intent intent)
        {
            var link = intent?.Data?.GetQueryParameter("link");
            return new Android.Gms.Tasks.Task(link == null ? null : new PendingDynamicLinkData { Link = Android.Net.Uri.Parse(link) });
        }
    }
}

namespace Firebase.Messaging
{
    public class RemoteMessage : Java.Lang.Object
    {
        public RemoteMessage(IDictionary<string, string> data) { Data = data; }
        public IDictionary<string, string> Data { get; }
    }

    public class FirebaseMessagingService : Service
    {
        public virtual void OnNewToken(string token) { }
        public virtual void OnMessageReceived(RemoteMessage message) { }
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static int CheckSelfPermission(Context context, string permission) => (int)context.CheckSelfPermission(permission);
    }
}

namespace AndroidX.Core.App
{
    using Android.Graphics;
    using Android.Widget;

    public static class ActivityCompat
    {
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode) => activity.RequestPermissions(permissions, requestCode);
        public static bool ShouldShowRequestPermissionRationale(Activity activity, string permission) => activity.ShouldShowRequestPermissionRationale(permission);
    }

    public class NotificationManagerCompat : Java.Lang.Object
    {
        public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat();
        public bool AreNotificationsEnabled() => Android.Phone.NotificationsOn;
    }

    public static class NotificationCompat
    {
        public abstract class Style : Java.Lang.Object
        {
            internal abstract string Describe();
        }

        public class BigTextStyle : Style
        {
            string text;
            public BigTextStyle BigText(string text) { this.text = text; return this; }
            internal override string Describe() => " | big text: " + text;
        }

        public class Builder : Java.Lang.Object
        {
            readonly Notification notification = new Notification();
            Bitmap largeIcon;
            RemoteViews bigView;
            Style style;

            public Builder(Context context) { }
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetContentTitle(string title) { notification.Title = title; return this; }
            public Builder SetContentText(string text) { notification.Text = text; return this; }
            public Builder SetAutoCancel(bool autoCancel) => this;
            public Builder SetSound(Android.Net.Uri sound) => this;
            public Builder SetContentIntent(PendingIntent intent) { notification.ContentIntent = intent; return this; }
            public Builder SetChannelId(string channelId) => this;
            public Builder SetLargeIcon(Bitmap icon) { largeIcon = icon; return this; }
            public Builder SetCustomBigContentView(RemoteViews view) { bigView = view; return this; }
            public Builder SetStyle(Style style) { this.style = style; return this; }

            /// <summary>
            /// Each Build returns the same Notification object, and the small icon, auto cancel,
            /// sound and channel are never kept.
            /// </summary>
            public Notification Build()
            {
                notification.Style = (largeIcon == null ? "" : " | large icon " + largeIcon)
                    + (bigView == null ? "" : " | big view: " + string.Join(", ", bigView.Parts))
                    + style?.Describe();
                return notification;
            }
        }
    }
}

namespace AndroidX.Browser.CustomTabs
{
    public class CustomTabsActivityManager : Java.Lang.Object { }

    public class CustomTabsIntent : Java.Lang.Object
    {
        public void LaunchUrl(Context context, Android.Net.Uri url) => Android.Phone.Show("activity", "start custom tab " + url);

        public class Builder : Java.Lang.Object
        {
            public CustomTabsIntent Build() => new CustomTabsIntent();
        }
    }
}

namespace Xamarin.Facebook.AppEvents
{
    public static class AppEventsConstants
    {
        public const string EventNameAddedToCart = "fb_mobile_add_to_cart";
        public const string EventParamContent = "fb_content";
        public const string EventParamContentId = "fb_content_id";
        public const string EventParamContentType = "fb_content_type";
        public const string EventParamCurrency = "fb_currency";
    }

    public class AppEventsLogger : Java.Lang.Object
    {
        public static AppEventsLogger NewLogger(Context context) => new AppEventsLogger();
        public void LogEvent(string name, double valueToSum, Bundle parameters) => Android.Phone.Show("facebook", $"{name} {valueToSum} {parameters}");
        public void LogPurchase(Java.Math.BigDecimal amount, Java.Util.Currency currency) => Android.Phone.Show("facebook", $"purchase {amount} {currency}");
    }
}

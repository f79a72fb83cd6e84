// Stands in for the phone's system side: it boots the app, starts its activities and services the way
// Android does, and takes the user's input (the commands of stubs/Device call these).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;

namespace Android
{
    public static partial class Phone
    {
        public static Assembly App { get; private set; }
        public static string VersionName { get; private set; }
        public static Activity Activity { get; private set; }
        public static Android.Webkit.WebView WebView;
        public static Android.Widget.RatingBar RatingBar;
        public static Notification Notification;

        /// <summary>Installs the app: reads its manifest and gives it its application context.</summary>
        public static void Boot(Assembly app)
        {
            App = app;
            using (var stream = app.GetManifestResourceStream("AndroidManifest.xml"))
            {
                var manifest = XElement.Load(stream);
                XNamespace android = "http://schemas.android.com/apk/res/android";
                PackageName = (string)manifest.Attribute("package");
                VersionName = (string)manifest.Attribute(android + "versionName");
            }
            Android.App.Application.Context = new Android.App.Application();
            // the app's own files folder, where .NET's Personal folder points
            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(DataDir, "Documents"));
        }

        static IEnumerable<Type> Types(Type baseType) => App.GetTypes().Where(t => baseType.IsAssignableFrom(t) && !t.IsAbstract);

        public static string ResourceName(string kind, int id)
            => App.GetTypes().First(t => t.FullName.EndsWith(".Resource+" + kind)).GetFields().First(f => (int)f.GetValue(null) == id).Name;

        public static int ResourceId(string kind, string name)
            => (int)App.GetTypes().First(t => t.FullName.EndsWith(".Resource+" + kind)).GetField(name).GetValue(null);

        /// <summary>The launcher icon, or a VIEW intent with that data and extras.</summary>
        public static void Launch(string uri, IDictionary<string, string> extras)
        {
            var launcher = Types(typeof(Activity)).First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var intent = uri == null ? new Intent("android.intent.action.MAIN") : new Intent(Intent.ActionView, Android.Net.Uri.Parse(uri));
            intent.Component = launcher;
            foreach (var extra in extras)
                intent.PutExtra(extra.Key, extra.Value);
            StartActivity(intent, Android.App.Application.Context);
        }

        /// <summary>Starts the app's splash activity.</summary>
        public static void Splash()
            => StartActivity(new Intent { Component = Types(typeof(Activity)).First(t => t.GetCustomAttribute<ActivityAttribute>()?.Theme?.Contains("Splash") == true) }, Android.App.Application.Context);

        static readonly List<Activity> activities = new List<Activity>();

        public static void StartActivity(Intent intent, Context from)
        {
            if (intent.Component == null || !typeof(Activity).IsAssignableFrom(intent.Component))
            {
                Show("activity", "start " + intent.Describe());
                return;
            }
            Open(intent);
            if ((from as Activity)?.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
                ((Activity)from).Finish();
        }

        static void Open(Intent intent)
        {
            var running = activities.LastOrDefault(a => a.GetType() == intent.Component);
            // Only SingleInstance reuses a running activity in this stub; Android also delivers a
            // new intent to a running SingleTask activity, and to a SingleTop one on top.
            if (running != null && intent.Component.GetCustomAttribute<ActivityAttribute>()?.LaunchMode == Android.Content.PM.LaunchMode.SingleInstance)
            {
                Show("activity", "new intent " + intent.Describe());
                Activity = running;
                running.Intent = intent;
                running.DispatchNewIntent(intent);
                return;
            }
            Show("activity", "create " + intent.Describe());
            var activity = (Activity)System.Activator.CreateInstance(intent.Component);
            activity.Intent = intent;
            activities.Add(activity);
            Activity = activity;
            activity.DispatchCreate(null);
        }

        public static void Finished(Activity activity)
        {
            Show("activity", "finish " + activity.GetType().Name);
            activities.Remove(activity);
            activity.DispatchDestroy();
            Activity = activities.LastOrDefault();
            if (Activity == null)
                Show("app", "closed");
        }

        public static void CloseApp()
        {
            activities.Clear();
            Activity = null;
            Show("app", "closed");
        }

        public static void Back()
        {
            if (Activity == null)
                Show("app", "not running");
            else
                Activity.OnBackPressed();
        }

        public static void SetNetwork(bool on)
        {
            NetworkOn = on;
            // Receivers get the broadcast at once on the calling thread; Android delivers it later
            // on the main thread.
            foreach (var r in receivers.Where(r => r.Filter.Actions.Contains(Android.Net.ConnectivityManager.ConnectivityAction)).ToList())
                r.Receiver.OnReceive(r.Context, new Intent(Android.Net.ConnectivityManager.ConnectivityAction));
        }

        /// <summary>The user answers a permission: every request waiting on it gets its answer.</summary>
        public static void AnswerPermission(string name, bool grant)
        {
            Permissions[name] = grant;
            foreach (var request in permissionRequests.Where(r => r.Names.Contains(name)).ToList())
            {
                permissionRequests.Remove(request);
                request.Answered(request.Names.Select(n => Permissions.TryGetValue(n, out var g) && g).ToArray());
            }
        }

        static IEnumerable<Firebase.Messaging.FirebaseMessagingService> MessagingServices()
            => Types(typeof(Firebase.Messaging.FirebaseMessagingService))
                .Where(t => t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains("com.google.firebase.MESSAGING_EVENT")))
                .Select(t => (Firebase.Messaging.FirebaseMessagingService)System.Activator.CreateInstance(t));

        public static void NewFcmToken(string token)
        {
            foreach (var service in MessagingServices())
                service.OnNewToken(token);
        }

        public static void FcmMessage(IDictionary<string, string> data)
        {
            foreach (var service in MessagingServices())
                service.OnMessageReceived(new Firebase.Messaging.RemoteMessage(data));
        }

        public static void OpenNotification()
        {
            if (Notification?.ContentIntent == null)
                Show("notification", "none to open");
            else
                StartActivity(Notification.ContentIntent.Intent, Android.App.Application.Context);
        }

        public static (Activity Activity, int RequestCode)? WaitingForResult;

        /// <summary>The activity the app started for a result answers: Ok with that data, or Canceled.</summary>
        public static void AnswerActivityResult(Result result, Intent data)
        {
            if (WaitingForResult is not (var activity, var requestCode))
            {
                Show("activity", "none is waiting for a result");
                return;
            }
            WaitingForResult = null;
            activity.DispatchActivityResult(requestCode, result, data);
        }

        public static void Rate(float stars)
        {
            if (RatingBar == null)
                Show("dialog", "no rating bar on screen");
            else
                RatingBar.Rate(stars);
        }

        /// <summary>The page on screen calls invokeCSharpAction(json).</summary>
        public static void PageCalls(string json)
        {
            if (WebView == null || !WebView.CallPageFunction(json))
                Show("webview", "invokeCSharpAction is not defined");
        }
    }
}

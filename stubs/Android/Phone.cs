// Stands in for the phone itself: its main thread and message loop, what its screen and system
// show (one printed line each), and the user's settings that the system answers from.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Android
{
    public static partial class Phone
    {
        public static string DeviceId = "5f2b9c1e7a3d4e60";
        public static int SdkInt = 33;
        public static int WidthPixels = 1080, HeightPixels = 2340;
        public static bool NetworkOn = true, NotificationsOn = true, LocationOn = true;
        public static readonly HashSet<string> Installed = new HashSet<string>();
        // permission name -> granted; a name that is absent was never answered
        public static readonly Dictionary<string, bool> Permissions = new Dictionary<string, bool>();
        public static TextWriter Out = Console.Out;

        // set by the Forms platform: taps an x:Name on screen, and lists the visible elements
        public static Func<string, bool> Tap;
        public static Func<IEnumerable<string>> Screen;

        public static void Show(string kind, string text)
        {
            lock (Out) { Out.WriteLine($"[{kind}] {text}"); Out.Flush(); }
        }

        // ---- the main thread ----
        static readonly Queue<Action> queue = new Queue<Action>();
        static Thread main;
        static int requestsInFlight;
        static volatile bool answerArrived;
        const int QuietMs = 250;

        public static bool OnMainThread => Thread.CurrentThread == main;

        /// <summary>Makes the calling thread the phone's main thread.</summary>
        public static void StartMainThread()
        {
            main = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(new MainContext());
            DiagnosticListener.AllListeners.Subscribe(new HttpWatch());
        }

        public static void Post(Action action)
        {
            lock (queue) { queue.Enqueue(action); Monitor.PulseAll(queue); }
        }

        /// <summary>Runs queued work until the loop is idle: nothing queued, no async work pending, and a short quiet spell.</summary>
        public static void RunUntilIdle()
        {
            while (true)
            {
                Action next;
                lock (queue)
                {
                    while (queue.Count == 0)
                    {
                        var timeout = Volatile.Read(ref requestsInFlight) > 0 ? 30000 : answerArrived ? 2000 : QuietMs;
                        if (!Monitor.Wait(queue, timeout) && queue.Count == 0 && Volatile.Read(ref requestsInFlight) == 0)
                            return;
                    }
                    next = queue.Dequeue();
                    answerArrived = false;
                }
                try { next(); }
                catch (Exception e) { Show("crash", e.ToString()); }
            }
        }

        class MainContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => Phone.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state)
            {
                if (OnMainThread) { d(state); return; }
                using (var done = new ManualResetEventSlim())
                {
                    Phone.Post(() => { try { d(state); } finally { done.Set(); } });
                    done.Wait();
                }
            }
            public override SynchronizationContext CreateCopy() => this;
        }

        // counts the HTTP requests under way, so that the loop waits for them and for the app's code that reads their answers
        class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
        {
            public void OnNext(DiagnosticListener listener)
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                    listener.Subscribe(this);
            }

            public void OnNext(KeyValuePair<string, object> e)
            {
                if (e.Key == "System.Net.Http.HttpRequestOut.Start")
                    Interlocked.Increment(ref requestsInFlight);
                else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
                {
                    answerArrived = true;
                    Interlocked.Decrement(ref requestsInFlight);
                    lock (queue) Monitor.PulseAll(queue);
                }
            }

            public void OnCompleted() { }
            public void OnError(Exception error) { }
        }

        // ---- the system: activities, receivers, permissions ----
        public static string PackageName = "com.welvanix.syvitor";
        public static string DataDir => Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);

        /// <summary>
        /// Android's RegisterReceiver gives back the newest matching sticky broadcast, if any; this
        /// stub always returns null and sends the receiver nothing until SetNetwork.
        /// </summary>
        static readonly List<(Android.Content.BroadcastReceiver Receiver, Android.Content.IntentFilter Filter, Android.Content.Context Context)> receivers
            = new List<(Android.Content.BroadcastReceiver, Android.Content.IntentFilter, Android.Content.Context)>();

        public static Android.Content.Intent RegisterReceiver(Android.Content.BroadcastReceiver receiver, Android.Content.IntentFilter filter, Android.Content.Context context)
        {
            receivers.Add((receiver, filter, context));
            return null;
        }

        public static void UnregisterReceiver(Android.Content.BroadcastReceiver receiver) => receivers.RemoveAll(r => r.Receiver == receiver);

        public static Android.Content.PM.Permission CheckPermission(string permission)
            => Permissions.TryGetValue(permission, out var granted) && granted ? Android.Content.PM.Permission.Granted : Android.Content.PM.Permission.Denied;

        class PermissionRequest { public string[] Names; public Action<bool[]> Answered; }
        static readonly List<PermissionRequest> permissionRequests = new List<PermissionRequest>();

        /// <summary>Asks the user; the answer comes when the user grants or denies one of them.</summary>
        public static void RequestPermissions(string[] permissions, Action<bool[]> answered)
        {
            Show("permission", "request " + string.Join(", ", permissions));
            permissionRequests.Add(new PermissionRequest { Names = permissions, Answered = answered });
        }

        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode)
            => RequestPermissions(permissions, granted => activity.OnRequestPermissionsResult(requestCode, permissions,
                Array.ConvertAll(granted, g => g ? Android.Content.PM.Permission.Granted : Android.Content.PM.Permission.Denied)));


        // ---- dialogs: shown until the user presses one of their buttons ----
        class Dialog { public string[] Buttons; public Action<string> Pressed; }
        static readonly List<Dialog> dialogs = new List<Dialog>();

        public static object ShowDialog(string title, string message, string[] buttons, Action<string> pressed)
        {
            var dialog = new Dialog { Buttons = buttons, Pressed = pressed };
            dialogs.Add(dialog);
            Show("dialog", $"{title} | {message} | {string.Join(", ", buttons)}");
            return dialog;
        }

        public static void CloseDialog(object dialog) => dialogs.Remove((Dialog)dialog);

        /// <summary>Presses the button of that text on the newest open dialog that has it.</summary>
        public static bool PressDialogButton(string button)
        {
            var dialog = dialogs.FindLast(d => Array.IndexOf(d.Buttons, button) >= 0);
            if (dialog == null)
                return false;
            dialogs.Remove(dialog);
            Show("dialog", $"closed by {button}");
            dialog.Pressed?.Invoke(button);
            return true;
        }
    }
}

/*
 * Receives Firebase Cloud Messaging events and turns data messages into local Android
 * notifications; it also holds listeners for dynamic-link lookup results. A new registration token
 * is stored on the shared App object, saved locally and uploaded in the background. An incoming
 * message copies each recognised data key into the shared App.NotificationData object.
 * SendNotification then reads that object back to download optional images, build a tap intent for
 * MainActivity and post the notification. NotificationData is only overwritten key by key, so a
 * key missing from a message keeps the value from an earlier message.
 */
using Android.App;
using Android.Content;
using Android.Gms.Tasks;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Util;
using Android.Widget;
using AndroidX.Core.App;
using Firebase.DynamicLinks;
using Firebase.Messaging;
using SyviTor;
using SyviTor.CommonHelper;
using SyviTor.Utilities;
using Java.Net;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using AndroidApp = Android.App.Application;

namespace SyviTor.Droid
{
    /// <summary>
    /// Success callback for a pending dynamic-link lookup. It publishes the link URI as a string on
    /// the OpenDynamicLinkRedirectUrl message so shared code can navigate to it. A result with no
    /// link data, or no link, is ignored.
    /// </summary>
    internal class AndroidActionSuccessListener : Java.Lang.Object, IOnSuccessListener
    {
        public void OnSuccess(Java.Lang.Object result)
        {
            PendingDynamicLinkData data = result as PendingDynamicLinkData;
            Android.Net.Uri deepLink = null;
            if (data != null)
            {
                deepLink = data.Link;
                if (deepLink != null)
                {
                    MessagingCenter.Send<string>(deepLink.ToString(), "OpenDynamicLinkRedirectUrl");
                }
            }
        }
    }
    /// <summary>
    /// Failure callback for the same lookup; the error is dropped without logging or messaging.
    /// </summary>
    internal class AndroidActionFailureListener : Java.Lang.Object, IOnFailureListener
    {
        public void OnFailure(Java.Lang.Exception e)
        {
        }
    }

    [Service(Exported = true)]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class FirebaseMsgingTokenReceiver : FirebaseMessagingService
    {
        const string TAG = "FirebaseMsgService";
        // Divisor used by getImageFactor, so a screen density of 3 gives a factor of 1.
        const float DEVICE_STANDARD_DENSITY = 3f;
        // Hold the last image URLs read from a message and persist across messages;
        // SendNotification reads only the NotificationData copies.
        string imgUrl;
        String largeImgUrl, url;
        // Reassigned on every SendNotification call.
        NotificationCompat.Builder notificationBuilder;
        // Runs whenever Firebase issues a new registration token.
        public override void OnNewToken(string token)
        {
            // The upload runs on a thread-pool task and is not awaited, so the local save below
            // runs at once and upload errors never reach this catch.
            var _ = System.Threading.Tasks.Task.Run(async () =>
            {
                await SendRegistrationToServer(token);
            });
            try
            {
                // Stored on App so shared code can read the current token, then persisted through
                // the shared utility.
                App.FireBaseIdValue = token;
                if (App.FireBaseIdValue != null)
                {
                    SyviTor.Utilities.Utility.SaveFireBaseDetails(App.FireBaseIdValue);
                }
            }
            catch (Exception ex)
            {
                SyviTor.Utilities.Utility.LogErrorDetails(ex);
            }

        }
        // Posts the token through the shared menu manager.
        async System.Threading.Tasks.Task SendRegistrationToServer(string token)
        {
            await DependencyProvider.Instance.GetMenuManager.SendTokenDataToService(token);
        }
        // Handles data messages delivered to this service.
        public override void OnMessageReceived(RemoteMessage message)
        {
            try
            {
                // If the message or its data map is null, every copy is skipped, but
                // SendNotification still runs with whatever NotificationData already holds.
                if (message != null && message.Data != null && message.Data.ContainsKey(Constants.Title))
                    App.NotificationData.Title = message.Data[Constants.Title];
                if (message != null && message.Data != null && message.Data.ContainsKey(Constants.Body))
                    App.NotificationData.MessageBody = message.Data[Constants.Body];
                if (message != null && message.Data != null && message.Data.ContainsKey(Constants.PnType))
                    App.NotificationData.Type = message.Data[Constants.PnType];
                if (message != null && message.Data != null && message.Data.ContainsKey(Constants.ReturnUrl))
                    App.NotificationData.ReturnUrl = message.Data[Constants.ReturnUrl];
                if (message != null && message.Data != null && message.Data.ContainsKey(Constants.MulticastId))
                    App.NotificationData.MulticastId = message.Data[Constants.MulticastId];
                if (message != null && message.Data != null && message.Data.ContainsKey(Constants.ImageURL))
                {
                    // Copied into both the field and NotificationData; only the NotificationData
                    // copy is read when the notification is built.
                    imgUrl = message.Data[Constants.ImageURL];
                    App.NotificationData.ImageUrl = imgUrl;
                }
                if (message != null && message.Data != null && message.Data.ContainsKey(Constants.LargeImageURL))
                {
                    largeImgUrl = message.Data[Constants.LargeImageURL];
                    App.NotificationData.LargeImageUrl = largeImgUrl;
                }
                SendNotification();
            }
            catch (Exception ex)
            {
                SyviTor.Utilities.Utility.LogErrorDetails(ex);
            }
        }
        // Builds and posts one notification from App.NotificationData.
        private void SendNotification()
        {
            // Tapping the notification opens MainActivity, carrying the push type, return URL and
            // multicast id as extras.
            Intent intent = new Intent(this, typeof(MainActivity));
            Bitmap ImageBitmap = null, bitmap = null;
            try
            {
                // Both images are downloaded only when ImageUrl is set: the first becomes the
                // large icon and the second fills the expanded custom view. A download or decode
                // error can leave one or both bitmaps null, and each null bitmap falls back to the
                // plain layout below.
                if (!string.IsNullOrEmpty(App.NotificationData.ImageUrl))
                {
                    BitmapFactory.Options options = new BitmapFactory.Options();
                    options.InJustDecodeBounds = false;
                    // These streams are read synchronously over the network inside this call.
                    using (var imageStream = new URL(App.NotificationData.ImageUrl).OpenStream())
                        bitmap = BitmapFactory.DecodeStream(imageStream, null, options);
                    using (var largeImageStream = new URL(App.NotificationData.LargeImageUrl).OpenStream())
                        ImageBitmap = BitmapFactory.DecodeStream(largeImageStream, null, options);
                }
                else
                {
                    bitmap = null;
                    ImageBitmap = null;
                }
            }
            catch (Exception)
            {

            }
            intent.PutExtra(Constants.PushNotification, true);
            intent.PutExtra(Constants.PnType, App.NotificationData.Type);
            intent.PutExtra(Constants.ReturnUrl, App.NotificationData.ReturnUrl);
            intent.PutExtra(Constants.MulticastId, App.NotificationData.MulticastId);
            // SingleTop hands the intent to MainActivity when it is already at the top of the
            // task, instead of stacking a new copy.
            intent.SetFlags(ActivityFlags.SingleTop);
            PendingIntent pendingIntent;
            // From API 23 the pending intent is immutable; earlier versions use a one-shot intent.
            // A random request code makes it unlikely that one notification's pending intent
            // replaces another's extras.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                pendingIntent = PendingIntent.GetActivity(this, new Random().Next(), intent, PendingIntentFlags.Immutable);
            }
            else
            {
                pendingIntent = PendingIntent.GetActivity(this, new Random().Next(), intent, PendingIntentFlags.OneShot);
            }
            var defaultSoundUri = RingtoneManager.GetDefaultUri(RingtoneType.Notification);
            // From API 26 the builder uses the channel id that createNotificationChannel registers
            // below; the two ids must match for the notification to show on those versions.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                notificationBuilder = new NotificationCompat.Builder(this)
                         .SetSmallIcon(2131165534).
                         SetContentTitle(App.NotificationData.Title)
                         .SetContentText(App.NotificationData.MessageBody).SetAutoCancel(true)
                         .SetSound(defaultSoundUri)
                         .SetContentIntent(pendingIntent)
                         .SetChannelId("com.example.orderapp");
            }
            else
            {
                notificationBuilder = new NotificationCompat.Builder(this)
                         .SetSmallIcon(2131165534).
                         SetContentTitle(App.NotificationData.Title)
                         .SetContentText(App.NotificationData.MessageBody).SetAutoCancel(true)
                         .SetSound(defaultSoundUri)
                         .SetContentIntent(pendingIntent);
            }
            if (bitmap != null)
            {
                notificationBuilder.SetLargeIcon(bitmap);
            }
            // This custom layout is used only for the expanded view, and only when the large image
            // loaded; otherwise a big-text style shows the full message body.
            RemoteViews contentView = new RemoteViews("com.example.orderapp", 2131427454);
            if (ImageBitmap != null)
            {
                // The title goes into two text views and the body into a third.
                contentView.SetImageViewBitmap(2131230813, ImageBitmap);
                contentView.SetTextViewText(2131230833, App.NotificationData.Title);
                contentView.SetTextViewText(2131231260, App.NotificationData.Title);
                contentView.SetTextViewText(2131231256, App.NotificationData.MessageBody);
                notificationBuilder.SetCustomBigContentView(contentView);
            }
            else
            {
                NotificationCompat.BigTextStyle style = new NotificationCompat.BigTextStyle();
                style.BigText(App.NotificationData.MessageBody);
                notificationBuilder.SetStyle(style);
            }
            var notificationManager = NotificationManager.FromContext(this);
            // Re-creating an existing channel id does not fail, so the channel is registered
            // before every post.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                notificationManager.CreateNotificationChannel(createNotificationChannel());
            // A random notification id makes each message a new entry rather than a replacement of
            // the previous one.
            notificationManager.Notify(new Random().Next(), notificationBuilder.Build());
        }
        // High importance, vibration on and public lockscreen visibility; the id matches the one
        // set on the builder.
        private NotificationChannel createNotificationChannel()
        {
            NotificationChannel notificationChannel = new NotificationChannel("com.example.orderapp", "ChannelName", NotificationImportance.High);
            notificationChannel.EnableVibration(true);
            notificationChannel.LockscreenVisibility = NotificationVisibility.Public;
            return notificationChannel;
        }




        // Ratio of screen density to 3: for example, a density of 2 gives about 0.667 and 3.5
        // gives about 1.167.
        public static float getImageFactor(Android.Content.Res.Resources r)
        {
            Android.Util.DisplayMetrics metrics = r.DisplayMetrics;
            float lDensity = metrics.Density;
            return lDensity / DEVICE_STANDARD_DENSITY;
        }

    }
}

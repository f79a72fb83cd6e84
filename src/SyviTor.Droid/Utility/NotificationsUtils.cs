/*
 * Reports whether the user allows this app's notifications, using AndroidX
 * NotificationManagerCompat for the given context.
 */
using Android.Content;
using AndroidX.Core.App;

namespace SyviTor.Droid.Utility
{
    public class NotificationsUtils
    {
        public static bool IsNotificationEnabled(Context context)
        {
            return NotificationManagerCompat.From(context).AreNotificationsEnabled();
        }
    }
}

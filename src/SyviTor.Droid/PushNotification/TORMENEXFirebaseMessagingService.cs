/*
 * Registers an exported Firebase messaging service for the messaging event; it overrides nothing,
 * so token and message events get only the base class's default handling.
 */
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Util;
using AndroidX.Core.App;
using Firebase.Messaging;
using SyviTor.Utilities;

namespace SyviTor.Droid.PushNotification
{
    [Service(Exported = true)]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class TORMENEXFirebaseMessagingService : FirebaseMessagingService
    {        
        public TORMENEXFirebaseMessagingService()
        {

        }
    }
}

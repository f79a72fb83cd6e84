/*
 * Runs a connectivity check each time this Android broadcast receiver gets a broadcast.
 */
using Android.Content;

namespace SyviTor.Droid.Utility
{
    public class NetworkReceiver:BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            bool isOnline = Connectivity.CheckConnectivity();
        }
    }
}

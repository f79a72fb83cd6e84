using Android.Content;
using SyviTor.Droid.Utility;

namespace VelsaTor.Droid.Utility
{
    public class NetworkReceiver:BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            bool isOnline = Connectivity.CheckConnectivity();
        }
    }
}

/*
 * Reports whether the device has a connected active network and, on every call, tells shared code
 * whether to show the offline screen. It sends "N" on the ShowOffLineScreen message when connected
 * and "Y" when not, so each check can toggle that screen.
 */
using Android.Content;
using Android.Net;
using Android.Net.Wifi;
using Android.Telephony;
using Xamarin.Forms;
using Android.Provider;
using static Android.Provider.Settings;
using SyviTor.Droid.CustomRenderer;
using Java.Interop;

namespace SyviTor.Droid.Utility
{
    public class Connectivity
    {
        public static bool CheckConnectivity()
        {
            Context context = Xamarin.Forms.Forms.Context;
            var networkInfo = (ConnectivityManager)context.GetSystemService(Context.ConnectivityService);
            var activeNetwork = networkInfo.ActiveNetworkInfo;
            // IsConnected reports that a network connection exists, not that a given server can be
            // reached.
            if (activeNetwork != null
                    && activeNetwork.IsConnected) // connected to the internet
            {
                MessagingCenter.Send<string>("N", "ShowOffLineScreen");
                return true;
            }
            else //no internet.
            {
                MessagingCenter.Send<string>("Y", "ShowOffLineScreen");
                return false;
            }
        }
    }
}

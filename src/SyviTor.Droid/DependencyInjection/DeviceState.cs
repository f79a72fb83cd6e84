/*
 * Answers shared code's network-reachability question on Android through the Connectivity helper,
 * which also broadcasts offline-screen state.
 */
using Xamarin.Forms;
using SyviTor.Droid;
using SyviTor.Utilities;
using SyviTor.Droid.Utility;

[assembly: Dependency(typeof(SyviTor.Droid.DeviceState))]
namespace SyviTor.Droid
{
    public class DeviceState : IDeviceState
    {
        public DeviceState()
        {

        }
        public bool isNetworkReachable()
        {
            return Connectivity.CheckConnectivity();
        }
    }
}

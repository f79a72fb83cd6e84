/*
 * Lets shared code ask whether the device runs below Android 6.0 (API 23), the level where runtime
 * permissions begin; it is registered as the Android IDeviceVersion dependency.
 */
using SyviTor.Utilities;
using static Xamarin.Essentials.Permissions;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android;
using Android.Content;
using Android.Gms.Common.Apis;
using Android.Gms.Common;

[assembly: Xamarin.Forms.Dependency(typeof(SyviTor.Droid.Utility.DeviceVersion))]
namespace SyviTor.Droid.Utility
{
    public class DeviceVersion : IDeviceVersion
    {
        public DeviceVersion()
        {

        }
        public bool isVersionBelowAndroidM()
        {
            return Android.OS.Build.VERSION.SdkInt < Android.OS.BuildVersionCodes.M;
        }
    }
}

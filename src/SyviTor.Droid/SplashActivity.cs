/*
 * Splash activity that shows the splash theme and starts MainActivity; NoHistory removes it from
 * the back stack once it is left. It is not the launcher activity and does not call Finish itself.
 */
using Android.App;
using Android.Content;

using Android.Views;
using Xamarin.Forms;

using Android.Content.Res;
using Graphics = Android.Graphics;

using Color = Android.Graphics.Color;
using Android.Content.PM;
using Android.Locations;
using Android.OS;
using Android.Telephony;
using SyviTor.Utilities;

namespace SyviTor.Droid
{
    [Activity(Label = "TORMENEX Thailand", Theme = "@style/Theme.Splash", MainLauncher = false, NoHistory = true, ScreenOrientation = ScreenOrientation.Portrait)]
    public class SplashActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            StartActivity(typeof(MainActivity));
        }
    }
}

/*
 * Opens a URL in a Chrome Custom Tab over the current activity, and is registered as the Android
 * INativeBrowserService for shared code.
 */
using SyviTor;
using SyviTor.CustomControls;
using Xamarin.Forms;
using SyviTor.Droid;
using SyviTor.CommonHelper;



[assembly: Dependency(typeof(SyviTor.Droid.CustomRenderer.AndroidNativeBrowserService))]
namespace SyviTor.Droid.CustomRenderer
{
    public class AndroidNativeBrowserService : INativeBrowserService
    {

        AndroidX.Browser.CustomTabs.CustomTabsActivityManager customTabs;
        public void LaunchNativeEmbeddedBrowser(string url)
        {
            // Custom tabs launch from an Activity, so any other context returns without doing
            // anything.
            Android.App.Activity context = Xamarin.Forms.Forms.Context as Android.App.Activity;
            if (context == null)
                return;
            AndroidX.Browser.CustomTabs.CustomTabsIntent.Builder builder = new AndroidX.Browser.CustomTabs.CustomTabsIntent.Builder();
            AndroidX.Browser.CustomTabs.CustomTabsIntent customTabsIntent = builder.Build();
            // The tab uses the builder's defaults, with no toolbar colour or other options set.
            customTabsIntent.LaunchUrl(context, Android.Net.Uri.Parse(url));
        }
    }
}

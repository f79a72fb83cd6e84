/*
 * Each test runs the phone process on a short script with a fresh home folder and checks the
 * tagged lines it prints; a second run on the same home shows what the app kept from the first.
 */
using System;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using SyviTor.CommonHelper;
using SyviTor.DAL.Tables;
using Xunit;

namespace SyviTor.Tests
{
    public class LaunchTests
    {
        [Fact]
        public void LaunchLoadsTheSiteWithTheDeviceDataAndAsksForNotificationsOnlyOnce()
        {
            var home = Harness.NewHome();
            // "dialog OK" presses the OK button of the open notification dialog, so its closing is
            // printed after the screen dump.
            var output = Harness.Phone(home, "launch", "screen", "dialog OK");

            var load = Harness.Lines(output, "webview").Single(l => l.Contains("NavigateToMobileApp"));
            Assert.StartsWith($"[webview] load {Constants.LandingPageUrl}/NavigateToMobileApp?appurl=", load);
            Assert.EndsWith(" AuthorizationToken=", load);
            // The appurl value is taken up to the next space, unescaped, base64-decoded as UTF-8
            // and parsed as JSON to read the device fields.
            var device = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(Uri.UnescapeDataString(load.Split("appurl=")[1].Split(' ')[0]))));
            Assert.Equal((Android.Phone.DeviceId, "Android", "1.4"), ((string)device["DeviceId"], (string)device["DeviceType"], (string)device["AppVersion"]));
            Assert.Contains("[webview] script function invokeCSharpAction(data){jsBridge.invokeAction(data);}", output);
            Assert.Contains("[dialog]  | Allow notifications to send you order status, offers and discounts | OK, Don't Allow", output);
            Assert.Contains("[permission] request android.permission.ACCESS_FINE_LOCATION", output);
            Assert.Contains("[analytics] AppLaunched Id=1", output);
            // Screens splits the screen lines at each LandingPage header, so Single means the
            // screen command printed exactly one page.
            var screen = Harness.Screens(output).Single();
            Assert.All(new[] { "StackLayout Menu", "StackLayout Deals", "StackLayout Cart", "StackLayout Account", "Image menu_active.png", "Image coupon_normal.png" }, s => Assert.Contains(s, screen));
            Assert.Contains("[dialog] closed by OK", output);

            // A second launch on the same home must not show the dialog again, so the answer from
            // the first run was kept in that home.
            Assert.DoesNotContain("Allow notifications", Harness.Phone(home, "launch"));
        }

        [Fact]
        public void UnsubscribingIsLoggedWhenNotificationsTurnOffOnly()
        {
            var home = Harness.NewHome();
            Assert.DoesNotContain("Unsubscribed", Harness.Phone(home, "launch"));
            // After a plain launch on this home, turning notifications off before the next launch
            // logs the event once.
            Assert.Contains("[analytics] Unsubscribed Notification", Harness.Phone(home, "notifications off", "launch"));
            // A further launch with notifications still off logs nothing more, and the stored row
            // then records notifications as not allowed.
            Assert.DoesNotContain("Unsubscribed", Harness.Phone(home, "notifications off", "launch"));
            Assert.False(Harness.Rows<NotificationPermission>(home).Single().HasAllowedNotification);
            // A fresh home with notifications off from its first launch also logs the event, so a
            // missing row counts like an allowed one.
            Assert.Contains("[analytics] Unsubscribed Notification", Harness.Phone(Harness.NewHome(), "notifications off", "launch"));
        }

        [Fact]
        public void SplashStartsMainActivity()
        {
            var output = Harness.Phone(Harness.NewHome(), "splash");
            Assert.Contains("[activity] create SplashActivity", output);
            Assert.Contains("[activity] create MainActivity", output);
            Assert.Contains("[activity] finish SplashActivity", output);
        }
    }
}

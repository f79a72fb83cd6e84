/*
 * Drives a simulated phone through scripted commands and checks its printed output: screen dumps,
 * page pushes, webview loads, activity starts, toasts and dialogs. Each test makes a fresh home
 * directory with Harness.NewHome and runs a command script with Harness.Phone, which returns the
 * whole output as text. The tests then slice that text with Harness.Screens, indexed in the order
 * of the script's "screen" commands, and with Harness.Lines, which picks the lines of one
 * bracketed tag such as "[webview]". Page is the site root that expected site URLs are built from.
 */
using System.Linq;
using SyviTor.CommonHelper;
using Xunit;

namespace SyviTor.Tests
{
    // Offline screen, tab bar, back button, webview navigation, file upload and geolocation.
    public class ScreenTests
    {
        /// <summary>
        /// Site root; expected webview URLs such as the landing page and the home page are this
        /// value plus a path.
        /// </summary>
        const string Page = "https://www.tormenex.co.th";

        [Fact]
        public void OfflineLaunchShowsTheOfflinePageAndRetryPushesANewLandingPageOnceOnline()
        {
            // The first Retry comes while still offline, so the offline page stays and only its
            // message changes; the second Retry, after "network on", pushes the landing page.
            var output = Harness.Phone(Harness.NewHome(), "network off", "launch", "dialog OK", "screen", "tap RetryBtn", "screen", "network on", "tap RetryBtn", "screen");
            var screens = Harness.Screens(output);
            Assert.Contains("Label NetwrkMsgLbl \"Network not available\"", screens[0]);
            Assert.DoesNotContain("HybridWebView", screens[0]);
            Assert.Contains("Label NetwrkMsgLbl \"Still waiting for network\"", screens[1]);
            // Two page lines are expected: the offline page at launch and the landing page from
            // the successful retry; the failed retry pushes nothing.
            Assert.Equal(2, Harness.Lines(output, "page").Length);
            Assert.Contains("HybridWebView hybridWebView url=" + Page + "/NavigateToMobileApp", screens[2]);
            Assert.DoesNotContain("OfflinePage", screens[2]);
        }

        [Fact]
        public void NetworkBroadcastsSwitchToTheOfflineScreenAndBackReloadingTheWebViewsUri()
        {
            // The launch carries PushNotification and a ReturnUrl, so the run starts on the order
            // tracker rather than the landing page, then drops and regains the network.
            var output = Harness.Phone(Harness.NewHome(), $"launch PushNotification=true {Constants.ReturnUrl}={Page}/ordertracker", "network off", "screen", "network on", "screen");
            var screens = Harness.Screens(output);
            Assert.Contains("OfflinePage", screens[0]);
            // Two loads of the order tracker are expected, one at launch and one when the network
            // returns, so the reload uses the webview's current URI.
            Assert.Equal(2, Harness.Lines(output, "webview").Count(l => l.StartsWith($"[webview] load {Page}/ordertracker")));
            Assert.Contains($"HybridWebView hybridWebView url={Page}/ordertracker", screens[1]);
        }

        [Fact]
        public void EachTabHighlightsItselfAndSendsTheWebViewToItsPage()
        {
            var output = Harness.Phone(Harness.NewHome(), "launch", "tap Deals", "screen", "tap Cart", "screen", "tap Account", "screen", "tap Menu", "screen", "network off", "tap Deals", "screen");
            var screens = Harness.Screens(output);
            // Each tuple is (active icon, highlighted footer label, expected URL), in tap order,
            // so screens[i] is checked against tabs[i]; the Menu tab leads to Page + "/home".
            var tabs = new[] { ("coupon_active.png", "Footer_LblDeals", Constants.CouponUrl), ("tracking_active.png", "Footer_LblCart", Constants.OrderTrackerUrl),
                ("account_active.png", "Footer_LblAccount", Constants.MyAccountUrl), ("menu_active.png", "FooterLblMenu", Page + "/home") };
            for (int i = 0; i < tabs.Length; i++)
            {
                Assert.Contains(tabs[i].Item1, screens[i]);
                // Exactly one icon is active, the tapped tab's label turns #C21634 and the other
                // three stay #CCCCCC, so every screen has four footer labels.
                Assert.Single(screens[i].Split('\n'), l => l.Contains("_active.png"));
                Assert.Contains($"Label {tabs[i].Item2} \"\" #C21634", screens[i]);
                Assert.Equal(3, screens[i].Split('\n').Count(l => l.EndsWith("#CCCCCC")));
                Assert.Contains("url=" + tabs[i].Item3, screens[i]);
            }
            // Tapping Deals while offline shows the offline page instead of changing the webview.
            Assert.Contains("OfflinePage", screens[4]);
            // Apart from the landing page and script lines, four loads are expected, one per
            // online tab tap; the offline Deals tap adds none.
            Assert.Equal(4, Harness.Lines(output, "webview").Count(l => !l.Contains("NavigateToMobileApp") && !l.Contains("script")));
        }

        [Fact]
        public void BackGoesToThePreviousPageWithItsTabThenToastsAtTheFirstAndClosesOnTheSecond()
        {
            // Back from the chicken page returns to the account page with its tab, a second back
            // reaches the menu state, a third only warns and a fourth closes.
            var output = Harness.Phone(Harness.NewHome(), "launch", "tap Account", $"link {Page}/menu/chicken", "back", "screen", "back", "screen", "back", "back");
            var screens = Harness.Screens(output);
            Assert.Contains("url=" + Constants.MyAccountUrl, screens[0]);
            Assert.Contains("Image account_active.png", screens[0]);
            Assert.Contains("Image menu_active.png", screens[1]);
            // The output must end with the warning toast, then the activity finishing and the app
            // closing, all caused by the last back.
            Assert.EndsWith($"[toast] {Constants.WarningMessage}\n[activity] finish MainActivity\n[app] closed\n", output);

            // Back from the submit-order page loads the promotion URL instead of the cart page,
            // and the next back only toasts, so the app stays open.
            output = Harness.Phone(Harness.NewHome(), "launch", "tap Cart", $"link {Page}/checkout/submit-order", "back", "back");
            Assert.Contains($"[webview] load {Constants.PromotionUrl}", output);
            Assert.Contains("[toast]", output);
            Assert.DoesNotContain("[app] closed", output);
        }

        [Fact]
        public void ExternalLinksOpenOutsideAsTheInstalledAppsDecideAndSiteLinksLoad()
        {
            // Every link must leave the app; the first eight map to fixed Constants URLs, while
            // the last, a payment link, is opened exactly as given.
            string[] external = { "https://www.youtube.com/tormenex/videos", "https://www.facebook.com/TORMENEXThailand/posts/1", "https://www.instagram.com/p/1",
                "https://restaurants.example/th/1", "https://s.guestsurvey.example/index.aspx?s=1", "https://play.google.com/store/apps/x", "https://itunes.apple.com/app/x",
                Page + "/feedback", "https://pay.airpay.in.th/pay?order=7" };
            // Launch, open Deals, follow every external link, dump the screen, then follow the
            // promotion link and dump again.
            var script = new[] { "launch", "tap Deals" }.Concat(external.Select(u => "link " + u)).Concat(new[] { "screen", $"link {Constants.PromotionUrl}", "screen" }).ToArray();

            var output = Harness.Phone(Harness.NewHome(), script);
            string[] browser = { Constants.YoutubeUrl, Constants.FacebookUrl, Constants.InstagramUrl, Constants.FindTORMENEXUrl, Constants.SurveyUrl,
                Constants.GoogleAppLinkUrl, Constants.IphoneAppLinkUrl, Constants.EnquiryTypeUrl, external[8] };
            // The first activity line is left out; the rest must be exactly one VIEW intent per
            // external link, in the order of the browser array.
            Assert.Equal(browser.Select(u => "[activity] start android.intent.action.VIEW " + u), Harness.Lines(output, "activity").Skip(1));
            var screens = Harness.Screens(output);
            Assert.Contains("url=" + Constants.CouponUrl, screens[0]);
            // The promotion link loads inside the webview and moves the highlight back to the Menu
            // tab.
            Assert.Contains("url=" + Constants.PromotionUrl, screens[1]);
            Assert.Contains("Image menu_active.png", screens[1]);

            // With these three packages installed, their links go out as "[open]" lines instead of
            // VIEW intents, and the second uses AndroidFaceBookUrl in place of FacebookUrl.
            output = Harness.Phone(Harness.NewHome(), new[] { "install com.google.android.youtube", "install com.facebook.katana", "install com.instagram.android" }.Concat(script).ToArray());
            Assert.Equal(new[] { Constants.YoutubeUrl, Constants.AndroidFaceBookUrl, Constants.InstagramUrl }.Select(u => "[open] " + u), Harness.Lines(output, "open"));
        }

        [Fact]
        public void ThePageCanAskForAFileAndForTheLocation()
        {
            // Location is off at launch and its prompt is declined; the three uploads then pick a
            // content URI, the camera, and nothing at all.
            var output = Harness.Phone(Harness.NewHome(), "location off", "launch", "dialog No thanks",
                "upload", "pick content://media/external/images/7", "upload", "pick camera", "upload", "pick", "geo " + Page,
                "permission android.permission.ACCESS_FINE_LOCATION grant", "back", "back");
            Assert.Contains("[dialog] closed by No thanks", output);
            Assert.DoesNotContain("[crash]", output);
            // The chooser is started for result with request code 1 and offers both an any-type
            // openable GET_CONTENT intent and an image-capture intent that writes to a file URI.
            var chooser = Harness.Lines(output, "activity").First(l => l.Contains("CHOOSER"));
            Assert.StartsWith("[activity] start for result 1 android.intent.action.CHOOSER", chooser);
            Assert.Contains("android.intent.action.GET_CONTENT type=*/* category=android.intent.category.OPENABLE", chooser);
            Assert.Contains("android.media.action.IMAGE_CAPTURE output=file://", chooser);
            Assert.Contains("[webview] file chosen content://media/external/images/7", output);
            // A camera pick hands the page a file URI ending in IMG_CapturedImage.jpg.
            Assert.Matches(@"\[webview\] file chosen file://\S+/IMG_CapturedImage\.jpg", output);
            Assert.Contains("[webview] file chooser cancelled", output);
            Assert.Contains($"[webview] geolocation {Page} granted", output);
            // The GPS updates requested after the permission grant must be removed later in the
            // same run.
            Assert.True(output.IndexOf("[location] updates requested from gps") < output.IndexOf("[location] updates removed"));
        }
    }
}

/*
 * Sends JSON messages into the simulated webview with "js" commands, in the key and value shape
 * the site posts through invokeCSharpAction, and checks what follows: stored user rows, tab
 * highlights, webview loads, opened URLs, dialogs and crash-report lines. Js builds each command
 * from a key and a raw JSON value, so a string value has to bring its own quotes. ReadBack shows
 * what a fresh start would see: it points HOME at a phone's directory, builds a MainPageViewModel,
 * then restores HOME and clears App's static database and sign-in state. Backend is disposable,
 * keeps its requests in Log, and the version it is given decides whether the force-update popup
 * shows.
 */
using System;
using System.Linq;
using SyviTor.CommonHelper;
using SyviTor.Models;
using SyviTor.ViewModels;
using Xunit;

namespace SyviTor.Tests
{
    // What the site sends through invokeCSharpAction, and the force-update popup.
    public class SiteMessageTests
    {
        const string Page = "https://www.tormenex.co.th";

        /// <summary>
        /// Js("UserName", "\"x\"") gives js {"key":"UserName","value":"x"}; the doubled braces are
        /// literal braces in the interpolated string.
        /// </summary>
        static string Js(string key, string value) => $"js {{\"key\":\"{key}\",\"value\":{value}}}";

        /// <summary>The view model a new run builds from that phone's SQLite file.</summary>
        static MainPageViewModel ReadBack(string home)
        {
            // The test process's own HOME is saved so that finally can restore it even if the
            // constructor throws.
            var own = Environment.GetEnvironmentVariable("HOME");
            try
            {
                Environment.SetEnvironmentVariable("HOME", home);
                // Clearing the static connection keeps the view model from reusing a connection to
                // another phone's file.
                App.dbUtils = null;
                return new MainPageViewModel(null);
            }
            finally
            {
                Environment.SetEnvironmentVariable("HOME", own);
                // The reset is repeated after HOME is restored so that the connection and sign-in
                // state built for this phone do not reach other tests.
                App.dbUtils = null;
                App.LoggedInUser = null;
                App.IsAuth = false;
            }
        }

        [Fact]
        public void UserNameSignsTheUserInAndIsReadBackUntilTheSiteSignsOut()
        {
            var home = Harness.NewHome();
            // An empty UserName does not sign in, a non-empty one does and shows the account tab,
            // and SignOut false keeps the user.
            var output = Harness.Phone(home, "launch", Js("UserName", "\"\""), Js("UserName", "\"Ann\""), "screen", Js("SignOut", "false"));
            Assert.Contains("Image account_active.png", Harness.Screens(output).Single());
            var user = Harness.Rows<UserData>(home).Single();
            Assert.Equal(("Ann", true), (user.Name, user.IsLoggedIn));
            // SignInText is the stored name followed by "!".
            Assert.Equal("Ann!", ReadBack(home).SignInText);

            // A second run on the same home signs out with true, which deletes the row, so the
            // read-back falls back to "Guest!".
            Harness.Phone(home, "launch", Js("SignOut", "true"));
            Assert.Empty(Harness.Rows<UserData>(home));
            Assert.Equal("Guest!", ReadBack(home).SignInText);
        }

        [Fact]
        public void ChangeLanguageSetsTheTextsThenChecksTheVersionOnce()
        {
            using (var backend = new Backend("9.0"))
            {
                // Backend reports 9.0, so the popup shows, Update opens the store page and back
                // then only toasts; the language message is sent twice.
                var output = Harness.Phone(backend, Harness.NewHome(), "launch", Js("ChangeLanguage", "\"en-US\""), "screen", Js("ChangeLanguage", "\"en-US\""), "tap btnPopupUpdate", "back");
                var screen = Harness.Screens(output).Single();
                Assert.Contains("Label lblPopupheader \"New version is available\"", screen);
                Assert.Contains("Button btnPopupUpdate \"Update\"", screen);
                Assert.DoesNotContain("bottomNavigationaBar", screen);
                Assert.Contains("[open] https://play.google.com/store/apps/details?id=com.welvanix.syvitor", output);
                Assert.Contains("[toast] Another Back Press Will Close This App", output);
                // Two ChangeLanguage messages must make exactly one AppVersion request.
                Assert.Single(backend.Log.ToString().Split('\n'), l => l.Contains("AppVersion"));
            }
            using (var backend = new Backend("1.4"))
            {
                // At 1.4 no popup shows and the footer takes the th-TH texts.
                var screen = Harness.Screens(Harness.Phone(backend, Harness.NewHome(), "launch", Js("ChangeLanguage", "\"th-TH\""), "screen")).Single();
                Assert.DoesNotContain("PopupForceUpdate", screen);
                Assert.Contains("Label FooterLblMenu \"เมนู\"", screen);
                Assert.Contains("Label Footer_LblAccount \"บัญชี\"", screen);
            }
            // Without a Backend no popup shows, yet the en-US texts are still set.
            var down = Harness.Screens(Harness.Phone(Harness.NewHome(), "launch", Js("ChangeLanguage", "\"en-US\""), "screen")).Single();
            Assert.DoesNotContain("PopupForceUpdate", down);
            Assert.Contains("Label Footer_LblDeals \"MY COUPON\"", down);
        }

        [Fact]
        public void MyCartClickPutsTheCartOnTheBackStackOnce()
        {
            // The output must end with the link's load and then back's load of the same page;
            // neither the second isMyCartClick nor CartCount, whose value is two fields joined by
            // ";", adds another page to go back through.
            var output = Harness.Phone(Harness.NewHome(), "launch", $"link {Page}/menu/chicken", Js("isMyCartClick", "true"), Js("isMyCartClick", "true"), Js("CartCount", "\"3;250\""), "back");
            Assert.EndsWith($"[webview] load {Page}/menu/chicken\n[webview] load {Page}/menu/chicken\n", output);
        }

        [Fact]
        public void RedirectAndDealsRedirectionChangePageAndTab()
        {
            var output = Harness.Phone(Harness.NewHome(), "launch", Js("Redirect", "\"Home\""), Js("Redirect", "\"Checkout\""), "screen",
                Js("DealsRedirection", "\"deals\""), "screen", Js("DealsRedirection", "\"other\""), "screen");
            // Redirect "Home" loads /home exactly once, while "Checkout" only highlights the
            // tracking tab; DealsRedirection highlights the coupon tab for "deals" and the menu
            // tab for any other value.
            Assert.Single(Harness.Lines(output, "webview"), $"[webview] load {Page}/home");
            var screens = Harness.Screens(output);
            Assert.Contains("tracking_active.png", screens[0]);
            Assert.Contains("coupon_active.png", screens[1]);
            Assert.Contains("menu_active.png", screens[2]);
        }

        [Fact]
        public void PaymentAppsOpenWhenInstalledElseTheAlertLeadsToThePaymentPage()
        {
            const string line = "line://pay/payment/123", dolfin = "open.dolfinwallet://cjdfintech.com/pay?id=9";
            var output = Harness.Phone(Harness.NewHome(), "install jp.naver.line.android", "install com.cjdfintech.wallet", "launch",
                Js("OpenInApp", $"\"{line}\""), Js("MPayInAppPaymentURL", $"\"{line}\""), Js("DolfinInAppPaymentURL", $"\"{dolfin}\""));
            Assert.Equal(new[] { line, line, dolfin }.Select(u => "[open] " + u), Harness.Lines(output, "open"));

            // Without the apps each message shows an alert; the second uses the text set just
            // before by DolfinAppNotInstalledMessage, with an empty title and its own button
            // label.
            output = Harness.Phone(Harness.NewHome(), "launch", Js("OpenInApp", $"\"{line}\""), "dialog OK",
                Js("DolfinAppNotInstalledMessage", "\"Please install Dolfin\""), Js("DolfinInAppPaymentURL", $"\"{dolfin}\""), "dialog ตกลง");
            Assert.Empty(Harness.Lines(output, "open"));
            Assert.Contains("[dialog] App Installation Needed | Please install LinePay App to continue payment or choose another mode of payment!  | OK", output);
            Assert.Contains("[dialog]  | Please install Dolfin | ตกลง", output);
            // Closing each alert loads Page plus PaymentPageUrl, so two such loads are expected.
            Assert.Equal(2, Harness.Lines(output, "webview").Count(l => l == $"[webview] load {Page}{Constants.PaymentPageUrl}"));
        }

        [Fact]
        public void AMessageThatCannotBeCarriedOutIsLogged()
        {
            // A message without a key and a wallet URL that cannot be parsed both open nothing;
            // each exception is wrapped in a Throwable and logged to crash reporting.
            var output = Harness.Phone(Harness.NewHome(), "install com.cjdfintech.wallet", "launch", "js {\"value\":\"deals\"}",
                Js("DolfinInAppPaymentURL", "\"open.dolfinwallet://cjdfintech.com:pay\""));
            Assert.Empty(Harness.Lines(output, "open"));
            Assert.Contains("[crashlytics] Java.Lang.Throwable: System.NullReferenceException", output);
            Assert.Contains("[crashlytics] Java.Lang.Throwable: System.UriFormatException", output);
        }

        [Fact]
        public void SignInBannerOpensTheBrowserOrTheSitePage()
        {
            // The value is "url;flag": true opens the URL outside the app, while false loads the
            // path under Page in the webview.
            var output = Harness.Phone(Harness.NewHome(), "launch", Js("isMySignInBannerClick", "\"https://promo.example/signin;true\""), Js("isMySignInBannerClick", "\"/account/login;false\""));
            Assert.Contains("[open] https://promo.example/signin", output);
            Assert.EndsWith($"[webview] load {Page}/account/login\n", output);
        }

        [Fact]
        public void RatingDialogShowsOnTheFirstOrderThenWhenTheOrdersBeforeAreAMultipleOfFive()
        {
            var home = Harness.NewHome();
            var purchase = Js("Purchase", "\"order\"");
            // The first purchase has no orders before it and shows the rating dialog; rating 5
            // opens the market page, and purchases 2 and 3 show nothing more.
            var output = Harness.Phone(home, "launch", "dialog OK", purchase, "rate 5", purchase, purchase);
            Assert.Contains($"[dialog]  | {Constants.HeaderText} / {Constants.MessageText} / rating bar of 5 stars | {Constants.RemindmeLater}", output);
            Assert.Contains("[activity] start android.intent.action.VIEW market://details?id=com.welvanix.syvitor", output);
            Assert.Single(Harness.Lines(output, "dialog"), l => l.Contains("rating bar"));

            // On the same home these are purchases 4, 5 and 6; only the sixth has a multiple of
            // five (5) before it, so the dialog shows once and Remind me later closes it.
            output = Harness.Phone(home, "launch", purchase, purchase, purchase, $"dialog {Constants.RemindmeLater}");
            Assert.Single(Harness.Lines(output, "dialog"), l => l.Contains("rating bar"));
            Assert.EndsWith($"[dialog] closed by {Constants.RemindmeLater}\n", output);
        }
    }
}

/*
 * Runs a single page that hosts a hybrid web view under a native footer bar and keeps the footer's
 * icons, label styles and visibility flags on a MainPageViewModel in step with whatever the web
 * content is showing. The constructor builds the view model, posts creation of the slide-in
 * MoreView and a location permission check to the main thread, subscribes to MessagingCenter
 * messages, broadcasts the initial network state, and registers a callback that parses JSON
 * messages from the web page and switches on their "key". Footer taps, the back button and several
 * messages all navigate by passing URLs built from Constants to hybridWebView.CallNativeMethod.
 * Back navigation relies on the shared App.stack_NavStack of visited URLs, whose top entry is read
 * as the page currently shown. Sign-in state, offline mode, the back-press counter and localized
 * texts live in static App and Constants fields shared with the rest of the app.
 */
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using SyviTor.CustomControls;
using System;
using SyviTor.ViewModels;
using System.Threading.Tasks;
using SyviTor.CommonHelper;
using Newtonsoft.Json.Linq;
using SyviTor.Models;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

using SyviTor.Utilities;
using Android.Runtime;
using Android.OS;
using Android.Widget;
using Uri = System.Uri;

namespace SyviTor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LandingPage : ContentPage
    {
        #region Public Properties

        /// <summary>
        /// Assigned in the constructor to the same HybridWebView instance as hybridWebView, so
        /// setting Uri through either name changes the URL that the "ShowOffLineScreen" and
        /// "ShowOffLineMenuScreen" handlers reload.
        /// </summary>
        public HybridWebView webVw;
        /// <summary>
        /// Read and bound by MenuClicked, which makes it visible and slides it to X = 0.
        /// </summary>
        public MenuPage menuGrid;
        /// <summary>
        /// Assigned only inside the action the constructor posts to the main thread, so SignOut and
        /// the footer tap handlers that touch it expect that action to have run already.
        /// </summary>
        public MoreView moreGrid;
        #endregion Public Properties

        #region Private Properties

        /// <summary>
        /// Holds the result of the latest reachability check or offline message. The "ShowWebView"
        /// handler reads it to decide whether a finished page load may replace the offline screen.
        /// </summary>
        private bool isOnline = true;
        MainPageViewModel vm;
        INativeBrowserService service;
        /// <summary>
        /// Holds the result of Utility.IsNewVersionAvailable; when true, the force-update popup is
        /// shown and the bottom bar is hidden.
        /// </summary>
        bool isOldVersion;
        #endregion Private Properties

        #region Constructor

        /// <summary>
        /// Wires the page up in a fixed order: bindings first, then the deferred MoreView setup,
        /// then message subscriptions, then the initial online or offline broadcast, and finally
        /// the web-to-native callback.
        /// </summary>
        public LandingPage()
        {
            InitializeComponent();
            // This is an iOS platform-specific setting, so on Android it has no visible effect.
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
            // The view model gets this page's Navigation and becomes the binding context for the
            // page and, later, for moreGrid and menuGrid.
            vm = new MainPageViewModel(this.Navigation);
            // Starting footer state: only the menu label uses the black bold style and every other
            // tab uses grey. That marks the menu tab as selected before any web content loads.
            vm.MenuLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldBlack"];
            vm.CartFooterLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
            vm.DealsLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
            vm.AccountLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
            vm.MoreLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
            vm.SignInLblTxt = "Sign In";
            BindingContext = vm;
            webVw = hybridWebView;
            NavigationPage.SetHasNavigationBar(this, false);
            // Runs after the constructor returns. MoreView goes into row 0, hidden and shifted
            // left by a full screen width, so MoreIconTapped can slide it in by animating
            // TranslationX from -App.ScreenWidth to 0.
            Device.BeginInvokeOnMainThread(async () =>
            {
                moreGrid = new MoreView();
                RootGrid.Children.Add(moreGrid);
                Grid.SetRow(moreGrid, 0);
                moreGrid.IsVisible = false;
                moreGrid.TranslationX = -App.ScreenWidth;
                
                // The returned bool is discarded, so the page loads the same way whether location
                // access is granted or not.
                await CheckPermissions(Permission.Location);
            });

            // Must come before the Send calls below so that this page's own "ShowOffLineScreen"
            // handler receives the initial state.
            SubscribeForAction();
            service = DependencyService.Get<INativeBrowserService>();
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            // "Y" makes the handler switch to the offline screen. "N" makes it reload webVw.Uri
            // through CallNativeMethod.
            if (!isOnline)
            {
                MessagingCenter.Send("Y", "ShowOffLineScreen");
            }
            else
            {
                MessagingCenter.Send("N", "ShowOffLineScreen");
            }

            // Each message from the web page is expected to be a JSON object with a "key" string
            // and usually a "value", for example {"key":"CartCount","value":"3;120"}. Any
            // exception thrown in any branch is caught and logged at the bottom, so a bad message
            // never reaches the web view.
            hybridWebView.RegisterAction(async data =>
            {
                try {
                    JObject jObject = null;
                    string key = string.Empty;
                    // Null or empty data leaves key as the empty string, which falls through to
                    // the default case and does nothing.
                    if (!string.IsNullOrEmpty(data))
                    {
                        jObject = JObject.Parse(data);
                        JProperty keyProp = jObject.Property("key");
                        // A JSON object without a "key" property makes keyProp null, and the
                        // resulting exception is caught and logged below.
                        key = keyProp.Value.ToString();
                    }
                    switch (key)
                    {
                        // When the web side reports a signed-in user name, the native user record
                        // is updated and the account tab is marked as the active footer item.
                        case "UserName":
                            
                                JProperty valueProp = jObject.Property("value");
                            if (valueProp != null)
                            {
                                string userName = valueProp.Value.ToString();
                             

                                if (!string.IsNullOrEmpty(userName))
                                {
                                    // Bindings and user-state updates are marshalled to the UI
                                    // thread, since the web callback may not be running on it.
                                    Device.BeginInvokeOnMainThread(() =>
                                    {
                                        // UpdateText first replaces App.LoggedInUser with a new
                                        // UserData, so SaveName then finds it non-null, sets the
                                        // name again and saves that new object.
                                        UpdateText(userName);
                                        SaveName(userName);
                                        vm.SetMenuDetails();
                                        vm.AccountIcon = "account_active.png";
                                        vm.MenuIcon = "menu_normal.png";
                                        vm.DealsIcon = "coupon_normal.png";
                                        vm.CartFooterIcon = "tracking_normal.png";
                                        vm.MoreIcon = "more.png";
                                        vm.MenuLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
                                        vm.CartFooterLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
                                        vm.DealsLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
                                        vm.AccountLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldBlack"];
                                        vm.MoreLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
                                    });
                                }
                            }
                            break;
                        // Forwards the flag through MessagingCenter. The "IsSignedOut"
                        // subscription calls SignOut only for "Y", so a false value has no effect.
                        case "SignOut":
                            
                                JProperty signOutFlag = jObject.Property("value");
                            if (signOutFlag != null)
                            {
                                // The explicit bool cast throws when the value is not a JSON
                                // boolean, and that exception is caught by the outer handler.
                                bool flag = (bool)signOutFlag.Value;
                                MessagingCenter.Send(flag ? "Y" : "N", "IsSignedOut");
                            }
                           
                            break;
                        // Records the cart page on the shared navigation stack so the back button
                        // can return there.
                        case "isMyCartClick":
                            JProperty isMyCartClick = jObject.Property("value");
                            if (isMyCartClick != null)
                            {
                                // The push is skipped when the top entry already contains
                                // "/menu/my-cart", so repeated cart clicks do not stack duplicate
                                // entries. Peek on an empty stack throws and ends in the outer
                                // catch.
                                if (!Convert.ToString(App.stack_NavStack.Peek()).Contains("/menu/my-cart"))
                                App.stack_NavStack.Push($"{Constants.LandingPageUrl}/menu/my-cart");
                            }
                            break;

                        // The value is a ';'-separated string whose first part is the item count.
                        // Only the first part is used here.
                        case "CartCount":
                            JProperty cartCountFlag = jObject.Property("value");
                            if (cartCountFlag != null)
                            {
                                string cartCount = (string)cartCountFlag.Value;
                                var splitCount = cartCount.Split(';');
                                // A value with no ';' splits into a single element and is ignored.
                                // For example, "3;120" gives CartCount "3" and shows the badge,
                                // "0;0" hides the badge, and "3" changes nothing.
                                if (splitCount != null && splitCount.Length > 1)
                                {
                                    vm.CartCount = splitCount[0];
                                    if(vm.CartCount == "0")
                                    {
                                        vm.IsBadgeCartIconVisible = false;
                                    }
                                    else
                                    {
                                        vm.IsBadgeCartIconVisible = true;
                                        // Re-assigning the same view model as the binding context
                                        // is done after each batch of changes in this page.
                                        BindingContext = vm;
                                    }
                                }
                            }
                            break;

                        // Only the exact values "Home" and "Checkout" are acted on; any other
                        // value is ignored.
                        case "Redirect":
                                JProperty redirectFlag = jObject.Property("value");
                                if (redirectFlag != null)
                                {
                                    string redirect = (string)redirectFlag.Value;
                                    // "Home" loads LandingPageUrl + "/home" in the web view and
                                    // makes the cart data visible again.
                                    if (!string.IsNullOrEmpty(redirect) && redirect == "Home")
                                    {
                                        vm.IsCartDataVisible = true;
                                        hybridWebView.CallNativeMethod($"{Constants.LandingPageUrl}/home");
                                    }
                                    else if (!string.IsNullOrEmpty(redirect) && redirect == "Checkout")
                                    {
                                        // "Checkout" hides the cart data and highlights the
                                        // tracking tab through CartSelected, but does not navigate
                                        // the web view.
                                        vm.IsCartDataVisible = false;
                                        CartSelected();
                                    }
                                }
                            break;
                        // A local try/catch logs "Order Fail" for errors in this branch, so it
                        // never reaches the outer handler.
                        case "Purchase":
                                try
                                {
                                    JProperty purchaseConfirmation = jObject.Property("value");
                                    if (purchaseConfirmation != null)
                                    {
                                        // Only the presence of "value" is checked, not its
                                        // content. Any value triggers the rating-dialog message.
                                        MessagingCenter.Send("MainActivity", "ShowRatingDialog");
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Utility.LogErrorDetails(ex);
                                    Console.WriteLine("Order Fail");
                                }
                            break;

                        // Exactly "deals" highlights the coupon tab. Any other non-null value,
                        // including an empty string, highlights the menu tab instead.
                        case "DealsRedirection":
                                JProperty dealsRedirectionFlag = jObject.Property("value");
                                if (dealsRedirectionFlag != null)
                                {
                                    string redirectToDeal = (string)dealsRedirectionFlag.Value;
                                    if (!string.IsNullOrEmpty(redirectToDeal) && redirectToDeal == "deals")
                                    {
                                        vm.MenuIcon = "menu_normal.png";
                                        vm.DealsIcon = "coupon_active.png";
                                        vm.CartFooterIcon = "tracking_normal.png";
                                        vm.AccountIcon = "account_normal.png";
                                        vm.MoreIcon = "more.png";
                                        vm.IsCartDataVisible = true;
                                        vm.MenuLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
                                        vm.CartFooterLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
                                        vm.DealsLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldBlack"];
                                        vm.AccountLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
                                        vm.MoreLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
                                        BindingContext = vm;
                                    }
                                    else
                                    {
                                        vm.IsCartDataVisible = true;
                                        vm.MenuIcon = "menu_active.png";
                                        vm.DealsIcon = "coupon_normal.png";
                                        vm.CartFooterIcon = "tracking_normal.png";
                                        vm.AccountIcon = "account_normal.png";
                                        vm.MoreIcon = "more.png";
                                        vm.MenuLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldBlack"];
                                        vm.CartFooterLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
                                        vm.DealsLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
                                        vm.AccountLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
                                        vm.MoreLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
                                        BindingContext = vm;
                                    }
                                }
                            break;

                        // Exactly "en-US" selects English texts and LanguageCode "EN". Every other
                        // value selects the Thai-script texts and LanguageCode "TH".
                        case "ChangeLanguage":
                                JProperty changeLanFlag = jObject.Property("value");
                                if (changeLanFlag != null)
                                {
                                    string changeLanCode = (string)changeLanFlag.Value;
                                    // The texts set in these two branches match SetEnglishTexts
                                    // and SetThaiTexts, so both copies must change together to
                                    // stay consistent.
                                    if (!string.IsNullOrEmpty(changeLanCode) && changeLanCode == "en-US")
                                    {
                                        Constants.LanguageCode = "EN";
                                        Device.BeginInvokeOnMainThread(() =>
                                        {
                                            FooterLblMenu.Text = "HOME";
                                            Footer_LblDeals.Text = "MY COUPON";
                                            Footer_LblCart.Text = "TRACKING";
                                            Footer_LblAccount.Text = "ACCOUNT";
                                            lblPopupheader.Text = "New version is available";
                                            lblPopupbody.Text = "Please update the app";
                                            btnPopupUpdate.Text = "Update";
                                            Constants.OK = "Ok";
                                            Constants.WarningMessage = "Another Back Press Will Close This App";
                                            Constants.HeaderText = "We'd love to hear from you!";
                                            Constants.MessageText = "Tap a star to rate your experience.";
                                            Constants.RemindmeLater = "Remind me later";
                                            
                                        });
                                    }
                                    else
                                    {
                                        // The Constants strings set here are read elsewhere, for
                                        // example WarningMessage in the back-press toast and OK in
                                        // the alert button of OpenDolfinApp.
                                        Constants.LanguageCode = "TH";
                                        Device.BeginInvokeOnMainThread(() =>
                                        {
                                            FooterLblMenu.Text = "เมนู";
                                            Footer_LblDeals.Text = "คูปอง";
                                            Footer_LblCart.Text = "ติดตาม";
                                            Footer_LblAccount.Text = "บัญชี";
                                            lblPopupheader.Text = "มีเวอร์ชั่นใหม่ให้บริการแล้ว";
                                            lblPopupbody.Text = "กรุณาอัพเดทแอปพลิเคชั่นเป็นเวอร์ชั่นล่าสุด";
                                            btnPopupUpdate.Text = "อัพเดท";
                                            Constants.WarningMessage = "การกดย้อนกลับอีกครั้งจะปิดแอปนี้";
                                            Constants.HeaderText = "เรารอฟังความพึ่งพอใจจากคุณอยู่นะ!";
                                            Constants.MessageText = "กดดาวเพื่อให้คะแนนความพึ่งพอใจในการสั่งซื้อในครั้งนี้";
                                            Constants.RemindmeLater = "เตือนฉันภายหลัง";
                                            Constants.OK = "ตกลง";
                                        });
                                    }
                                    // Runs the same logic as ShowForceUpdateIfNeeded. The version
                                    // check happens on the first language message of the app run
                                    // and is then blocked by App.isForceUpdateVisible.
                                    Device.BeginInvokeOnMainThread(async () =>
                                    {
                                        // The flag is set to true after the check whatever its
                                        // result, so later language messages never run the check
                                        // again.
                                        if (!App.isForceUpdateVisible)
                                        {
                                            isOldVersion = await Utility.IsNewVersionAvailable();
                                            if (isOldVersion)
                                            {
                                                PopupForceUpdate.IsVisible = true;
                                                bottomNavigationaBar.IsVisible = false;
                                            }
                                            App.isForceUpdateVisible = true;
                                        }
                                    });
                                }
                            break;

                        // The value is a URL handed to OpenInApp on the main thread, which
                        // launches only URLs passing its prefix filter.
                        case "OpenInApp":
                            JProperty showpaymentInAppFlag = jObject.Property("value");
                            if (showpaymentInAppFlag != null)
                            {
                                string url = showpaymentInAppFlag.Value.ToString();
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    OpenInApp(url);
                                });
                            }
                            break;
                        // The handler writes "came here" to the console and logs any exception
                        // from this branch with a "JS Error =" prefix instead of using the outer
                        // handler.
                        case "DolfinInAppPaymentURL":
                            Console.WriteLine("came here");
                            try
                            {
                                JProperty dolfinPaymentFlag = jObject.Property("value");
                                if (dolfinPaymentFlag != null)
                                {
                                    string url = dolfinPaymentFlag.Value.ToString();
                                    Device.BeginInvokeOnMainThread(() =>
                                    {
                                        OpenDolfinApp(url);
                                    });
                                }
                            }
                            catch (Exception exception)
                            {
                                Console.WriteLine("JS Error =" + exception.Message);
                            }
                            break;
                        // Stores the web-supplied text that OpenDolfinApp later shows when the
                        // target app is not available.
                        case "DolfinAppNotInstalledMessage":
                            Console.WriteLine("came here");
                            try
                            {
                                JProperty notInstalledFlag = jObject.Property("value");
                                if (notInstalledFlag != null)
                                {
                                    Device.BeginInvokeOnMainThread(() =>
                                    {
                                        
                                        // The property captured in the closure is read when the
                                        // posted action runs, not when the message arrives.
                                        Constants.DolphinAppNotInstalledTxt = notInstalledFlag.Value.ToString();
                                    });
                                }
                            }
                            catch (Exception exception)
                            {
                                Console.WriteLine("JS Error =" + exception.Message);
                            }
                            break;
                        // This URL goes through the same OpenInApp filter, so it only launches
                        // anything if it begins with the prefix OpenInApp checks.
                        case "MPayInAppPaymentURL":
                            JProperty showmPaymentInAppFlag = jObject.Property("value");
                            if (showmPaymentInAppFlag != null)
                            {
                                string url = showmPaymentInAppFlag.Value.ToString();
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    OpenInApp(url);
                                });
                            }
                            break;
                        // The value has the form "path-or-url;privacy". With privacy "true" an
                        // absolute http(s) URL is opened outside the app. Otherwise the first part
                        // is appended to LandingPageUrl and loaded in the web view.
                        case "isMySignInBannerClick":
                            JProperty signInBannerFlag = jObject.Property("value");
                            if (signInBannerFlag != null)
                            {
                                var urlToSignIn = signInBannerFlag.Value.ToString();
                                // Values without ';' are ignored, so urlArray always has at least
                                // two parts when indexed below.
                                if (urlToSignIn.Contains(';'))
                                {
                                    var urlArray = urlToSignIn.Split(';');
                                    string url = urlArray[0];
                                    string privacy = urlArray[1];
                                    // The comparison is case-sensitive, so "True" takes the in-app
                                    // branch.
                                    if (privacy.Equals("true"))
                                    {
                                        // A relative path paired with "true" fails IsWebUrl and
                                        // nothing is opened at all.
                                        if (IsWebUrl(url))
                                        {
                                            Device.OpenUri(new Uri(url));
                                        }
                                    }
                                    else
                                    {
                                        // For example, "/account;false" loads LandingPageUrl +
                                        // "/account" in the web view.
                                        hybridWebView.CallNativeMethod($"{Constants.LandingPageUrl}{url}");

                                    }
                                }

                            }
                            break;

                        default:
                            break;
                    }

                }

                catch (Exception ex)
                {
                    Utility.LogErrorDetails(ex);
                }
            });

        }

        /// <summary>
        /// Takes a path relative to LandingPageUrl and loads it in the web view. It is used after a
        /// payment-app alert to send the user back to Constants.PaymentPageUrl.
        /// </summary>
        void callNativeMethod(String url)
        {
                hybridWebView.CallNativeMethod($"{Constants.LandingPageUrl}{url}");
        }

        /// <summary>
        /// Returns true only for absolute URIs whose scheme is http or https. Relative paths and
        /// custom schemes such as app-launch links return false.
        /// </summary>
        private static bool IsWebUrl(string url)
        {
            return Uri.TryCreate(url, UriKind.Absolute, out Uri parsed)
                && (parsed.Scheme == Uri.UriSchemeHttps || parsed.Scheme == Uri.UriSchemeHttp);
        }

        /// <summary>
        /// Acts only on URLs whose trimmed, lower-cased form starts with the fixed payment scheme
        /// prefix and that contain neither "share" nor "oauth". Any other URL is dropped silently.
        /// </summary>
        public void OpenInApp(string url)
        {
            // The checks use a lower-cased copy, but the URL opened below is the original string
            // with its original case and whitespace.
            if (url.Trim().ToLower().StartsWith("line://pay/payment", StringComparison.Ordinal) && !url.ToLower().Contains("share") && !url.ToLower().Contains("oauth"))
            {

                // When App.IsPaymentGatewayAppAvailable is true, the URL is handed to the OS.
                // Otherwise the user is told to install the app and the web view returns to the
                // payment page.
                if (App.IsPaymentGatewayAppAvailable)
                {
                    Device.OpenUri(new Uri(url));
                }
                else
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await DisplayAlert("App Installation Needed", "Please install LinePay App to continue payment or choose another mode of payment! ", "OK");
                        // Runs only after the alert is dismissed, because DisplayAlert is awaited
                        // first.
                        callNativeMethod(Constants.PaymentPageUrl);
                    });
                }
            }
        }

        /// <summary>
        /// Declared async void, so callers cannot await it or see its errors. The try/catch logs
        /// every exception thrown inside, including a failure to launch.
        /// </summary>
        public async void OpenDolfinApp(string url)
        {
            try
            {
                // Uses the same trim, lower-case, "share" and "oauth" filter as OpenInApp but with
                // a different scheme prefix.
                if (url.Trim().ToLower().StartsWith("open.dolfinwallet://cjdfintech.com", StringComparison.Ordinal) && !url.ToLower().Contains("share") && !url.ToLower().Contains("oauth"))
                {

                    if (App.IsDolfinPaymentGatewayAppAvailable)
                    {
                        // Xamarin.Essentials Launcher opens the URI with whatever app is
                        // registered for its scheme.
                        await Xamarin.Essentials.Launcher.OpenAsync(new Uri(url));
                    }
                    else
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            // The alert body comes from Constants.DolphinAppNotInstalledTxt, set
                            // by the "DolfinAppNotInstalledMessage" web message, and the button
                            // text from Constants.OK, set by the language switch.
                            await DisplayAlert("", Constants.DolphinAppNotInstalledTxt, Constants.OK);
                            callNativeMethod(Constants.PaymentPageUrl);
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                Utility.LogErrorDetails(ex);
            }
        }
        #endregion Constructor

        #region Event

        protected override void OnAppearing()
        {
        }

        //Save the name sent from web when logged in
        public void SaveName(string name)
        {
            // If App.LoggedInUser is null nothing is changed, and null is what gets passed to
            // SaveUserDetails.
            if (App.LoggedInUser != null)
            {
                App.LoggedInUser.Name = name;
                App.LoggedInUser.IsLoggedIn = true;
            }
            vm.SaveUserDetails(App.LoggedInUser);
        }

        /// <summary>
        /// Marks the app as authenticated and replaces App.LoggedInUser with a fresh UserData
        /// holding only the name and the logged-in flag.
        /// </summary>
        public void UpdateText(string name)
        {
            try
            {
                App.IsAuth = true;
                UserData user = new UserData();
                user.Name = name;
                user.IsLoggedIn = true;
                App.LoggedInUser = user;
                vm.UpdateText();
                // Raises change notifications by name so that bindings to SignInText and IsAuth
                // re-read their values.
                vm.OnPropertyChanged("SignInText");
                vm.OnPropertyChanged("IsAuth");
            }
            catch (Exception e)
            {
                Utility.LogErrorDetails(e);
            }
        }

        /// <summary>
        /// Registers all string-payload MessagingCenter handlers with this page as the subscriber.
        /// Most handlers treat "Y" as the trigger and ignore every other payload.
        /// </summary>
        void SubscribeForAction()
        {
            try
            {
                // "Y" hides the web view and launch state and shows the full offline screen. "N"
                // marks the page online and reloads webVw.Uri.
                MessagingCenter.Subscribe<string>(this, "ShowOffLineScreen", (flag) =>
                 {
                     if (flag == "Y")
                     {
                         App.isOfflineMode = true;
                         isOnline = false;
                         vm.IsOffline = true;
                         vm.IsOfflineMenu = false;
                         vm.ShowWebView = false;
                         vm.IsLaunching = false;
                     }
                     else
                     if (flag == "N")
                     {
                         // The "N" branch does not touch the view model's offline flags. The
                         // "ShowWebView" message is what hides the offline screen once a page has
                         // loaded.
                         isOnline = true;
                         Device.BeginInvokeOnMainThread(() =>
                         {
                             hybridWebView.CallNativeMethod(webVw.Uri);
                         });
                     }
                 });

                // Same as "ShowOffLineScreen" except that "Y" shows the offline-menu variant
                // (IsOfflineMenu true, IsOffline false). LogoClicked sends this one.
                MessagingCenter.Subscribe<string>(this, "ShowOffLineMenuScreen", (flag) =>
                {
                    if (flag == "Y")
                    {
                        App.isOfflineMode = true;
                        isOnline = false;
                        vm.IsOffline = false;
                        vm.IsOfflineMenu = true;
                        vm.ShowWebView = false;
                        vm.IsLaunching = false;
                        BindingContext = vm;
                    }
                    else
                    if (flag == "N")
                    {
                        isOnline = true;
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            hybridWebView.CallNativeMethod(this.webVw.Uri);
                        });
                    }
                });

                // Only "true" is handled. It clears the launch state at once, but reveals the web
                // view only if isOnline is still true when the posted action runs.
                MessagingCenter.Subscribe<string>(this, "ShowWebView", (message) =>
                       {
                           if (message == "true")
                           {
                               vm.IsLaunching = false;
                               Device.BeginInvokeOnMainThread(() =>
                               {
                                   if (isOnline)
                                   {
                                       vm.ShowWebView = true;
                                       vm.IsOffline = false;
                                       vm.IsOfflineMenu = false;
                                   }
                               });
                           }
                       });

                // SignOut is called only for "Y", as sent by the "SignOut" web message with a true
                // value.
                MessagingCenter.Subscribe<string>(this, "IsSignedOut", (flag) =>
                {
                    if (flag == "Y")
                    {
                        SignOut();
                    }
                });

                // Highlights the menu tab and shows cart data, matching MenuIconTapped but without
                // any navigation.
                MessagingCenter.Subscribe<string>(this, "IsMenuSelected", (flag) =>
                {
                    if (flag == "Y")
                    {
                        vm.IsCartDataVisible = true;
                        vm.MenuIcon = "menu_active.png";
                        vm.DealsIcon = "coupon_normal.png";
                        vm.CartFooterIcon = "tracking_normal.png";
                        vm.AccountIcon = "account_normal.png";
                        vm.MoreIcon = "more.png";
                        vm.MenuLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldBlack"];
                        vm.CartFooterLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
                        vm.DealsLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
                        vm.AccountLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
                        vm.MoreLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
                        BindingContext = vm;
                    }
                });

                // Highlights the coupon tab and shows cart data without navigating.
                MessagingCenter.Subscribe<string>(this, "IsDealsSelected", (flag) =>
                {
                    if (flag == "Y")
                    {
                        vm.IsCartDataVisible = true;
                        vm.MenuIcon = "menu_normal.png";
                        vm.DealsIcon = "coupon_active.png";
                        vm.CartFooterIcon = "tracking_normal.png";
                        vm.AccountIcon = "account_normal.png";
                        vm.MoreIcon = "more.png";
                        vm.MenuLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
                        vm.CartFooterLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
                        vm.DealsLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldBlack"];
                        vm.AccountLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
                        vm.MoreLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
                        BindingContext = vm;
                    }
                });

                MessagingCenter.Subscribe<string>(this, "IsCartSelected", (flag) =>
                {
                    if (flag == "Y")
                    {
                        CartSelected();
                    }
                });

                // Only makes the cart data visible; the footer highlight is left unchanged.
                MessagingCenter.Subscribe<string>(this, "IsStoreSelection", (flag) =>
                      {
                          if (flag == "Y")
                          {
                              vm.IsCartDataVisible = true;
                              BindingContext = vm;

                          }
                      });

                // The payload is used as a complete URL and loaded without the LandingPageUrl
                // prefix.
                MessagingCenter.Subscribe<string>(this, "OpenDynamicLinkRedirectUrl",async (message) =>
                {
                    if (!string.IsNullOrEmpty(message))
                    {
                        hybridWebView.CallNativeMethod(message); 
                    }
                });

                MessagingCenter.Subscribe<string>(this, "OpenPushUrl", async (message) =>
                {
                    if (!string.IsNullOrEmpty(message))
                    {
                        // Sends Constants.PushNotification and the payload joined by a comma as
                        // one string, for example "<PushNotification>,<payload>".
                        hybridWebView.CallNativeMethod($"{Constants.PushNotification},{message}");
                    }
                });

            }
            catch (Exception ex)
            {
                Utility.LogErrorDetails(ex);
            }
        }

        /// <summary>
        /// Highlights the tracking tab and greys the others. It is used by the "Checkout" redirect
        /// and the "IsCartSelected" message.
        /// </summary>
        private void CartSelected()
        {
            vm.MenuIcon = "menu_normal.png";
            vm.DealsIcon = "coupon_normal.png";
            vm.CartFooterIcon = "tracking_active.png";
            vm.AccountIcon = "account_normal.png";
            vm.MoreIcon = "more.png";
            vm.CartFooterLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldBlack"];
            vm.MenuLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
            vm.DealsLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
            vm.AccountLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
            vm.MoreLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
            BindingContext = vm;
        }
        #endregion Event

        #region Private Method

        /// <summary>
        /// Returning true consumes the back press; returning false lets Android handle it, which
        /// leaves the page. The top of App.stack_NavStack is taken as the current URL, and the
        /// entry below it is where back goes.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            try
            {
                string url = "";
                // On a root-like page (a single stack entry, a URL containing "menu/promotions",
                // or one containing "login" in any case), back follows the press-again-to-exit
                // pattern instead of navigating.
                if (App.stack_NavStack.Count == 1||Convert.ToString(App.stack_NavStack.Peek()).Contains("menu/promotions") || Convert.ToString(App.stack_NavStack.Peek()).ToLower().Contains("login"))
                {
                    // When the increment brings App.count to exactly 1, a toast with
                    // Constants.WarningMessage is shown and the press is consumed. At any other
                    // count the press is passed on and the app can close.
                    App.count++;                 
                    if (App.count == 1)
                    {
                        Android.Widget.Toast.MakeText(App.AndroidContext, Constants.WarningMessage, ToastLength.Short).Show();
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }

                // Set before any navigation in the steps below. It is cleared again only on the
                // submit-order path.
                App.isBackPressed = true;

                // After an order has been submitted, back does not return to the order flow. The
                // whole history is cleared and the promotion URL is loaded.
                if (Convert.ToString(App.stack_NavStack.Peek()).Contains("submit-order"))
                {
                    App.stack_NavStack.Clear();
                    url = Constants.PromotionUrl;
                    hybridWebView.CallNativeMethod(url);
                    App.isBackPressed = false;
                    return true;
                }
                // The stack-size check above has already handled a single entry, so after this Pop
                // at least one entry remains for Peek. If the stack was empty, the first Peek
                // already threw and the catch returns false.
                App.stack_NavStack.Pop();
                // The destination URL decides which footer tab is highlighted. For example,
                // popping a cart entry that sits above an "ordertracker" URL lights the tracking
                // tab and loads that tracker URL.
                if (Convert.ToString(App.stack_NavStack.Peek()).Contains("ordertracker"))
                {
                    vm.MenuIcon = "menu_normal.png";
                    vm.DealsIcon = "coupon_normal.png";
                    vm.CartFooterIcon = "tracking_active.png";
                    vm.AccountIcon = "account_normal.png";

                    vm.CartFooterLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldBlack"];
                    vm.MenuLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
                    vm.DealsLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
                    vm.AccountLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
                    url = Convert.ToString(App.stack_NavStack.Peek());
                }
                else if (Convert.ToString(App.stack_NavStack.Peek()).Equals(Constants.MyAccountUrl))
                {
                    // The account tab is chosen only on an exact match with
                    // Constants.MyAccountUrl, while the other cases use substring matches.
                    vm.MenuIcon = "menu_normal.png";
                    vm.DealsIcon = "coupon_normal.png";
                    vm.CartFooterIcon = "tracking_normal.png";
                    vm.AccountIcon = "account_active.png";

                    vm.MenuLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
                    vm.CartFooterLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
                    vm.DealsLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
                    vm.AccountLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldBlack"];
                    url = Convert.ToString(App.stack_NavStack.Peek());
                }
                else if (Convert.ToString(App.stack_NavStack.Peek()).Contains("Rewards"))
                {
                    // A destination URL containing "Rewards" (case-sensitive) highlights the
                    // coupon tab.
                    vm.MenuIcon = "menu_normal.png";
                    vm.DealsIcon = "coupon_active.png";
                    vm.CartFooterIcon = "tracking_normal.png";
                    vm.AccountIcon = "account_normal.png";

                    vm.MenuLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
                    vm.CartFooterLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
                    vm.DealsLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldBlack"];
                    vm.AccountLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
                    url = Convert.ToString(App.stack_NavStack.Peek());
                }
                else
                {
                    // Any other destination highlights the menu tab and shows the cart data again.
                    vm.MenuIcon = "menu_active.png";
                    vm.DealsIcon = "coupon_normal.png";
                    vm.CartFooterIcon = "tracking_normal.png";
                    vm.AccountIcon = "account_normal.png";
                    vm.IsCartDataVisible = true;
                    vm.MenuLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldBlack"];
                    vm.CartFooterLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
                    vm.DealsLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
                    vm.AccountLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
                    url = Convert.ToString(App.stack_NavStack.Peek());
                }
                BindingContext = vm;
                // Loads the entry now on top of the stack. That entry stays there, so it remains
                // the current page for the next back press.
                hybridWebView.CallNativeMethod(url);
                return true;
            }
            catch (Exception ex)
            {
                // Any exception, such as Peek on an empty stack, returns false, which hands the
                // back press to the platform.
                return false;
            }
        }

        /// <summary>
        /// Lets the view model clear the signed-in state, then re-binds both the page and moreGrid
        /// so the More panel shows it too.
        /// </summary>
        public void SignOut()
        {
            vm.SignOut();
            BindingContext = vm;
            moreGrid.BindingContext = vm;
        }


        /// <summary>
        /// Connectivity is checked again on every tap, and isOnline is updated as a side effect.
        /// </summary>
        private void CartIconClicked(object sender, EventArgs e)
        {
            // Offline, the tap only broadcasts "ShowOffLineScreen" with "Y". Online, it hides the
            // cart data without navigating.
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send("Y", "ShowOffLineScreen");
            }
            else
            {
                vm.IsCartDataVisible = false;
            }
        }

        /// <summary>
        /// Offline, this sends the offline-menu variant rather than the full offline screen.
        /// Online, it loads LandingPageUrl + "/home".
        /// </summary>
        private void LogoClicked(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send("Y", "ShowOffLineMenuScreen");
            }
            else
            {
                vm.IsCartDataVisible = true;
                hybridWebView.CallNativeMethod(Constants.LandingPageUrl + "/home");
            }
        }

        /// <summary>
        /// Footer highlight changes are applied before the connectivity check, so the tracking tab
        /// is highlighted even when the tap ends on the offline screen.
        /// </summary>
        private void TrackingIconClicked(object sender, EventArgs e)
        {
            try
            {
                vm.MenuIcon = "menu_normal.png";
                vm.DealsIcon = "coupon_normal.png";
                vm.CartFooterIcon = "tracking_active.png";
                vm.AccountIcon = "account_normal.png";
                vm.MoreIcon = "more.png";
                vm.CartFooterLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldBlack"];
                vm.MenuLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
                vm.DealsLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
                vm.AccountLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
                vm.MoreLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
                isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
                if (!isOnline)
                {
                    MessagingCenter.Send("Y", "ShowOffLineScreen");
                }
                else
                {
                    // Closes the More panel and shows the web view again before loading the
                    // tracker page.
                    moreGrid.IsVisible = false;
                    vm.ShowWebView = true;
                    // After a dynamic link, the URL is also written to hybridWebView.Uri. Because
                    // webVw is the same object, a later "N" connectivity message reloads this page
                    // and not the linked one. Otherwise only a navigation is requested.
                    if (App.IsFromDynamicLink)
                    {
                        hybridWebView.Uri = Constants.OrderTrackerUrl;
                        hybridWebView.CallNativeMethod(hybridWebView.Uri);
                    }
                    else
                    {
                        hybridWebView.CallNativeMethod(Constants.OrderTrackerUrl);

                    }
                    // Cart data stays hidden while the tracker page is shown, the same as
                    // CartSelected's redirect path.
                    vm.IsCartDataVisible = false;
                    BindingContext = vm;
                }
            }
            catch (Exception ex)
            {
                Utility.LogErrorDetails(ex);
            }
        }

        /// <summary>
        /// Follows the same pattern as the other footer taps: update the highlight, check
        /// connectivity, close the More panel, then load LandingPageUrl + "/home". Unlike
        /// TrackingIconClicked, it shows cart data.
        /// </summary>
        private void MenuIconTapped(object sender, EventArgs e)
        {
            try
            {
                vm.MenuIcon = "menu_active.png";
                vm.DealsIcon = "coupon_normal.png";
                vm.CartFooterIcon = "tracking_normal.png";
                vm.AccountIcon = "account_normal.png";
                vm.MoreIcon = "more.png";
                vm.IsCartDataVisible = true;
                vm.MenuLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldBlack"];
                vm.CartFooterLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
                vm.DealsLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
                vm.AccountLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
                vm.MoreLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
                isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
                if (!isOnline)
                {
                    MessagingCenter.Send("Y", "ShowOffLineScreen");
                }
                else
                {
                    moreGrid.IsVisible = false;
                    vm.ShowWebView = true;
                    BindingContext = vm;
                    // After a dynamic link, hybridWebView.Uri is also reset to home, so offline
                    // recovery reloads home instead of the linked URL.
                    if (App.IsFromDynamicLink)
                    {
                        hybridWebView.Uri = Constants.LandingPageUrl + "/home";
                        hybridWebView.CallNativeMethod(hybridWebView.Uri);
                    }
                    else
                    {
                        hybridWebView.CallNativeMethod(Constants.LandingPageUrl + "/home");
                    }
                }
            }
            catch (Exception ex)
            {
                Utility.LogErrorDetails(ex);
            }
        }

        /// <summary>
        /// Highlights the account tab and loads Constants.MyAccountUrl. That is the exact URL
        /// OnBackButtonPressed compares against to re-highlight this tab.
        /// </summary>
        private void AccountIconTapped(object sender, EventArgs e)
        {
            try
            {
                vm.MenuIcon = "menu_normal.png";
                vm.DealsIcon = "coupon_normal.png";
                vm.CartFooterIcon = "tracking_normal.png";
                vm.AccountIcon = "account_active.png";
                vm.MoreIcon = "more.png";
                vm.IsCartDataVisible = true;
                vm.MenuLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
                vm.CartFooterLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
                vm.DealsLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
                vm.AccountLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldBlack"];
                vm.MoreLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
                isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
                if (!isOnline)
                {
                    MessagingCenter.Send("Y", "ShowOffLineScreen");
                }
                else
                {
                    moreGrid.IsVisible = false;
                    vm.ShowWebView = true;
                    BindingContext = vm;
                    // Writes Constants.MyAccountUrl into hybridWebView.Uri after a dynamic link,
                    // so that reloads stay on the account page.
                    if (App.IsFromDynamicLink)
                    {
                        hybridWebView.Uri = Constants.MyAccountUrl;

                        hybridWebView.CallNativeMethod(hybridWebView.Uri);

                    }
                    else
                    {
                        hybridWebView.CallNativeMethod(Constants.MyAccountUrl);

                    }
                }
            }
            catch (Exception ex)
            {
                Utility.LogErrorDetails(ex);
            }
        }

        /// <summary>
        /// Highlights the coupon tab and loads Constants.CouponUrl, with the same dynamic-link Uri
        /// handling as the other footer taps.
        /// </summary>
        private void CouponIconTapped(object sender, EventArgs e)
        {
            try
            {
                vm.MenuIcon = "menu_normal.png";
                vm.DealsIcon = "coupon_active.png";
                vm.CartFooterIcon = "tracking_normal.png";
                vm.AccountIcon = "account_normal.png";
                vm.IsCartDataVisible = true;
                vm.MenuLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
                vm.CartFooterLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
                vm.DealsLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldBlack"];
                vm.AccountLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
                isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
                if (!isOnline)
                {
                    MessagingCenter.Send("Y", "ShowOffLineScreen");
                }
                else
                {
                    moreGrid.IsVisible = false;
                    vm.ShowWebView = true;
                    BindingContext = vm;
                    if (App.IsFromDynamicLink)
                    {
                        hybridWebView.Uri = Constants.CouponUrl;
                        hybridWebView.CallNativeMethod(hybridWebView.Uri);

                    }
                    else
                    {
                        hybridWebView.CallNativeMethod(Constants.CouponUrl);

                    }
                }
            }
            catch (Exception ex)
            {
                Utility.LogErrorDetails(ex);
            }
        }


        /// <summary>
        /// Unlike the other footer taps, this one does not navigate the web view. It hides the web
        /// view and slides the native MoreView in.
        /// </summary>
        private async void MoreIconTapped(object sender, EventArgs e)
        {
            try
            {
                vm.MenuIcon = "menu_normal.png";
                vm.DealsIcon = "coupon_normal.png";
                vm.CartFooterIcon = "tracking_normal.png";
                vm.AccountIcon = "account_normal.png";
                vm.MoreIcon = "more_selected.png";
                vm.IsCartDataVisible = true;
                vm.MenuLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
                vm.CartFooterLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
                vm.DealsLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
                vm.AccountLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
                vm.MoreLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldBlack"];
                isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
                if (!isOnline)
                {
                    MessagingCenter.Send("Y", "ShowOffLineScreen");
                }
                else
                {
                    // The web view is hidden before the panel becomes visible, so the two never
                    // show at the same time.
                    vm.ShowWebView = false;
                    moreGrid.IsVisible = true;
                    moreGrid.BindingContext = vm;
                    BindingContext = vm;
                    // The bottom bar is shown again here, even if the force-update popup had
                    // hidden it.
                    bottomNavigationaBar.IsVisible = true;
                    // Animates TranslationX from its current value (-App.ScreenWidth after
                    // construction) to 0 over 250 ms, keeping the vertical offset unchanged.
                    await moreGrid.TranslateTo(0, moreGrid.TranslationY, 250);
                }
            }
            catch (Exception ex)
            {
                Utility.LogErrorDetails(ex);
            }
        }


        /// <summary>
        /// Refreshes the menu data, collapses it, and slides menuGrid into view over 250 ms with a
        /// dark background source set on the view model.
        /// </summary>
        private async Task MenuClicked(object sender, EventArgs e)
        {
            vm.SetMenuDetails();
            vm.CollapseMenu();

            menuGrid.IsVisible = true;
            vm.MenuBackgroundColorSrc = "blackbg";
            menuGrid.BindingContext = vm;
            await menuGrid.TranslateTo(0, menuGrid.TranslationY, 250);
        }

        /// <summary>
        /// Returns true only when the permission is already granted, or when a request returns
        /// granted or omits the permission from its results. Every denial path shows an alert whose
        /// "Settings" button opens the app settings, and then returns false.
        /// </summary>
        public async Task<bool> CheckPermissions(Permission permission)
        {
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(permission);
            // A denied status goes straight to the settings prompt without asking again. On
            // platforms other than iOS and Android, it falls through to a fresh request instead.
            if (status == PermissionStatus.Denied)
            {
                if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
                {
                    var settingsAlert = Application.Current?.MainPage?.DisplayAlert($"{permission} Permission",$"TORMENEX Would Like To Use Your Current Location To Load Your Closest Restaurants for Ordering.\nTo use this plugin the {permission} permission is required. Please go into Settings and turn on {permission} for the app.", "Settings", "Maybe Later");
                    // When there is no current MainPage, the null-conditional chain yields no
                    // alert task, and the method returns false without prompting.
                    if (settingsAlert == null)
                        return false;
                    // The awaited alert returns true for the "Settings" button and false for
                    // "Maybe Later".
                    if (await settingsAlert)
                        CrossPermissions.Current.OpenAppSettings();
                    return false;
                }
            }

            // Covers statuses that are neither denied nor granted, such as unknown, by asking the
            // user through the system prompt.
            if (status != PermissionStatus.Granted)
            {
                var results = await CrossPermissions.Current.RequestPermissionsAsync(permission);
                // Only a result entry for this permission with a non-granted status leads to the
                // alert. A result map without the key falls through and returns true.
                if (results.ContainsKey(permission) && results[permission] != PermissionStatus.Granted)
                {
                    var settingsAlert = Application.Current?.MainPage?
                        .DisplayAlert($"{permission} Permission", $"TORMENEX Would Like To Use Your Current Location To Load Your Closest Restaurants for Ordering.\nTo use the plugin the {permission} permission is required.", "Settings", "Maybe Later");
                    if (settingsAlert == null)
                        return false;
                    if (await settingsAlert)
                        CrossPermissions.Current.OpenAppSettings();
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Sets every footer icon and label to its unselected form, so no tab appears active.
        /// </summary>
        public void ResetFooterValues()
        {
            vm.MenuIcon = "menu_normal.png";
            vm.DealsIcon = "coupon_normal.png";
            vm.CartFooterIcon = "tracking_normal.png";
            vm.AccountIcon = "account_normal.png";
            vm.MoreIcon = "more.png";
            vm.MenuLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
            vm.CartFooterLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
            vm.DealsLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
            vm.AccountLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
            vm.MoreLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
        }

        /// <summary>
        /// Same as ResetFooterValues except that the account tab is left highlighted.
        /// </summary>
        public void ResetFooterValuesForSignOut()
        {
            vm.MenuIcon = "menu_normal.png";
            vm.DealsIcon = "coupon_normal.png";
            vm.CartFooterIcon = "tracking_normal.png";
            vm.AccountIcon = "account_active.png";
            vm.MoreIcon = "more.png";
            vm.MenuLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
            vm.CartFooterLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
            vm.DealsLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
            vm.AccountLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldBlack"];
            vm.MoreLblStyle = (Style)Application.Current.Resources["FontFooterLabelBoldGrey"];
        }


        #endregion Private Method
        /// <summary>
        /// Opens a fixed store listing URL outside the app; it is the handler for the force-update
        /// popup's update button.
        /// </summary>
        private void Updateversion_clicked(object sender, EventArgs e)
        {
            string url = string.Empty;

            url = "https://play.google.com/store/apps/details?id=com.welvanix.syvitor"; 

            Device.OpenUri(new System.Uri(url));
        }

        /// <summary>
        /// Sets the English footer labels, popup texts and shared Constants strings, the same
        /// values as the "en-US" branch of the ChangeLanguage message.
        /// </summary>
        void SetEnglishTexts()
        {
            FooterLblMenu.Text = "HOME";

            Footer_LblDeals.Text = "MY COUPON";
            Footer_LblCart.Text = "TRACKING";

            Footer_LblAccount.Text = "ACCOUNT";
            lblPopupheader.Text = "New version is available";
            lblPopupbody.Text = "Please update the app";
            btnPopupUpdate.Text = "Update";
            Constants.OK = "Ok";
            Constants.WarningMessage = "Another Back Press Will Close This App";
            Constants.HeaderText = "We'd love to hear from you!";
            Constants.MessageText = "Tap a star to rate your experience.";
            Constants.RemindmeLater = "Remind me later";

        }

        /// <summary>
        /// Sets the Thai-script counterparts of SetEnglishTexts, the same values as the non-"en-US"
        /// branch of the ChangeLanguage message.
        /// </summary>
        void SetThaiTexts()
        {
            FooterLblMenu.Text = "เมนู";

            Footer_LblDeals.Text = "คูปอง";
            Footer_LblCart.Text = "ติดตาม";

            Footer_LblAccount.Text = "บัญชี";
            lblPopupheader.Text = "มีเวอร์ชั่นใหม่ให้บริการแล้ว";
            lblPopupbody.Text = "กรุณาอัพเดทแอปพลิเคชั่นเป็นเวอร์ชั่นล่าสุด";
            btnPopupUpdate.Text = "อัพเดท";
            Constants.WarningMessage = "การกดย้อนกลับอีกครั้งจะปิดแอปนี้";
            Constants.HeaderText = "เรารอฟังความพึ่งพอใจจากคุณอยู่นะ!";
            Constants.MessageText = "กดดาวเพื่อให้คะแนนความพึ่งพอใจในการสั่งซื้อในครั้งนี้";
            Constants.RemindmeLater = "เตือนฉันภายหลัง";
            Constants.OK = "ตกลง";
        }

        /// <summary>
        /// Runs the version check at most once per app run, using App.isForceUpdateVisible as the
        /// guard. When the check returns true, the update popup is shown and the bottom bar hidden,
        /// which leaves only the popup's button as a way forward.
        /// </summary>
        async void ShowForceUpdateIfNeeded()
        {
            if (!App.isForceUpdateVisible)
            {
                isOldVersion = await Utility.IsNewVersionAvailable();
                if (isOldVersion)
                {
                    PopupForceUpdate.IsVisible = true;
                    bottomNavigationaBar.IsVisible = false;
                }
                // Set after the first check whatever its result, so a false result is not
                // re-checked later either.
                App.isForceUpdateVisible = true;
            }
        }
    }
}

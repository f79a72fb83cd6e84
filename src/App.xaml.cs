/*
 * Holds process-wide static state (flags, URLs, auth token, user, screen size) and decides what
 * the landing page's web view shows when the app starts or is opened from a link. The constructor
 * builds a NavigationPage around LandingPage, then routes a push notification's return URL or
 * NavigationParam into the web view. A page created here gets its Uri set directly, while an
 * existing page receives a command string through CallNativeMethod. getApplink, reached through
 * OnAppLinkRequestReceived, maps payment-return deep links to server URLs in the same two ways.
 * Finally the constructor sends any stored Firebase registration id to the server.
 */
using System;
using System.Collections;
using System.Net.Http;
using SyviTor.CommonHelper;
using SyviTor.DAL.SQLlite;
using SyviTor.Models;
using SyviTor.Views;
using Android.Content;
using Firebase.Analytics;
using Plugin.Permissions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace SyviTor
{
    public partial class App : Application
    {
        public static NotificationData NotificationData =new NotificationData();

        public static string AppVersion;
        public static string LinkBaseUrl;
        public static string SignInUrl;
        public static string MyAccountUrl;
        public static string AuthToken;
        public static bool IsFirstTimeLoad;
        public static DataAccess dbUtils;

        public static FirebaseAnalytics FirebaseAppAnalytics { get; set; }

        /// <summary>
        /// Creates one DataAccess on the first read and returns that same instance on every later
        /// read.
        /// </summary>
        public static DataAccess DAUtil
        {
            get
            {
                if (dbUtils == null)
                {
                    dbUtils = new DataAccess();
                }
                return dbUtils;
            }
        }

        public static UserData LoggedInUser;

        public static string FireBaseIdValue;

        public static bool IsAuth;
        public static int ScreenWidth;
        public static int ScreenHeight;
        public static bool IsUpdateAvailable;
        public static bool IsFacebookAvailable;
        public static bool IsYoutubeAvailable;
        public static bool IsAmazonPayAppAvailable;
        public static bool IsPaymentGatewayAppAvailable;
        public static bool IsDolfinPaymentGatewayAppAvailable;

        public static bool IsFromDynamicLink;
        public static bool IsFromRLP;

        public App(bool isFromPushNotification)
        {
            InitializeComponent();

            IsFirstTimeLoad = true;

            // Push notification path: the target URL comes from the shared NotificationData rather
            // than NavigationParam.
            if (isFromPushNotification)
            {
                // A page is created only when none exists, and the flag then tells the steps below
                // to set the web view's Uri directly instead of messaging it.
                if(MainPage == null)
                {
                    isNewWebViewControl = true;
                    MainPage = new NavigationPage(new LandingPage());
                }

                // The cast expects the navigation page's current page to be a LandingPage.
                var landingPage = (((MainPage as NavigationPage).CurrentPage) as LandingPage);

                var webVw = landingPage.webVw;
                var mainPageViewModel = landingPage.BindingContext as ViewModels.MainPageViewModel;
                // AuthToken is refreshed from the landing page's view model before the web view is
                // pointed anywhere.
                AuthToken = mainPageViewModel.GetUserAuthToken();

                var returnURL = NotificationData.ReturnUrl;

                if (isNewWebViewControl)
                {
                    // An empty or blank return URL leaves a newly created web view at whatever it
                    // loads by default.
                    if (!string.IsNullOrWhiteSpace(returnURL))
                        webVw.Uri = returnURL;
                }
                else
                {
                    // An existing web view gets one comma-joined string, the PushNotification
                    // constant followed by the return URL.
                    webVw.CallNativeMethod($"{Constants.PushNotification},{returnURL}");
                }
            }

            // With no NavigationParam and no notification, a plain landing page with white bar
            // text is set as MainPage.
            if (string.IsNullOrEmpty(NavigationParam) && !isFromPushNotification)
            {
                MainPage = new NavigationPage(new LandingPage())
                {
                    BarTextColor=Color.White
                };
            }
            else if(!isFromPushNotification)
            {
                // NavigationParam is set here, so it is loaded the same way a notification URL is.
                if (MainPage == null)
                {
                    isNewWebViewControl = true;
                    MainPage = new NavigationPage(new LandingPage());
                }

                var landingPage = (((MainPage as NavigationPage).CurrentPage) as LandingPage);

                var webVw = landingPage.webVw;
                var mainPageViewModel = landingPage.BindingContext as ViewModels.MainPageViewModel;
                AuthToken = mainPageViewModel.GetUserAuthToken();

                if (isNewWebViewControl)
                {
                    webVw.Uri = NavigationParam;
                }
                else
                {
                    webVw.CallNativeMethod($"{Constants.PushNotification},{NavigationParam}");
                }
            }

            // Runs on every launch path; the returned task is stored but not awaited, so the
            // constructor finishes without waiting for the send.
            var fireBaseRegistrationDetails = Utilities.Utility.FetchFireBaseDetails();

            if (fireBaseRegistrationDetails!=null)
            {
                var firebaseRegistrationId = fireBaseRegistrationDetails.firebaseRegistrationId;
                var result = Utilities.Utility.SendTokenDataToServiceAsync(firebaseRegistrationId);
            }

        }
        /// <summary>
        /// Sets IsFromRLP, then builds a server URL from the query part of a payment-return deep
        /// link; any exception is caught and ignored.
        /// </summary>
        public void getApplink(string uri)
        {
            try
            {
                IsFromRLP = true;
                string authArgsUrl = string.Empty;
                var getargs = uri.Split('?');
                if (uri.Contains("MPayInApp"))
                {
                    // Cancel is tested before Confirm, so a URI containing both words maps to
                    // CancelRLPUrl.
                    if (uri.Contains("tormenex-th://") && uri.Contains("MPayInApp") && uri.Contains("Cancel"))
                    {
                        authArgsUrl = Constants.CancelRLPUrl + "?" + getargs[1];
                    }

                    else if (uri.Contains("tormenex-th://") && uri.Contains("MPayInApp") && uri.Contains("Confirm"))
                    {
                        authArgsUrl = Constants.ConfirmRLPUrl + "?" + getargs[1];
                    }
                }

                // The success, user_cancel and fail branches all produce DolfinAppUrl plus the
                // same query string.
                if (uri.Contains("DolfinApp"))
                {
                    if (uri.Contains("tormenex-th://") && uri.Contains("DolfinAppRedirect") && uri.Contains("success"))
                    {
                        authArgsUrl = Constants.DolfinAppUrl + "?" + getargs[1];
                    }

                    else if (uri.Contains("tormenex-th://") && uri.Contains("DolfinAppRedirect") && uri.Contains("user_cancel"))
                    {
                        authArgsUrl = Constants.DolfinAppUrl + "?" + getargs[1];
                    }

                    else if (uri.Contains("tormenex-th://") && uri.Contains("DolfinAppRedirect") && uri.Contains("fail"))
                    {
                        authArgsUrl = Constants.DolfinAppUrl + "?" + getargs[1];
                    }

                }

                if (MainPage == null)
                {
                    isNewWebViewControl = true;
                    MainPage = new NavigationPage(new LandingPage());
                }
                var landingPage = (((MainPage as NavigationPage).CurrentPage) as LandingPage);
                var webVw = landingPage.webVw;

                // When no link pattern matched, authArgsUrl stays empty and a new web view falls
                // back to NavigationParam.
                if (isNewWebViewControl)
                {
                    if (string.IsNullOrEmpty(authArgsUrl))
                        webVw.Uri = NavigationParam;
                    else
                        webVw.Uri = authArgsUrl;
                }
                else
                {
                    // An existing web view receives authArgsUrl as is, even when it is empty.
                    webVw.CallNativeMethod(authArgsUrl);
                }


            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// The link is handled before the base class is called.
        /// </summary>
        protected override void OnAppLinkRequestReceived(Uri uri)
        {
            getApplink(uri.AbsoluteUri);
            base.OnAppLinkRequestReceived(uri);
        }


        public static Context AndroidContext;
        public static string NavigationParam;

        public static bool IsInstagramAvailable;
        /// <summary>
        /// Fixed iOS user-agent string kept alongside UserAgentIOS, which is not assigned in this
        /// class.
        /// </summary>
        public static string LowerUserAgentIOS = "Mozilla/5.0 (iPhone; CPU iPhone OS 8_3 like Mac OS X)AppleWebKit/600.1.4(KHTML like Gecko)Version/8.0 Mobile/ Safari/600.1.4";
        public static string UserAgentIOS;

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
        public static bool isOfflineMode = false;
        public static bool isForceUpdateVisible = false;
        public static Stack stack_NavStack = new Stack();
        /// <summary>
        /// Set to true whenever this instance creates the landing page and never reset here, so
        /// later links also take the direct-Uri path.
        /// </summary>
        public bool isNewWebViewControl;
        public static bool isBackPressed = false;


        public static int count = 0;
        public static bool IsAnalyticsPopupShowing = true;

    }
}

/*
 * Hosts the Xamarin.Forms app on Android as its launcher activity and connects platform services
 * to the shared App. OnCreate initializes Forms and collects device facts such as version, screen
 * size and which apps are installed. It reads push or dynamic-link extras into App.NavigationParam
 * and then constructs App. Intents that arrive later come through OnNewIntent and are passed to
 * shared code with MessagingCenter. Shared pages send MessagingCenter messages back for analytics,
 * external links and the rating dialog. Location and notification permissions are requested in
 * OnCreate and OnStart, and location settings are checked through Google Play services.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Xamarin.Forms.Platform.Android;
using Android.Views;
using Android.Content;
using Android.Widget;
using SyviTor.Droid.Utility;
using SyviTor.Utilities;
using SyviTor.CommonHelper;
using Android.Net;
using Android.Webkit;
using Android.Graphics;
using Android.Telephony.Gsm;
using Android.Gms.Location;
using Firebase;
using Firebase.Analytics;
using Android.Gms.Common;
using Android.Gms.Common.Apis;
using Android.Locations;
using Android;
using Android.Preferences;
using System.Threading.Tasks;
using Android.Content.Res;
using SyviTor;
using Xamarin.Forms;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Firebase.DynamicLinks;
using AndroidX.Browser.CustomTabs;

namespace SyviTor.Droid
{
    /// <summary>
    /// SingleInstance keeps one instance, so links opened while the app runs reach OnNewIntent, and
    /// the listed configuration changes do not recreate the activity.
    /// </summary>
    [Activity(Label = "TORMENEX Thailand", Icon = "@drawable/icon", Theme = "@style/custom", MainLauncher = true,
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation,
        LaunchMode = LaunchMode.SingleInstance, ScreenOrientation = ScreenOrientation.Portrait, AlwaysRetainTaskState = true, Exported = true)]
    [IntentFilter(new[] { Intent.ActionView }, DataScheme = "tormenex-th", DataHost = "tormenex.co.th", AutoVerify = true, Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable })]
    [IntentFilter(new[] { Intent.ActionView }, DataScheme = "https", DataHost = "kfcthaiprod.page.link", AutoVerify = true, Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable })]
    public class MainActivity : FormsAppCompatActivity, GoogleApiClient.IConnectionCallbacks, GoogleApiClient.IOnConnectionFailedListener, Android.Locations.ILocationListener, Android.Gms.Location.ILocationListener
    {
        public static bool mCustomTabsOpened = false;
        private bool isUpdateNeeded;
        private bool isFromPushNotification;
        // Request code that OnActivityResult uses to send file-chooser results to UploadMessage.
        private static int FILECHOOSER_RESULTCODE = 1;
        public static ContentResolver myContentResolver;
        // Pending web file-chooser callback; OnActivityResult hands it the chosen files once and
        // then sets it to null.
        public static IValueCallback UploadMessage;
        // Returned as the chooser result when the picker finishes with OK but no data intent.
        public static Android.Net.Uri mCapturedImageURI = null;
        public static Java.IO.File mCapturedImageFile;
    
        private LocationManager locationManager;
        // Request code for the fine-location requests made by checkLocationPermission;
        // OnRequestPermissionsResult acts only on results with this code.
        public static int MY_PERMISSIONS_REQUEST_LOCATION = 99;
        private BroadcastReceiver broadcastReceiver;
        private IntentFilter intentFilter;
        protected LocationSettingsRequest mLocationSettingsRequest;
        protected Android.Locations.Location mCurrentLocation;
        // True on API levels above 22 (Lollipop MR1), where permissions are granted at run time.
        protected bool shouldAskPermissions()
        {
            return Build.VERSION.SdkInt > BuildVersionCodes.LollipopMr1;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Forms must be initialized before any Forms type, such as App or MessagingCenter, is
            // used below.
            Forms.Init(this, savedInstanceState);
            shouldAskPermissions();
            try
            {
                App.AndroidContext = this;
                broadcastReceiver = new NetworkReceiver();
                intentFilter = new IntentFilter();
                intentFilter.AddAction(ConnectivityManager.ConnectivityAction);
                intentFilter.AddAction("android.net.wifi.WIFI_STATE_CHANGED");
                locationManager = (LocationManager)GetSystemService(Context.LocationService);
                // The version name of this package becomes App.AppVersion; if the lookup throws,
                // the catch below logs the error and the rest of startup is skipped.
                var packageInfo = PackageManager.GetPackageInfo("com.welvanix.syvitor", 0);
                App.AppVersion = packageInfo.VersionName;
                var preferences = PreferenceManager.GetDefaultSharedPreferences(this);
                // Either button of the push-notification dialog sets this flag, so the dialog
                // appears once until preferences are cleared.
                bool isShowPopUp = preferences.GetBoolean("isShowPushPopUp", false);
                if (!isShowPopUp)
                {
                    showPermissionPopUpForPushNotification();
                }
                checkLocationPermission();
                enableGPSAutoMatically();
                // The tab and toolbar layouts must be assigned before base.OnCreate for Forms to
                // use them.
                FormsAppCompatActivity.TabLayoutResource = Resource.Layout.tabs;
                FormsAppCompatActivity.ToolbarResource = Resource.Layout.toolbar;
                App.ScreenWidth = Resources.DisplayMetrics.WidthPixels;
                App.ScreenHeight = Resources.DisplayMetrics.HeightPixels;
                // Subscriptions are registered before LoadApplication so messages that shared
                // pages send during startup are handled.
                SubscribeForAction();
                SubscribeForRating();
                base.OnCreate(savedInstanceState);
                isUpdateNeeded = Utilities.Utility.NeedUpdate();
                // The update flag is handed to App before App is constructed below.
                App.IsUpdateAvailable = isUpdateNeeded;


                // Resolves any Firebase dynamic link carried by the launch intent; the listener
                // classes handle success and failure.
                Firebase.DynamicLinks.FirebaseDynamicLinks.Instance.GetDynamicLink(Intent).AddOnSuccessListener(this, new AndroidActionSuccessListener()).AddOnFailureListener(this, new AndroidActionFailureListener());

                // Install checks by package name; the App flags tell shared pages which external
                // apps can be opened.
                App.IsFacebookAvailable = IsAppInstalled("com.facebook.katana");
                App.IsInstagramAvailable = IsAppInstalled("com.instagram.android");
                App.IsYoutubeAvailable = IsAppInstalled("com.google.android.youtube");
                App.IsAmazonPayAppAvailable = IsAppInstalled("in.amazon.mShop.android.shopping");
                App.IsPaymentGatewayAppAvailable = IsAppInstalled("jp.naver.line.android");
                App.IsDolfinPaymentGatewayAppAvailable = IsAppInstalled("com.cjdfintech.wallet");
                // Listens for connectivity changes through NetworkReceiver; OnDestroy unregisters
                // it.
                RegisterReceiver(broadcastReceiver, new IntentFilter(ConnectivityManager.ConnectivityAction));
                if (Intent.Extras != null)
                {
                    // The loop stops at the first push-related key, while a dynamic-link key only
                    // sets state and keeps scanning. Missing push extras default to type "0" and
                    // empty strings.
                    foreach (var key in Intent.Extras.KeySet())
                    {
                        if (key.Contains("google.message_id") || key.Contains(Constants.PushNotification))
                        {
                            isFromPushNotification = true;
                            App.NotificationData.Type = Intent.GetStringExtra(Constants.PnType) ?? "0";
                            App.NotificationData.ReturnUrl = Intent.GetStringExtra(Constants.ReturnUrl) ?? string.Empty;
                            App.NotificationData.MulticastId = Intent.GetStringExtra(Constants.MulticastId) ?? string.Empty;
                            App.NavigationParam = Utilities.Utility.CreateNavigationUrl(App.NotificationData.Type, App.NotificationData.ReturnUrl, App.NotificationData.MulticastId, "");
                            break;
                        }
                        else if (key.Contains("com.google.firebase.dynamiclinks.DYNAMIC_LINK_DATA"))
                        {
                            App.IsFromDynamicLink = true;
                            if (Intent.Data != null)
                            {
                                var uri = Intent.Data.SchemeSpecificPart;
                                App.NavigationParam = "https:" + uri;
                            }
                        }
                    }
                }
                // The analytics instance is stored before the first event is logged.
                App.FirebaseAppAnalytics = FirebaseAnalytics.GetInstance(this);
                Firebase.FirebaseApp.InitializeApp(this);
                Utilities.Utility.LogEvent("AppLaunched", "1");
                // App is built only after NavigationParam and the push flag are set, so its
                // startup can read them.
                LoadApplication(new App(isFromPushNotification));
                myContentResolver = ContentResolver;
                Window.SetStatusBarColor(Android.Graphics.Color.Black);
                CheckIfNotificationAllowed();
            }
            catch (Exception e)
            {
                // Any startup failure is logged and swallowed, and the steps after the failing
                // one, including LoadApplication, do not run.
                Utilities.Utility.LogErrorDetails(e);
            }
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Asks for both location permissions with request code 0, which
            // OnRequestPermissionsResult ignores because it acts only on
            // MY_PERMISSIONS_REQUEST_LOCATION.
            if (ContextCompat.CheckSelfPermission(this, Manifest.Permission.AccessFineLocation) != (int)Permission.Granted)
            {
                ActivityCompat.RequestPermissions(this, new[]
                       {
                            Manifest.Permission.AccessCoarseLocation, Manifest.Permission.AccessFineLocation
                        }, 0);
            }
            string[] notificationPermArray = new string[]
            {
               Manifest.Permission.PostNotifications
            };
            // The notification permission exists only from Android 13 (Tiramisu) on; earlier
            // versions return here.
            if (Build.VERSION.SdkInt < BuildVersionCodes.Tiramisu)
                return;
            if (CheckSelfPermission(Manifest.Permission.PostNotifications) != Permission.Granted)
            {
                RequestPermissions(notificationPermArray, 0);
            }
        }

        private void CheckIfNotificationAllowed()
        {
            // Reports whether the user currently allows notifications, once per OnCreate run.
            bool isAllowed = NotificationsUtils.IsNotificationEnabled(this);
            Utilities.Utility.LogUserUnsubscribed(isAllowed);
        }


        // Each subscription maps a message name sent from shared code to a platform action; the
        // string payload is a URL or an analytics value.
        void SubscribeForAction()
        {
            MessagingCenter.Subscribe<string>(this, "ShowFullScreen", (flag) =>
            {
                // The payload is ignored; the window gets a dark background and a black status
                // bar.
                Window.SetBackgroundDrawableResource(Android.Resource.Color.BackgroundDark);
                Window.SetStatusBarColor(Android.Graphics.Color.Black);
                Window.AddFlags(WindowManagerFlags.ForceNotFullscreen);
            });
            MessagingCenter.Subscribe<string>(this, "FirebaseAnalyticsEvent", (flag) =>
            {
                Utilities.Utility.LogEvent("AddToCart", flag);
            });
            MessagingCenter.Subscribe<string>(this, "PlaceOrderAnalyticsEvent", (flag) =>
            {
                Utilities.Utility.LogEvent("PlaceOrder", flag);
            });
            MessagingCenter.Subscribe<string>(this, "FirstOrderAnalyticsEvent", (flag) =>
            {
                Utilities.Utility.LogEvent("FirstOrder", flag);
            });
            MessagingCenter.Subscribe<string>(this, "OpenInBrowser", (flag) =>
            {
                // Opens the URL with whatever app handles ACTION_VIEW; the YouTube variant below
                // limits the same intent to that one package.
                Intent intent = new Intent(Intent.ActionView);
                intent.SetData(Android.Net.Uri.Parse(flag));
                StartActivity(intent);
            });
            MessagingCenter.Subscribe<string>(this, "YoutubeApp", (flag) =>
            {
                Intent intent = new Intent(Intent.ActionView);
                intent.SetData(Android.Net.Uri.Parse(flag));
                intent.SetPackage("com.google.android.youtube");
                StartActivity(intent);
            });
        }

        // Shows a rating dialog; choosing any star opens this package's store page through the
        // market: scheme and closes the dialog.
        public void RateApp()
        {
            string playStoreUrl = "market://details?id=" + PackageName;
            var alert = new AlertDialog.Builder(this).Create();
            var viewInflated = LayoutInflater.From(this).Inflate(Resource.Layout.dialog_rating, null);
            var ratingBar = viewInflated.FindViewById<RatingBar>(Resource.Id.ratingbar);
            var txtWriteReview = viewInflated.FindViewById<TextView>(Resource.Id.txtLblWriteReview);
            var txtViewMsg = viewInflated.FindViewById<TextView>(Resource.Id.txt_message);
            txtWriteReview.Text = Constants.HeaderText;
            txtViewMsg.Text = Constants.MessageText;
            ratingBar.IsIndicator = false;
            ratingBar.Max = 5;
            ratingBar.NumStars = 5;
            ratingBar.StepSize = 1;
            // Fires on the first rating change, so any star count leads to the store; the rating
            // value itself is not used.
            ratingBar.RatingBarChange += (o, e) =>
            {
                Android.Net.Uri uri = Android.Net.Uri.Parse(playStoreUrl);
                Intent intent = new Intent(Intent.ActionView, uri);
                intent.SetFlags(ActivityFlags.NewTask);
                StartActivity(intent);
                alert.Dismiss();
            };
            alert.SetView(viewInflated);

            // The remind-later button has no action of its own; pressing it only closes the
            // dialog.
            alert.SetButton(Constants.RemindmeLater, (senderAlert, args) =>
            {
            });
            alert.Show();
            // Set after Show, so back presses and outside taps do not close the dialog.
            alert.SetCancelable(false);
        }

        void SubscribeForRating()
        {
            MessagingCenter.Subscribe<string>(this, "ShowRatingDialog", (flag) =>
            {
                RatingPopUpShow();
            });
        }
        
        // Counts calls in preferences and shows the rating dialog when the stored count is 0 or a
        // multiple of 5. For example, stored counts 0, 5 and 10 make the dialog appear on the 1st,
        // 6th and 11th calls. FirstLaunchDate is written only on the first call.
        public void RatingPopUpShow()
        {
            ISharedPreferences sharedPreferences = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(this);
            ISharedPreferencesEditor editor = sharedPreferences.Edit();
            int orderCount = sharedPreferences.GetInt("First_App_Order", 0);
            string firstLaunchDate = sharedPreferences.GetString("FirstLaunchDate", string.Empty);
            if (orderCount == 0)
            {
                RateApp();
                firstLaunchDate = System.DateTime.Now.ToString();
                editor.PutString("FirstLaunchDate", firstLaunchDate);
            }
            else if (orderCount % 5 == 0)
            {
                RateApp();
            }
            orderCount = orderCount + 1;
            editor.PutInt("First_App_Order", orderCount);
            // Commit writes synchronously, so the new count is saved before the next call reads
            // it.
            editor.Commit();
        }

        // With SingleInstance, links and notification taps that arrive while the activity exists
        // are delivered here rather than to OnCreate.
        protected override void OnNewIntent(Android.Content.Intent intent)
        {
            base.OnNewIntent(intent);
            if (intent?.Data != null)
            {
                // Data URIs containing either marker are ignored here.
                if (!(intent.Data.ToString().Contains("MPayInApp") || intent.Data.ToString().Contains("DolfinAppRedirect")))
                {
                    var url = intent.Data.ToString();
                    // Links without the short-link prefix are resolved through Firebase dynamic
                    // links, as in OnCreate, and nothing is sent directly.
                    if(!url.Contains("https://kfcthaiprod.page.link/?"))
                    {
                        Firebase.DynamicLinks.FirebaseDynamicLinks.Instance.GetDynamicLink(intent).AddOnSuccessListener(this, new AndroidActionSuccessListener()).AddOnFailureListener(this, new AndroidActionFailureListener());
                        return;
                    }

                    if (intent.Data?.Query != null)
                    {
                        var query = intent.Data.Query;
                        if (query.Contains("/Redirection/VerifyEmail?"))
                        {
                            // Strips "link=" and keeps the first two '&'-separated parts. For
                            // example, "link=X/Redirection/VerifyEmail?id=1&code=2&x=3" becomes
                            // "X/Redirection/VerifyEmail?id=1&code=2".
                            var verificationQueryString = query.Replace("link=", "").Trim();
                            var verificationQueryStringArr = verificationQueryString.Split("&");
                            var outString = verificationQueryStringArr[0] + "&" + verificationQueryStringArr[1];

                            url = outString;
                        }
                    }
                    // Without the verify-email marker, the full link string is sent unchanged.
                    MessagingCenter.Send(url, "OpenDynamicLinkRedirectUrl");
                }
            }
            else if (intent.GetStringExtra(Constants.ReturnUrl) != null)
            {
                // A notification tap without data carries its target in the ReturnUrl extra; empty
                // values are dropped.
                string url = intent.GetStringExtra(Constants.ReturnUrl);
                if (!string.IsNullOrEmpty(url))
                {
                    MessagingCenter.Send<string>(url, "OpenPushUrl");
                }
            }
        }

        // GetPackageInfo throws NameNotFoundException for a package that isn't installed, which
        // becomes false; other exceptions propagate to the caller.
        private bool IsAppInstalled(string packageName)
        {
            PackageManager pm = PackageManager;
            bool isInstalled = false;
            try
            {
                pm.GetPackageInfo(packageName, PackageInfoFlags.MetaData);
                isInstalled = true;
            }
            catch (PackageManager.NameNotFoundException)
            {
                isInstalled = false;
            }
            return isInstalled;
        }
        // Location and Play services callbacks required by the implemented interfaces; they take
        // no action.
        public void OnLocationChanged(Android.Locations.Location location)
        {
        }

        public void OnConnectionFailed(Android.Gms.Common.ConnectionResult result)
        {
        }

        public void OnConnected(Android.OS.Bundle connectionHint)
        {
        }

        public void OnConnectionSuspended(int cause)
        {
        }
        // Returns true only when fine location is already granted. Otherwise it requests the
        // permission and returns false. When Android says a rationale should be shown, an
        // explanatory dialog appears first and its OK button sends the request. The answer arrives
        // in OnRequestPermissionsResult.
        public bool checkLocationPermission()
        {
            if (ContextCompat.CheckSelfPermission(this, Manifest.Permission.AccessFineLocation) != (int)Permission.Granted)
            {
                if (ActivityCompat.ShouldShowRequestPermissionRationale(this, Manifest.Permission.AccessFineLocation))
                {
                    string title = "Location Permission";
                    string message = "To use this plugin the  permission is required.Please turn on location.";
                    AlertDialog.Builder alert = new AlertDialog.Builder(this);
                    AlertDialog alert1 = alert.Create();
                    alert1.SetTitle(title);
                    alert1.SetMessage(message);
                    alert1.SetButton("OK", (c, ev) =>
                    {
                        ActivityCompat.RequestPermissions(this, new[]
                        {
                            Manifest.Permission.AccessFineLocation
                        }, MY_PERMISSIONS_REQUEST_LOCATION);
                    });
                    alert1.Show();
                }
                else
                {
                    ActivityCompat.RequestPermissions(this, new[]
                    {
                            Manifest.Permission.AccessFineLocation
                        }, MY_PERMISSIONS_REQUEST_LOCATION);
                }

                return false;
            }
            else
            {
                return true;
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {

            if (requestCode.Equals(MY_PERMISSIONS_REQUEST_LOCATION))
            {

                // Acts only when the first result is granted and a fresh permission check agrees.
                if (grantResults.Length > 0 && grantResults[0] == Android.Content.PM.Permission.Granted && ContextCompat.CheckSelfPermission(this, Manifest.Permission.AccessFineLocation) == (int)Permission.Granted)
                {
                    Intent i = new Intent(Forms.Context, typeof(MainActivity));
                    PendingIntent pi;
                    if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
                    {
                        pi = PendingIntent.GetActivity(Forms.Context, 0, i, PendingIntentFlags.Immutable);
                    }
                    else
                    {
                        pi = PendingIntent.GetActivity(Forms.Context, 0, i, PendingIntentFlags.OneShot);
                    }

                    // Sends GPS updates to this activity's OnLocationChanged at most every 400 ms
                    // or every 1 m of movement; OnDestroy removes them.
                    locationManager.RequestLocationUpdates(LocationManager.GpsProvider, 400, 1, this);

                    bool gpsStatus = locationManager.IsProviderEnabled(LocationManager.GpsProvider);
                    bool networkStatus = locationManager.IsProviderEnabled(LocationManager.NetworkProvider);
                    // Runs the location-settings check again now that location is permitted.
                    enableGPSAutoMatically();
                }
            }
        }


        // Builds a temporary Play services client and asks whether current settings meet a
        // high-accuracy request (30 s interval, 5 s fastest). HandleResult then lets the user
        // change the settings, and the client is disconnected. Callers don't await it, so it keeps
        // running after they return.
        public async Task enableGPSAutoMatically()
        {
            GoogleApiClient googleApiClient = null;
            if (googleApiClient == null)
            {

                googleApiClient = new GoogleApiClient.Builder(this).AddApi(LocationServices.Api).Build();
                googleApiClient.Connect();
                Android.Gms.Location.LocationRequest locationRequest = Android.Gms.Location.LocationRequest.Create();
                locationRequest.SetPriority(Android.Gms.Location.LocationRequest.PriorityHighAccuracy);
                locationRequest.SetInterval(30 * 1000);
                locationRequest.SetFastestInterval(5 * 1000);
                LocationSettingsRequest.Builder builder = new LocationSettingsRequest.Builder().AddLocationRequest(locationRequest);
                builder.SetAlwaysShow(true);
                var locationSettingsResult = await LocationServices.SettingsApi.CheckLocationSettingsAsync(googleApiClient, builder.Build());
                await HandleResult(locationSettingsResult);
                googleApiClient.Disconnect();
            }

        }

        // Acts only on ResolutionRequired: it opens the system dialog for changing location
        // settings with request code 1000, whose result reaches OnActivityResult. A failed launch
        // is ignored, and other codes do nothing.
        public async Task HandleResult(LocationSettingsResult locationSettingsResult)
        {
            var status = locationSettingsResult.Status;
            switch (status.StatusCode)
            {
                case CommonStatusCodes.ResolutionRequired:
                    try
                    {
                        status.StartResolutionForResult(this, 1000);
                    }
                    catch (IntentSender.SendIntentException)
                    {

                    }
                    break;
                case CommonStatusCodes.Success:
                case LocationSettingsStatusCodes.SettingsChangeUnavailable:
                    break;
            }
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // Request code 1000 comes from the location-settings dialog started in HandleResult.
            if (requestCode == 1000)
            {
                if (resultCode == Result.Ok)
                {
                    string result = data.GetStringExtra("result");
                }
            }
            else if (requestCode == FILECHOOSER_RESULTCODE && UploadMessage != null)
            {
                // An OK result with no data means the captured image is returned; otherwise the
                // platform parses the chooser result, which can be null when nothing was picked.
                var result = resultCode == Result.Ok && data == null ? new[] { mCapturedImageURI } : WebChromeClient.FileChooserParams.ParseResult((int)resultCode, data);
                UploadMessage.OnReceiveValue(result);
                // Cleared so each chooser request invokes its callback only once.
                UploadMessage = null;
            }
        }
        // The dialog can't be dismissed without a choice. Both buttons store isShowPushPopUp so
        // OnCreate won't show the dialog again, and each sends its choice as "true" or "false" on
        // SendDeviceIdToBlockPush.
        public void showPermissionPopUpForPushNotification()
        {
            ISharedPreferences sharedPreferences = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(this);
            ISharedPreferencesEditor editor = sharedPreferences.Edit();

            AlertDialog.Builder builder = new AlertDialog.Builder(this);
            builder.SetCancelable(false);
            builder.SetTitle("");
            builder.SetMessage("Allow notifications to send you order status, offers and discounts");
            builder.SetPositiveButton("OK", (s, e) =>
            {
                editor.PutBoolean("isShowPushPopUp", true);
                editor.Apply();
                MessagingCenter.Send("true", "SendDeviceIdToBlockPush");
            });
            builder.SetNegativeButton("Don't Allow", (s, e) =>
            {
                editor.PutBoolean("isShowPushPopUp", true);
                editor.Apply();
                MessagingCenter.Send("false", "SendDeviceIdToBlockPush");
            });

            builder.Create().Show();
        }

        public bool isConnected()
        {
            ConnectivityManager connectivityManager = (ConnectivityManager)GetSystemService(ConnectivityService);
            NetworkInfo activeNetworkInfo = connectivityManager.ActiveNetworkInfo;
            // True only when an active network exists and reports itself connected.
            return activeNetworkInfo != null && activeNetworkInfo.IsConnected;
        }

        protected override void OnStop()
        {
            base.OnStop();
        }

        protected override void OnDestroy()
        {
            // Removes the location listener added in OnRequestPermissionsResult and unregisters
            // the receiver registered in OnCreate before the base teardown.
            locationManager.RemoveUpdates(this);
            UnregisterReceiver(broadcastReceiver);
            base.OnDestroy();
        }

        public void OnProviderDisabled(string provider)
        {
        }

        public void OnProviderEnabled(string provider)
        {
        }

        public void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras)
        {
        }
    }
}

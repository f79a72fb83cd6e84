/*
 * Static helpers for the Android app: checking the app version against the service, building
 * device data and registration requests, and storing and reading the push registration through
 * App.DAUtil. They also clear web cookies, log analytics and crash details, and compose
 * landing-page URLs. Device identity comes from the Android secure ID. getDeviceInfo JSON-encodes
 * it, and callers base64-encode and URL-escape that for the appurl query value. Network calls go
 * through DependencyProvider.Instance.GetMenuManager. FetchFireBaseDetails also sets the shared
 * App.IsAuth flag.
 */
using System;
using System.Collections.Generic;

using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;
using SyviTor.Models;
using SyviTor.CommonHelper;
using Newtonsoft.Json;
using SyviTor.DAL.Tables;
using Android.Webkit;
using Android.Content;
using SyviTor.DAL;
using AndroidX.Browser.CustomTabs;
using Xamarin.Facebook.AppEvents;

namespace SyviTor.Utilities
{
    public class Utility
    {
        #region Public Methods

        /// <summary>
        /// Checks whether the forcefull app needs update
        /// </summary>
        /// <returns></returns>
        public static bool NeedUpdate()
        {
            bool needsUpdate = false;
            return needsUpdate;
        }

        /// <summary>
        /// Checks whether a new version available
        /// </summary>
        /// <returns></returns>
        public static async Task<bool> IsNewVersionAvailable()
        {
            var isAvailable = false;
            try
            {
                var platform = "Android";
                double version = 0;
                version = Convert.ToDouble(App.AppVersion);
                // Android is substituted into the format placeholders of Constants.ForceUpdateUrl.
                var formatUrl = string.Format(Constants.ForceUpdateUrl, platform);
                var responseString = await DependencyProvider.Instance.GetMenuManager.GetVersionFromService(formatUrl);

                // An empty or null reply, which GetVersionFromService returns on any failure,
                // skips parsing and yields false.
                if (!string.IsNullOrEmpty(responseString))
                {
                    OsVersion osVersion = JsonConvert.DeserializeObject<OsVersion>(responseString);
                    if (version < Convert.ToDouble(osVersion?.Version))
                    {
                        isAvailable = true;
                    }

                }
            }
            catch (Exception ex)
            {
            }
            return isAvailable;
        }

        #region DealsItem
        /// <summary>
        /// Gets the device information
        /// </summary>
        /// <returns></returns>
        public static byte[] getDeviceInfo()
        {
            try
            {
                DeviceData deviceData = new DeviceData()
                {
                    DeviceId = Android.Provider.Settings.Secure.GetString(Android.App.Application.Context.ContentResolver, Android.Provider.Settings.Secure.AndroidId),
                    DeviceType = "Android",
                    CurrentTimeStamp = "",
                    AppVersion = App.AppVersion
                };

                // The bytes are the UTF-8 JSON with the declared property names, e.g.
                // {"DeviceId":"...","DeviceType":"Android","CurrentTimeStamp":"","AppVersion":"..."}.
                // Null is returned if reading the ID or serializing throws.
                string jsonInString = Newtonsoft.Json.JsonConvert.SerializeObject(deviceData);
                return System.Text.Encoding.UTF8.GetBytes(jsonInString);
            }
            catch (Exception ex)
            {
                return null;

            }
        }
        #endregion DealsItem

        /// <summary>
        /// Saves the fire base details in db
        /// </summary>
        /// <param name="FireBaseId"></param>
        public static void SaveFireBaseDetails(string FireBaseId)
        {
            // The saved request holds the Android ID, this ID as firebaseRegistrationId and
            // Android as the type.
            AuthTokenPostRequest authRequest = GetAuthtokenPostRequest(FireBaseId);
            App.DAUtil.SaveFireBaseDetails(authRequest);
        }

        /// <summary>
        /// Gets the fire base deatils from db
        /// </summary>
        /// <returns></returns>
        public static AuthTokenPostRequest FetchFireBaseDetails()
        {
            AuthTokenPostRequest authRequestReturn = null;
            // Only the first stored row is used, and finding one also marks App.IsAuth true. With
            // no rows or a null list, null is returned and App.IsAuth keeps its value.
            var fireBaseData = App.DAUtil.RetrieveFireBaseDetails();
            if (fireBaseData != null && fireBaseData.Count > 0)
            {

                authRequestReturn = fireBaseData[0];
                App.IsAuth = true;
            }

            return authRequestReturn;
        }

        /// <summary>
        /// Sends the device token to the webService
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public static async Task SendTokenDataToServiceAsync(string token)
        {
            try
            {
                // SendTokenDataToService logs its own failures, so only errors raised before it
                // runs, such as while building the manager, arrive here.
                await DependencyProvider.Instance.GetMenuManager.SendTokenDataToService(token);

            }
            catch (Exception s)
            {
            }
        }

        /// <summary>
        /// Gets the authenticated request
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public static AuthTokenPostRequest GetAuthtokenPostRequest(string token)
        {
            // UserEmailAddress and Id are left at their defaults.
            AuthTokenPostRequest authRequest = new AuthTokenPostRequest();

            string deviceId = null;
            string deviceType = "";

            deviceId = Android.Provider.Settings.Secure.GetString(Android.App.Application.Context.ContentResolver, Android.Provider.Settings.Secure.AndroidId);
            deviceType = "Android";


            authRequest.mobileDeviceId = deviceId;
            authRequest.firebaseRegistrationId = token;
            authRequest.deviceType = deviceType;
            return authRequest;
        }

        /// <summary>
        /// Deletes the androids CookieManager Cookies
        /// </summary>
        /// <param name="strUri"></param>
        /// <param name="contextAndroid"></param>
        public static void DeleteAllAndroidCookies(string strUri, Context contextAndroid)
        {
            var cookieManager = CookieManager.Instance;
            string strCookie = cookieManager.GetCookie(strUri);

            // Cookies are removed only when the manager reports some. Lollipop and later use the
            // asynchronous RemoveAllCookies with no callback; older versions use the deprecated
            // synchronous call.
            if (cookieManager.HasCookies)
            {
                if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.Lollipop)
                {
                    cookieManager.RemoveAllCookies(null);
                }
                else
                {
                    cookieManager.RemoveAllCookie();
                }



            }
            // A WebView must be created on the UI thread. ClearCache(true) also deletes disk
            // files, and the cache is shared by all WebViews in the app, so this throwaway view
            // clears it for all of them.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                WebView web = new WebView(contextAndroid);
                web.ClearCache(true);
            });

        }
        /// <summary>
        /// Method for Log event of Unsubscribe Notification
        /// </summary>
        /// <param name="isAllowed"></param>
        public static void LogUserUnsubscribed(bool isAllowed)
        {
            // The previous flag is read before the new one is saved so that the two can be
            // compared. The event is logged only when notifications are now off and either no
            // record existed or the first record was on. Earlier true and now false logs; earlier
            // false and now false does not; turning them on never logs.
            var flag = GetFlagFromDb();
            App.DAUtil.SaveNotificationPermission(new NotificationPermission() { HasAllowedNotification = isAllowed });

            if (flag != null && flag.Count > 0)
            {
                if (!isAllowed && flag[0].HasAllowedNotification != isAllowed)
                {
                    LogEvent("Unsubscribed Notification", "");
                }
            }
            else if (!isAllowed)
            {
                LogEvent("Unsubscribed Notification", "");
            }
        }

        /// <summary>
        /// Returns null when the read throws, which LogUserUnsubscribed treats the same as having
        /// no record.
        /// </summary>
        private static List<NotificationPermission> GetFlagFromDb()
        {
            try
            {
                return App.DAUtil.GetNotificationPermission();
            }
            catch
            {
                return null;
            }
        }

        public static void LogAddToCartEvent(string contentData, string contentID, string contentType, string currency, Double price)
        {
            Android.OS.Bundle addToCart = new Android.OS.Bundle();
            addToCart.PutString(Xamarin.Facebook.AppEvents.AppEventsConstants.EventParamContent, contentData);
            addToCart.PutString(Xamarin.Facebook.AppEvents.AppEventsConstants.EventParamContentId, contentID);
            addToCart.PutString(Xamarin.Facebook.AppEvents.AppEventsConstants.EventParamContentType, contentType);
            addToCart.PutString(Xamarin.Facebook.AppEvents.AppEventsConstants.EventParamCurrency, currency);

            Xamarin.Facebook.AppEvents.AppEventsLogger logger = Xamarin.Facebook.AppEvents.AppEventsLogger.NewLogger(Android.App.Application.Context);
            // The price is passed as the event's value to sum, and the four strings as content
            // parameters.
            logger.LogEvent(Xamarin.Facebook.AppEvents.AppEventsConstants.EventNameAddedToCart, price, addToCart);
        }

        public static void LogPurchaseEvent(Double purchaseAmount, string currency)
        {
            AppEventsLogger logger = AppEventsLogger.NewLogger(Android.App.Application.Context);
            // Currency.GetInstance needs an ISO 4217 code such as USD and throws for an unknown
            // one. BigDecimal.ValueOf takes the double through its string form.
            logger.LogPurchase(Java.Math.BigDecimal.ValueOf(purchaseAmount),
                    Java.Util.Currency.GetInstance(currency));
        }

        /// <summary>
        /// Method to Log Event for Analytics
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="param"></param>
        public static void LogEvent(string eventName, string param = "")
        {
            try
            {
                Android.OS.Bundle bundle = new Android.OS.Bundle();
                // The param travels under the key Id only when it is not null or empty; otherwise
                // the bundle is sent empty.
                if (!string.IsNullOrEmpty(param))
                {
                    bundle.PutString("Id", param);
                }
                App.FirebaseAppAnalytics.LogEvent(eventName, bundle);
            }
            catch (Exception ex)
            {
            }
        }
        #endregion

        #region  URL Creation
        /// <summary>
        /// Creates the url based on the notification tapped
        /// </summary>
        /// <param name="pnType"></param>
        /// <param name="returnUrl"></param>
        /// <param name="multicastId"></param>
        /// <param name="deeplinkParam"></param>
        /// <returns></returns>
        public static string CreateNavigationUrl(string pnType = "", string returnUrl = "", string multicastId = "", string deeplinkParam = "")
        {
            string url = string.Empty;
            // Both forms start with LandingPageUrl/PushNotificationRedirect?appurl= followed by
            // the escaped base64 device JSON. A non-blank deeplinkParam is appended after &
            // exactly as given, without escaping. Otherwise three pairs follow with escaped
            // values, and empty values still appear. For example, pnType deal, empty returnUrl and
            // multicastId 7 give ...&PnType=deal&ReturnUrl=&MulticastId=7, with each name replaced
            // by the Constants field of that name.
            if (!string.IsNullOrWhiteSpace(deeplinkParam))
            {
                url = String.Format("{0}/{1}{2}{3}{4}", Constants.LandingPageUrl, Constants.PushNotificationRedirect, "?appurl=", Uri.EscapeDataString(Convert.ToBase64String(Utility.getDeviceInfo())), "&" + deeplinkParam);
            }
            else
            {
                url = String.Format("{0}/{1}{2}{3}{4}{5}{6}", Constants.LandingPageUrl, Constants.PushNotificationRedirect, "?appurl=", Uri.EscapeDataString(Convert.ToBase64String(Utility.getDeviceInfo())), "&" + Constants.PnType + "=" + Uri.EscapeDataString(pnType), "&" + Constants.ReturnUrl + "=" + Uri.EscapeDataString(returnUrl), "&" + Constants.MulticastId + "=" + Uri.EscapeDataString(multicastId));
            }
            return url;
        }
        #endregion



        /// <summary>
        /// Log the error details
        /// </summary>
        /// <param name="ex"></param>
        public static void LogErrorDetails(Exception ex)
        {
            try
            {
                // Null is ignored. Otherwise the exception is wrapped as a Java Throwable, and its
                // string form is added to the Crashlytics log rather than recorded as a non-fatal
                // issue.
                if (ex != null)
                {
                    Firebase.Crashlytics.FirebaseCrashlytics.Instance.Log(Java.Lang.Throwable.FromException(ex).ToString());
                }
            }
            catch (Exception)
            { 

            }
        }



        /// <summary>
        /// Returns substring after "a"
        /// </summary>
        /// <param name="value"></param>
        /// <param name="a"></param>
        /// <returns></returns>
        public static string After(string value, string a)
        {
            // Uses the last occurrence: value a/b/c with a of / finds index 3, starts at 4 and
            // returns c. The result is empty when a is missing or ends the string, so a/b/ gives
            // empty.
            int posA = value.LastIndexOf(a);
            if (posA == -1)
            {
                return "";
            }
            int adjustedPosA = posA + a.Length;
            if (adjustedPosA >= value.Length)
            {
                return "";
            }
            return value.Substring(adjustedPosA);
        }

        public static async void SaveTextAsync(String content)
        {
        }
    }

}

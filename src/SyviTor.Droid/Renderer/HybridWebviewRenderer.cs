/*
 * Android renderer for the shared HybridWebView. It creates and configures a native WebView, loads
 * the element's URI with an authorization header, and wires two-way messaging. Page script calls
 * invokeCSharpAction, which the injected function routes to the JSBridge object and on to the
 * element's InvokeAction. The element's WebViewRendererEvent sends commands back to
 * CallNativeMethod as strings. A back-press counter shared through App.count is reset by
 * CustomWebViewClient on every page start and decides whether a back press warns or ends the
 * process.
 */
using System;
using System.Collections.Generic;

using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Java.Lang;
using Java.Util;

using Android.App;
using Android.Content;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Graphics;
using Android.Views.InputMethods;
using Android.Content.Res;
using Graphics = Android.Graphics;
using Java.IO;
using static Android.Provider.MediaStore;
using SyviTor;
using Color = Android.Graphics.Color;
using SyviTor.Droid;
using SyviTor.CustomControls;
using SyviTor.CommonHelper;
using SyviTor.Utilities;
using Firebase.Crashlytics;

[assembly: ExportRenderer(typeof(HybridWebView), typeof(SyviTor.Droid.CustomRenderer.HybridWebViewRenderer))]
namespace SyviTor.Droid.CustomRenderer
{
    public class HybridWebViewRenderer : ViewRenderer<HybridWebView, Android.Webkit.WebView>

    {
        /// <summary>
        /// Defines a page-side function that forwards data to the Java object registered as
        /// jsBridge; the name must match the one passed to AddJavascriptInterface below.
        /// </summary>
        const string JavaScriptFunction = "function invokeCSharpAction(data){jsBridge.invokeAction(data);}";
        Android.Webkit.WebView webView;
        /// <summary>
        /// Backed by App.count, so CustomWebViewClient's reset in OnPageStarted and the back logic
        /// here see the same value.
        /// </summary>
        int count { get { return App.count; } set { App.count = value; } }
        bool hide;
        bool show;
        /// <summary>
        /// Passed to HideWebNavBarCallAPIEvent; it is assigned nowhere else, so it is always true.
        /// </summary>
        private bool isNavBarNeedToShow = true;


        /// <summary>
        /// OpenFileChooser casts this context to MainActivity, so the renderer must be created from
        /// that activity.
        /// </summary>
        Android.Content.Context contextAndroid;

        public HybridWebViewRenderer(Android.Content.Context context) : base(context)
        {
            contextAndroid = context;
        }

        /// <summary>
        /// Called when the renderer is attached to a new element or detached from an old one.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<HybridWebView> e)
        {
            try
            {
                base.OnElementChanged(e);

                // The native WebView is built once per renderer; later element changes reuse it.
                if (Control == null)
                {
                    webView = new Android.Webkit.WebView(contextAndroid);
                    webView.Settings.JavaScriptEnabled = true;
                    // Hardware layer from KitKat (API 19) onward, software layer before that.
                    if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.Kitkat)
                    { webView.SetLayerType(Android.Views.LayerType.Hardware, null); }
                    else { webView.SetLayerType(Android.Views.LayerType.Software, null); }
                    webView.Settings.SetRenderPriority(WebSettings.RenderPriority.High);
                    webView.ScrollBarStyle = ScrollbarStyles.InsideOverlay;
                    webView.Settings.SetLayoutAlgorithm(WebSettings.LayoutAlgorithm.NarrowColumns);
                    webView.Settings.UseWideViewPort = true;
                    webView.Settings.SaveFormData = true;
                    webView.Settings.SetNeedInitialFocus(true);
                    // Clears cached resources, including disk files, so each new renderer starts
                    // without earlier cached pages.
                    webView.ClearCache(true);

                    webView.Settings.SetAppCacheEnabled(false);
                    webView.Settings.CacheMode = CacheModes.Default;
                    webView.Settings.DomStorageEnabled = true;
                    // Activate Smooth Transition
                    webView.Settings.EnableSmoothTransition();
                    // The limit is 5 * 1024 * 1024 = 5,242,880 bytes, with the path set to the
                    // app's cache directory below.
                    webView.Settings.SetAppCacheMaxSize(5 * 1024 * 1024);
                    webView.Settings.AllowFileAccess = true;
                    webView.Settings.SetGeolocationEnabled(true);
                    webView.Settings.SetSupportZoom(false);
                    webView.Settings.SetAppCachePath(
                         Context.CacheDir.Path);
                    webView.OverScrollMode = OverScrollMode.Never;

                    // Removes every "wv" substring from the default user agent, which includes the
                    // token marking an Android WebView, so servers see a regular mobile browser.
                    string userAgent = webView.Settings.UserAgentString;
                    if (userAgent.Contains("wv") == true) { userAgent = userAgent.Replace("wv", string.Empty); }
                    webView.Settings.UserAgentString = userAgent;

                    // Navigation and link interception go through CustomWebViewClient; file
                    // choosing and geolocation go through the chrome client from
                    // GetWebChromeClient.
                    CustomWebViewClient customWebViewClient = new CustomWebViewClient(contextAndroid);
                    webView.SetWebViewClient(customWebViewClient);
                    webView.SetWebChromeClient(GetWebChromeClient());
                    webView.LayoutParameters = new ViewGroup.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
                    webView.Focusable = true;
                    SetNativeControl(webView);
                }

                // Runs on every element change: any URI without the contact-us marker asks shared
                // code to handle the web nav bar.
                if (!Element.Uri.Contains(Constants.ContactUs))
                {
                    Element.HideWebNavBarCallAPIEvent(isNavBarNeedToShow);
                }

                // Detach: unregister the bridge and let the old element clean up.
                if (e.OldElement != null)
                {
                    Control.RemoveJavascriptInterface("jsBridge");
                    e.OldElement.Cleanup();
                }

                // The bridge holds only a weak reference to this renderer. App.AuthToken is read
                // at this moment, so only loads that read it again, such as the push-notification
                // branch of CallNativeMethod, send a newer token.
                if (e.NewElement != null)
                {
                    Control.AddJavascriptInterface(new JSBridge(this), "jsBridge");
                    Dictionary<string, string> UrlHeader = new Dictionary<string, string>();
                    UrlHeader.Add("AuthorizationToken", App.AuthToken);
                    Control.LoadUrl(string.Format(Element.Uri), UrlHeader);
                    InjectJS(JavaScriptFunction);
                    Element.WebViewRendererEvent += CallNativeMethod;
                }
            }
            catch (System.Exception ex)
            {
                SyviTor.Utilities.Utility.LogErrorDetails(ex);
            }
        }


        /// <summary>
        /// Optional factory for a custom ChromeClient; when it is set, it replaces the default
        /// client together with its file-chooser wiring.
        /// </summary>
        public static Func<HybridWebViewRenderer, ChromeClient> GetWebChromeClientDelegate;
        protected virtual ChromeClient GetWebChromeClient()
        {
            var getWebChromeClient = GetWebChromeClientDelegate;

            var filePathCallback = new Action<Android.Webkit.IValueCallback, Java.Lang.String, Java.Lang.String>(OpenFileChooser);

            if (getWebChromeClient == null)
            {
                return new ChromeClient(filePathCallback);
            }

            return getWebChromeClient(this);
        }

        /// <summary>
        /// Request code passed to StartActivityForResult to identify the file-chooser result.
        /// </summary>
        private static int FILECHOOSER_RESULTCODE = 1;

        /// <summary>
        /// Saves the WebView's value callback on MainActivity, prepares a camera output file and
        /// opens a chooser offering both a file picker and a photo capture. MainActivity's static
        /// fields carry this state through to the activity result.
        /// </summary>
        private void OpenFileChooser(IValueCallback uploadMsg, Java.Lang.String acceptType, Java.Lang.String capture)
        {
            MainActivity.UploadMessage = uploadMsg;

            // Photos go to a fixed folder under the public Pictures directory, which is created on
            // first use.
            Java.IO.File imageStorageDir = new Java.IO.File(
                   Android.OS.Environment.GetExternalStoragePublicDirectory(
                           Android.OS.Environment.DirectoryPictures)
                   , "TORMENEX_India");
            if (!imageStorageDir.Exists())
            {
                imageStorageDir.Mkdirs();
            }
            // The file name is fixed, so each capture overwrites the previous one.
            Java.IO.File file = new Java.IO.File(imageStorageDir + Java.IO.File.Separator + "IMG_CapturedImage.jpg");
            MainActivity.mCapturedImageFile = file;
            MainActivity.mCapturedImageURI = Android.Net.Uri.FromFile(file);
            Intent captureIntent = new Intent(Android.Provider.MediaStore.ActionImageCapture);
            captureIntent.PutExtra(Android.Provider.MediaStore.ExtraOutput, MainActivity.mCapturedImageURI);

            // Any openable file type is accepted.
            Intent i = new Intent(Intent.ActionGetContent);
            i.AddCategory(Intent.CategoryOpenable);
            i.SetType("*/*");

            Intent chooserIntent = Intent.CreateChooser(i, "Choose File");
            // Adds the camera intent as an extra option beside the file picker; the chooser is
            // wrapped in a second chooser before launch.
            chooserIntent.PutExtra(Intent.ExtraInitialIntents, new Android.OS.IParcelable[] { captureIntent });

            ((MainActivity)contextAndroid).StartActivityForResult(Intent.CreateChooser(chooserIntent, "Image Browser"), FILECHOOSER_RESULTCODE);
        }

        /// <summary>
        /// Dispatches commands from shared code by their string form. Fixed names cover reload,
        /// cookie clearing, session timeout and back; a push-notification string carries a URL; and
        /// any other string is treated as a URL to open. Nothing happens before the native control
        /// exists.
        /// </summary>
        private void CallNativeMethod(object eventType)
        {
            if (Control != null)
            {
                if (eventType.ToString().Equals("Reload"))
                {
                    Control.Reload();
                }
                else if (eventType.ToString().Equals("ClearCache"))
                {
                    // Deletes cookies for the current URL and marks the app as signed out.
                    SyviTor.Utilities.Utility.DeleteAllAndroidCookies(Control.Url, contextAndroid);
                    App.IsAuth = false;
                }
                else if (eventType.ToString().Equals("SessionTimeOut"))
                {
                    // History is cleared, then the page redirects itself through script to the
                    // landing URL.
                    Control.ClearHistory();
                    Control.EvaluateJavascript("location.href='" + Constants.LandingPageUrl + "';", null);
                }
                else if (eventType.ToString().Equals("GoBack"))
                {

                    // On the home page, and on the menu page but not its /menu/ sub-pages, back
                    // does not navigate. The first press (count 1) shows a warning toast and the
                    // second (count 2) ends the process. A page load between presses resets the
                    // count through CustomWebViewClient.
                    if (Control.Url.Contains(Constants.HomeUrl))
                    {
                        count++;

                        if (count == 1)
                        {
                            Toast.MakeText(contextAndroid, Constants.WarningMessage, ToastLength.Short).Show();
                        }
                        else if (count == 2)
                        {
                            Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
                        }
                    }
                    else if (Control.Url.Contains(Constants.MenuUrl) && !Control.Url.Contains("/menu/"))
                    {
                        count++;

                        if (count == 1)
                        {
                            Toast.MakeText(contextAndroid, Constants.WarningMessage, ToastLength.Short).Show();
                        }
                        else if (count == 2)
                        {
                            Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
                        }
                    }
                    else
                    {

                        // Elsewhere, back goes to the previous page and resets the counter; with
                        // no history left, the same warn-then-exit sequence applies.
                        if (Control.CanGoBack())
                        {
                            count = 0;
                            Control.GoBack();
                        }
                        else
                        {
                            count++;

                            if (count == 1)
                            {
                                Toast.MakeText(contextAndroid, Constants.WarningMessage, ToastLength.Short).Show();
                            }
                            else if (count == 2)
                            {
                                Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
                            }
                        }
                    }
                }
                else if (eventType.ToString().Contains(Constants.PushNotification))
                {
                    // Expects "<marker>,<url>" and loads the second comma-separated part with the
                    // auth header; a URL containing a comma is cut at that comma.
                    string pnUrl = eventType.ToString().Split(',')[1];
                    Dictionary<string, string> UrlHeader = new Dictionary<string, string>();
                    UrlHeader.Add("AuthorizationToken", App.AuthToken);
                    Control.LoadUrl(pnUrl, UrlHeader);
                }
                else if (eventType.ToString().Contains("NavigateToMobileApp"))
                {

                }
                else
                {
                    // Any other value is treated as a URL and opened by script on the main thread,
                    // placed inside single quotes; script errors are swallowed.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        try
                        {
                            Control.EvaluateJavascript("location.href='" + eventType.ToString() + "';", null);
                        }
                        catch (System.Exception)
                        {
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Runs script in the current page by loading a javascript: URL, which here defines the
        /// bridge function globally.
        /// </summary>
        private void InjectJS(string script)
        {
            if (Control != null)
            {
                Control.LoadUrl(string.Format("javascript: {0}", script));
            }
        }
    }

    /// <summary>
    /// Java object exposed to page script as jsBridge; its invokeAction method passes strings to
    /// the element's InvokeAction.
    /// </summary>
    public class JSBridge : Java.Lang.Object
    {
        public JSBridge(HybridWebViewRenderer hybridRenderer)
        {
            // The reference is weak, so the bridge, which the WebView keeps alive, does not keep
            // the renderer alive; calls made after the renderer is collected do nothing.
            hybridWebViewRenderer = new WeakReference<HybridWebViewRenderer>(hybridRenderer);

        }

        readonly WeakReference<HybridWebViewRenderer> hybridWebViewRenderer;

        /// <summary>
        /// JavascriptInterface makes the method callable from page script, and Export gives it the
        /// Java name the injected function calls. Calls arrive on a WebView background thread, not
        /// the UI thread.
        /// </summary>
        [JavascriptInterface]
        [Java.Interop.Export("invokeAction")]
        public void InvokeAction(string data)
        {
            try
            {
                HybridWebViewRenderer hybridRenderer;

                if (hybridWebViewRenderer != null && hybridWebViewRenderer.TryGetTarget(out hybridRenderer))
                {
                    hybridRenderer.Element.InvokeAction(data);
                }
            }
            catch (System.Exception ex)
            {
                // Failures are recorded only as a Crashlytics log line.
                FirebaseCrashlytics.Instance.Log(ex.Message);
            }
        }
    }
}

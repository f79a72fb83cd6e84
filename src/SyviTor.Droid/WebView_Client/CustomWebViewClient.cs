/*
 * Web view client for the hybrid web view that tracks navigation in shared App state and diverts
 * certain links out of the WebView. Each page start resets the back-press counter and, unless the
 * load came from a back press, pushes the URL onto App.stack_NavStack; each page finish asks
 * shared code to show the web view. ShouldOverrideUrlLoading checks the lowercased URL against an
 * ordered list of substrings. A match opens a target in an installed app or an external activity
 * instead of the WebView.
 */
using System;
using Android.Webkit;
using Xamarin.Forms;
using Android.Graphics;
using Android.Content;
using Android.Net;
using SyviTor;
using SyviTor.CustomControls;
using SyviTor.Droid.CustomRenderer;
using SyviTor.Droid;
using static SyviTor.Droid.CustomRenderer.CustomWebViewClient;
using SyviTor.Utilities;
using SyviTor.CommonHelper;

namespace SyviTor.Droid.CustomRenderer
{
    public class CustomWebViewClient : WebViewClient
    {

        /// <summary>
        /// Context used to start external activities for diverted links.
        /// </summary>
        Context contextAndroid;

        public CustomWebViewClient(Context context)
        {
            this.contextAndroid = context;
        }

        public override void OnPageStarted(Android.Webkit.WebView view, string url, Bitmap favicon)
        {
            // Every page load clears the back-press counter read by HybridWebViewRenderer, so the
            // two-press exit fires only on consecutive presses on the same page.
            App.count = 0;
            // isBackPressed is consumed here: it stops a back navigation's page from being pushed
            // again, and resetting it lets the next load be recorded.
            if (!App.isBackPressed)
            {
                App.stack_NavStack.Push(url);

            }
            App.isBackPressed = false;
            // Promotions pages mark the menu as selected in shared code.
            if (url.ToLower().Contains("/menu/promotions"))
            {
                MessagingCenter.Send<string>("Y", "IsMenuSelected");
            }
            base.OnPageStarted(view, url, favicon);
        }
        //Override PageFinish method
        public override void OnPageFinished(Android.Webkit.WebView view, string url)
        {
            base.OnPageFinished(view, url);
            // Sent after every page finish, including redirects and failed loads.
            MessagingCenter.Send<string>("true", "ShowWebView");
        }

        /// <summary>
        /// Returning true cancels the WebView load. The first matching substring wins, and matching
        /// ignores case through ToLower; for example, a URL containing both facebook and feedback
        /// takes the Facebook branch.
        /// </summary>
        public override bool ShouldOverrideUrlLoading(Android.Webkit.WebView view, string Url)
        {
            try
            {
                // Video links that also contain the site's name, excluding OAuth and Twitter URLs,
                // go to the fixed video URL. That URL opens through Device.OpenUri when App
                // reports the YouTube app as available, and through an ACTION_VIEW intent
                // otherwise.
                if (Url.ToLower().Contains("youtube") && Url.ToLower().Contains("tormenex") && !Url.ToLower().Contains("oauth") && !Url.ToLower().Contains("twitter"))
                {
                    if (App.IsYoutubeAvailable)
                    {
                        Device.OpenUri(new System.Uri(Constants.YoutubeUrl));
                    }
                    else
                    {
                        Intent intent = new Intent(Intent.ActionView);
                        intent.SetData(Android.Net.Uri.Parse(Constants.YoutubeUrl));
                        contextAndroid.StartActivity(intent);
                    }
                    return true;//used to Stop web navigation
                }
                else if (Url.ToLower().Contains("facebook") && !Url.ToLower().Contains("share") && !Url.ToLower().Contains("oauth"))
                {
                    // Covers Facebook links other than share and OAuth URLs; the installed-app
                    // path uses a separate app-specific URL constant.
                    if (App.IsFacebookAvailable)
                    {
                        Device.OpenUri(new System.Uri(Constants.AndroidFaceBookUrl));
                    }
                    else
                    {
                        Intent intent = new Intent(Intent.ActionView);
                        intent.SetData(Android.Net.Uri.Parse(Constants.FacebookUrl));
                        contextAndroid.StartActivity(intent);
                    }
                    return true;//used to Stop web navigation
                }
                else if (Url.ToLower().Contains("instagram"))
                {
                    // Every Instagram URL is diverted, with the same target on both paths.
                    if (App.IsInstagramAvailable)
                    {
                        Device.OpenUri(new System.Uri(Constants.InstagramUrl));
                    }
                    else
                    {
                        Intent intent = new Intent(Intent.ActionView);
                        intent.SetData(Android.Net.Uri.Parse(Constants.InstagramUrl));
                        contextAndroid.StartActivity(intent);
                    }
                    return true;//used to Stop web navigation
                }
                else if (Url.ToLower().Contains("restaurants.example"))
                {
                    // Restaurant-finder, survey, app-store and feedback links each open a fixed
                    // constant URL in an external viewer, ignoring the clicked URL's path and
                    // query.
                    Intent intent = new Intent(Intent.ActionView);
                    intent.SetData(Android.Net.Uri.Parse(Constants.FindTORMENEXUrl));
                    contextAndroid.StartActivity(intent);
                    return true;//used to Stop web navigation
                }
                else if (Url.ToLower().Contains("https://s.guestsurvey.example/index.aspx"))
                {
                    Intent intent = new Intent(Intent.ActionView);
                    intent.SetData(Android.Net.Uri.Parse(Constants.SurveyUrl));
                    contextAndroid.StartActivity(intent);
                    return true;//used to Stop web navigation
                }
                else if (Url.ToLower().Contains("play.google.com"))
                {
                    Intent intent = new Intent(Intent.ActionView);
                    intent.SetData(Android.Net.Uri.Parse(Constants.GoogleAppLinkUrl));
                    contextAndroid.StartActivity(intent);
                    return true;//used to Stop web navigation
                }
                else if (Url.ToLower().Contains("itunes.apple.com"))
                {
                    Intent intent = new Intent(Intent.ActionView);
                    intent.SetData(Android.Net.Uri.Parse(Constants.IphoneAppLinkUrl));
                    contextAndroid.StartActivity(intent);
                    return true;//used to Stop web navigation
                }
                else if (Url.ToLower().Contains("feedback"))
                {
                    Intent intent = new Intent(Intent.ActionView);
                    intent.SetData(Android.Net.Uri.Parse(Constants.EnquiryTypeUrl));
                    contextAndroid.StartActivity(intent);
                    return true;//used to Stop web navigation
                }
                else if (Url.ToLower().Contains("pay.airpay.in.th"))
                {
                    // Payment links are the only ones passed on unchanged, so the external viewer
                    // opens the exact clicked URL.
                    Intent intent = new Intent(Intent.ActionView);
                    intent.SetData(Android.Net.Uri.Parse(Url));
                    contextAndroid.StartActivity(intent);
                    return true;//used to Stop web navigation
                }
                // Unmatched URLs load normally in the WebView.
                return false;//used to navigation continue
            }
            catch (Exception ex)
            {
                // A failure while diverting, such as no activity to handle the intent, is logged
                // and the WebView loads the URL itself.
                SyviTor.Utilities.Utility.LogErrorDetails(ex);
                return false;//used to navigation continue
            }
        }

        /// <summary>
        /// Opens any URL in an external viewer and logs failures instead of throwing.
        /// </summary>
        public void OpenInBrowser(string url)
        {
            try
            {
                Intent intent = new Intent(Intent.ActionView);
                intent.SetData(Android.Net.Uri.Parse(url));
                contextAndroid.StartActivity(intent);
            }
            catch (Exception ex)
            {
                SyviTor.Utilities.Utility.LogErrorDetails(ex);
            }
        }

    }


}

// Stands in for Android's WebView: it fetches nothing, but keeps a real history, runs the page
// navigations through the app's WebViewClient, and lets the phone play the page (bridge calls, links, file and location prompts).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Android.Content;

namespace Android.Webkit
{
    public interface IValueCallback
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class JavascriptInterfaceAttribute : Attribute { }

    public enum CacheModes { Default = -1, NoCache = 2 }

    public class WebSettings : Java.Lang.Object
    {
        public enum RenderPriority { Normal, High, Low }
        public enum LayoutAlgorithm { Normal, SingleColumn, NarrowColumns, TextAutosizing }

        public bool JavaScriptEnabled { get; set; }
        public bool UseWideViewPort { get; set; }
        public bool SaveFormData { get; set; }
        public bool DomStorageEnabled { get; set; }
        public bool AllowFileAccess { get; set; }
        public CacheModes CacheMode { get; set; }
        public string UserAgentString { get; set; } = "Mozilla/5.0 (Linux; Android 13; wv) AppleWebKit/537.36 (KHTML, like Gecko) Version/4.0 Chrome/120.0 Mobile Safari/537.36";
        public void SetRenderPriority(RenderPriority priority) { }
        public void SetLayoutAlgorithm(LayoutAlgorithm algorithm) { }
        public void SetNeedInitialFocus(bool flag) { }
        public void SetAppCacheEnabled(bool flag) { }
        public void EnableSmoothTransition() { }
        public void SetAppCacheMaxSize(long size) { }
        public void SetGeolocationEnabled(bool flag) { }
        public void SetSupportZoom(bool support) { }
        public void SetAppCachePath(string path) { }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual void OnPageStarted(WebView view, string url, Android.Graphics.Bitmap favicon) { }
        public virtual void OnPageFinished(WebView view, string url) { }
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
    }

    public static class GeolocationPermissions
    {
        public interface ICallback
        {
            void Invoke(string origin, bool allow, bool retain);
        }
    }

    public class WebChromeClient : Java.Lang.Object
    {
        public virtual void OnGeolocationPermissionsShowPrompt(string origin, GeolocationPermissions.ICallback callback) { }
        public virtual bool OnShowFileChooser(WebView webView, IValueCallback filePathCallback, FileChooserParams fileChooserParams) => false;

        public class FileChooserParams : Java.Lang.Object
        {
            public static Android.Net.Uri[] ParseResult(int resultCode, Intent data) => resultCode == (int)Android.App.Result.Ok && data?.Data != null ? new[] { data.Data } : null;
        }
    }

    public class CookieManager : Java.Lang.Object
    {
        public static CookieManager Instance { get; } = new CookieManager();
        readonly Dictionary<string, string> cookies = new Dictionary<string, string>();
        public bool HasCookies => cookies.Count > 0;
        public string GetCookie(string url) => url != null && Uri.TryCreate(url, UriKind.Absolute, out var uri) && cookies.TryGetValue(uri.Host, out var value) ? value : null;
        /// <summary>
        /// The callback is never called, unlike Android, which calls it once the cookies are
        /// removed.
        /// </summary>
        public void RemoveAllCookies(IValueCallback callback) => cookies.Clear();
        public void RemoveAllCookie() => cookies.Clear();
    }

    public class WebView : Android.Views.ViewGroup
    {
        public WebView(Context context) : base(context) { }

        public WebSettings Settings { get; } = new WebSettings();
        readonly List<string> history = new List<string>();
        int index = -1;
        readonly Dictionary<string, object> interfaces = new Dictionary<string, object>();
        readonly List<string> scripts = new List<string>();
        WebViewClient client = new WebViewClient();
        WebChromeClient chrome = new WebChromeClient();

        public string Url => index < 0 ? null : history[index];

        public void SetWebViewClient(WebViewClient client) => this.client = client;
        public void SetWebChromeClient(WebChromeClient client) => chrome = client;
        public void ClearCache(bool includeDiskFiles) { }
        public void AddJavascriptInterface(Java.Lang.Object obj, string name) => interfaces[name] = obj;
        public void RemoveJavascriptInterface(string name) => interfaces.Remove(name);
        public bool CanGoBack() => index > 0;
        public void ClearHistory() { history.RemoveRange(0, Math.Max(index, 0)); index = Math.Min(index, 0); }

        public void LoadUrl(string url) => LoadUrl(url, null);

        public void LoadUrl(string url, IDictionary<string, string> headers)
        {
            Android.Phone.WebView = this;
            // The script is only recorded and printed here; Android runs it in the current page.
            if (url.StartsWith("javascript:"))
            {
                scripts.Add(url.Substring("javascript:".Length).Trim());
                Android.Phone.Show("webview", "script " + scripts[scripts.Count - 1]);
                return;
            }
            Navigate(url, headers, true);
        }

        /// <summary>
        /// Only a location.href = '...' script does anything, and the callback never runs; Android
        /// runs any script and hands the callback its result.
        /// </summary>
        public void EvaluateJavascript(string script, IValueCallback resultCallback)
        {
            var href = Regex.Match(script, @"^\s*location\.href\s*=\s*'(.*)';?\s*$");
            if (href.Success)
                PageNavigate(href.Groups[1].Value);
        }

        public void Reload() => Android.Phone.Post(() => Show(Url, null));

        public void GoBack()
        {
            if (!CanGoBack())
                return;
            index--;
            Android.Phone.Post(() => Show(Url, null));
        }

        /// <summary>A navigation that the page starts (a link or location.href): the app's client may take it over.</summary>
        public void PageNavigate(string href)
        {
            var url = Url != null && Uri.TryCreate(new Uri(Url), href, out var resolved) ? resolved.ToString() : href;
            Android.Phone.Post(() =>
            {
                if (!client.ShouldOverrideUrlLoading(this, url))
                    Navigate(url, null, false);
            });
        }

        void Navigate(string url, IDictionary<string, string> headers, bool post)
        {
            history.RemoveRange(index + 1, history.Count - index - 1);
            history.Add(url);
            index = history.Count - 1;
            if (post)
                Android.Phone.Post(() => Show(url, headers));
            else
                Show(url, headers);
        }

        void Show(string url, IDictionary<string, string> headers)
        {
            var shownHeaders = headers == null ? "" : string.Concat(headers.Select(h => $" {h.Key}={h.Value}"));
            Android.Phone.Show("webview", "load " + url + shownHeaders);
            // Both events fire at once with nothing loaded; on Android the finish event comes
            // after the page has loaded.
            client.OnPageStarted(this, url, null);
            client.OnPageFinished(this, url);
        }

        /// <summary>The page calls invokeCSharpAction(data), the function the app injected into it.</summary>
        public bool CallPageFunction(string data)
        {
            var call = scripts.Select(s => Regex.Match(s, @"function\s+invokeCSharpAction\s*\(\s*(\w+)\s*\)\s*\{\s*(\w+)\.(\w+)\(\1\)")).FirstOrDefault(m => m.Success);
            if (call == null || !interfaces.TryGetValue(call.Groups[2].Value, out var target))
                return false;
            var method = target.GetType().GetMethods().First(m => m.GetCustomAttribute<Java.Interop.ExportAttribute>()?.Name == call.Groups[3].Value);
            method.Invoke(target, new object[] { data });
            return true;
        }

        public void AskForFile() => chrome.OnShowFileChooser(this, new ValueCallback(), new WebChromeClient.FileChooserParams());

        public void AskForLocation(string origin) => chrome.OnGeolocationPermissionsShowPrompt(origin, new GeolocationCallback());

        class ValueCallback : Java.Lang.Object, IValueCallback
        {
            public void OnReceiveValue(Java.Lang.Object value) => Android.Phone.Show("webview", value == null ? "file chooser cancelled" : "file chosen " + value);
        }

        class GeolocationCallback : GeolocationPermissions.ICallback
        {
            public void Invoke(string origin, bool allow, bool retain) => Android.Phone.Show("webview", $"geolocation {origin} {(allow ? "granted" : "denied")}");
        }
    }
}

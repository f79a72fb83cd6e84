/*
 * Web chrome client for the hybrid web view that grants geolocation prompts and forwards
 * file-upload requests to a delegate supplied by the renderer. Both the legacy openFileChooser
 * entry point and the OnShowFileChooser override pass the WebView's value callback to that
 * delegate. The renderer's delegate stores the callback on MainActivity so the activity result can
 * answer it.
 */
using System;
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
using Android.Graphics;
using Android.Views.InputMethods;
using Android.Content.Res;
using Graphics = Android.Graphics;
using Java.IO;
using static Android.Provider.MediaStore;
using SyviTor;
using Color = Android.Graphics.Color;
using Android.Content.PM;
using Android.Locations;
using SyviTor.Droid;

namespace SyviTor.Droid.CustomRenderer
{
    public class ChromeClient : WebChromeClient
    {
        private IValueCallback message;
        MainActivity activity;

        /// <summary>
        /// Every origin is granted location access; false means the grant is not retained.
        /// </summary>
        public override void OnGeolocationPermissionsShowPrompt(string origin, GeolocationPermissions.ICallback callback)
        {
            callback.Invoke(origin, true, false);
        }

        public ChromeClient(MainActivity context)
        {

            activity = context;
        }

        /// <summary>
        /// Receives the value callback plus the accept type and capture hint; both strings are null
        /// when the call comes from OnShowFileChooser.
        /// </summary>
        readonly Action<IValueCallback, Java.Lang.String, Java.Lang.String> callback;

        public ChromeClient(Action<IValueCallback, Java.Lang.String, Java.Lang.String> callback)
        {
            this.callback = callback;

        }
        /// <summary>
        /// Exported by name so that WebView versions calling the hidden openFileChooser method
        /// reach it through Java.
        /// </summary>
        [Java.Interop.Export()]
        public void openFileChooser(IValueCallback uploadMsg, Java.Lang.String acceptType, Java.Lang.String capture)
        {
            callback.Invoke(uploadMsg, acceptType, capture);
        }
        /// <summary>
        /// Returning true tells the WebView this app will answer filePathCallback; an exception
        /// from the delegate is caught and true is still returned.
        /// </summary>
        public override bool OnShowFileChooser(Android.Webkit.WebView webView, IValueCallback filePathCallback, FileChooserParams fileChooserParams)
        {

            try
            {
                callback.Invoke(filePathCallback, null, null);

            }
            catch (System.Exception)
            {

            }
            return true;
        }


        /// <summary>
        /// Turns an activity result into file URIs with ParseResult and hands them to the stored
        /// callback, then clears it so it is answered only once.
        /// </summary>
        private void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
        {
            if (data == null)
                return;
            if (requestCode == filechooser)
            {
                if (null == message)
                    return;

                var result = WebChromeClient.FileChooserParams.ParseResult((int)resultCode, data);
                message.OnReceiveValue(result);
                message = null;

            }
        }

        static int filechooser = 1;
    }
}

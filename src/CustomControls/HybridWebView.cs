/*
 * A view with a bindable Uri string and a single-slot string callback. It also has a
 * WebViewRendererEvent that CallNativeMethod raises with any event object for its subscribers.
 */
using System;
using Xamarin.Forms;

namespace SyviTor.CustomControls
{
    public class HybridWebView : View
    {
        public event WebViewRendererDelegate WebViewRendererEvent;
        public static readonly BindableProperty UriProperty = BindableProperty.Create(
          propertyName: "Uri",
          returnType: typeof(string),
          declaringType: typeof(HybridWebView),
          defaultValue: default(string));

        public string Uri
        {
            get { return (string)GetValue(UriProperty); }
            set { SetValue(UriProperty, value); }
        }


        public Action<string> action;

        public void RegisterAction(Action<string> callback)
        {
            action = callback;
        }
        
        public void Cleanup()
        {
            action = null;
        }

        /// <summary>
        /// Returns without doing anything when no callback is registered or data is null, so a call
        /// after Cleanup simply returns.
        /// </summary>
        public void InvokeAction(string data)
        {
            if (action == null || data == null)
            {
                return;
            }
            action.Invoke(data);
        }


        public void HideWebNavBarCallAPIEvent(bool isNavBarNeedToShow)
        {
        }

        public delegate void WebViewRendererDelegate(object eventType);
        /// <summary>
        /// The null-conditional invoke makes this a no-op when nothing has subscribed to
        /// WebViewRendererEvent.
        /// </summary>
        public void CallNativeMethod(object eventType)
		{
            WebViewRendererEvent?.Invoke(eventType);
		}
    }
}

/*
 * A view that carries a bindable Uri string and one replaceable string callback. RegisterAction
 * stores the callback, InvokeAction forwards data to it, and Cleanup drops it.
 */
using System;
using Xamarin.Forms;

namespace SyviTor.CustomControls
{
    public class CustomWebView : View
    {
        public static readonly BindableProperty UriProperty = BindableProperty.Create(
            propertyName: "Uri",
            returnType: typeof(string),
            declaringType: typeof(CustomWebView),
            defaultValue: default(string));

        public string Uri
        {
            get { return (string)GetValue(UriProperty); }
            set { SetValue(UriProperty, value); }
        }

        /// <summary>
        /// Holds at most one callback, so RegisterAction replaces any earlier one rather than
        /// adding to it.
        /// </summary>
        public Action<string> action;

        public void RegisterAction(Action<string> callback)
        {
            action = callback;
        }

        public void Cleanup()
        {
            action = null;
        }

        public void InvokeAction(string data)
        {
            if (action == null || data == null)
            {
                return;
            }
            action.Invoke(data);
        }
    }
}

// Stands in for Xamarin.Essentials: the launcher that opens a URI outside the app, and the Permissions class.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        public static Task OpenAsync(Uri uri)
        {
            global::Android.Phone.Show("open", uri.ToString());
            return Task.CompletedTask;
        }
    }

    public static class Permissions
    {
    }
}

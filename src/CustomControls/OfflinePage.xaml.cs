/*
 * Creating this view clears App.isOfflineMode. Its button rechecks reachability through the
 * platform IDeviceState service, then opens LandingPage when the device is online or updates the
 * label when it is not.
 */
using System;

using Xamarin.Forms;

using SyviTor.Views;
using SyviTor.Utilities;

namespace SyviTor.CustomControls
{
    public partial class OfflinePage : ContentView
    {
        private bool isOnline = true;
       
        public OfflinePage()
        {
            InitializeComponent();
            App.isOfflineMode = false;
        }

        /// <summary>
        /// Each click queries the service again, and isOnline keeps only the latest result.
        /// </summary>
        public async void Handle_Clicked(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (isOnline == true)
            {
                await Navigation.PushAsync(new LandingPage());
            }
            else
            {
                NetwrkMsgLbl.Text = "Still waiting for network";
            }
        }
    }
}

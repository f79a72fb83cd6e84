/*
 * Each test starts a stubs/Server process through Backend on Harness.ServiceUrl, the address the
 * module initializer gave the in-process app, then awaits the app's own calls and checks what they
 * return or what the server holds. Disposing a Backend kills its process, so code after a using
 * block runs with nothing listening at that address.
 */
using System.Linq;
using SyviTor.DAL;
using SyviTor.Manager;
using SyviTor.Utilities;
using Xunit;

namespace SyviTor.Tests
{
    // The app's calls to its backend, through DependencyProvider as the app joins them, against stubs/Server.
    public class BackendTests
    {
        [Fact]
        public async System.Threading.Tasks.Task VersionCheckIsTrueOnlyForAHigherVersion()
        {
            using (new Backend("2.0", Harness.ServiceUrl))
                Assert.True(await Utility.IsNewVersionAvailable());
            using (new Backend(App.AppVersion, Harness.ServiceUrl))
                Assert.False(await Utility.IsNewVersionAvailable());
            // The using block above has already killed the server, so nothing answers at
            // ServiceUrl, and the check must come out false rather than throw.
            Assert.False(await Utility.IsNewVersionAvailable());   // backend down
        }

        [Fact]
        public async System.Threading.Tasks.Task TokenPostArrivesWithThePhonesId()
        {
            using (var backend = new Backend(url: Harness.ServiceUrl))
            {
                await DependencyProvider.Instance.GetMenuManager.SendTokenDataToService("T9");
                var device = backend.Devices().Single();
                // The registration is compared field by field as a tuple, so one failure shows all
                // three values at once.
                Assert.Equal(("T9", Android.Phone.DeviceId, "Android"), ((string)device["firebaseRegistrationId"], (string)device["mobileDeviceId"], (string)device["deviceType"]));
            }
        }

        [Fact]
        public async System.Threading.Tasks.Task AWrongLoginIsRefusedAndTheAppGoesOn()
        {
            // The server is started with a login other than the app's, so every request gets 401;
            // the token post on the next line passes only by completing without an exception, and
            // the server log must show the 401.
            using (var backend = new Backend("9.0", Harness.ServiceUrl, "--user other --password secret"))
            {
                Assert.False(await Utility.IsNewVersionAvailable());
                await new GetMenuManager(new DataService()).SendTokenDataToService("T9");
                Assert.False(await new DataService().PostAsync(new System.Uri(SyviTor.CommonHelper.Constants.AuthTokenPostUrl), new System.Net.Http.StringContent("{}")));
                Assert.Contains("401", backend.Log.ToString());
            }
        }
    }
}

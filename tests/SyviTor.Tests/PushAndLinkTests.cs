/*
 * Tests drive the phone process with fcm-token, fcm-message, open-notification and launch commands
 * and check the webview loads and notification lines it prints, starting a Backend or a small
 * local image server only where a test needs one.
 */
using System;
using System.Linq;
using System.Net;
using SyviTor.CommonHelper;
using SyviTor.Models;
using Xunit;

namespace SyviTor.Tests
{
    // Firebase tokens and messages, the notification, app links and dynamic links.
    public class PushAndLinkTests
    {
        const string Page = "https://www.tormenex.co.th";
        /// <summary>
        /// The body value is in double quotes because it holds a space, and the phone's pair parser
        /// strips them; the keys are the app's own constants, so the phone sends the message under
        /// the names the app reads.
        /// </summary>
        static readonly string Message = $"fcm-message {Constants.Title}=Hi {Constants.Body}=\"Order ready\" {Constants.ReturnUrl}={Page}/ordertracker {Constants.PnType}=2 {Constants.MulticastId}=9";

        [Fact]
        public void ANewTokenIsPostedAndStoredAndTheLatestIsPostedAgainAtLaunch()
        {
            var home = Harness.NewHome();
            using (var backend = new Backend())
            {
                // The launch and the new token both run against this backend, and only one
                // registration must arrive, with the new token.
                Harness.Phone(backend, home, "launch", "fcm-token T2");
                var device = backend.Devices().Single();
                Assert.Equal(("T2", Android.Phone.DeviceId, "Android"), ((string)device["firebaseRegistrationId"], (string)device["mobileDeviceId"], (string)device["deviceType"]));
                Assert.Equal("T2", Harness.Rows<AuthTokenPostRequest>(home).Single().firebaseRegistrationId);
                // A later token replaces the stored row instead of adding one.
                Harness.Phone(backend, home, "fcm-token T3");
                Assert.Equal("T3", Harness.Rows<AuthTokenPostRequest>(home).Single().firebaseRegistrationId);
            }
            // A fresh backend holds no registrations, so the single one after a plain launch shows
            // the app posts its stored token, T3, at launch.
            using (var backend = new Backend())
            {
                Harness.Phone(backend, home, "launch");
                Assert.Equal("T3", (string)backend.Devices().Single()["firebaseRegistrationId"]);
            }
        }

        [Fact]
        public void AMessagePostsANotificationInBigTextStyleOrWithItsImages()
        {
            // Without image URLs the notification is built in big-text style from the body.
            var output = Harness.Phone(Harness.NewHome(), "launch", Message);
            Assert.Matches(@"\[notification\] \d+ Hi \| Order ready \| big text: Order ready\n", output);

            // A local listener on a free port serves the two images; it is disposed when the phone
            // run has finished.
            var port = Harness.FreePort();
            using (var images = new HttpListener())
            {
                images.Prefixes.Add($"http://127.0.0.1:{port}/");
                images.Start();
                // Serve asks for the next request before answering the current one, so both image
                // requests are taken.
                images.BeginGetContext(Serve, images);
                output = Harness.Phone(Harness.NewHome(), "launch", $"{Message} {Constants.ImageURL}=http://127.0.0.1:{port}/a.png {Constants.LargeImageURL}=http://127.0.0.1:{port}/b.png");
            }
            // Both images show as 12 bytes because Serve gives every request the same body, one
            // image as the large icon and one inside the big view.
            Assert.Matches(@"\[notification\] \d+ Hi \| Order ready \| large icon \(12 bytes\) \| big view: image \(12 bytes\), text Hi, text Hi, text Order ready\n", output);
        }

        static void Serve(IAsyncResult result)
        {
            var listener = (HttpListener)result.AsyncState;
            var context = listener.EndGetContext(result);
            listener.BeginGetContext(Serve, listener);
            // Every request, whatever its path, gets this same 12-byte body.
            context.Response.OutputStream.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 0 });
            context.Response.Close();
        }

        [Fact]
        public void OpeningTheNotificationSendsTheRunningAppOrStartsTheAppOnTheReturnUrl()
        {
            var home = Harness.NewHome();
            // Opening the notification while the app is running must make the return URL the last
            // page loaded.
            var output = Harness.Phone(home, "launch", Message, "open-notification");
            Assert.EndsWith($"[webview] load {Page}/ordertracker AuthorizationToken=\n", output);

            // A launch that carries the push extras, as when the notification starts the app,
            // loads only one page: the return URL.
            output = Harness.Phone(home, $"launch {Constants.PushNotification}=True {Constants.PnType}=2 {Constants.ReturnUrl}={Page}/ordertracker {Constants.MulticastId}=9");
            Assert.Single(Harness.Lines(output, "webview"), l => l.StartsWith("[webview] load"));
            Assert.Contains($"[webview] load {Page}/ordertracker AuthorizationToken=", output);
        }

        [Fact]
        public void AppLinksOpenTheMatchingPaymentPageWithTheirQuery()
        {
            // Each launch is a separate command, so the loads come in this order; the landing page
            // load is filtered out before the comparison.
            var output = Harness.Phone(Harness.NewHome(), "launch tormenex-th://tormenex.co.th/MPayInApp/Confirm?ref=1",
                "launch tormenex-th://tormenex.co.th/MPayInApp/Cancel?ref=2", "launch tormenex-th://tormenex.co.th/DolfinAppRedirect/success?ref=3",
                "launch tormenex-th://tormenex.co.th/DolfinAppRedirect/user_cancel?ref=4", "launch tormenex-th://tormenex.co.th/DolfinAppRedirect/fail?ref=5");
            Assert.Equal(new[] { Constants.ConfirmRLPUrl + "?ref=1", Constants.CancelRLPUrl + "?ref=2", Constants.DolfinAppUrl + "?ref=3", Constants.DolfinAppUrl + "?ref=4", Constants.DolfinAppUrl + "?ref=5" }
                .Select(u => "[webview] load " + u), Harness.Lines(output, "webview").Where(l => l.StartsWith("[webview] load") && !l.Contains("NavigateToMobileApp")));
        }

        [Fact]
        public void DynamicLinksOpenTheirTarget()
        {
            // The link value keeps its ampersands escaped as %26, so the phone's parser sees one
            // link parameter.
            var output = Harness.Phone(Harness.NewHome(), "launch",
                $"launch https://kfcthaiprod.page.link/?link={Page}/Redirection/VerifyEmail?token=abc%26email=a@b.example%26apn=com.welvanix.syvitor",
                $"launch https://tormenex.page.link/x?link={Page}/deals/5");
            // The expected load has those ampersands decoded, and the trailing newline shows the
            // apn pair is not part of the loaded page.
            Assert.Contains($"[webview] load {Page}/Redirection/VerifyEmail?token=abc&email=a@b.example\n", output);
            // The second dynamic link must be the last page loaded.
            Assert.EndsWith($"[webview] load {Page}/deals/5\n", output);

            // With the dynamic link data extra set, the link address itself is loaded with the
            // authorization suffix instead of a target taken from it.
            output = Harness.Phone(Harness.NewHome(), "launch https://kfcthaiprod.page.link/offer com.google.firebase.dynamiclinks.DYNAMIC_LINK_DATA=1");
            Assert.Contains("[webview] load https://kfcthaiprod.page.link/offer AuthorizationToken=", output);
        }
    }
}

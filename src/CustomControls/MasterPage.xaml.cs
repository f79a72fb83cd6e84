/*
 * Code-behind for a slide-out menu page. The section toggle handlers flip a counter, arrow
 * rotation and detail visibility on the shared MainPageViewModel, then call SetMenuDetails. The
 * link handlers first ask the platform IDeviceState service whether the network is reachable. When
 * it is not, they send a MessagingCenter message and stop. Otherwise they slide this page off to
 * the right and pass a URL or path to CallWebViewNativeMethod, which hands it to the webVw of the
 * LandingPage on top of the app's NavigationPage.
 */
using System;
using SyviTor.ViewModels;
using Xamarin.Forms;
using SyviTor.Utilities;
using SyviTor.Views;
using System.Linq;
using SyviTor.Droid;

namespace SyviTor.CustomControls
{
    public partial class MasterPage : ContentPage
    {
        /// <summary>
        /// Holds the result of the latest reachability check. Every link handler assigns it before
        /// reading it, so the initial true only matters until the first tap.
        /// </summary>
        bool isOnline = true;
        /// <summary>
        /// Created in the constructor and set as BindingContext. The toggle handlers reread it from
        /// BindingContext, while SignInTapped uses this field directly, so both must stay the same
        /// instance.
        /// </summary>
        MainPageViewModel viewModel;
        public MasterPage()
        {
            InitializeComponent();

            // Turns on iOS safe-area insets so the menu content keeps clear of the status bar and
            // notch. The platform-specific call has no effect on other platforms.
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
            // The view model receives this page's INavigation, so any navigation it performs uses
            // this page's stack.
            viewModel = new MainPageViewModel(Navigation);
            this.BindingContext = viewModel;
        }
        /// <summary>
        /// Two-state toggle driven by _ourStoryTempCount. When it is 0 the section is collapsed:
        /// the details are shown, the arrow is set to 0 degrees and the count becomes 1. Any other
        /// value collapses it: the count resets to 0, the arrow goes to 180 and the details hide.
        /// For example, the first tap goes 0→1 (open) and the second goes 1→0 (closed).
        /// </summary>
        private void OurStoryToggleImgTapped(object sender, EventArgs e)
        {
            // The `as` cast gives null if BindingContext is anything other than a
            // MainPageViewModel, and the next line would then throw. The handler relies on the
            // constructor's binding being left in place.
            viewModel = this.BindingContext as MainPageViewModel;
            if (viewModel._ourStoryTempCount == 0)
            {
                viewModel.OurStoryDetailsVisible = true;
                viewModel.OurStoryToggleImgRotationValue = 0;
                viewModel._ourStoryTempCount += 1;
            }
            else
            {
                viewModel._ourStoryTempCount = 0;
                viewModel.OurStoryToggleImgRotationValue = 180;
                viewModel.OurStoryDetailsVisible = false;
            }
            // Runs only after the counter, rotation and visibility are all updated, so
            // SetMenuDetails sees the section's final state for this tap.
            viewModel.SetMenuDetails();
            this.BindingContext = viewModel;
        }
        /// <summary>
        /// Same open/close toggle as the story section, keyed on _contactTempCount and the Contact*
        /// properties.
        /// </summary>
        private void ContactsToggleImgTapped(object sender, EventArgs e)
        {
            viewModel = this.BindingContext as MainPageViewModel;
            if (viewModel._contactTempCount == 0)
            {
                viewModel.ContactDetailsVisible = true;
                viewModel.ContactToggleImgRotationValue = 0;
                viewModel._contactTempCount += 1;
            }
            else
            {
                viewModel._contactTempCount = 0;
                viewModel.ContactToggleImgRotationValue = 180;
                viewModel.ContactDetailsVisible = false;
            }
            viewModel.SetMenuDetails();
            this.BindingContext = viewModel;
        }
        /// <summary>
        /// Same toggle, keyed on _ourRestaurantTempCount and the OurRestaurant* properties.
        /// </summary>
        private void OurRestaurantToggleImgTapped(object sender, EventArgs e)
        {
            viewModel = this.BindingContext as MainPageViewModel;
            if (viewModel._ourRestaurantTempCount == 0)
            {
                viewModel.OurRestaurantDetailsVisible = true;
                viewModel.OurRestaurantToggleImgRotationValue = 0;
                viewModel._ourRestaurantTempCount += 1;
            }
            else
            {
                viewModel._ourRestaurantTempCount = 0;
                viewModel.OurRestaurantToggleImgRotationValue = 180;
                viewModel.OurRestaurantDetailsVisible = false;
            }
            viewModel.SetMenuDetails();
            this.BindingContext = viewModel;
        }
        /// <summary>
        /// Same toggle, keyed on _communityInvolvementTempCount and the CommunityInvolvement*
        /// properties.
        /// </summary>
        private void CommunityInvolvementToggleImgTapped(object sender, EventArgs e)
        {
            viewModel = this.BindingContext as MainPageViewModel;
            if (viewModel._communityInvolvementTempCount == 0)
            {
                viewModel.CommunityInvolvementDetailsVisible = true;
                viewModel.CommunityInvolvementToggleImgRotationValue = 0;
                viewModel._communityInvolvementTempCount += 1;
            }
            else
            {
                viewModel._communityInvolvementTempCount = 0;
                viewModel.CommunityInvolvementToggleImgRotationValue = 180;
                viewModel.CommunityInvolvementDetailsVisible = false;
            }
            viewModel.SetMenuDetails();
            this.BindingContext = viewModel;
        }
        /// <summary>
        /// Same toggle for promotions. Its rotation property is named
        /// PromotionsDetailsToggleImgRotationValue, so bindings must use that name.
        /// </summary>
        private void PromotionsToggleImgTapped(object sender, EventArgs e)
        {
            viewModel = this.BindingContext as MainPageViewModel;
            if (viewModel._promotionsTempCount == 0)
            {
                viewModel.PromotionsDetailsVisible = true;
                viewModel.PromotionsDetailsToggleImgRotationValue = 0;
                viewModel._promotionsTempCount += 1;
            }
            else
            {
                viewModel._promotionsTempCount = 0;
                viewModel.PromotionsDetailsToggleImgRotationValue = 180;
                viewModel.PromotionsDetailsVisible = false;
            }
            viewModel.SetMenuDetails();
            this.BindingContext = viewModel;
        }

        #region Slide Menu items Methods
        /// <summary>
        /// Home sends "ShowOffLineMenuScreen" when offline, while every other link handler sends
        /// "ShowOffLineScreen". Subscribers must listen for both messages. The sender argument is
        /// the string "Y".
        /// </summary>
        private void HomeTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send("Y", "ShowOffLineMenuScreen");
                return;
            }
            // If LandingPageUrl is null or empty, the tap does nothing and the menu stays open.
            if (!string.IsNullOrEmpty(CommonHelper.Constants.LandingPageUrl))
            {
                // Moves the page one screen width to the right over 250 ms with the default linear
                // easing. The returned Task is not awaited, so the slide and the web view load
                // start together.
                this.TranslateTo(App.ScreenWidth, this.TranslationY, 250, null);
                CallWebViewNativeMethod(CommonHelper.Constants.LandingPageUrl);
            }
        }

        /// <summary>
        /// One handler serves both sign-in and sign-out. It signs in only when there is no
        /// LoggedInUser and IsAuth is false. If either says the user is authenticated, it signs
        /// out.
        /// </summary>
        private void SignInTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                return;
            }
            if (App.LoggedInUser == null && !App.IsAuth)
            {
                this.TranslateTo(App.ScreenWidth, this.TranslationY, 250, null);
                CallWebViewNativeMethod(CommonHelper.Constants.SignInUrl);
            }
            else// For Sign Out
            {
                // The web view cache is cleared before the view model signs out.
                // CallWebViewNativeMethod then sends ClearCache again after loading the sign-out
                // URL, so a sign-out issues two clear commands around that load.
                ClearCache();
                viewModel.SignOut();
                this.TranslateTo(App.ScreenWidth, this.TranslationY, 250, null);
                CallWebViewNativeMethod(CommonHelper.Constants.SignOutUrl);
            }
        }

        /// <summary>
        /// Pattern shared by the link handlers below. Check reachability, bail out with the offline
        /// message, skip silently when the configured URL is null or empty, otherwise slide the
        /// menu away and open the URL.
        /// </summary>
        private void AboutTORMENEXTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                return;
            }
            if (!string.IsNullOrEmpty(CommonHelper.Constants.AboutTORMENEXUrl))
            {
                this.TranslateTo(App.ScreenWidth, this.TranslationY, 250, null);
                CallWebViewNativeMethod(CommonHelper.Constants.AboutTORMENEXUrl);
            }
        }

        private void CareersTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                return;
            }
            if (!string.IsNullOrEmpty(CommonHelper.Constants.CareersUrl))
            {
                this.TranslateTo(App.ScreenWidth, this.TranslationY, 250, null);
                CallWebViewNativeMethod(CommonHelper.Constants.CareersUrl);
            }
        }

        private void OurBlogTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                return;
            }
            if (!string.IsNullOrEmpty(CommonHelper.Constants.OurBlogUrl))
            {
                this.TranslateTo(App.ScreenWidth, this.TranslationY, 250, null);
                CallWebViewNativeMethod(CommonHelper.Constants.OurBlogUrl);
            }
        }

        private void OurTasteTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                return;
            }
            if (!string.IsNullOrEmpty(CommonHelper.Constants.OurTasteUrl))
            {
                this.TranslateTo(App.ScreenWidth, this.TranslationY, 250, null);
                CallWebViewNativeMethod(CommonHelper.Constants.OurTasteUrl);
            }
        }

        private void DigitalGiftCardsTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                return;
            }
            if (!string.IsNullOrEmpty(CommonHelper.Constants.DigitalGiftCardsUrl))
            {
                this.TranslateTo(App.ScreenWidth, this.TranslationY, 250, null);
                CallWebViewNativeMethod(CommonHelper.Constants.DigitalGiftCardsUrl);
            }
        }

        private void BecomeAFranchiseeTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                return;
            }
            if (!string.IsNullOrEmpty(CommonHelper.Constants.FranchiseeUrl))
            {
                this.TranslateTo(App.ScreenWidth, this.TranslationY, 250, null);
                CallWebViewNativeMethod(CommonHelper.Constants.FranchiseeUrl);
            }
        }

        private void ContactUsTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                return;
            }
            if (!string.IsNullOrEmpty(CommonHelper.Constants.ContactUsUrl))
            {
                this.TranslateTo(App.ScreenWidth, this.TranslationY, 250, null);
                CallWebViewNativeMethod(CommonHelper.Constants.ContactUsUrl);
            }
        }

        /// <summary>
        /// Social links follow the same pattern. Their constants may be absolute addresses, which
        /// CallWebViewNativeMethod passes through unchanged.
        /// </summary>
        private void FacebookTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                return;
            }
            if (!string.IsNullOrEmpty(CommonHelper.Constants.FacebookUrl))
            {
                this.TranslateTo(App.ScreenWidth, this.TranslationY, 250, null);
                CallWebViewNativeMethod(CommonHelper.Constants.FacebookUrl);
            }
        }

        private void TwitterTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                return;
            }
            if (!string.IsNullOrEmpty(CommonHelper.Constants.TwitterUrl))
            {
                this.TranslateTo(App.ScreenWidth, this.TranslationY, 250, null);
                CallWebViewNativeMethod(CommonHelper.Constants.TwitterUrl);
            }
        }

        private void YouTubeTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                return;
            }
            if (!string.IsNullOrEmpty(CommonHelper.Constants.YoutubeUrl))
            {
                this.TranslateTo(App.ScreenWidth, this.TranslationY, 250, null);
                CallWebViewNativeMethod(CommonHelper.Constants.YoutubeUrl);
            }
        }

        private void InstagramTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                return;
            }
            if (!string.IsNullOrEmpty(CommonHelper.Constants.InstagramUrl))
            {
                this.TranslateTo(App.ScreenWidth, this.TranslationY, 250, null);
                CallWebViewNativeMethod(CommonHelper.Constants.InstagramUrl);
            }
        }

        private void TORMENEXListensTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                return;
            }
            if (!string.IsNullOrEmpty(CommonHelper.Constants.TORMENEXListensUrl))
            {
                this.TranslateTo(App.ScreenWidth, this.TranslationY, 250, null);
                CallWebViewNativeMethod(CommonHelper.Constants.TORMENEXListensUrl);
            }
        }

        private void FindARestaurantTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                return;
            }
            if (!string.IsNullOrEmpty(CommonHelper.Constants.FindTORMENEXUrl))
            {
                this.TranslateTo(App.ScreenWidth, this.TranslationY, 250, null);
                CallWebViewNativeMethod(CommonHelper.Constants.FindTORMENEXUrl);
            }
        }

        private void RestaurantsWithGeneratorsTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                return;
            }
            if (!string.IsNullOrEmpty(CommonHelper.Constants.RestuarantsUrl))
            {
                this.TranslateTo(App.ScreenWidth, this.TranslationY, 250, null);
                CallWebViewNativeMethod(CommonHelper.Constants.RestuarantsUrl);
            }
        }

        /// <summary>
        /// Legal pages use the same pattern with TermsConditionsUrl and, in the next handler,
        /// PrivacyPolicyUrl.
        /// </summary>
        private void TermsAndConditionsTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                return;
            }
            if (!string.IsNullOrEmpty(CommonHelper.Constants.TermsConditionsUrl))
            {
                this.TranslateTo(App.ScreenWidth, this.TranslationY, 250, null);
                CallWebViewNativeMethod(CommonHelper.Constants.TermsConditionsUrl);
            }
        }

        private void PrivacyPolicyTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                return;
            }
            if (!string.IsNullOrEmpty(CommonHelper.Constants.PrivacyPolicyUrl))
            {
                this.TranslateTo(App.ScreenWidth, this.TranslationY, 250, null);
                CallWebViewNativeMethod(CommonHelper.Constants.PrivacyPolicyUrl);
            }
        }


        private void AddHopeTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                return;
            }
            if (!string.IsNullOrEmpty(CommonHelper.Constants.AddHopeUrl))
            {
                this.TranslateTo(App.ScreenWidth, this.TranslationY, 250, null);
                CallWebViewNativeMethod(CommonHelper.Constants.AddHopeUrl);
            }
        }


        private void MiniCricketTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                return;
            }
            if (!string.IsNullOrEmpty(CommonHelper.Constants.MiniCricketUrl))
            {
                this.TranslateTo(App.ScreenWidth, this.TranslationY, 250, null);
                CallWebViewNativeMethod(CommonHelper.Constants.MiniCricketUrl);
            }
        }

        /// <summary>
        /// This handler and EatsAndMrDFoodTapped both check and open AboutTORMENEXUrl, so the three
        /// items currently lead to the same page.
        /// </summary>
        private void TORMENEXDeliveriesOnUberTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                return;
            }
            if (!string.IsNullOrEmpty(CommonHelper.Constants.AboutTORMENEXUrl))
            {
                this.TranslateTo(App.ScreenWidth, this.TranslationY, 250, null);
                CallWebViewNativeMethod(CommonHelper.Constants.AboutTORMENEXUrl);
            }
        }

        private void EatsAndMrDFoodTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                return;
            }
            if (!string.IsNullOrEmpty(CommonHelper.Constants.AboutTORMENEXUrl))
            {
                this.TranslateTo(App.ScreenWidth, this.TranslationY, 250, null);
                CallWebViewNativeMethod(CommonHelper.Constants.AboutTORMENEXUrl);
            }
        }

        /// <summary>
        /// Routes a URL or relative path to the LandingPage web view. A value containing "http" in
        /// any letter case is sent as it is. Anything else is treated as a path and prefixed with
        /// LandingPageUrl. For example, a path "/careers" becomes LandingPageUrl + "/careers".
        /// </summary>
        public void CallWebViewNativeMethod(string url)// Calling Native Method to Display Content in TopWebView
        {
            // Requires Application.Current.MainPage to be a NavigationPage whose CurrentPage is a
            // LandingPage. Otherwise a cast yields null and the webVw access throws.
            LandingPage landingPage = (Application.Current.MainPage as NavigationPage).CurrentPage as LandingPage;
            // The check is a substring test, not a scheme test. Both http and https addresses
            // match, and so would any path that merely contains "http".
            if (url.ToLower().Contains("http"))
            {
                landingPage.webVw.CallNativeMethod(url);
                return;
            }

            // Only relative sign-out paths reach this branch. Absolute URLs have already returned
            // above.
            if (url.Contains(CommonHelper.Constants.SignOutUrl))
            {
                // The device info bytes are Base64-encoded and then escaped with EscapeDataString.
                // Base64 can contain '+', '/' and '=', which would otherwise be misread inside a
                // query string.
                var valueBytes = Utility.getDeviceInfo();
                string base64 = Uri.EscapeDataString(System.Convert.ToBase64String(valueBytes));

                // Produces "<url>/?appurl=<escaped base64>". For example, a sign-out path
                // "/signout" becomes "/signout/?appurl=..." before LandingPageUrl is prefixed on
                // the next step.
                url = string.Format($"{url}/{"?appurl="}{base64}");
            }

            // The web view is given the full address: LandingPageUrl followed by the path,
            // including any appurl query added above.
            landingPage.webVw.CallNativeMethod($"{CommonHelper.Constants.LandingPageUrl}{url}");
            // Tested on the rewritten url, which still contains SignOutUrl. The ClearCache command
            // is therefore sent after the sign-out address has been handed to the web view.
            if (url.Contains(CommonHelper.Constants.SignOutUrl))
            {
                landingPage.webVw.CallNativeMethod("ClearCache");
            }
        }
        /// <summary>
        /// Sends the literal string "ClearCache" through the same CallNativeMethod channel used for
        /// addresses. It has the same NavigationPage/LandingPage requirement as
        /// CallWebViewNativeMethod.
        /// </summary>
        public void ClearCache()
        {
            LandingPage landingPage = (Application.Current.MainPage as NavigationPage).CurrentPage as LandingPage;
            landingPage.webVw.CallNativeMethod("ClearCache");
           
        }
        #endregion

    }

}

/*
 * Handles taps on the entries of a slide-out menu view. Every handler first asks the platform's
 * IDeviceState service whether the network is reachable; when it is not, the handler broadcasts
 * the offline-screen message, hides the landing page's menu grid and stops. When online, a handler
 * resets the landing page footer, slides this view left off screen and passes a URL to
 * CallWebViewNativeMethod. That method hands the URL to the landing page's web view either
 * unchanged or prefixed with the landing page URL. The sign-in and notifications entries branch on
 * whether a user is signed in, and signing out also clears the web view cache and appends encoded
 * device info to the sign-out URL.
 */
using System;
using SyviTor.ViewModels;
using Xamarin.Forms;
using SyviTor.Utilities;
using SyviTor.Views;

namespace SyviTor.Views
{
    public partial class MoreView : ContentView
    {
        /// <summary>
        /// Each handler overwrites this with a fresh reachability result before testing it, so the
        /// value never carries over from one tap to the next.
        /// </summary>
        bool isOnline = true;
        MainPageViewModel viewModel;
        public MoreView()
        {
            // Builds the controls declared in the paired XAML markup; this must run before any
            // named element of that markup is used.
            InitializeComponent();
        }

        /// <summary>
        /// Signs in tapped.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event Args e.</param>
        void SignInTapped(object sender, EventArgs e)
        {
            // Reaches the landing page through the navigation stack. The cast and the member
            // accesses below assume the main page is a NavigationPage whose current page is a
            // LandingPage.
            LandingPage landingpage = (((NavigationPage)App.Current.MainPage).CurrentPage) as LandingPage;
            // Connectivity is checked at tap time rather than once, so a connection lost while the
            // menu was open is still caught here.
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                // Broadcasts the offline message with a string sender and hides the menu grid.
                // Returning here skips the footer reset, the slide and the navigation, so this
                // view stays where it is.
                MessagingCenter.Send<string>("Y", "ShowOffLineScreen");
                landingpage.menuGrid.IsVisible = false;
                return;
            }
            // The user counts as a guest only when no user object is stored and the auth flag is
            // also false. If either one is set, the tap goes to the sign-out branch; for example,
            // LoggedInUser null with IsAuth true still signs out.
            if (App.LoggedInUser == null && !App.IsAuth)
            {
                landingpage.ResetFooterValuesForSignOut();
                // Slides this view left by the full screen width over 250 ms and keeps its
                // vertical offset; with ScreenWidth 360 it ends at x = -360. The returned task is
                // not awaited, so navigation starts while the animation is still running.
                this.TranslateTo(-(App.ScreenWidth), TranslationY, 250, null);
                CallWebViewNativeMethod(CommonHelper.Constants.SignInUrl);
            }
            else
            {
                // The sign-out steps run in this order: footer reset, landing page sign-out, then
                // ClearCache, which sends the cache-clear command and hides moreGrid, then the
                // slide and the navigation to the sign-out URL.
                landingpage.ResetFooterValuesForSignOut();
                landingpage.SignOut();
                ClearCache();
                this.TranslateTo(-(App.ScreenWidth), TranslationY, 250, null);
                // When the sign-out URL has no "http" in it, it takes the device-info branch in
                // CallWebViewNativeMethod, and that branch sends a cache-clear command once more
                // after navigating.
                CallWebViewNativeMethod(CommonHelper.Constants.SignOutUrl);
            }
        }

        /// <summary>
        /// Orders the tracker tapped.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event Args e.</param>
        void OrderTrackerTapped(object sender, EventArgs e)
        {
            // Application.Current and App.Current used in these handlers reach the same running
            // application object, so both forms find the same landing page.
            LandingPage landingpage = (((NavigationPage)Application.Current.MainPage).CurrentPage) as LandingPage;
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send<string>("Y", "ShowOffLineScreen");
                landingpage.menuGrid.IsVisible = false;
                return;
            }
            // Unlike most entries, the order tracker URL is passed on without an empty check, and
            // it uses the normal footer reset rather than the sign-out one.
            landingpage.ResetFooterValues();
            this.TranslateTo(-(App.ScreenWidth), TranslationY, 250, null);
            CallWebViewNativeMethod(CommonHelper.Constants.OrderTrackerUrl);
        }

        /// <summary>
        /// Notificationses the tapped.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event Args e.</param>
        void NotificationsTapped(object sender, EventArgs e)
        {
            // Notifications share the offline guard of every other entry but, like sign-in, also
            // depend on the signed-in state.
            LandingPage landingpage = (((NavigationPage)App.Current.MainPage).CurrentPage) as LandingPage;
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send<string>("Y", "ShowOffLineScreen");
                landingpage.menuGrid.IsVisible = false;
                return;
            }
            // Guests are routed to the sign-in page instead of notifications, using the same steps
            // as the guest branch of SignInTapped.
            if (App.LoggedInUser == null && !App.IsAuth)
            {
                landingpage.ResetFooterValuesForSignOut();
                this.TranslateTo(-(App.ScreenWidth), TranslationY, 250, null);
                CallWebViewNativeMethod(CommonHelper.Constants.SignInUrl);
            }
            else
            {
                // If a signed-in user has no redirect URL set, nothing happens beyond the
                // reachability check: no footer reset, no slide, and the view stays open.
                if (!string.IsNullOrEmpty(CommonHelper.Constants.PushNotificationRedirect))
                {
                    landingpage.ResetFooterValues();
                    this.TranslateTo(-(App.ScreenWidth), TranslationY, 250, null);
                    CallWebViewNativeMethod(CommonHelper.Constants.PushNotificationRedirect);
                }
            }
        }

        /// <summary>
        /// Abouts the TORMENEX tapped.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event Args e.</param>
        void AboutTORMENEXTapped(object sender, EventArgs e)
        {
            LandingPage landingpage = (((NavigationPage)Application.Current.MainPage).CurrentPage) as LandingPage;
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send<string>("Y", "ShowOffLineScreen");
                landingpage.menuGrid.IsVisible = false;
                return;
            }
            // A null or empty URL constant turns the tap into a no-op after the connectivity
            // check, and the same holds for every link entry below.
            if (!string.IsNullOrEmpty(CommonHelper.Constants.AboutTORMENEXUrl))
            {
                landingpage.ResetFooterValues();
                this.TranslateTo(-(App.ScreenWidth), TranslationY, 250, null);
                CallWebViewNativeMethod(CommonHelper.Constants.AboutTORMENEXUrl);
            }
        }

        /// <summary>
        /// Careerses the tapped.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event Args e.</param>
        void CareersTapped(object sender, EventArgs e)
        {
            LandingPage landingpage = (((NavigationPage)Application.Current.MainPage).CurrentPage) as LandingPage;
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send<string>("Y", "ShowOffLineScreen");
                landingpage.menuGrid.IsVisible = false;
                return;
            }
            if (!string.IsNullOrEmpty(CommonHelper.Constants.CareersUrl))
            {
                // The footer reset, slide and navigation all run one after another on the tapping
                // thread, and none of them is awaited.
                landingpage.ResetFooterValues();
                this.TranslateTo(-(App.ScreenWidth), TranslationY, 250, null);
                CallWebViewNativeMethod(CommonHelper.Constants.CareersUrl);
            }
        }

        /// <summary>
        /// OurBlogs the tapped.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event Args e.</param>
        void OurBlogTapped(object sender, EventArgs e)
        {
            LandingPage landingpage = (((NavigationPage)Application.Current.MainPage).CurrentPage) as LandingPage;
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send<string>("Y", "ShowOffLineScreen");
                landingpage.menuGrid.IsVisible = false;
                return;
            }
            if (!string.IsNullOrEmpty(CommonHelper.Constants.OurBlogUrl))
            {
                landingpage.ResetFooterValues();
                // TranslateTo animates toward an absolute offset, so repeated taps always end at
                // -ScreenWidth rather than moving the view further left each time.
                this.TranslateTo(-(App.ScreenWidth), TranslationY, 250, null);
                CallWebViewNativeMethod(CommonHelper.Constants.OurBlogUrl);
            }
        }

        /// <summary>
        /// OurTastes the tapped.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event Args e.</param>
        void OurTasteTapped(object sender, EventArgs e)
        {
            LandingPage landingpage = (((NavigationPage)Application.Current.MainPage).CurrentPage) as LandingPage;
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                // On the offline path only menuGrid is hidden; moreGrid is hidden only by
                // CallWebViewNativeMethod and ClearCache, so it stays as it was.
                MessagingCenter.Send<string>("Y", "ShowOffLineScreen");
                landingpage.menuGrid.IsVisible = false;
                return;
            }
            if (!string.IsNullOrEmpty(CommonHelper.Constants.OurTasteUrl))
            {
                landingpage.ResetFooterValues();
                this.TranslateTo(-(App.ScreenWidth), TranslationY, 250, null);
                CallWebViewNativeMethod(CommonHelper.Constants.OurTasteUrl);
            }
        }

        /// <summary>
        /// Digitals the gift cards tapped.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event Args e.</param>
        void DigitalGiftCardsTapped(object sender, EventArgs e)
        {
            LandingPage landingpage = (((NavigationPage)App.Current.MainPage).CurrentPage) as LandingPage;
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send<string>("Y", "ShowOffLineScreen");
                landingpage.menuGrid.IsVisible = false;
                return;
            }
            if (!string.IsNullOrEmpty(CommonHelper.Constants.DigitalGiftCardsUrl))
            {
                // The normal footer reset is used here; only the sign-in paths call the sign-out
                // variant.
                landingpage.ResetFooterValues();
                this.TranslateTo(-(App.ScreenWidth), TranslationY, 250, null);
                // A constant containing "http" goes straight to the web view, while a relative one
                // gets the landing page URL in front, as traced in CallWebViewNativeMethod.
                CallWebViewNativeMethod(CommonHelper.Constants.DigitalGiftCardsUrl);
            }
        }

        /// <summary>
        /// Becomes the A franchisee tapped.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event Args e.</param>
        void BecomeAFranchiseeTapped(object sender, EventArgs e)
        {
            LandingPage landingpage = (((NavigationPage)Application.Current.MainPage).CurrentPage) as LandingPage;
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send<string>("Y", "ShowOffLineScreen");
                landingpage.menuGrid.IsVisible = false;
                return;
            }
            if (!string.IsNullOrEmpty(CommonHelper.Constants.FranchiseeUrl))
            {
                landingpage.ResetFooterValues();
                this.TranslateTo(-(App.ScreenWidth), TranslationY, 250, null);
                CallWebViewNativeMethod(CommonHelper.Constants.FranchiseeUrl);
            }
        }

        /// <summary>
        /// Contacts the us tapped.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event Args e.</param>
        void ContactUsTapped(object sender, EventArgs e)
        {
            LandingPage landingpage = (((NavigationPage)Application.Current.MainPage).CurrentPage) as LandingPage;
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send<string>("Y", "ShowOffLineScreen");
                landingpage.menuGrid.IsVisible = false;
                return;
            }
            if (!string.IsNullOrEmpty(CommonHelper.Constants.ContactUsUrl))
            {
                // The footer is reset before the slide starts, and both happen before the web view
                // is told to navigate.
                landingpage.ResetFooterValues();
                this.TranslateTo(-(App.ScreenWidth), TranslationY, 250, null);
                CallWebViewNativeMethod(CommonHelper.Constants.ContactUsUrl);
            }
        }

        /// <summary>
        /// Facebooks the tapped.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event Args e.</param>
        void FacebookTapped(object sender, EventArgs e)
        {
            LandingPage landingpage = (((NavigationPage)Application.Current.MainPage).CurrentPage) as LandingPage;
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send<string>("Y", "ShowOffLineScreen");
                landingpage.menuGrid.IsVisible = false;
                return;
            }
            if (!string.IsNullOrEmpty(CommonHelper.Constants.FacebookUrl))
            {
                landingpage.ResetFooterValues();
                this.TranslateTo(-(App.ScreenWidth), TranslationY, 250, null);
                // An absolute link is handed to the web view's native call unchanged; this view
                // does not open it by any other route.
                CallWebViewNativeMethod(CommonHelper.Constants.FacebookUrl);
            }
        }

        /// <summary>
        /// Twitters the tapped.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event Args e.</param>
        void TwitterTapped(object sender, EventArgs e)
        {
            LandingPage landingpage = (((NavigationPage)Application.Current.MainPage).CurrentPage) as LandingPage;
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send<string>("Y", "ShowOffLineScreen");
                // Hiding menuGrid while offline is the only visible change besides whatever the
                // offline-screen message triggers.
                landingpage.menuGrid.IsVisible = false;
                return;
            }
            if (!string.IsNullOrEmpty(CommonHelper.Constants.TwitterUrl))
            {
                landingpage.ResetFooterValues();
                this.TranslateTo(-(App.ScreenWidth), TranslationY, 250, null);
                CallWebViewNativeMethod(CommonHelper.Constants.TwitterUrl);
            }
        }

        /// <summary>
        /// Youes the tube tapped.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event Args e.</param>
        void YouTubeTapped(object sender, EventArgs e)
        {
            LandingPage landingpage = (((NavigationPage)Application.Current.MainPage).CurrentPage) as LandingPage;
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send<string>("Y", "ShowOffLineScreen");
                landingpage.menuGrid.IsVisible = false;
                return;
            }
            if (!string.IsNullOrEmpty(CommonHelper.Constants.YoutubeUrl))
            {
                landingpage.ResetFooterValues();
                this.TranslateTo(-(App.ScreenWidth), TranslationY, 250, null);
                // CallWebViewNativeMethod lowers a copy of the URL only for its "http" test; the
                // URL passed on keeps its original case.
                CallWebViewNativeMethod(CommonHelper.Constants.YoutubeUrl);
            }
        }

        /// <summary>
        /// Instagrams the tapped.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event Args e.</param>
        void InstagramTapped(object sender, EventArgs e)
        {
            LandingPage landingpage = (((NavigationPage)Application.Current.MainPage).CurrentPage) as LandingPage;
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send<string>("Y", "ShowOffLineScreen");
                landingpage.menuGrid.IsVisible = false;
                return;
            }
            if (!string.IsNullOrEmpty(CommonHelper.Constants.InstagramUrl))
            {
                landingpage.ResetFooterValues();
                this.TranslateTo(-(App.ScreenWidth), TranslationY, 250, null);
                // This handler follows the same guard, reset, slide and navigate steps as the
                // other link entries.
                CallWebViewNativeMethod(CommonHelper.Constants.InstagramUrl);
            }

        }

        /// <summary>
        /// KFCs the listens tapped.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event Args e.</param>
        void TORMENEXListensTapped(object sender, EventArgs e)
        {
            LandingPage landingpage = (((NavigationPage)Application.Current.MainPage).CurrentPage) as LandingPage;
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send<string>("Y", "ShowOffLineScreen");
                landingpage.menuGrid.IsVisible = false;
                return;
            }
            if (!string.IsNullOrEmpty(CommonHelper.Constants.TORMENEXListensUrl))
            {
                landingpage.ResetFooterValues();
                this.TranslateTo(-(App.ScreenWidth), TranslationY, 250, null);
                // If the constant is set but relative, it is joined to LandingPageUrl with no
                // separator added.
                CallWebViewNativeMethod(CommonHelper.Constants.TORMENEXListensUrl);
            }
        }

        /// <summary>
        /// Finds the A restaurant tapped.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event Args e.</param>
        void FindARestaurantTapped(object sender, EventArgs e)
        {
            LandingPage landingpage = (((NavigationPage)Application.Current.MainPage).CurrentPage) as LandingPage;
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send<string>("Y", "ShowOffLineScreen");
                landingpage.menuGrid.IsVisible = false;
                return;
            }
            // Taps while a slide is still running start another TranslateTo toward the same
            // offset, so the view still ends at -ScreenWidth.
            if (!string.IsNullOrEmpty(CommonHelper.Constants.RestuarantsUrl))
            {
                landingpage.ResetFooterValues();
                this.TranslateTo(-(App.ScreenWidth), TranslationY, 250, null);
                CallWebViewNativeMethod(CommonHelper.Constants.RestuarantsUrl);
            }
        }

        /// <summary>
        /// Restaurantses the with generators tapped.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event Args e.</param>
        void RestaurantsWithGeneratorsTapped(object sender, EventArgs e)
        {
            LandingPage landingpage = (((NavigationPage)Application.Current.MainPage).CurrentPage) as LandingPage;
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send<string>("Y", "ShowOffLineScreen");
                landingpage.menuGrid.IsVisible = false;
                return;
            }
            // Opens the same restaurants URL constant as FindARestaurantTapped, through identical
            // steps.
            if (!string.IsNullOrEmpty(CommonHelper.Constants.RestuarantsUrl))
            {
                landingpage.ResetFooterValues();
                this.TranslateTo(-(App.ScreenWidth), TranslationY, 250, null);
                CallWebViewNativeMethod(CommonHelper.Constants.RestuarantsUrl);
            }
        }

        /// <summary>
        /// Termses the and conditions tapped.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event args e.</param>
        void TermsAndConditionsTapped(object sender, EventArgs e)
        {
            LandingPage landingpage = (((NavigationPage)Application.Current.MainPage).CurrentPage) as LandingPage;
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send<string>("Y", "ShowOffLineScreen");
                landingpage.menuGrid.IsVisible = false;
                return;
            }
            if (!string.IsNullOrEmpty(CommonHelper.Constants.TermsConditionsUrl))
            {
                landingpage.ResetFooterValues();
                this.TranslateTo(-(App.ScreenWidth), TranslationY, 250, null);
                // Legal pages go through the same web view channel as every other link; none of
                // them is opened outside the landing page.
                CallWebViewNativeMethod(CommonHelper.Constants.TermsConditionsUrl);
            }
        }

        /// <summary>
        /// Privacies the policy tapped.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event args e.</param>
        void PrivacyPolicyTapped(object sender, EventArgs e)
        {
            LandingPage landingpage = (((NavigationPage)Application.Current.MainPage).CurrentPage) as LandingPage;
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send<string>("Y", "ShowOffLineScreen");
                landingpage.menuGrid.IsVisible = false;
                return;
            }
            if (!string.IsNullOrEmpty(CommonHelper.Constants.PrivacyPolicyUrl))
            {
                landingpage.ResetFooterValues();
                this.TranslateTo(-(App.ScreenWidth), TranslationY, 250, null);
                // The offline check runs before the empty check, so with no network even an unset
                // URL shows the offline screen.
                CallWebViewNativeMethod(CommonHelper.Constants.PrivacyPolicyUrl);
            }
        }

        /// <summary>
        /// Adds the hope tapped.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event Args e.</param>
        void AddHopeTapped(object sender, EventArgs e)
        {
            LandingPage landingpage = (((NavigationPage)Application.Current.MainPage).CurrentPage) as LandingPage;
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send<string>("Y", "ShowOffLineScreen");
                landingpage.menuGrid.IsVisible = false;
                return;
            }
            if (!string.IsNullOrEmpty(CommonHelper.Constants.AddHopeUrl))
            {
                landingpage.ResetFooterValues();
                this.TranslateTo(-(App.ScreenWidth), TranslationY, 250, null);
                // Because the animation is started and not awaited, CallWebViewNativeMethod hides
                // moreGrid before the slide finishes.
                CallWebViewNativeMethod(CommonHelper.Constants.AddHopeUrl);
            }
        }

        /// <summary>
        /// Minis the cricket tapped.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event Args e.</param>
        void MiniCricketTapped(object sender, EventArgs e)
        {
            LandingPage landingpage = (((NavigationPage)Application.Current.MainPage).CurrentPage) as LandingPage;
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send<string>("Y", "ShowOffLineScreen");
                landingpage.menuGrid.IsVisible = false;
                return;
            }
            if (!string.IsNullOrEmpty(CommonHelper.Constants.MiniCricketUrl))
            {
                landingpage.ResetFooterValues();
                this.TranslateTo(-(App.ScreenWidth), TranslationY, 250, null);
                // As with the other entries, this one does nothing visible after a successful
                // connectivity check when its URL constant is empty.
                CallWebViewNativeMethod(CommonHelper.Constants.MiniCricketUrl);
            }
        }

        /// <summary>
        /// Follows the same guard, reset, slide and navigate steps as the other link entries.
        /// </summary>
        void TORMENEXDeliveriesOnUberTapped(object sender, EventArgs e)
        {
            LandingPage landingpage = (((NavigationPage)Application.Current.MainPage).CurrentPage) as LandingPage;
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send<string>("Y", "ShowOffLineScreen");
                landingpage.menuGrid.IsVisible = false;
                return;
            }
            if (!string.IsNullOrEmpty(CommonHelper.Constants.AboutTORMENEXUrl))
            {
                landingpage.ResetFooterValues();
                this.TranslateTo(-(App.ScreenWidth), TranslationY, 250, null);
                CallWebViewNativeMethod(CommonHelper.Constants.AboutTORMENEXUrl);
            }
        }

        void EatsAndMrDFoodTapped(object sender, EventArgs e)
        {
            LandingPage landingpage = (((NavigationPage)Application.Current.MainPage).CurrentPage) as LandingPage;
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send<string>("Y", "ShowOffLineScreen");
                landingpage.menuGrid.IsVisible = false;
                return;
            }
            if (!string.IsNullOrEmpty(CommonHelper.Constants.AboutTORMENEXUrl))
            {
                landingpage.ResetFooterValues();
                this.TranslateTo(-(App.ScreenWidth), TranslationY, 250, null);
                CallWebViewNativeMethod(CommonHelper.Constants.AboutTORMENEXUrl);
            }
        }

        /// <summary>
        /// Calls the web view native method.
        /// </summary>
        /// <param name="url">URL.</param>
        public void CallWebViewNativeMethod(string url)
        {
            // Called as the last step of every online navigation; it relies on the landing page
            // exposing webVw and moreGrid.
            LandingPage landingpage = (((NavigationPage)Application.Current.MainPage).CurrentPage) as LandingPage;
            if (url.ToLower().Contains("http"))
            {
                // Absolute URLs reach the web view unchanged and skip the sign-out handling below.
                landingpage.webVw.CallNativeMethod(url);
            }
            else
            {
                // Only URLs that contain the sign-out URL get the device info appended as a query
                // parameter.
                if (url.Contains(CommonHelper.Constants.SignOutUrl))
                {
                    byte[] val = Utility.getDeviceInfo();
                    // For example, device-info bytes FB FF encode to "+/8=", which
                    // EscapeDataString turns into "%2B%2F8%3D", so url becomes url +
                    // "/?appurl=%2B%2F8%3D". The escaping keeps '+', '/' and '=' from being read
                    // as URL syntax.
                    url = string.Format($"{url}/?appurl={Uri.EscapeDataString(Convert.ToBase64String(val))}");
                }
                // A relative path is appended directly to LandingPageUrl, so LandingPageUrl
                // followed by "/menu" gives the full address; no slash is inserted between them.
                landingpage.webVw.CallNativeMethod(string.Format($"{CommonHelper.Constants.LandingPageUrl}{url}"));
                // This test runs on the rewritten url, which still begins with the sign-out URL,
                // so the cache-clear command is sent after the sign-out navigation. A sign-out
                // started from SignInTapped therefore sends ClearCache both before and after
                // navigating.
                if (url.Contains(CommonHelper.Constants.SignOutUrl))
                {
                    landingpage.webVw.CallNativeMethod("ClearCache");
                }
            }
            // Runs on every path through this method, including the absolute-URL branch, so the
            // more grid is hidden whenever a navigation is sent.
            landingpage.moreGrid.IsVisible = false;
        }

        /// <summary>
        /// Clears the cache.
        /// </summary>
        public void ClearCache()
        {
            // Sends the literal "ClearCache" command through the same CallNativeMethod channel
            // used for URLs, then hides the more grid. SignInTapped calls it after signing out and
            // before navigating to the sign-out URL.
            LandingPage landingpage = (((NavigationPage)Application.Current.MainPage).CurrentPage) as LandingPage;
            landingpage.webVw.CallNativeMethod("ClearCache");
            landingpage.moreGrid.IsVisible = false;
        }
    }
}

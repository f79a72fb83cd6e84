/*
 * Code-behind for a menu view that expands and collapses info sections and opens links in the host
 * page's web view. The constructor builds a MainPageViewModel, sets label margins from account
 * visibility and binds it. Five section handlers flip a per-section counter and rotation value on
 * the view model, then call SetMenuDetails. Each link handler first checks the network through
 * DependencyService's IDeviceState. When offline, it sends a MessagingCenter notice and hides the
 * host's menuGrid; when online, it slides this view off to the left and passes an address to
 * CallWebViewNativeMethod, which needs the main page to be a NavigationPage showing a LandingPage.
 */
using SyviTor.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SyviTor.CommonHelper;
using SyviTor.Utilities;

namespace SyviTor.Views
{
    public partial class MenuPage : ContentView
    {
        /// <summary>
        /// Created in the constructor and reassigned from BindingContext by each toggle handler.
        /// Those handlers cast with "as", so if BindingContext held another type, this would become
        /// null and the next member access would throw.
        /// </summary>
        MainPageViewModel viewModel;
        /// <summary>
        /// Starts true, but each handler that reads it overwrites it first with a fresh
        /// reachability check, so it holds only the result of the latest tap.
        /// </summary>
        bool isOnline = true;
        public MenuPage() 
        {
            InitializeComponent();
            // The view model gets this view's Navigation, so any navigation it does runs against
            // this view's stack.
            viewModel = new MainPageViewModel(this.Navigation);
            // Set before binding, so the value is already in place when the view first reads its
            // bound properties.
            viewModel.MenuBackgroundColorSrc = "blackbg";
            
            // Thickness(left, top, right, bottom): when My Account is visible, both labels get a
            // 20-unit bottom gap; otherwise both get no gap.
            if(viewModel.IsMyAccountVisible) {
                this.viewModel.MyAccountLblMargin = new Thickness(0, 0, 0, 20);
                this.viewModel.OrderTrackerLblMargin = new Thickness(0, 0, 0, 20);
            }else{
                this.viewModel.MyAccountLblMargin = new Thickness(0, 0, 0, 0);
                this.viewModel.OrderTrackerLblMargin = new Thickness(0, 0, 0, 0);
            }

            // Assigned after all the setup above, so the bindings attach to a fully configured
            // view model.
            BindingContext = this.viewModel;
        }
              
        /// <summary>
        /// Expands or collapses the Our Story section. The four handlers below repeat this pattern,
        /// each with its own counter, so each section toggles independently.
        /// </summary>
        void OurStoryToggleImgTapped(object sender, EventArgs e)
        {
            viewModel = BindingContext as MainPageViewModel;
            // The counter is 0 while collapsed. First tap: 0 → expand, counter becomes 1. Second
            // tap: nonzero → collapse, counter reset to 0. Third tap expands again.
            if (viewModel._ourStoryTempCount == 0)
            {
                // Layout expanded
                viewModel.OurStoryDetailsVisible = true;
                // The arrow rotation is 0 when expanded and 180 when collapsed.
                viewModel.OurStoryToggleImgRotationValue = 0;
                viewModel._ourStoryTempCount++;
                
            }
            else
            {
                // Layout contracted
                viewModel._ourStoryTempCount = 0;
                viewModel.OurStoryToggleImgRotationValue = 180;
                viewModel.OurStoryDetailsVisible = false;
            }
            // Called after the flags and rotation change, so it runs against the new expanded or
            // collapsed state.
            viewModel.SetMenuDetails();
            // Reassigns the same object that was read from BindingContext at the start.
            BindingContext = viewModel;
        }

        /// <summary>
        /// Same toggle for the Contacts section, driven by _contactTempCount.
        /// </summary>
        void ContactsToggleImgTapped(object sender, EventArgs e)
        {
            viewModel = BindingContext as MainPageViewModel;
            if (viewModel._contactTempCount == 0)
            {
                // Layout expanded
                viewModel.ContactDetailsVisible = true;
                viewModel.ContactToggleImgRotationValue = 0;
                viewModel._contactTempCount++;
                
            }
            else
            {
                // Layout contracted
                viewModel._contactTempCount = 0;
                viewModel.ContactToggleImgRotationValue = 180;
                viewModel.ContactDetailsVisible = false;
            }
            viewModel.SetMenuDetails();
            BindingContext = viewModel;
        }
        /// <summary>
        /// Same toggle for the Our Restaurant section, driven by _ourRestaurantTempCount.
        /// </summary>
        void OurRestaurantToggleImgTapped(object sender, EventArgs e)
        {
            viewModel = BindingContext as MainPageViewModel;
            if (viewModel._ourRestaurantTempCount == 0)
            {
                // Layout expanded
                viewModel.OurRestaurantDetailsVisible = true;
                viewModel.OurRestaurantToggleImgRotationValue = 0;
                viewModel._ourRestaurantTempCount++;
                
            }
            else
            {
                // Layout contracted
                viewModel._ourRestaurantTempCount = 0;
                viewModel.OurRestaurantToggleImgRotationValue = 180;
                viewModel.OurRestaurantDetailsVisible = false;
            }
            viewModel.SetMenuDetails();
            BindingContext = viewModel;
        }

        /// <summary>
        /// Same toggle for the Community Involvement section, driven by
        /// _communityInvolvementTempCount.
        /// </summary>
        void CommunityInvolvementToggleImgTapped(object sender, EventArgs e)
        {
            viewModel = BindingContext as MainPageViewModel;
            if (viewModel._communityInvolvementTempCount == 0)
            {
                // Layout expanded
                viewModel.CommunityInvolvementDetailsVisible = true;
                viewModel.CommunityInvolvementToggleImgRotationValue = 0;
                viewModel._communityInvolvementTempCount++;
                
            }
            else
            {
                // Layout contracted
                viewModel._communityInvolvementTempCount = 0;
                viewModel.CommunityInvolvementToggleImgRotationValue = 180;
                viewModel.CommunityInvolvementDetailsVisible = false;
            }
            viewModel.SetMenuDetails();
            BindingContext = viewModel;
        }
        /// <summary>
        /// Same toggle for the Promotions section; its rotation property is named
        /// PromotionsDetailsToggleImgRotationValue.
        /// </summary>
        void PromotionsToggleImgTapped(object sender, EventArgs e)
        {
            viewModel = BindingContext as MainPageViewModel;
            if (viewModel._promotionsTempCount == 0)
            {
                // Layout expanded
                viewModel.PromotionsDetailsVisible = true;
                viewModel.PromotionsDetailsToggleImgRotationValue = 0;
                viewModel._promotionsTempCount++;
            }
            else
            {
                // Layout contracted
                viewModel._promotionsTempCount = 0;
                viewModel.PromotionsDetailsToggleImgRotationValue = 180;
                viewModel.PromotionsDetailsVisible = false;
            }
            viewModel.SetMenuDetails();
            BindingContext = viewModel;
        }
        /// <summary>
        /// Home link: checks the network, then loads the landing address itself.
        /// </summary>
        void HomeTapped(object sender, EventArgs e)
        {
            // Reachability is checked on every tap rather than cached.
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                // The host lookup uses "as" casts. If the main page is not a NavigationPage, or
                // its current page is not a LandingPage, this is null and the menuGrid access
                // below throws.
                LandingPage _offlineContext = (Application.Current.MainPage as NavigationPage).CurrentPage as LandingPage;
                // Home sends "ShowOffLineMenuScreen"; every other link handler sends
                // "ShowOffLineScreen".
                MessagingCenter.Send("Y", "ShowOffLineMenuScreen");
                // Hides the menu so whatever reacts to the message is shown instead.
                _offlineContext.menuGrid.IsVisible = false;
                return;
            }
            // With an empty LandingPageUrl, an online tap does nothing: no message, no slide, no
            // navigation.
            if (!string.IsNullOrEmpty(Constants.LandingPageUrl))
            {
                // Only Home sends "IsStoreSelection", and it does so before the slide and the page
                // load.
                MessagingCenter.Send("Y", "IsStoreSelection");
                // Slides the view one screen width to the left over 250 ms. The task is not
                // awaited, so the web view call starts while the animation runs.
                this.TranslateTo(-App.ScreenWidth, this.TranslationY, 250);
                CallWebViewNativeMethod(Constants.LandingPageUrl);
            }
        }
        /// <summary>
        /// Acts as sign-in when no session is present and as sign-out otherwise.
        /// </summary>
        private void SignInTapped(object sender, EventArgs e)
        {
            // Looked up before the network check because both the offline branch and the sign-out
            // branch use it.
            LandingPage _offlineContext = (Application.Current.MainPage as NavigationPage).CurrentPage as LandingPage;
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                _offlineContext.menuGrid.IsVisible = false;
                return;
            }
            // Sign-in needs both a null user and IsAuth false. If either is set (for example,
            // LoggedInUser null but IsAuth true), the tap takes the sign-out branch.
            if (App.LoggedInUser==null && App.IsAuth==false)
            {
                this.TranslateTo(-App.ScreenWidth, this.TranslationY, 250);
                CallWebViewNativeMethod(Constants.SignInUrl);
            }
            else
            {
                // Order: the host's SignOut, then ClearCache (sends "ClearCache" and hides the
                // menu), then the slide, then the sign-out address. If that address lacks "http",
                // CallWebViewNativeMethod sends "ClearCache" a second time after loading it.
                _offlineContext.SignOut();
                ClearCache();
                this.TranslateTo(-App.ScreenWidth, this.TranslationY, 250);
                CallWebViewNativeMethod(Constants.SignOutUrl);
            }
        }
        private void MyAccountTapped(object sender, EventArgs e)
        {
            LandingPage _offlineContext = (Application.Current.MainPage as NavigationPage).CurrentPage as LandingPage;
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                _offlineContext.menuGrid.IsVisible = false;
                return;
            }
            // Needs both a user and IsAuth true; otherwise an online tap does nothing. A state
            // with a user but IsAuth false therefore does nothing here, while SignInTapped treats
            // it as signed in.
            if (App.LoggedInUser!=null && App.IsAuth==true)
            {
                this.TranslateTo(-App.ScreenWidth, this.TranslationY, 250);
                CallWebViewNativeMethod(Constants.MyAccountUrl);
            }
        }
        /// <summary>
        /// Order Tracker uses the same session test as My Account and opens OrderTrackerUrl.
        /// </summary>
        private void OrderTrackerTapped(object sender, EventArgs e)
        {
            LandingPage _offlineContext = (Application.Current.MainPage as NavigationPage).CurrentPage as LandingPage;
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                _offlineContext.menuGrid.IsVisible = false;
                return;
            }
            // If either part of the test fails, the tap ends with no slide and no navigation.
            if (App.LoggedInUser != null && App.IsAuth == true)
            {
                this.TranslateTo(-App.ScreenWidth, this.TranslationY, 250);
                CallWebViewNativeMethod(Constants.OrderTrackerUrl);
            }
        }
        /// <summary>
        /// Every link handler from here down follows the same pattern: check the network, handle
        /// offline, skip an empty address, then slide and open.
        /// </summary>
        private void AboutTORMENEXTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                LandingPage _offlineContext = (Application.Current.MainPage as NavigationPage).CurrentPage as LandingPage;
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                _offlineContext.menuGrid.IsVisible = false;
                return;
            }
            // An empty or null address constant leaves the menu open and unmoved.
            if (!string.IsNullOrEmpty(Constants.AboutTORMENEXUrl))
            {
                this.TranslateTo(-App.ScreenWidth, this.TranslationY, 250);
                CallWebViewNativeMethod(Constants.AboutTORMENEXUrl);
            }
        }
        /// <summary>
        /// Careers link; skipped when CareersUrl is empty.
        /// </summary>
        private void CareersTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                LandingPage _offlineContext = (Application.Current.MainPage as NavigationPage).CurrentPage as LandingPage;
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                _offlineContext.menuGrid.IsVisible = false;
                return;
            }
            if (!string.IsNullOrEmpty(Constants.CareersUrl))
            {
                this.TranslateTo(-App.ScreenWidth, this.TranslationY, 250);
                CallWebViewNativeMethod(Constants.CareersUrl);
            }
        }
        /// <summary>
        /// Blog link; skipped when OurBlogUrl is empty.
        /// </summary>
        private void OurBlogTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                LandingPage _offlineContext = (Application.Current.MainPage as NavigationPage).CurrentPage as LandingPage;
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                _offlineContext.menuGrid.IsVisible = false;
                return;
            }
            if (!string.IsNullOrEmpty(Constants.OurBlogUrl))
            {
                this.TranslateTo(-App.ScreenWidth, this.TranslationY, 250);
                CallWebViewNativeMethod(Constants.OurBlogUrl);
            }
        }
        /// <summary>
        /// Our Taste link; skipped when OurTasteUrl is empty.
        /// </summary>
        private void OurTasteTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                LandingPage _offlineContext = (Application.Current.MainPage as NavigationPage).CurrentPage as LandingPage;
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                _offlineContext.menuGrid.IsVisible = false;
                return;
            }
            if (!string.IsNullOrEmpty(Constants.OurTasteUrl))
            {
                this.TranslateTo(-App.ScreenWidth, this.TranslationY, 250);
                CallWebViewNativeMethod(Constants.OurTasteUrl);
            }
        }
        /// <summary>
        /// Digital gift cards link; skipped when DigitalGiftCardsUrl is empty.
        /// </summary>
        private void DigitalGiftCardsTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                LandingPage _offlineContext = (Application.Current.MainPage as NavigationPage).CurrentPage as LandingPage;
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                _offlineContext.menuGrid.IsVisible = false;
                return;
            }
            if (!string.IsNullOrEmpty(Constants.DigitalGiftCardsUrl))
            {
                this.TranslateTo(-App.ScreenWidth, this.TranslationY, 250);
                CallWebViewNativeMethod(Constants.DigitalGiftCardsUrl);
            }
        }
        /// <summary>
        /// Franchisee link; skipped when FranchiseeUrl is empty.
        /// </summary>
        private void BecomeAFranchiseeTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                LandingPage _offlineContext = (Application.Current.MainPage as NavigationPage).CurrentPage as LandingPage;
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                _offlineContext.menuGrid.IsVisible = false;
                return;
            }
            if (!string.IsNullOrEmpty(Constants.FranchiseeUrl))
            {
                this.TranslateTo(-App.ScreenWidth, this.TranslationY, 250);
                CallWebViewNativeMethod(Constants.FranchiseeUrl);
            }
        }
        /// <summary>
        /// Contact Us link; skipped when ContactUsUrl is empty.
        /// </summary>
        private void ContactUsTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                LandingPage _offlineContext = (Application.Current.MainPage as NavigationPage).CurrentPage as LandingPage;
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                _offlineContext.menuGrid.IsVisible = false;
                return;
            }
            if (!string.IsNullOrEmpty(Constants.ContactUsUrl))
            {
                this.TranslateTo(-App.ScreenWidth, this.TranslationY, 250);
                CallWebViewNativeMethod(Constants.ContactUsUrl);
            }
        }
        /// <summary>
        /// Facebook link. If the constant holds a full address containing "http",
        /// CallWebViewNativeMethod passes it on unprefixed.
        /// </summary>
        private void FacebookTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                LandingPage _offlineContext = (Application.Current.MainPage as NavigationPage).CurrentPage as LandingPage;
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                _offlineContext.menuGrid.IsVisible = false;
                return;
            }
            if (!string.IsNullOrEmpty(Constants.FacebookUrl))
            {
                this.TranslateTo(-App.ScreenWidth, this.TranslationY, 250);
                CallWebViewNativeMethod(Constants.FacebookUrl);
            }
        }
        /// <summary>
        /// Twitter link, same flow via TwitterUrl.
        /// </summary>
        private void TwitterTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                LandingPage _offlineContext = (Application.Current.MainPage as NavigationPage).CurrentPage as LandingPage;
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                _offlineContext.menuGrid.IsVisible = false;
                return;
            }
            if (!string.IsNullOrEmpty(Constants.TwitterUrl))
            {
                this.TranslateTo(-App.ScreenWidth, this.TranslationY, 250);
                CallWebViewNativeMethod(Constants.TwitterUrl);
            }
        }
        /// <summary>
        /// YouTube link, same flow via YoutubeUrl.
        /// </summary>
        private void YouTubeTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                LandingPage _offlineContext = (Application.Current.MainPage as NavigationPage).CurrentPage as LandingPage;
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                _offlineContext.menuGrid.IsVisible = false;
                return;
            }
            if (!string.IsNullOrEmpty(Constants.YoutubeUrl))
            {
                this.TranslateTo(-App.ScreenWidth, this.TranslationY, 250);
                CallWebViewNativeMethod(Constants.YoutubeUrl);
            }
        }
        /// <summary>
        /// Instagram link, same flow via InstagramUrl.
        /// </summary>
        private void InstagramTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                LandingPage _offlineContext = (Application.Current.MainPage as NavigationPage).CurrentPage as LandingPage;
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                _offlineContext.menuGrid.IsVisible = false;
                return;
            }
            if (!string.IsNullOrEmpty(Constants.InstagramUrl))
            {
                this.TranslateTo(-App.ScreenWidth, this.TranslationY, 250);
                CallWebViewNativeMethod(Constants.InstagramUrl);
            }
        }
        /// <summary>
        /// Listens link, same flow via TORMENEXListensUrl.
        /// </summary>
        private void TORMENEXListensTapped(object sender, EventArgs e)  
        {
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                LandingPage _offlineContext = (Application.Current.MainPage as NavigationPage).CurrentPage as LandingPage;
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                _offlineContext.menuGrid.IsVisible = false;
                return;
            }
            if (!string.IsNullOrEmpty(Constants.TORMENEXListensUrl))
            {
                this.TranslateTo(-App.ScreenWidth, this.TranslationY, 250);
                CallWebViewNativeMethod(Constants.TORMENEXListensUrl);
            }
        }
        /// <summary>
        /// Opens Constants.RestuarantsUrl.
        /// </summary>
        private void FindARestaurantTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                LandingPage _offlineContext = (Application.Current.MainPage as NavigationPage).CurrentPage as LandingPage;
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                _offlineContext.menuGrid.IsVisible = false;
                return;
            }
            if (!string.IsNullOrEmpty(Constants.RestuarantsUrl))
            {
                this.TranslateTo(-App.ScreenWidth, this.TranslationY, 250);
                CallWebViewNativeMethod(Constants.RestuarantsUrl);
            }
        }
        /// <summary>
        /// Opens Constants.RestuarantsUrl, the same address as FindARestaurantTapped.
        /// </summary>
        private void RestaurantsWithGeneratorsTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                LandingPage _offlineContext = (Application.Current.MainPage as NavigationPage).CurrentPage as LandingPage;
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                _offlineContext.menuGrid.IsVisible = false;
                return;
            }
            if (!string.IsNullOrEmpty(Constants.RestuarantsUrl))
            {
                this.TranslateTo(-App.ScreenWidth, this.TranslationY, 250);
                CallWebViewNativeMethod(Constants.RestuarantsUrl);
            }
        }

        /// <summary>
        /// Terms and conditions link via TermsConditionsUrl.
        /// </summary>
        private void TermsAndConditionsTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                LandingPage _offlineContext = (Application.Current.MainPage as NavigationPage).CurrentPage as LandingPage;
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                _offlineContext.menuGrid.IsVisible = false;
                return;
            }
            if (!string.IsNullOrEmpty(Constants.TermsConditionsUrl))
            {
                this.TranslateTo(-App.ScreenWidth, this.TranslationY, 250);
                CallWebViewNativeMethod(Constants.TermsConditionsUrl);
            }
        }

        /// <summary>
        /// Privacy policy link via PrivacyPolicyUrl.
        /// </summary>
        private void PrivacyPolicyTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                LandingPage _offlineContext = (Application.Current.MainPage as NavigationPage).CurrentPage as LandingPage;
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                _offlineContext.menuGrid.IsVisible = false;
                return;
            }
            if (!string.IsNullOrEmpty(Constants.PrivacyPolicyUrl))
            {
                this.TranslateTo(-App.ScreenWidth, this.TranslationY, 250);
                CallWebViewNativeMethod(Constants.PrivacyPolicyUrl);
            }
        }

        /// <summary>
        /// Add Hope link via AddHopeUrl.
        /// </summary>
        private void AddHopeTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                LandingPage _offlineContext = (Application.Current.MainPage as NavigationPage).CurrentPage as LandingPage;
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                _offlineContext.menuGrid.IsVisible = false;
                return;
            }
            if (!string.IsNullOrEmpty(Constants.AddHopeUrl))
            {
                this.TranslateTo(-App.ScreenWidth, this.TranslationY, 250);
                CallWebViewNativeMethod(Constants.AddHopeUrl);
            }
        }

        /// <summary>
        /// Mini cricket link via MiniCricketUrl.
        /// </summary>
        private void MiniCricketTapped(object sender, EventArgs e)
        {
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (!isOnline)
            {
                LandingPage _offlineContext = (Application.Current.MainPage as NavigationPage).CurrentPage as LandingPage;
                MessagingCenter.Send("Y", "ShowOffLineScreen");
                _offlineContext.menuGrid.IsVisible = false;
                return;
            }
            if (!string.IsNullOrEmpty(Constants.MiniCricketUrl))
            {
                this.TranslateTo(-App.ScreenWidth, this.TranslationY, 250);
                CallWebViewNativeMethod(Constants.MiniCricketUrl);
            }
        }

        /// <summary>
        /// Sends an address to the host's web view. Absolute addresses go as given; relative paths
        /// are joined to LandingPageUrl. Afterwards the menu grid is hidden. url must not be null,
        /// because ToLower is called on it.
        /// </summary>
        public void CallWebViewNativeMethod(string url)
        {
            LandingPage landingpage = (Application.Current.MainPage as NavigationPage).CurrentPage as LandingPage;
            if (url.ToLower().Contains("http"))
            {
                landingpage.webVw.CallNativeMethod(url);
            }
            else
            {
                // For the sign-out path, the device info bytes are Base64-encoded and then
                // escaped, since Base64 can contain '+', '/' and '=', which are reserved in a
                // query. A path P becomes "P/?appurl=<escaped>".
                if (url.Contains(Constants.SignOutUrl))
                {
                    url = $"{url}/?appurl={Uri.EscapeDataString(Convert.ToBase64String(Utility.getDeviceInfo()))}";
                }
                // LandingPageUrl and url are joined directly with no separator added, so any
                // needed slash must already be in one of them.
                landingpage.webVw.CallNativeMethod($"{Constants.LandingPageUrl}{url}");
                // Still true after the appurl suffix is added, because the suffix only extends
                // url. "ClearCache" is sent after the load call.
                if (url.Contains(Constants.SignOutUrl))
                {
                    landingpage.webVw.CallNativeMethod("ClearCache");
                }
            }
            // Runs on both branches, so every call closes the menu.
            landingpage.menuGrid.IsVisible = false;
        }

        /// <summary>
        /// Sends "ClearCache" to the web view and hides the menu. SignInTapped calls it just before
        /// loading the sign-out address.
        /// </summary>
        public void ClearCache()
        {
            // Same "as" cast chain as above; it throws if the current page is not a LandingPage
            // inside a NavigationPage.
            LandingPage landingpage = (Application.Current.MainPage as NavigationPage).CurrentPage as LandingPage;
            landingpage.webVw.CallNativeMethod("ClearCache");
            landingpage.menuGrid.IsVisible = false;
        }
    }
}

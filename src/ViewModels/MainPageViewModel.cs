/*
 * View model for the main screen. It tracks the signed-in greeting, cart badge and total, five
 * collapsible sections, footer tab icons and label styles, and the offline and web view flags,
 * raising a change notification from each property setter. On construction it builds the landing
 * URL from device data, fills the greeting from App.LoggedInUser and sets display defaults. Stored
 * user records go through a Repository, while signed-in state is shared through the static
 * App.IsAuth and App.LoggedInUser. SetMenuDetails reads that state, and SignOut clears it before
 * calling SetMenuDetails again.
 */
using System;
using SyviTor.Models;
using Xamarin.Forms;
using SyviTor.CommonHelper;
using SyviTor.Utilities;
using SyviTor.DAL;

namespace SyviTor.ViewModels
{
    public class MainPageViewModel : ViewModelBase
    {

        /// <summary>
        /// Counters for the five sections, reset to zero by CollapseMenu. They are public fields,
        /// so changing them raises no notification.
        /// </summary>
        public int _ourStoryTempCount, _contactTempCount, _ourRestaurantTempCount, _communityInvolvementTempCount, _promotionsTempCount;
        /// <summary>
        /// Created in the constructor; every stored-user read, save and clear in this class goes
        /// through it.
        /// </summary>
        public Repository repository;

        #region Private Variables
        /// <summary>
        /// Starts true; only the ShowWebView setter changes it.
        /// </summary>
        private bool showWebView = true;
        private bool isLaunching = true;
        private bool isOffLine = false;
        private bool isBadgeCartIconVisible = false;
        private bool isOfflineMenu = false;
        private bool _isMyAccountVisible;
        private string _signInText;
        private bool _isCartDataVisible = true;
        private bool _isCartGridEnabled;
        private string _cartCount;
        private ImageSource _cartIcon;
        private ImageSource _menuBackgroundColorSrc;
        private string _cartTotalAmount;
        private Thickness _myAccountLblMargin;
        private Thickness _orderTrackerLblMargin;
        private string _temsofuse;
        private string privacyPolicy;
        private string faq;
        private string signInLblTxt;
        private bool _ourStoryDetailsVisible;
        private bool _contactDetailsVisible;
        private bool _ourRestaurantDetailsVisible;
        private bool _communityInvolvementDetailsVisible;
        private bool _promotionsDetailsVisible;
        private int _ourStoryToggleImgRotationValue;
        private int _contactToggleImgRotationValue;
        private int _ourRestaurantToggleImgRotationValue;
        private int _communityInvolvementToggleImgRotationValue;
        private int _promotionsDetailsToggleImgRotationValue;
        private string _menuIcon;
        private string _dealsIcon;
        private string _cartFooterIcon;
        private string _accountIcon;
        private string _moreIcon;
        private Style _menuLblStyle, _dealsLblStyle, _cartFooterLblStyle, _accountLblStyle, _moreLblStyle;
        #endregion

        /// <summary>
        /// Order matters: the repository must exist before GetUserDetails runs, and GetUrl updates
        /// the shared App.LinkBaseUrl before the greeting and defaults are set. The defaults show
        /// an empty cart, all five sections collapsed and the menu tab marked active.
        /// </summary>
        public MainPageViewModel(INavigation navigation)
        {
            Navigation = navigation;
            repository = new Repository();
            // Assigned through the private webUri property, so no WebUri change event fires; a
            // binding made later reads the value directly.
            webUri = GetUrl();

            GetUserDetails();
            SetMenuDetails();
            // The string converts implicitly to an ImageSource in Xamarin.Forms. SignOut restores
            // these same five cart values.
            CartIcon = "cart.png";
            IsCartDataVisible = true;
            IsCartGridEnabled = false;
            CartCount = "0";
            CartTotalAmount = "R 0,00";
            // 180 is the rotation CollapseMenu also applies, paired with hidden section details.
            OurStoryToggleImgRotationValue = 180;
            ContactToggleImgRotationValue = 180;
            OurRestaurantToggleImgRotationValue = 180;
            CommunityInvolvementToggleImgRotationValue = 180;
            PromotionsDetailsToggleImgRotationValue = 180;
            // Only the menu icon uses an active image at start, and MoreIcon is not set here.
            MenuIcon = "menu_active.png";
            DealsIcon = "coupon_normal.png";
            CartFooterIcon = "tracking_normal.png";
            AccountIcon = "account_normal.png";
        }
        #region PrivateMethods
        /// <summary>
        /// Reads the stored user through the repository. With no user the token is empty and the
        /// label becomes SIGN IN; with a non-empty token it becomes MY ACCOUNT.
        /// </summary>
        public string GetUserAuthToken()
        {
            var authToken = GetUserDetails() != null ? GetUserDetails().AuthToken : string.Empty;
            if (authToken == string.Empty)
            {
                SignInLblTxt = "SIGN IN";
            }
            else
            {
                SignInLblTxt = "MY ACCOUNT";
            }

            return authToken;
        }

        /// <summary>
        /// SignInText becomes the name plus ! only when App.LoggedInUser is set, has a non-empty
        /// Name and has IsLoggedIn true, e.g. a Name of Chef gives Chef!; otherwise it is Guest!.
        /// Only the signed-in case writes App.IsAuth and IsMyAccountVisible, so the guest case
        /// leaves them as they were. That is why SignOut clears them first.
        /// </summary>
        public void SetMenuDetails()
        {
            try
            {
                SignInText = App.LoggedInUser != null && !string.IsNullOrEmpty(App.LoggedInUser.Name) && App.LoggedInUser.IsLoggedIn ? App.LoggedInUser.Name + "!" : "Guest!";

                if (SignInText != "Guest!")
                {
                    App.IsAuth = true;
                    IsMyAccountVisible = true;
                }
            }
            catch (Exception ex)
            {
                Utility.LogErrorDetails(ex);
            }
        }

        /// <summary>
        /// Returns every section to its closed form: counter 0, details hidden, toggle rotation
        /// 180. Each setter raises its own change event, so ten notifications fire.
        /// </summary>
        public void CollapseMenu()
        {
            _ourStoryTempCount = 0;
            _contactTempCount = 0;
            _ourRestaurantTempCount = 0;
            _communityInvolvementTempCount = 0;
            _promotionsTempCount = 0;
            OurStoryDetailsVisible = false;
            ContactDetailsVisible = false;
            OurRestaurantDetailsVisible = false;
            CommunityInvolvementDetailsVisible = false;
            PromotionsDetailsVisible = false;
            OurStoryToggleImgRotationValue = 180;
            ContactToggleImgRotationValue = 180;
            OurRestaurantToggleImgRotationValue = 180;
            CommunityInvolvementToggleImgRotationValue = 180;
            PromotionsDetailsToggleImgRotationValue = 180;
        }

        /// <summary>
        /// Backing store for WebUri; writing this instead of WebUri raises no notification.
        /// </summary>
        private string webUri { get; set; }

        /// <summary>
        /// Builds LandingPageUrl/NavigateToMobileApp?appurl= plus the URL-escaped base64 of the
        /// device JSON, and stores it in the static App.LinkBaseUrl. Escaping turns base64
        /// characters +, / and = into %2B, %2F and %3D so they stay inside one query value. If this
        /// throws, the error is logged and whatever App.LinkBaseUrl already held is returned.
        /// </summary>
        private string GetUrl()
        {
            try
            {
                byte[] deviceInfo = Utility.getDeviceInfo();
                App.LinkBaseUrl = String.Format("{0}/{1}{2}", Constants.LandingPageUrl, (Constants.NavigateToMobileApp + "?appurl="), Uri.EscapeDataString(Convert.ToBase64String(deviceInfo)));
            }
            catch (Exception ex)
            {
                Utility.LogErrorDetails(ex);
            }
            return App.LinkBaseUrl;
        }
        #endregion

        #region PublicProperties
        /// <summary>
        /// Raises WebUri so bindings pick up the new address.
        /// </summary>
        public string WebUri
        {
            get
            {
                return webUri;
            }
            set
            {
                webUri = value;
                OnPropertyChanged("WebUri");
            }
        }

        /// <summary>
        /// Also raises ShowWebView so bindings re-read it. ShowWebView returns its own stored flag,
        /// which this setter leaves unchanged.
        /// </summary>
        public bool IsOffline
        {
            get
            {
                return isOffLine;
            }
            set
            {
                isOffLine = value;
                OnPropertyChanged("IsOffline");
                OnPropertyChanged("ShowWebView");
            }
        }

        public bool IsBadgeCartIconVisible
        {
            get
            {
                return isBadgeCartIconVisible;
            }
            set
            {
                isBadgeCartIconVisible = value;
                OnPropertyChanged("IsBadgeCartIconVisible");
            }
        }

        /// <summary>
        /// Like IsOffline, it also raises ShowWebView without changing that flag.
        /// </summary>
        public bool IsOfflineMenu
        {
            get
            {
                return isOfflineMenu;
            }
            set
            {
                isOfflineMenu = value;
                OnPropertyChanged("IsOfflineMenu");
                OnPropertyChanged("ShowWebView");
            }
        }

        /// <summary>
        /// IsOffline and IsOfflineMenu also raise this property's change event.
        /// </summary>
        public bool ShowWebView
        {
            get
            {
                return showWebView;
            }

            set
            {
                showWebView = value;
                OnPropertyChanged("ShowWebView");
            }
        }

        public bool IsLaunching
        {
            get
            {
                return isLaunching;
            }
            set
            {
                isLaunching = value;
                OnPropertyChanged("IsLaunching");
            }
        }

        /// <summary>
        /// Turned on by SetMenuDetails for a signed-in user and off by SignOut.
        /// </summary>
        public bool IsMyAccountVisible
        {
            get
            {
                return _isMyAccountVisible;
            }
            set
            {
                _isMyAccountVisible = value;
                OnPropertyChanged("IsMyAccountVisible");
            }
        }

        /// <summary>
        /// Greeting text set by SetMenuDetails: the user's name plus !, or Guest!.
        /// </summary>
        public string SignInText
        {
            get
            {
                return _signInText;
            }
            set
            {
                _signInText = value;
                OnPropertyChanged("SignInText");
            }
        }

        public bool IsCartDataVisible
        {
            get
            {
                return _isCartDataVisible;
            }
            set
            {
                _isCartDataVisible = value;
                OnPropertyChanged("IsCartDataVisible");
            }
        }

        public bool IsCartGridEnabled
        {
            get
            {
                return _isCartGridEnabled;
            }
            set
            {
                _isCartGridEnabled = value;
                OnPropertyChanged("IsCartGridEnabled");
            }
        }

        /// <summary>
        /// The count is kept as display text; it starts as 0 and SignOut resets it.
        /// </summary>
        public string CartCount
        {
            get
            {
                return _cartCount;
            }
            set
            {
                _cartCount = value;
                OnPropertyChanged("CartCount");
            }
        }

        public ImageSource CartIcon
        {
            get
            {
                return _cartIcon;
            }
            set
            {
                _cartIcon = value;
                OnPropertyChanged("CartIcon");
            }
        }

        /// <summary>
        /// Not set in this class, so it is null until assigned.
        /// </summary>
        public ImageSource MenuBackgroundColorSrc
        {
            get
            {
                return _menuBackgroundColorSrc;
            }
            set
            {
                _menuBackgroundColorSrc = value;
                OnPropertyChanged("MenuBackgroundColorSrc");
            }
        }

        /// <summary>
        /// Display text for the cart total, not a number; the constructor and SignOut set the same
        /// zero text.
        /// </summary>
        public string CartTotalAmount
        {
            get
            {
                return _cartTotalAmount;
            }
            set
            {
                _cartTotalAmount = value;
                OnPropertyChanged("CartTotalAmount");
            }
        }

        /// <summary>
        /// The two label margins are not set in this class, so they start at a zero Thickness.
        /// </summary>
        public Thickness MyAccountLblMargin
        {
            get
            {
                return _myAccountLblMargin;
            }
            set
            {
                _myAccountLblMargin = value;
                OnPropertyChanged("MyAccountLblMargin");
            }
        }

        public Thickness OrderTrackerLblMargin
        {
            get
            {
                return _orderTrackerLblMargin;
            }
            set
            {
                _orderTrackerLblMargin = value;
                OnPropertyChanged("OrderTrackerLblMargin");
            }
        }

        /// <summary>
        /// Raises SignInText without assigning it, so bindings re-read the current greeting.
        /// </summary>
        public void UpdateText()
        {
            OnPropertyChanged("SignInText");
        }

        /// <summary>
        /// Reads the static App.IsAuth and has no setter. Writes to App.IsAuth by SetMenuDetails,
        /// SignOut or Utility.FetchFireBaseDetails therefore raise no IsAuth notification.
        /// </summary>
        public bool IsAuth
        {
            get
            {
                return App.IsAuth;
            }
        }

        /// <summary>
        /// Temsofuse, PrivacyPolicy and FAQ are bindable strings not set in this class, so they
        /// start null.
        /// </summary>
        public string Temsofuse
        {
            get
            {
                return _temsofuse;
            }
            set
            {
                _temsofuse = value;
                OnPropertyChanged("Temsofuse");
            }
        }

        public string PrivacyPolicy
        {
            get
            {
                return privacyPolicy;
            }
            set
            {
                privacyPolicy = value;
                OnPropertyChanged("PrivacyPolicy");
            }
        }

        public string FAQ
        {
            get
            {
                return faq;
            }
            set
            {
                faq = value;
                OnPropertyChanged("FAQ");
            }
        }

        /// <summary>
        /// Written by GetUserAuthToken with SIGN IN or MY ACCOUNT.
        /// </summary>
        public string SignInLblTxt
        {
            get
            {
                return signInLblTxt;
            }
            set
            {
                signInLblTxt = value;
                OnPropertyChanged("SignInLblTxt");
            }
        }

        /// <summary>
        /// Hidden by CollapseMenu; the other four section flags follow the same pattern.
        /// </summary>
        public bool OurStoryDetailsVisible
        {
            get
            {
                return _ourStoryDetailsVisible;
            }
            set
            {
                _ourStoryDetailsVisible = value;
                OnPropertyChanged("OurStoryDetailsVisible");
            }
        }

        public bool ContactDetailsVisible
        {
            get
            {
                return _contactDetailsVisible;
            }
            set
            {
                _contactDetailsVisible = value;
                OnPropertyChanged("ContactDetailsVisible");
            }
        }

        public bool OurRestaurantDetailsVisible
        {
            get
            {
                return _ourRestaurantDetailsVisible;
            }
            set
            {
                _ourRestaurantDetailsVisible = value;
                OnPropertyChanged("OurRestaurantDetailsVisible");
            }
        }

        public bool CommunityInvolvementDetailsVisible
        {
            get
            {
                return _communityInvolvementDetailsVisible;
            }
            set
            {
                _communityInvolvementDetailsVisible = value;
                OnPropertyChanged("CommunityInvolvementDetailsVisible");
            }
        }

        public bool PromotionsDetailsVisible
        {
            get
            {
                return _promotionsDetailsVisible;
            }
            set
            {
                _promotionsDetailsVisible = value;
                OnPropertyChanged("PromotionsDetailsVisible");
            }
        }

        /// <summary>
        /// Starts at 180, the collapsed value also set by CollapseMenu; the other four rotation
        /// values follow the same pattern.
        /// </summary>
        public int OurStoryToggleImgRotationValue
        {
            get
            {
                return _ourStoryToggleImgRotationValue;
            }
            set
            {
                _ourStoryToggleImgRotationValue = value;
                OnPropertyChanged("OurStoryToggleImgRotationValue");
            }
        }

        public int ContactToggleImgRotationValue
        {
            get
            {
                return _contactToggleImgRotationValue;
            }
            set
            {
                _contactToggleImgRotationValue = value;
                OnPropertyChanged("ContactToggleImgRotationValue");
            }
        }

        public int OurRestaurantToggleImgRotationValue
        {
            get
            {
                return _ourRestaurantToggleImgRotationValue;
            }
            set
            {
                _ourRestaurantToggleImgRotationValue = value;
                OnPropertyChanged("OurRestaurantToggleImgRotationValue");
            }
        }

        public int CommunityInvolvementToggleImgRotationValue
        {
            get
            {
                return _communityInvolvementToggleImgRotationValue;
            }
            set
            {
                _communityInvolvementToggleImgRotationValue = value;
                OnPropertyChanged("CommunityInvolvementToggleImgRotationValue");
            }
        }

        public int PromotionsDetailsToggleImgRotationValue
        {
            get
            {
                return _promotionsDetailsToggleImgRotationValue;
            }
            set
            {
                _promotionsDetailsToggleImgRotationValue = value;
                OnPropertyChanged("PromotionsDetailsToggleImgRotationValue");
            }
        }

        /// <summary>
        /// Image file name for the menu tab; the constructor gives it the active image and the
        /// other tabs normal images.
        /// </summary>
        public string MenuIcon
        {
            get
            {
                return _menuIcon;
            }
            set
            {
                _menuIcon = value;
                OnPropertyChanged("MenuIcon");
            }
        }

        public string DealsIcon
        {
            get
            {
                return _dealsIcon;
            }
            set
            {
                _dealsIcon = value;
                OnPropertyChanged("DealsIcon");
            }
        }

        public string CartFooterIcon
        {
            get
            {
                return _cartFooterIcon;
            }
            set
            {
                _cartFooterIcon = value;
                OnPropertyChanged("CartFooterIcon");
            }
        }

        public string AccountIcon
        {
            get
            {
                return _accountIcon;
            }
            set
            {
                _accountIcon = value;
                OnPropertyChanged("AccountIcon");
            }
        }

        /// <summary>
        /// Not set in this class, so it starts null, unlike the other four tab icons.
        /// </summary>
        public string MoreIcon
        {
            get
            {
                return _moreIcon;
            }
            set
            {
                _moreIcon = value;
                OnPropertyChanged("MoreIcon");
            }
        }

        /// <summary>
        /// None of the five label styles is set in this class, so each starts null.
        /// </summary>
        public Style MenuLblStyle
        {
            get
            {
                return _menuLblStyle;
            }
            set
            {
                _menuLblStyle = value;
                OnPropertyChanged("MenuLblStyle");
            }
        }

        public Style DealsLblStyle
        {
            get
            {
                return _dealsLblStyle;
            }
            set
            {
                _dealsLblStyle = value;
                OnPropertyChanged("DealsLblStyle");
            }
        }

        public Style CartFooterLblStyle
        {
            get
            {
                return _cartFooterLblStyle;
            }
            set
            {
                _cartFooterLblStyle = value;
                OnPropertyChanged("CartFooterLblStyle");
            }
        }

        public Style AccountLblStyle
        {
            get
            {
                return _accountLblStyle;
            }
            set
            {
                _accountLblStyle = value;
                OnPropertyChanged("AccountLblStyle");
            }
        }

        public Style MoreLblStyle
        {
            get
            {
                return _moreLblStyle;
            }
            set
            {
                _moreLblStyle = value;
                OnPropertyChanged("MoreLblStyle");
            }
        }

        #endregion
        /// <summary>
        /// Stores the User details in db
        /// </summary>
        /// <param name="user"></param>
        public void SaveUserDetails(UserData user)
        {
            try
            {
                User = user;
                OnPropertyChanged("SignInText");
                repository.StoreUserDetails(user);

            }
            catch (Exception ex)
            {
                Utility.LogErrorDetails(ex);
            }
        }
        /// <summary>
        /// fetches the User details
        /// </summary>
        /// <returns></returns>
        public UserData GetUserDetails()
        {
            return repository.FetchUserDetails();
        }
        /// <summary>
        /// Clears the user info from db
        /// </summary>
        public void ClearUserDetails()
        {
            try
            {
                repository.ClearUserDetails();
            }
            catch (Exception ex)
            {
                Utility.LogErrorDetails(ex);
            }
        }


        /// <summary>
        /// signing out from the app and clears the user details
        /// </summary>
        public void SignOut()
        {
            try
            {
                CartIcon = "cart.png";
                IsCartDataVisible = true;
                IsCartGridEnabled = false;
                CartCount = "0";
                CartTotalAmount = "R 0,00";
                repository.ClearUserDetails();

                IsMyAccountVisible = false;
                App.IsAuth = false;
                App.LoggedInUser = null;
                SetMenuDetails();
            }
            catch (Exception ex)
            {
                Utility.LogErrorDetails(ex);
            }
        }

    }
}

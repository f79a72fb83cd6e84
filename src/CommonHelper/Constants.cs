/*
 * Holds the app's fixed service and website addresses, social and store links, key strings and
 * Thai interface text as members of one class. Service addresses come from a base that is read
 * once from the SYVITOR_SERVICE_URL environment variable when the class is first used. Website
 * links join the landing page to fixed paths or are bare paths. The texts are plain static fields,
 * so they can be reassigned while the app runs.
 */
using System;

namespace SyviTor.CommonHelper
{
    public class Constants
    {
        #region Service
        /// <summary>
        /// This value is read once, at type initialization, and falls back to the built-in host
        /// only when the variable is missing. Because ?? replaces only null, a variable that is set
        /// but empty is kept as an empty base. It depends on run-time state, so it cannot be const,
        /// and every address built from it below must be static readonly too.
        /// </summary>
        public static readonly string ServiceBaseUrl = Environment.GetEnvironmentVariable("SYVITOR_SERVICE_URL") ?? "https://api.tormenex.co.th";
        /// <summary>
        /// {0} is a composite-format placeholder. For example, formatting with 42 gives the base
        /// followed by /api/AppVersion/42.
        /// </summary>
        public static readonly string ForceUpdateUrl = ServiceBaseUrl + "/api/AppVersion/{0}";
        public static readonly string AuthTokenPostUrl = ServiceBaseUrl + "/api/Device/Register";
        public const string UserID = "syvitorapp";
        public const string PWD = "Tx7#mobile";
        #endregion

        #region Website
        /// <summary>
        /// The absolute entries that follow are const concatenations of this value, joined at
        /// compile time. Entries that begin with a slash are bare paths and name no host, so a host
        /// must be put in front of them before they can be opened.
        /// </summary>
        public const string LandingPageUrl = "https://www.tormenex.co.th";
        public const string NavigateToMobileApp = "NavigateToMobileApp";
        public const string PushNotificationRedirect = "NotificationRedirect";
        public const string HomeUrl = "/home";
        public const string MenuUrl = "/menu";
        /// <summary>
        /// This entry has no leading slash, unlike ContactUsUrl further down, so the two cannot be
        /// swapped for one another when a path is appended.
        /// </summary>
        public const string ContactUs = "contact-us";
        public const string OrderTrackerUrl = LandingPageUrl + "/ordertracker";
        public const string CouponUrl = LandingPageUrl + "/Rewards";
        public const string MyAccountUrl = LandingPageUrl + "/account";
        public const string PromotionUrl = LandingPageUrl + "/menu/promotions";
        public const string ConfirmRLPUrl = LandingPageUrl + "/RLP/Confirm";
        public const string CancelRLPUrl = LandingPageUrl + "/RLP/Cancel";
        public const string DolfinAppUrl = LandingPageUrl + "/DolfinApp/Redirect";
        public const string PaymentPageUrl = "/checkout/payment";
        public const string SignInUrl = "/account/login";
        public const string SignOutUrl = "/account/signout";
        public const string AboutTORMENEXUrl = "/about-us";
        public const string CareersUrl = "/careers";
        public const string OurBlogUrl = "/blog";
        public const string OurTasteUrl = "/our-taste";
        public const string DigitalGiftCardsUrl = "/gift-cards";
        public const string FranchiseeUrl = "/franchise";
        public const string ContactUsUrl = "/contact-us";
        public const string TORMENEXListensUrl = "/tormenex-listens";
        public const string RestuarantsUrl = "/restaurants";
        public const string TermsConditionsUrl = "/terms-and-conditions";
        public const string PrivacyPolicyUrl = "/privacy-policy";
        public const string AddHopeUrl = "/add-hope";
        public const string MiniCricketUrl = "/mini-cricket";
        #endregion

        #region External
        public const string YoutubeUrl = "https://www.youtube.com/user/tormenexthailand";
        public const string FacebookUrl = "https://www.facebook.com/TORMENEXThailand";
        public const string AndroidFaceBookUrl = "fb://page/TORMENEXThailand";
        public const string InstagramUrl = "https://www.instagram.com/tormenexthailand";
        public const string TwitterUrl = "https://twitter.com/tormenexthailand";
        public const string FindTORMENEXUrl = "https://restaurants.example/tormenex-thailand";
        public const string SurveyUrl = "https://s.guestsurvey.example/index.aspx?brand=tormenex-th";
        public const string GoogleAppLinkUrl = "https://play.google.com/store/apps/details?id=com.welvanix.syvitor";
        public const string IphoneAppLinkUrl = "https://itunes.apple.com/th/app/tormenex-thailand/id1234567890";
        public const string EnquiryTypeUrl = "https://www.tormenex.co.th/contact-us/feedback";
        #endregion

        #region Push notification keys
        public const string PushNotification = "PushNotification";
        public const string PnType = "pnType";
        public const string ReturnUrl = "returnUrl";
        public const string MulticastId = "multicastId";
        public const string Title = "title";
        public const string Body = "body";
        public const string ImageURL = "imageUrl";
        public const string LargeImageURL = "largeImageUrl";
        #endregion

        #region Texts
        /// <summary>
        /// Unlike the const members above, these are mutable static fields. Callers read whatever
        /// value is current when they use it. Every field in this group holds Thai text except
        /// LanguageCode.
        /// </summary>
        public static string LanguageCode = "TH";
        public static string OK = "ตกลง";
        /// <summary>
        /// In Thai, this says that pressing back once more will close the app.
        /// </summary>
        public static string WarningMessage = "การกดย้อนกลับอีกครั้งจะปิดแอปนี้";
        /// <summary>
        /// In Thai, this line and the next ask for the user's satisfaction and invite them to tap
        /// the stars to rate this order.
        /// </summary>
        public static string HeaderText = "เรารอฟังความพึ่งพอใจจากคุณอยู่นะ!";
        public static string MessageText = "กดดาวเพื่อให้คะแนนความพึ่งพอใจในการสั่งซื้อในครั้งนี้";
        public static string RemindmeLater = "เตือนฉันภายหลัง";
        /// <summary>
        /// In Thai, this asks the user to install the Dolfin app in order to pay.
        /// </summary>
        public static string DolphinAppNotInstalledTxt = "กรุณาติดตั้งแอป Dolfin เพื่อชำระเงิน";
        #endregion
    }
}

/*
 * Saves each stored record twice (user details, Firebase token, notification permission, menu),
 * then drops App's static connection and checks that only the second save of each is left. Each
 * record is read back both through Repository or Utility and directly through App.DAUtil, and
 * clearing the user details then leaves none.
 */
using System.Linq;
using SyviTor.DAL;
using SyviTor.Models;
using SyviTor.Utilities;
using Xunit;

namespace SyviTor.Tests
{
    public class StoredDataTests
    {
        /// <summary>
        /// Builds a menu whose single header has the given caption, so the two saved menus can be
        /// told apart.
        /// </summary>
        static HamburgerItemDetails Menu(string caption) => new HamburgerItemDetails { Headers = new() { new Header { Caption = caption } } };

        [Fact]
        public void UserTokenPermissionAndMenuAreSavedReadBackAndASecondSaveReplacesTheFirst()
        {
            var repository = new Repository();
            repository.StoreUserDetails(new UserData { Name = "Ann", AuthToken = "a1", IsLoggedIn = true });
            repository.StoreUserDetails(new UserData { Name = "Bob", AuthToken = "b2", IsLoggedIn = true });
            Utility.SaveFireBaseDetails("T1");
            Utility.SaveFireBaseDetails("T2");
            Utility.LogUserUnsubscribed(true);
            Utility.LogUserUnsubscribed(false);
            repository.StoreMenu(Menu("Menu"));
            repository.StoreMenu(Menu("Deals"));

            App.dbUtils = null;   // a new connection to the same file, as after a restart

            Assert.Equal("Bob", repository.FetchUserDetails().Name);
            Assert.Single(App.DAUtil.RetrieveUserDetails());
            var token = Utility.FetchFireBaseDetails();
            // The token row gets its device id from Android.Phone.DeviceId and "Android" as its
            // type, not from the save call.
            Assert.Equal(("T2", Android.Phone.DeviceId, "Android"), (token.firebaseRegistrationId, token.mobileDeviceId, token.deviceType));
            Assert.Single(App.DAUtil.RetrieveFireBaseDetails());
            // After the two logs, the single row holds HasAllowedNotification false.
            Assert.False(App.DAUtil.GetNotificationPermission().Single().HasAllowedNotification);
            Assert.Equal("Deals", repository.FetchMenuDetails().Headers.Single().Caption);
            Assert.Single(App.DAUtil.GetAllMenus());

            repository.ClearUserDetails();
            Assert.Null(repository.FetchUserDetails());
        }
    }
}

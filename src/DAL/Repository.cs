/*
 * Bridges models and the local database through App.DAUtil. The menu is stored as one JSON string,
 * and user details are saved or loaded while App.LoggedInUser and App.IsAuth are kept in step with
 * what is stored.
 */
using SyviTor.CommonHelper;
using SyviTor.DAL.Tables;
using SyviTor.Models;
using SyviTor.Utilities;
using Newtonsoft.Json;
using System.Collections.Generic;


namespace SyviTor.DAL
{
	public class Repository
	{
		#region MENU
		public void StoreMenu(HamburgerItemDetails menu)
		{
			string menuItems = JsonConvert.SerializeObject(menu);

			MenuList menuList = new MenuList();
			menuList.MenuItems = menuItems;

			App.DAUtil.SaveMenu(menuList);
		}
		
		public HamburgerItemDetails FetchMenuDetails()
		{
			List<MenuList> fetchedmenuList = App.DAUtil.GetAllMenus();
			if (fetchedmenuList != null && fetchedmenuList.Count > 0){
				// Only the first stored row is read, and its JSON is deserialized back into a
				// HamburgerItemDetails.
				return JsonConvert.DeserializeObject<HamburgerItemDetails>(fetchedmenuList[0].MenuItems);
			}
			return null;
		}
		#endregion

		#region UserAccount
		public void StoreUserDetails(UserData user)
		{
			App.LoggedInUser = user;
			App.DAUtil.SaveUserDetails(user);
		}

		public UserData FetchUserDetails()
		{
			UserData userDetail = null;
			var fetchedMember = App.DAUtil.RetrieveUserDetails();
			if (fetchedMember != null && fetchedMember.Count > 0)
			{
				userDetail = fetchedMember[0];
				App.IsAuth = true;
				App.LoggedInUser = userDetail;
			}

			// Runs on both paths, so with no stored user LoggedInUser becomes null while IsAuth
			// keeps its previous value.
			App.LoggedInUser = userDetail;
			return userDetail;
		}

		public void ClearUserDetails()
		{
			App.DAUtil.DeleteUserDetails();
		}
		#endregion
	}
}

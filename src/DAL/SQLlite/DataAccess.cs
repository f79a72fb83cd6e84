/*
 * Wraps a SQLite connection from the IDbHelper dependency service and treats each table as holding
 * one logical record. The constructor ensures the MenuList, UserData, AuthTokenPostRequest and
 * NotificationPermission tables exist before any query runs. Each save method first reads its
 * table and either overwrites the first row or inserts a new one. Each delete method removes only
 * that first row.
 */
using System.Collections.Generic;
using SQLite;
using SyviTor.DAL.Tables;
using Xamarin.Forms;
using SyviTor.Models;

namespace SyviTor.DAL.SQLlite
{
    public class DataAccess
    {
        /// <summary>
        /// Set once in the constructor and shared by every method.
        /// </summary>
        SQLiteConnection dbConn;
        public DataAccess()
        {
            dbConn = DependencyService.Get<IDbHelper>().GetConnection();
            // sqlite-net's CreateTable creates a missing table and keeps an existing one along
            // with its rows.
            this.dbConn.CreateTable<MenuList>();
            this.dbConn.CreateTable<UserData>();
            this.dbConn.CreateTable<AuthTokenPostRequest>();
            this.dbConn.CreateTable<NotificationPermission>();
        }

        public int SaveMenu(MenuList menus)
        {
            var MenuItem = GetAllMenus();

            if (MenuItem != null && MenuItem.Count > 0)
            {
                // Copying the existing row's Id makes Update overwrite that row by primary key
                // instead of adding a second one. For example, if a row with Id 1 exists, the new
                // menu is written to Id 1.
                menus.Id = MenuItem[0].Id;
                // Returns the row count reported by sqlite-net for the update or the insert.
                return this.dbConn.Update(menus);
            }
            else
                return this.dbConn.Insert(menus);
        }

        public List<MenuList> GetAllMenus()
        {
            return this.dbConn.Query<MenuList>("Select * From [MenuList]");       
        }
         
        public List<UserData> RetrieveUserDetails()
        {
            return this.dbConn.Query<UserData>("Select * From [UserData]");
        }

        public List<AuthTokenPostRequest> RetrieveFireBaseDetails()
        {
            return this.dbConn.Query<AuthTokenPostRequest>("Select * From [AuthTokenPostRequest]");
        }

        public void SaveUserDetails(UserData user)
        {
            var UserDetails = RetrieveUserDetails();
            if(UserDetails != null && UserDetails.Count > 0)
            {
                user.Id = UserDetails[0].Id;
                this.dbConn.Update(user);
            }
            else
                this.dbConn.Insert(user);
        }

        public void SaveFireBaseDetails(AuthTokenPostRequest fireBaseDetail)
        {
            var fireBaseDetails = RetrieveFireBaseDetails();

            if (fireBaseDetails != null && fireBaseDetails.Count > 0)
            {
                fireBaseDetail.Id = fireBaseDetails[0].Id;
                this.dbConn.Update(fireBaseDetail);
            }
            else
                this.dbConn.Insert(fireBaseDetail);
        }

        public void DeleteUserDetails()
        {
            var fetchedMember = RetrieveUserDetails();
            if (fetchedMember != null && fetchedMember.Count > 0)
            {
                var member = fetchedMember[0];
                // If several rows exist, only the first is deleted and the rest remain.
                this.dbConn.Delete(member);
            }
        }
        public void DeleteFireBaseDetails()
        {
            var fetchedMember = RetrieveFireBaseDetails();
            if (fetchedMember != null && fetchedMember.Count > 0)
            {
                var fireBaseTokens = fetchedMember[0];
                this.dbConn.Delete(fireBaseTokens);
            }
        }


        public void SaveNotificationPermission(NotificationPermission isAllowed)
        {
            var Permission = GetNotificationPermission();

            if (Permission != null && Permission.Count > 0)
            {
                // Uses the same upsert pattern as SaveMenu, so the permission flag stays a single
                // row.
                isAllowed.Id = Permission[0].Id;
                this.dbConn.Update(isAllowed);
            }
            else
                this.dbConn.Insert(isAllowed);
        }
        public List<NotificationPermission> GetNotificationPermission()
        {
            return this.dbConn.Query<NotificationPermission>("Select * From [NotificationPermission]");
        }
    }
}

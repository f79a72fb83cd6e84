/*
 * Table row storing one notification-permission flag under an auto-increment key.
 */
using SQLite;
namespace SyviTor.DAL.Tables
{
    public class NotificationPermission
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public bool HasAllowedNotification { get; set; }
    }
}

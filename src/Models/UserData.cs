using SQLite;

namespace SyviTor.Models
{
    /// <summary>
    /// SQLite table row; Id is assigned by the database on insert.
    /// </summary>
    public class UserData
    {
        /// <summary>
        /// Id, the primary key
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// Name of the User
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Auth Token of the user
        /// </summary>
        public string AuthToken { get; set; }
        /// <summary>
        /// to decide whether the user is logged in
        /// </summary>
        public bool IsLoggedIn { get; set; }
    }
}

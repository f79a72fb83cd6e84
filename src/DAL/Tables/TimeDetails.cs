/*
 * Table row type whose only column is an auto-increment primary key.
 */
using SQLite;

namespace SyviTor.DAL.Tables
{   
    public class TimeDetails
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
    }
}

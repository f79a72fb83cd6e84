/*
 * Table row holding the serialized menu string under an auto-increment key.
 */
using SQLite;

namespace SyviTor.DAL.Tables
{
    public class MenuList
    {
        [PrimaryKey,AutoIncrement]
        public int Id { get; set; }
        public string MenuItems { get; set; }
    }
}

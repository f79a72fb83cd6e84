/*
 * Declares an empty class named SQLite with no members or behavior.
 */
namespace SyviTor.DAL.SQLlite
{
    public class SQLite
    {
       
    }
}

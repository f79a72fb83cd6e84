/*
 * Declares one method that hands out a sqlite-net SQLiteConnection for data access.
 */
using SQLite;

namespace SyviTor.DAL.SQLlite
{
    public interface IDbHelper
    {
        SQLiteConnection GetConnection();
    }
}

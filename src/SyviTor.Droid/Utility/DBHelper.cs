/*
 * Provides the SQLite connection for shared data-access code, keeping the database file in the
 * app's personal folder. A missing file is created empty first, and each call opens a new
 * connection that the caller owns and must close; dates are stored as ticks.
 */
using SQLite;
using SyviTor.DAL.SQLlite;
using System;
using System.IO;

[assembly: Xamarin.Forms.Dependency(typeof(SyviTor.Droid.Utility.DbHelper))]
namespace SyviTor.Droid.Utility
{
    public class DbHelper : IDbHelper
    {
        public SQLiteConnection GetConnection()
        {
            var sqliteFilename = "SQLiteEx.db3";
            string documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal); // Documents folder
            var path = Path.Combine(documentsPath, sqliteFilename);
            if (!File.Exists(path))
            {
                File.Create(path).Dispose();
            }
            return new SQLite.SQLiteConnection(path, storeDateTimeAsTicks: true);
        }
    }
}

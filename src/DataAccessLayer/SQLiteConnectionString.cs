/*
 * Gives the SQLite database path that App.OnLaunched opens to create every table at startup.
 */
using System.IO;

using SQLite;


namespace WinPOS.DataAccessLayer
{
    public class SQLiteConnectionString
    {
        public SQLiteConnectionString()
        {
        }

        /// <summary>
        /// The file is named ORDERS.db and lives in the app's local data folder, resolved once when
        /// the class is first used.
        /// </summary>
        public static string DBPath = Path.Combine(Windows.Storage.ApplicationData.Current.LocalFolder.Path, "ORDERS.db");


    }
}

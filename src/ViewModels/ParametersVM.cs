/*
 * Reads the first APAR row, or returns null when the table is empty.
 */
using SQLite;
using System.Linq;
using WinPOS.DataAccessLayer;
using WinPOS.Models;
using WinPOS.ViewModels;

namespace WinPOS.ViewModels
{
    public class ParametersVM
    {
        public APAR GetParameters()
        {
            APAR par = null;
            using (SQLiteConnection conn = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                par = conn.Query<APAR>("Select * From APAR").FirstOrDefault();
            }
            return par;
        }
    }
}

/*
 * Reads rows of the ATPL table from the local SQLite database, loading only TplCode and
 * TplDescription; each method opens and disposes its own connection, so calls share no state.
 */
using System.Collections.Generic;
using System.Linq;

using WinPOS.Models;
using WinPOS.DataAccessLayer;

namespace WinPOS.ViewModels
{
    public class TropPliromisVM
    {        
        public List<ATPL> GetTropPliromon()
        {
            List<ATPL> atpllist = null;
            using (var db = new SQLite.SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                // No Order By is given, so rows come back in whatever order SQLite yields them.
                atpllist = db.Query<ATPL>("Select TplCode, TplDescription From ATPL");
            }
            return atpllist;
        }

        public ATPL GetTropPliromis(string tplCode)
        {
            ATPL atplitem = null;
            using (var db = new SQLite.SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                // Matches TplCode exactly, and FirstOrDefault yields null when no row has that
                // code.
                atplitem = db.Query<ATPL>(
                    "Select TplCode, TplDescription From ATPL Where TplCode = ?", tplCode).FirstOrDefault();
            }
            return atplitem;
        }

        public ATPL GetFirstTpl()
        {
            ATPL atplitem = null;
            using (var db = new SQLite.SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                // Sorting by TplCode and keeping one row gives the lowest code, or null when the
                // table is empty.
                atplitem = db.Query<ATPL>(
                    "Select TplCode, TplDescription From ATPL Order By TplCode Limit 1").FirstOrDefault();
            }
            return atplitem;
        }

    }
}

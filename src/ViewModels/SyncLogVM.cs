/*
 * Reads every SYNCLOG row and rewrites its SyncDate text for display, in whatever row order SQLite
 * returns.
 */
using SQLite;
using System.Collections.Generic;
using WinPOS.DataAccessLayer;
using WinPOS.Models;

namespace WinPOS.ViewModels
{
    public class SyncLogVM
    {

        public List<SYNCLOG> GetSyncLog()
        {
            List<SYNCLOG> slg = null;

            using (SQLiteConnection conn = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                // Επιστροφή Συγχρονισμών (Log)
                slg = conn.Query<SYNCLOG>("Select Substr(SyncDate, 9, 2) || '/' || Substr(SyncDate, 6, 2) || '/' || Substr(SyncDate, 1, 4) || ' ' || Substr(SyncDate, 12) SyncDate, WebService, SyncTable, SyncDescr, SyncMessage " +
                                          "From SYNCLOG");
            }

            return slg;
        }

    }
}

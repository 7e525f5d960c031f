/*
 * Reads APRS rows, each giving a PrsCode, PrsDescription, PrsSeira and PrsNumber. The IsEisp text
 * flag splits the rows into two groups: '0' for the general lists and '1' for the Eisp variants.
 * Each method opens and closes its own connection.
 */
using SQLite;
using System.Collections.Generic;
using System.Linq;
using WinPOS.DataAccessLayer;
using WinPOS.Models;
using WinPOS.ViewModels;

namespace WinPOS.ViewModels
{
    public class ParastatikaVM
    {
        public List<APRS> GetParastatika()
        {
            List<APRS> prss = null;
            using (SQLiteConnection conn = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                // Only rows with IsEisp exactly '0' are returned, in whatever order SQLite gives.
                prss = conn.Query<APRS>("Select PrsCode, PrsDescription, PrsSeira, PrsNumber " +
                    "From APRS " +
                    "Where IsEisp = '0'");
            }
            return prss;
        }

        public APRS GetParastatiko(string prsCode)
        {
            APRS prs = null;
            using (SQLiteConnection conn = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                // Has no IsEisp filter, so a code from either group matches. Returns null when the
                // code is unknown.
                prs = conn.Query<APRS>("Select PrsCode, PrsDescription, PrsSeira, PrsNumber " +
                    "From APRS " +
                     "Where PrsCode = ?", prsCode).FirstOrDefault();
            }
            return prs;
        }

        public APRS GetFirstPrs()
        {
            APRS prs = null;
            using (SQLiteConnection conn = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                // Picks the '0' row with the lowest PrsCode in text order, so "10" comes before
                // "9". Returns null if there are none.
                prs = conn.Query<APRS>("Select PrsCode, PrsDescription, PrsSeira, PrsNumber " +
                    "From APRS " +
                    "Where IsEisp = '0' " +
                    "Order By PrsCode " +
                    "Limit 1").FirstOrDefault();
            }
            return prs;
        }

        // Παραστατικά Εισπράξεων
        public List<APRS> GetParastatikaEisp()
        {
            List<APRS> prss = null;
            using (SQLiteConnection conn = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                prss = conn.Query<APRS>("Select PrsCode, PrsDescription, PrsSeira, PrsNumber " +
                    "From APRS " +
                    "Where IsEisp = '1'");
            }
            return prss;
        }
        public APRS GetFirstPrsEisp()
        {
            APRS prs = null;
            using (SQLiteConnection conn = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                // Same as GetFirstPrs, but for rows with IsEisp '1'.
                prs = conn.Query<APRS>("Select PrsCode, PrsDescription, PrsSeira, PrsNumber " +
                    "From APRS " +
                    "Where IsEisp = '1' " +
                    "Order By PrsCode " +
                    "Limit 1").FirstOrDefault();
            }
            return prs;
        }

        // Επιστροφή Περιγραφής Παραστατικού
        public string GetParastDescr(string prsCode)
        {
            string result = "";
            using (SQLiteConnection conn = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                // Builds "code: description", so code "A1" with description "Sales" gives "A1:
                // Sales". An unknown code returns an empty string instead of null.
                APRS prs = conn.Table<APRS>().Where(c => c.PrsCode == prsCode).FirstOrDefault();
                if (prs != null)
                {
                    result = prs.PrsCode + ": " + prs.PrsDescription;
                }
            }

            return result;
        }
    }
}

/*
 * Reads bank rows from the SQLite database and translates between a bank's code and its
 * description. Each method opens its own connection on SQLiteConnectionString.DBPath and disposes
 * it before returning, so the methods share no state and can be called in any order.
 */
namespace WinPOS.ViewModels
{
    using System.Collections.Generic;
    using DataAccessLayer;
    using Models;
    using System.Linq;

    ///<summary>
    /// View Model class for the <see cref="ABANK" /> entity via SQLite
    ///</summary>
    public class BanksVM
    {
        ///<summary>
        /// List of all banks
        ///</summary>
        public List<ABANK> GetBanks()
        {
            List<ABANK> banks = null;
            using (var db = new SQLite.SQLiteConnection(SQLiteConnectionString.DBPath, false))
                banks = db.Query<ABANK>("Select * From ABANK");

            // Holds whatever rows the query returned in table order, with every ABANK column
            // mapped.
            return banks;
        }

        ///<summary>
        /// Get bank description
        ///</summary>
        public string GetBankDescr(string bankCode)
        {
            string bankDescr = "";
            using (var db = new SQLite.SQLiteConnection(SQLiteConnectionString.DBPath, false))
            {
                // Only the first row with a matching code is used; when none matches, the empty
                // string set above is returned, so a missing bank looks the same as a blank
                // description.
                ABANK bank = db.Table<ABANK>().Where(c => c.BankCode == bankCode).FirstOrDefault();
                if (bank != null)
                    bankDescr = bank.BankDescription;
            }

            return bankDescr;
        }

        ///<summary>
        /// Get bank code
        ///</summary>
        public string GetBankCode(string bankDescr)
        {
            string bankCode = "";
            using (var db = new SQLite.SQLiteConnection(SQLiteConnectionString.DBPath, false))
            {
                // Inverse of GetBankDescr: if two banks share a description, only the first row
                // found gives the code, and no match yields the empty string.
                ABANK bank = db.Table<ABANK>().Where(c => c.BankDescription == bankDescr).FirstOrDefault();
                if (bank != null)
                    bankCode = bank.BankCode;
            }

            return bankCode;
        }

    }
}

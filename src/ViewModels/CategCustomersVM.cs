namespace WinPOS.ViewModels
{
    using System.Collections.Generic;
    using DataAccessLayer;
    using Models;

    ///<summary>
    /// View Model class for the <see cref="ACCU" /> entity via SQLite
    ///</summary>
    public class CategCustomersVM
    {
        ///<summary>
        /// List of all categories having active customers
        ///</summary>
        public List<ACCU> GetCategCustomers()
        {
            List<ACCU> categs = null;
            // A category is listed only while at least one customer in it has IsActive '1'; empty
            // categories are skipped.
            using (var db = new SQLite.SQLiteConnection(SQLiteConnectionString.DBPath, false))
                categs = db.Query<ACCU>("Select CcuCode, CcuDescription " +
                                        "From ACCU " +
                                        "Where Exists (Select 'x' From ACUS Where CusCat = CcuCode And IsActive = '1') " +
                                        "Order By CcuDescription");

            return categs;
        }

    }
}

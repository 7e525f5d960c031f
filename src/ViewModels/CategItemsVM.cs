namespace WinPOS.ViewModels
{
    using System.Collections.Generic;
    using DataAccessLayer;
    using Models;

    ///<summary>
    /// View Model class for the <see cref="ACIT" /> entity via SQLite
    ///</summary>
    public class CategItemsVM
    {
        ///<summary>
        /// List of all categories having active items
        ///</summary>
        public List<ACIT> GetCategItems()
        {
            List<ACIT> categs = null;
            // A category is listed only while at least one item in it has IsActive '1', and
            // results are sorted by description.
            using (var db = new SQLite.SQLiteConnection(SQLiteConnectionString.DBPath, false))
                categs = db.Query<ACIT>("Select CitCode, CitDescription " +
                                        "From ACIT " +
                                        "Where Exists (Select 'x' From ASTP Where StpIteCat = CitCode And IsActive = '1') " +
                                        "Order By CitDescription");

            return categs;
        }

    }
}

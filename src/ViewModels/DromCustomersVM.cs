/*
 * Lists the ADRO routes, by code and description, that have at least one active ACUS customer
 * whose CusDromologio matches the route code, reading through a fresh connection to the local
 * database.
 */
using System.Collections.Generic;
using WinPOS.DataAccessLayer;
using WinPOS.Models;
using SQLite;

namespace WinPOS.ViewModels
{
    public class DromCustomersVM
    {
        public List<ADRO> GetDromCustomers()
        {
            List<ADRO> Cus = new List<ADRO>();
            using (SQLiteConnection db = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                Cus = db.Query<ADRO>("Select DroCode, DroDescription From ADRO Where Exists (Select 'x' From ACUS Where CusDromologio = DroCode And IsActive = '1')");
            }
            return Cus;
        }//End GetDromCustomers

    }//End DromCustomersVM
}

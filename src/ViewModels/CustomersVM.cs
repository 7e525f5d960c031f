/*
 * Reads customers from the ACS table. The list methods return only rows with IsActive '1', and
 * they overload CusAddress with address and telephone joined by four spaces. GetCustomer instead
 * returns one full record whatever its IsActive value.
 */
using System.Collections.Generic;
using System.Linq;

using SQLite;
using WinPOS.Models;
using WinPOS.DataAccessLayer;

namespace WinPOS.ViewModels
{
    public class CustomersVM
    {

        public List<ACUS> GetCustomers()
        {
            var wpSettingsVM = new WPSettingsVM();
            // The sort order comes from the saved settings and is appended to the SQL text; the
            // category and CusDromologio lists always sort by CusDescription.
            var strSort = wpSettingsVM.GetSortString("9");
            List<ACUS> customers = null;
            using (var dbLocalSQLite = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                customers = dbLocalSQLite.Query<ACUS>("Select CusCode, CusDescription, CusAfm, CusAddress || '    ' || CusTelefon As CusAddress, CusDescriptionAfmAddress From ACUS Where IsActive = '1'" + strSort);
            }
            return customers;
        }

        /// <summary>
        /// Returns null when no customer has the code. Inactive customers are returned too, so
        /// callers such as CopyCollection check IsActive themselves.
        /// </summary>
        public ACUS GetCustomer(string customerCode)
        {
            ACUS customer = null;
            using (var dbLocalSQLite = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                customer = dbLocalSQLite.Query<ACUS>("Select CusCode, CusDescription, CusProfesion, CusAddress, CusTelefon, CusAfm, CusDoy, CusMetrPist, CusYpoloipo, CusTimok, CusEkptosiPerCent, CusRemarks, IsActive, CusDescriptionAfmAddress From ACUS Where CusCode = ?", customerCode).FirstOrDefault();
            }
            return customer;
        }

        /// <summary>
        /// Same columns as GetCustomers, limited to one CusCat value and bound as a parameter.
        /// </summary>
        public List<ACUS> GetCategoryCustomers(string categoryCode)
        {
            List<ACUS> customers = null;
            using (var dbLocalSQLite = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                customers = dbLocalSQLite.Query<ACUS>("Select CusCode, CusDescription, CusAfm, CusAddress || '    ' || CusTelefon As CusAddress, CusDescriptionAfmAddress From ACUS Where IsActive = '1' And CusCat = ? Order By CusDescription", categoryCode);
            }
            return customers;
        }

        /// <summary>
        /// Same columns as GetCustomers, limited to one CusDromologio value and bound as a
        /// parameter.
        /// </summary>
        public List<ACUS> GetDromologioCustomers(string dromologioCode)
        {
            List<ACUS> customers = null;
            using (var dbLocalSQLite = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                customers = dbLocalSQLite.Query<ACUS>("Select CusCode, CusDescription, CusAfm, CusAddress || '    ' || CusTelefon As CusAddress, CusDescriptionAfmAddress From ACUS Where IsActive = '1' And CusDromologio = ? Order By CusDescription", dromologioCode);
            }
            return customers;
        }
    }
}

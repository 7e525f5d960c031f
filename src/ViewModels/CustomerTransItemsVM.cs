/*
 * Returns one customer's document lines from ACUKI, with the item description and both units
 * looked up in ASTP by item code, ordered by TTYPE and then LINENO.
 */
using System;
using System.Collections.Generic;
using SQLite;
using WinPOS.DataAccessLayer;
using WinPOS.Models;

namespace WinPOS.ViewModels
{
    public class CustomerTransItemsVM
    {
        public List<ACUKI> GetCustomerTransItems(string customerCode, string docKey)
        {
            // Keeps only the text before the first '~', e.g. 'C001~x' becomes 'C001'. A code
            // starting with '~' is left unchanged.
            if (customerCode.IndexOf('~') > 0)
            {
                customerCode = customerCode.Substring(0, customerCode.IndexOf('~'));
            }
            List<ACUKI> acukis = null;
            using (var dbLocalSQLite = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                // docKey must be TRNDATE, SEIRA and DOCNUMBER, each trimmed and joined with no
                // separator. ASTP columns come back null when no item matches.
                acukis = dbLocalSQLite.Query<ACUKI>("Select ITECODE, (Select StpIteDescription From ASTP Where StpIteCode = ITECODE) IteDescr, QTYA, (Select StpMonadaA From ASTP Where StpIteCode = ITECODE) MonadaA, QTYB, (Select StpMonadaB From ASTP Where StpIteCode = ITECODE) MonadaB, UNITPRICE, MIXVALUE, DISCPCNT, DISCVALUE, NETVALUE, PAYVALUE, LINENO, TRNID, TTYPE From ACUKI Where CUSCODE = ? And Trim(TRNDATE) || Trim(SEIRA) || Trim(DOCNUMBER) = ? Order By TTYPE, LINENO", customerCode, docKey);
            }
            return acukis;
        }

    }
}
